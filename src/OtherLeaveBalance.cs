/*
 * Holds one balance row with every value, day counts included, as a string, so a caller must parse
 * them before doing arithmetic.
 */
namespace LanleRa
{
  public  class OtherLeaveBalance
    {
        public string ID { get; set; }
        public string  Description { get; set; }
        public string NoOfDays { get; set; }
        public string DaysTaken { get; set; }
        public string Balance { get; set; }
    }
}
