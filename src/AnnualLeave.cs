/*
 * Holds one annual-leave request as a flat set of auto-properties covering dates, day counts,
 * balances, payment flags, air-ticket and exit/re-entry amounts, contact details and workflow
 * identifiers. No property validates or derives another, so counts such as NumberOfDays,
 * RequestedDays and TotalNoOfDays can disagree unless the code that fills them keeps them in step.
 */
using System;
using System.Collections.Generic;

namespace LanleRa
{
    /// <summary>
    /// Has only the default constructor, so every DateTime property starts as DateTime.MinValue and
    /// every string and list starts as null until assigned.
    /// </summary>
    public class AnnualLeave
    {
        public int ID { get; set; }
        public int NetPaidDays { get; set; }
        public int NumberOfDays { get; set; } 
        public bool PayAfter { get; set; }
        public bool PayBefore { get; set; }
        public string Phone { get; set; }
        public string PostalAddress { get; set; }
        public string ReEntryRemarks { get; set; }
        /// <summary>
        /// Balance types differ: RemainingBalance, AnnualLeaveBalance and FullYearBalance are
        /// double while Balance is an int, so copying into Balance needs an explicit conversion,
        /// and a cast truncates, e.g. 12.5 becomes 12.
        /// </summary>
        public double RemainingBalance { get; set; }
        public string Remarks { get; set; }
        public string Mobile { get; set; }
        public int RequestedDays { get; set; }
        public bool ToBePaidNow { get; set; }
        public double TotalAdditions { get; set; }
        public double TotalAirTicketAmount { get; set; }
        public double TotalDeductions { get; set; }
        public double TotalLeaveAmount { get; set; }
        public int TotalOfficailHolidays { get; set; }
        public double TotalPaidAmount { get; set; }
        public int TotalWeeklyHolidays { get; set; }
        public bool TravelArrangment { get; set; }
        public DateTime ReturnDate { get; set; }
        public int LeaveExtensionNo { get; set; }
        public DateTime LastWorkingDay { get; set; }
        public bool IsTravelingAbroad { get; set; }
        public int AirTicket { get; set; }
        public double AirTicketCompanyAmount { get; set; }
        public double AirTicketEmployeeAmout { get; set; }
        public bool AirTicketIssued { get; set; }
        public string AirTicketRout { get; set; }
        public double AnnualLeaveBalance { get; set; }
        public int ApplicationNo { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public int DelegatedEmployeeNo { get; set; }
        public DateTime DutyResumeDate { get; set; }
        public string Email { get; set; }
        public int EmployeeID { get; set; }
        public double Entitlement { get; set; }
        public DateTime EntryDate { get; set; }
        public double ExitReEntryAmount { get; set; }
        public bool ExitReEntryIssued { get; set; }
        public double FullYearBalance { get; set; }
        public bool IsLeaveExtension { get; set; }
        public bool IsPaidLeave { get; set; }
        public int UnpaidDays { get; set; }
        public bool UseFullYearBalance { get; set; }
        public int WorkflowID { get; set; }
        public int RequestID { get; set; }
        public int WorkFlowTypeID { get; set; }
        public int EmployeeNo { get; set; }
        public int Balance { get; set; }
        public int TotalNoOfDays { get; set; }
        /// <summary>
        /// Null until assigned, so a caller must create the list before adding attachments.
        /// </summary>
        public List<Attachment> Attachments { get; set; }
        public string Message { get; set; }
    }
}
