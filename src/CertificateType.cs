/*
 * Describes one certificate type with its ID, two description variants (E and A), a count, an
 * amount and an accept text.
 */
namespace LanleRa
{
   public class CertificateType
    {
        public CertificateType() { }
        public int ID { get; set; }
        public string  ADescription { get; set; }
        public string EDescription { get; set; }
        public int CertificateCount { get; set; }
        
        public decimal CerticateAmount { get; set; }
        
        public string AcceptText { get; set; }      
    }
}
