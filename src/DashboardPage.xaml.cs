using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : ContentPage
    {
        DashboardViewModel viewModel
        {
            get { return BindingContext as DashboardViewModel; }
            set { BindingContext = value; }
        }

        public DashboardPage()
        {
            InitializeComponent();
            viewModel = new DashboardViewModel();
            LoadToolbarItems();
            // A culture change raises ToolbarItems; the items are built again with the new texts.
            viewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(DashboardViewModel.ToolbarItems))
                {
                    LoadToolbarItems();
                }
            };
        }

        void LoadToolbarItems()
        {
            ToolbarItems.Clear();
            foreach (var item in viewModel.ToolbarItems)
            {
                ToolbarItems.Add(item);
            }
        }

        /// <summary>
        /// A tile opens a new page of its InnerPage type over the dashboard; a request form opened
        /// from a tile is a new request, whatever request was opened before.
        /// </summary>
        async void OnTileClicked(object sender, EventArgs e)
        {
            var tile = (sender as Button).CommandParameter as Dashboard;
            AppSettings.workflowId = 0;
            await Navigation.PushAsync((Page)Activator.CreateInstance(tile.InnerPage));
        }
    }
}
