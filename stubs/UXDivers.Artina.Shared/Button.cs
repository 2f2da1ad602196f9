// Stand-in for the Grial kit's Button: a plain Xamarin.Forms Button.
namespace UXDivers.Artina.Shared
{
    public class Button : Xamarin.Forms.Button
    {
    }
}
