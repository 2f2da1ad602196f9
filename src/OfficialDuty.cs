/*
 * Models an official-duty request with type and reason IDs, their names as string lists, a date
 * range, a Period flag, an optional time window, remarks, attachments and workflow data.
 */
using System;
using System.Collections.Generic;

namespace LanleRa
{
   public class OfficialDuty
    {
        public OfficialDuty() { }

        public   int ID { get; set; }
        public   int EmployeeID { get; set; }     
        public   int PermissionType { get; set; }
        public List<string> OfficialDutyTypeName { get; set; }
        public   int ReasonID { get; set; }

        public List<string> ReasonTypeName { get; set; }
        public   DateTime PermissionDate { get; set; }
        public DateTime PermissionDateTo { get; set; }
        public   bool Period { get; set; }
        /// <summary>
        /// The times are nullable and stay null when unset, while PermissionDate and
        /// PermissionDateTo default to DateTime.MinValue.
        /// </summary>
        public   DateTime? TimeFrom { get; set; }
        public   DateTime? TimeTo { get; set; }
        public   string Remarks { get; set; }
        public List<Attachment> Attachments { get; set; }
        public string Message { get; set; }
        public int workflowId { get; set; }
    }
}
