/*
 * A DatePicker subclass that adds no members or behaviour of its own.
 */
using Xamarin.Forms;

namespace LanleRa
{
    public class CustomDatePicker : DatePicker
    {
        public CustomDatePicker()
        {
        }
    }
}
