/*
 * Pairs a request type ID with two description variants, E and A.
 */
namespace LanleRa
{
   public class OtherHumanResourceType
    {
        public OtherHumanResourceType() { }
        public int ID { get; set; }
        public string  ADescription { get; set; }
        public string EDescription { get; set; }
    }
}
