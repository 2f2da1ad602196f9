/*
 * A Picker subclass that adds no members or behaviour of its own.
 */
using Xamarin.Forms;

namespace LanleRa
{
    public class CustomPicker : Picker
    {
        public CustomPicker()
        {
        }

    }
}
