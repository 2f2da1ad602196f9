/*
 * An empty view model with no state; its constructor does nothing.
 */
namespace LanleRa
{
    public class AboutUsPageViewModel
    {
        public AboutUsPageViewModel()
        {
            
        }


    }
}
