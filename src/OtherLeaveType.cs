/*
 * Describes one leave type with its ID, two description variants, an entitlement and two
 * eligibility flags, ForMale and ForFemale.
 */
namespace LanleRa
{
    public class OtherLeaveType
    {
        public int LeaveTypeID { get; set; }
        public string  EDescription { get; set; }
        public string ADescription { get; set; }
        public int Entitlement { get; set; }
        public bool ForMale { get; set; }
        public bool ForFemale { get; set; }
    }
}
