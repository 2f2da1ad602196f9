/*
 * Carries leave-form rules as flags, a maximum day count for leave extensions, a Mode number and
 * the list of delegated employees to choose from; it holds these values only and applies none of
 * them.
 */
using System;
using System.Collections.Generic;

namespace LanleRa
{
    public class LeaveRule
    {
        public bool AllowUsingYearEndBalanceESS { get; set; }

        public bool HideDelegatedEmployeeFromESS { get; set; }

        public bool HideFullYearFromESS { get; set; }

        public bool HidePaymentDetailFromESS { get; set; }

        public bool HideSalaryAdvanceFromESS { get; set; }

        public int MaxAllowedDaysForLeaveExtension { get; set; }

        public bool RequireContactDetails { get; set; }

        public bool SetUseFullYearByDefaultESS { get; set; }

        public bool RequireDelegatedEmployee { get; set; }

        public bool RequireMobileInESS { get; set; }

        public int Mode { get; set; }

        /// <summary>
        /// NoOfDays and FromTo are bool flags here, not counts or dates.
        /// </summary>
        public bool NoOfDays { get; set; }

        public bool FromTo { get; set; }

        /// <summary>
        /// Boolean and bool are the same type, so the mixed spelling has no effect.
        /// </summary>
        public Boolean UseFullYearBalanceChecked { get; set; }

        public Boolean UseFullYearBalanceEnabled { get; set; }

        public Boolean DaysControl { get; set; }
        public Boolean ToDateControl { get; set; }

        public Boolean ChooseTypeControl { get; set; }
        public Boolean DaysRadioButton { get; set; }
        public Boolean FromToRadioButton { get; set; }
        public bool HidePaymentControlFromESS { get; set; }

        public List<DelegatedEmployee> DelegatedEmployees { get; set; }
    }
}
