/*
 * Identifies an employee who can be delegated to, by number, short number and two full-name
 * variants.
 */
namespace LanleRa
{
   public class DelegatedEmployee
    {
        public DelegatedEmployee() { }
        public int EmployeeNo { get; set; }
        public int EmployeeShortNo { get; set; }
        public string FullNameE { get; set; }
        public string FullNameA { get; set; }
    }
}
