/*
 * An Entry subclass that adds no members or behaviour of its own.
 */
using Xamarin.Forms;

namespace LanleRa
{
    public class CustomEntry : Entry
    {
        public CustomEntry()
        {
        }

    }
}
