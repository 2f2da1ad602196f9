namespace LanleRa
{
    /// <summary>
    /// MyAppTheme for right-to-left cultures: the same colours with IsRtl set.
    /// </summary>
    public class MyAppRtlTheme : MyAppTheme
    {
        public MyAppRtlTheme()
        {
            this["IsRtl"] = true;
        }
    }
}
