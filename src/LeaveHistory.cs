/*
 * Describes a leave-history query and its result. LeaveHistory holds the employee, an optional
 * date range and two LeaveModel lists (E and A variants), and each LeaveModel describes one leave
 * with its category, type, names, dates and a nullable day count.
 */
using System;
using System.Collections.Generic;

namespace LanleRa
{
    public class LeaveHistory
    {
        public DateTime? DateTo { get; set; }
        public DateTime? DateFrom { get; set; }
        public int EmployeeNo { get; set; }

        public List<LeaveModel> LeaveHistoryE { get; set; }

        public List<LeaveModel> LeaveHistoryA { get; set; }


    }
    public class LeaveModel
    {
        public int LeaveCategoryID { get; set; }

        public string LeaveTypeName { get; set; }

        public int LeaveType { get; set; }      
        
        public string LeaveName { get; set; }
        public DateTime? DateTo { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? ResumeDate { get; set; }
        public decimal? TotalNoOfDays { get; set; }
        public int EmployeeNo { get; set; }
    }
}
