/*
 * Declares a view model with no members of its own, whose constructor passes false to
 * ObservableObject.
 */
namespace LanleRa.ViewModels.Common
{
    public class WorkflowControlViewModel : ObservableObject
    {
        public WorkflowControlViewModel() : base(false)
        {
        }
    }
}
