/*
 * Models a general request with a type ID and type names, an importance flag, additional text,
 * remarks, attachments and workflow data.
 */
using System;
using System.Collections.Generic;
using UXDivers.Artina.Shared;

namespace LanleRa
{
   public class OtherHumanResource
    {

        public OtherHumanResource() { }

        public  int ID { get; set; }
        public int EmployeeNo { get; set; }
        public int RequestTypeID { get; set; }
        public List<string> RequestTypeIDName { get; set; }
        public Boolean IsImportant { get; set; }


        public string AdditionalInformation { get; set; }

        /// <summary>
        /// Null until assigned, since the property has no initializer.
        /// </summary>
        public List<Attachment> Attachments { get; set; }
        public string Remarks { get; set; }
        public string Message { get; set; }
        public int workflowId { get; set; }
    }
}
