/*
 * Holds one company's ID, identifying string, name, API string and advertisement flag; IsActive is
 * nullable and stays null when not set rather than false.
 */
namespace LanleRa
{
   public class Company
    {

        public int CompanyId { get; set; }
        public string CompanyIdentification { get; set; }
        public string CompanyName { get; set; }
        public string CompanyApi { get; set; }
        public bool ShowAdvertisment { get; set; }
        public bool? IsActive { get; set; }

    }
}
