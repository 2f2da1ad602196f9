/*
 * Carries a named file as a byte array, with flags marking it as new or deleted.
 */
namespace LanleRa
{
    public class Attachment
    {
        /// <summary>
        /// The only constructor needs a name and bytes and sets IsNew to true, which overrides the
        /// false initializer because initializers run before the constructor body.
        /// </summary>
        public Attachment(string FileName, byte[] AttachmentByte)
        {
            this.FileName = FileName;
            this.AttachmentByte = AttachmentByte;
            this.IsNew = true;
        }
        public int ID { get; set; }
        
        public byte[] AttachmentByte{ get; set; }
        
        public string FileName{ get; set; }

        public bool IsDeleted { get; set; } = false;

        public bool IsNew { get; set; } = false;



    }
}
