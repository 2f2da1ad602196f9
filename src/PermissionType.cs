namespace LanleRa
{
    /// <summary>
    /// Pairs a permission type ID with two description variants, E and A.
    /// </summary>
    public class PermissionType
    {
        public PermissionType() { }
        public int ID { get; set; }
        public string  ADescription { get; set; }
        public string EDescription { get; set; }
    }
}
