/*
 * Code-behind for a XAML resource dictionary that loads its entries when constructed.
 */
using Xamarin.Forms.Xaml;

namespace LanleRa
{	
	public partial class TabControlAndroidResources : Xamarin.Forms.ResourceDictionary
	{
		public TabControlAndroidResources()
		{
			// Fills the dictionary from its XAML markup before any key lookup.
			InitializeComponent();
		}
	}
}
