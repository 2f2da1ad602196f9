/*
 * Models a sick-leave request with clinic name, dates, an optional delegated employee, resume and
 * last-working dates, mobile, remarks, day counts, attachments and workflow data.
 */
using System;
using System.Collections.Generic;

namespace LanleRa
{
   public class SickLeave
    {

        public   int ID { get; set; }
        public   int ApplicationNo { get; set; }
        public   string ClinicName { get; set; }
        public   DateTime DateFrom { get; set; }
        /// <summary>
        /// DateFrom, DateTo and EntryDate default to DateTime.MinValue when unset, while
        /// DateReturn, DutyResumeDate and LastWorkingDate stay null.
        /// </summary>
        public   DateTime? DateReturn { get; set; }
        public   DateTime DateTo { get; set; }
        public   int? DelegatedEmployeeNo { get; set; }
        public   DateTime? DutyResumeDate { get; set; }
        public   int EmployeeNo { get; set; }
        public   DateTime EntryDate { get; set; }
        public   DateTime? LastWorkingDate { get; set; }
        public string Mobile{ get; set; }        
        public   string Remarks { get; set; }
        public   int TotalNoOfDays { get; set; }
        public   int RequestedDays { get; set; }      
        public   int WorkflowID { get; set; }
        public   List<Attachment> Attachments { get; set; }
        public string Message { get; set; }
    }
}
