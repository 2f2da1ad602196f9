using System;

namespace LanleRa
{
    public static class GlobalUtils
    {
        /// <summary>
        /// The date that stands for "no date" in the date filters.
        /// </summary>
        public static DateTime MinimumDate()
        {
            return new DateTime(2000, 1, 1);
        }

        /// <summary>
        /// Extra row height for a device with a bottom inset; the phones served have none.
        /// </summary>
        public static int BottomOffset()
        {
            return 0;
        }
    }
}
