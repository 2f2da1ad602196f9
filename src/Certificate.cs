/*
 * Models a certificate request for an employee: the chosen type ID, two target-text fields,
 * remarks, an amount, an acceptance tick and workflow data.
 */
using System.Collections.Generic;
using UXDivers.Artina.Shared;

namespace LanleRa
{
  public  class Certificate
    {
        public Certificate() {  }

        public   int ID { get; set; }
        public   int EmployeeNo { get; set; }     
        public   int CertificateTypeID { get; set; }
        /// <summary>
        /// A list of names sits beside a single int type ID; nothing here links the two.
        /// </summary>
        public List<string> CertificateTypeName { get; set; }
        public   int CertificateNo { get; set; }
        public   string CertificateToE { get; set; }
        public   string CertificateToA { get; set; }
        public string Remarks { get; set; }

        public decimal Amount { get; set; }

        /// <summary>
        /// Starts false, so a new request is unaccepted until set.
        /// </summary>
        public bool TickAccept { get; set; } = false;
        public string Message { get; set; }
        public int workflowId { get; set; }

    }

    
}
