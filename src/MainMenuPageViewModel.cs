/*
 * Supplies the main menu's grouped entries, copied from
 * InitializeMainMenu.SamplesGroupedByCategory when the view model is built and again on every
 * culture change. It also defines an EventArgs type that carries one InitializeMainMenuItems
 * value.
 */
using System;
using System.Collections.Generic;
using UXDivers.Artina.Shared;
using System.Globalization;
using Xamarin.Forms;

namespace LanleRa
{
    public class SampleEventArgs : EventArgs

    {
        public InitializeMainMenuItems Sample { get; }

        public SampleEventArgs(InitializeMainMenuItems newSample)
            : base()
        {
            Sample = newSample;
        }
    }

    public class MainMenuPageViewModel : ObservableObject
    {


        public MainMenuPageViewModel() : base(true)
        {
            LoadData();
        }

        List<SampleGroup> _samplesGroupedByCategory;
        public List<SampleGroup> SamplesGroupedByCategory
        {
            get { return _samplesGroupedByCategory; }
            set { SetProperty(ref _samplesGroupedByCategory, value); }
        }

        protected override void OnCultureChanged(CultureInfo culture)
        {
            LoadData();
        }

        void LoadData()
        {
            // Assigned through SetProperty, so a bound menu is told when the property receives a
            // different list.
            SamplesGroupedByCategory = InitializeMainMenu.SamplesGroupedByCategory;
        }
    }
}
