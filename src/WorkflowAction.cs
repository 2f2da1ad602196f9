/*
 * Plain data holder with two display value and description pairs, one E-prefixed and one
 * A-prefixed, and no behaviour.
 */
namespace LanleRa
{
    public class WorkflowAction
    {
        public string EDisplayValue { get; set; }
        public string EDescription { get; set; }
        public string ADisplayValue { get; set; }
        public string ADescription { get; set; }



        public WorkflowAction()
        {

        }
    }
}
