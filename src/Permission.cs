/*
 * Models a permission request with type and reason IDs and names, a single date, a Period flag, an
 * optional time window, remarks and workflow data.
 */
using System;
using System.Collections.Generic;

namespace LanleRa
{
   public class Permission
    {
        public Permission() { }

        public   int ID { get; set; }
        public   int EmployeeID { get; set; }     
        public   int PermissionType { get; set; }
        public List<string> PermissionTypeName { get; set; }
        public int ReasonID { get; set; }
        public List<string> ReasonTypeName { get; set; }
        public DateTime PermissionDate { get; set; }
        public bool Period { get; set; }
        /// <summary>
        /// Both times are nullable and stay null unless set, while PermissionDate defaults to
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? TimeFrom { get; set; }
        public DateTime? TimeTo { get; set; }
        public string Remarks { get; set; }
        public string Message { get; set; }
        public int workflowId { get; set; }
    }
}
