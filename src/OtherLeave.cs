/*
 * Models a leave request with a type ID and type names, dates, entitlement, balance and day
 * counts, a mobile number, attachments, remarks and workflow data.
 */
using System;
using System.Collections.Generic;
using UXDivers.Artina.Shared;

namespace LanleRa
{
    public class OtherLeave
    {
        public int Id { get; set; }
        public List<string> LeaveType { get; set; }
        public int LeaveTypeID { get; set; }
        public int ApplicationNo { get; set; }
        public int EmployeeNo { get; set; }
        /// <summary>
        /// Entitlement, Balance and TotalNoOfDays are ints here, whereas AnnualLeave holds its
        /// entitlement as a double.
        /// </summary>
        public int Entitlement{ get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public int Balance { get; set; }
        public int TotalNoOfDays { get; set; }
        public DateTime LastWorkingDay { get; set; }
        public DateTime ReturnDate { get; set; }
        public string Mobile { get; set; }
        public List<Attachment> Attachments { get; set; }

        public string Remarks { get; set; }
        public int workflowId { get; set; }
        public string Message { get; set; }
    }
}
