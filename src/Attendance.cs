/*
 * Describes an employee's attendance over an optional date range. Attendance holds the range and
 * two lists of AttendanceType rows, and each row records, for one date, in, out, late-in and
 * permission times plus absence flags for two periods.
 */
using System;
using System.Collections.Generic;

namespace LanleRa
{
   public class Attendance
    {
        public int EmployeeNo { get; set; }               
        public DateTime? DateTo { get; set; }
        public DateTime? DateFrom { get; set; }
        /// <summary>
        /// The Time02 fields exist on every row whatever this flag holds; nothing here links the
        /// two.
        /// </summary>
        public bool is2Periods { get; set; }
        public List<AttendanceType> Period { get; set; }
        public List<AttendanceType> PeriodSummary { get; set; }

    }

    public class AttendanceType
    {
        public DateTime TrxDate { get; set; }
        public DateTime? Time01TotalPermissions { get; set; }
        public DateTime? Time01Out { get; set; }
        public DateTime? Time01LateIn { get; set; }
        public DateTime? Time01In { get; set; }
        /// <summary>
        /// Absence is stored twice, as a bool and as an int, and nothing here keeps the two in
        /// agreement.
        /// </summary>
        public bool Time01IsAbsent { get; set; }
        public int Time01IsAbsentNumber { get; set; }
        public DateTime? Time02TotalPermissions { get; set; }
        public DateTime? Time02LateIn { get; set; }
        public DateTime? Time02Out { get; set; }
        public DateTime? Time02In { get; set; }
        public bool Time02IsAbsent { get; set; }
        public int Time02IsAbsentNumber { get; set; }

    }

}
