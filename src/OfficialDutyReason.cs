/*
 * Pairs a reason ID with two description variants, E and A.
 */
namespace LanleRa
{
   public class OfficialDutyReason
    {
        public OfficialDutyReason() { }
        public int ID { get; set; }
        public string  ADescription { get; set; }
        public string EDescription { get; set; }
        
    }
}
