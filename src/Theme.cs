/*
 * Names four app themes with explicit integer values from 0 to 3.
 */
namespace LanleRa
{
    public enum Theme
    {
        Light = 0,
        Dark = 1,
        Enterprise = 2,
        Custom = 3,
    }
}
