/*
 * Describes one main-menu category: an ID, a name, a color, a background image, an icon, a badge
 * value and the items it contains, which InitializeMainMenu flattens and groups.
 */
using System.Collections.Generic;
using UXDivers.Artina.Shared;
using Xamarin.Forms;

namespace LanleRa
{
   public class MainMenu
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public Color BackgroundColor { get; set; }

        public string BackgroundImage { get; set; }

        public List<InitializeMainMenuItems> SamplesList { get; set; }

        public string Icon { get; set; }

        public int Badge { get; set; }
    }
}
