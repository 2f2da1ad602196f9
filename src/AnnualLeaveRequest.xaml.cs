/*
 * Lets a user view or edit an annual leave request, using an AnnualLeaveRequestViewModel as the
 * binding context and showing photo attachments in a list. Photos from the camera or gallery are
 * read into byte arrays and added to the view model's Attachments collection. The list is then
 * re-bound and sized at 81 units per row. Row buttons pass their Attachment through
 * CommandParameter to save it, flag it as deleted or clear that flag. Two text-changed handlers
 * ignore their first call and navigate on every later one.
 */
using System;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnnualLeaveRequest : ContentPage
    {
        /// <summary>
        /// Sets up the page for a new request, with the attachment list hidden and given no
        /// ItemsSource.
        /// </summary>
        public AnnualLeaveRequest()
        {
            InitializeComponent();
            // Each row template is given this page as root.
            attachmentList.ItemTemplate = new DataTemplate(new AttachmentItemTemplate { root = this }.LoadDataTemplate);
            attachmentList.IsVisible = false;
            attachmentList.GestureRecognizers.Clear();
            attachmentList.GestureRecognizers.Add(new TapGestureRecognizer());
           
            // The viewModel setter writes BindingContext, so this line also binds the page.
            viewModel = new AnnualLeaveRequestViewModel();
            
        }
        /// <summary>
        /// Loads an existing request by its two IDs. Unlike the other constructor, this leaves
        /// IsVisible at its XAML value and only sets ItemsSource when attachments exist.
        /// </summary>
        public AnnualLeaveRequest(int requestID, int workflowID)
        {
            InitializeComponent();
            attachmentList.ItemTemplate = new DataTemplate(new AttachmentItemTemplate { root = this }.LoadDataTemplate);
            viewModel = new AnnualLeaveRequestViewModel(requestID, workflowID);
            BindingContext = viewModel;
            
            if (viewModel.Attachments.Count > 0)
            {
                attachmentList.ItemsSource = viewModel.Attachments;
                // Height grows by 81 per attachment, so three attachments give 243.
                attachmentList.HeightRequest = viewModel.Attachments.Count * 81;
            }
            else
            {
                attachmentList.HeightRequest = 0;
            }
            attachmentList.GestureRecognizers.Clear();
            attachmentList.GestureRecognizers.Add(new TapGestureRecognizer());
        }
        /// <summary>
        /// Backed by BindingContext rather than a field, so the getter returns null if
        /// BindingContext holds any other type.
        /// </summary>
        AnnualLeaveRequestViewModel viewModel
        {
            get => BindingContext as AnnualLeaveRequestViewModel;
            set => BindingContext = value;
        }
        private async void OnCameraButtonClicked(object sender, EventArgs args)
        {
            string action = await this.DisplayActionSheet("Select Action", "Cancel", null, "Camera", "Gallery");
            // The timestamp has no zero padding and no seconds, so day 5, month 3, hour 9 and
            // minute 7 give "5_3_<year>_9_7". Two photos taken in the same minute get the same
            // name.
            var now = DateTime.Now;
            var DateString = now.Day + "_"
                + now.Month + "_"
                + now.Year + "_"
                + now.TimeOfDay.Hours + "_"
                + now.TimeOfDay.Minutes;

            // For "Cancel" or any other result, neither branch runs and nothing changes.
            if (action == "Camera")
            {
                await CrossMedia.Current.Initialize();
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("No Camera", "No camera available", "OK");
                    return;
                }

                using MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = "ESSLeave",
                    Name = "AnnualLeave.jpg",
                    PhotoSize = PhotoSize.Small
                });

                // A null file ends the handler without adding an attachment.
                if (file == null)
                {
                    return;
                }
                using var stream = file.GetStream();
                // Convert.ToInt32 throws OverflowException if the stream is longer than
                // int.MaxValue bytes.
                int fileSizeInt32 = Convert.ToInt32(stream.Length);
                byte[] buffer = new byte[fileSizeInt32];
                // ReadExactly reads until the buffer is full, however many reads that takes.
                stream.ReadExactly(buffer, 0, fileSizeInt32);
                // The stored name always ends in ".jpg", whatever the source of the photo.
                viewModel.Attachments.Add(new Attachment("AnnualLeave_" + DateString + ".jpg", buffer));

                // Clearing ItemsSource before assigning the same collection again makes the list
                // rebuild its rows from the current contents.
                attachmentList.ItemsSource = null;
                attachmentList.ItemsSource = viewModel.Attachments;
                attachmentList.HeightRequest = viewModel.Attachments.Count * 81;

                // After the Add the count is at least 1, so this always makes the list visible.
                if (viewModel.Attachments.Count > 0)
                {
                    attachmentList.IsVisible = true;
                }
            }
            else if(action == "Gallery")
            {
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DisplayAlert("No Upload", "Picking Photo is not supported", "OK");
                    return;
                }

                using MediaFile file = await CrossMedia.Current.PickPhotoAsync();

                // A null result from the picker also ends the handler with nothing added.
                if (file == null)
                {
                    return;
                }
              
                using var stream = file.GetStream();
              
                int fileSizeInt32 = Convert.ToInt32(stream.Length);
                byte[] buffer = new byte[fileSizeInt32];
                stream.ReadExactly(buffer, 0, fileSizeInt32);
                viewModel.Attachments.Add(new Attachment("AnnualLeave_" + DateString + ".jpg", buffer));

                attachmentList.ItemsSource = null;
                attachmentList.ItemsSource = viewModel.Attachments;
                attachmentList.HeightRequest = viewModel.Attachments.Count * 81;

                if (viewModel.Attachments.Count > 0)
                {
                    attachmentList.IsVisible = true;
                }
            }
        }
        /// <summary>
        /// Copies the rest of the input stream into memory and returns the bytes read.
        /// </summary>
        public byte[] ReadFully (System.IO.Stream input)
        {
            using (var ms = new System.IO.MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Passes the attachment's file name and bytes to the ISaveFile implementation registered
        /// with DependencyService.
        /// </summary>
        protected async void ViewAttachment_Clicked(object sender, EventArgs e)
        {
            var button = sender as Button;
            Attachment selectedItem = button.CommandParameter as Attachment;
            var filebyte = selectedItem.AttachmentByte;
            await DependencyService.Get<ISaveFile>().SaveFiles(selectedItem.FileName, filebyte);
        }

        protected void DeleteAttachment_Clicked(object sender, EventArgs e)
        {
            var button = sender as Button;
            Attachment selectedItem = button.CommandParameter as Attachment;

            // The tapped row's own item is flagged, whatever its name.
            selectedItem.IsDeleted = true;
            // The item stays in the collection with its flag set, and re-binding makes the rows
            // reflect that flag.
            attachmentList.ItemsSource = null;
            attachmentList.ItemsSource = viewModel.Attachments;
        }
        /// <summary>
        /// Undoes DeleteAttachment_Clicked by clearing the same flag on the row's own item and
        /// re-binding.
        /// </summary>
        protected void RecoverAttachment_Clicked(object sender, EventArgs e)
        {
            var button = sender as Button;
            Attachment selectedItem = button.CommandParameter as Attachment;

            selectedItem.IsDeleted = false;
            attachmentList.ItemsSource = null;
            attachmentList.ItemsSource = viewModel.Attachments;
        }
        async void CalculateAnnualLeavePopup(object sender, EventArgs args)
        {
            // If a workflow is set and the view model is not enabled, the popup opens without
            // running the calculation.
            if (AppSettings.workflowId > 0 && !viewModel.IsEnabled)
            {
                await PopupNavigation.Instance.PushAsync(new CalculateAnnualLeavePopup(viewModel), true);
                return;
            }
            else
            {
                // CalculateLeave returns a message. A non-empty message is shown as an input
                // error, and an empty one lets the popup open.
                string message = await this.viewModel.CalculateLeave();
                if (!string.IsNullOrEmpty(message))
                {
                    await App.Current.MainPage.DisplayAlert("Input Error", message, "OK");
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new CalculateAnnualLeavePopup(viewModel), true);
                }
            }
           
        }
        /// <summary>
        /// These flags let each navigation handler skip its first TextChanged event.
        /// </summary>
        bool firstTimeRoot = true;
        bool firstTimeRequest = true;
        /// <summary>
        /// The first call only clears the flag, and every later call pops this page.
        /// </summary>
        async void ReturnToRootPage(object sender, TextChangedEventArgs e)
        {
            if (!firstTimeRoot)
                await Navigation.PopAsync();
            firstTimeRoot = false;
        }
        
        /// <summary>
        /// The first call is ignored, and every later call moves to EmployeeRequests.
        /// </summary>
        async void ReturnToRequestPage(object sender, TextChangedEventArgs e)
        {
            if (!firstTimeRequest)
            {
                // This page is removed once EmployeeRequests is pushed, so back navigation from
                // the new page does not return here.
                await Navigation.PushAsync(new EmployeeRequests());
                Navigation.RemovePage(this);
            }
            firstTimeRequest = false;
        }
        
    }
}
