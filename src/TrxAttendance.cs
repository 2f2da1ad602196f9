/*
 * Plain data holder for one employee attendance transaction: separate date and time values, a type
 * code, remarks and who entered it.
 */
using System;

namespace LanleRa
{
    public class TrxAttendance
    {
        public TrxAttendance()
        {
        }

        public int EmployeeNo { get; set; }
        public DateTime TrxDate { get; set; }
        public DateTime TrxTime { get; set; }
        public int TrxType { get; set; }
        public string Remarks { get; set; }
        public string EnteredBy { get; set; }



    }
}
