/*
 * Holds an employee's leave balances as of a date: deserved and actual figures, plus other-leave
 * balances in two list variants, E and A.
 */
using System;
using System.Collections.Generic;

namespace LanleRa
{
    public class LeaveBalance
    {
        public int EmployeeNo { get; set; }
        public DateTime AsOfDate { get; set; }

        public double DeservedBalance { get; set; }

        public double ActualBalance { get; set; }


        public List<OtherLeaveBalance> OtherLeaveBalanceE { get; set; }

        public List<OtherLeaveBalance> OtherLeaveBalanceA { get; set; }
    }
}
