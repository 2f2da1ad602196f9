/*
 * Pairs an official-duty type ID with two description variants, E and A.
 */
namespace LanleRa
{
   public class OfficialDutyType
    {
        public OfficialDutyType() { }
        public int ID { get; set; }
        public string ADescription { get; set; }
        public string EDescription { get; set; }
    }
}
