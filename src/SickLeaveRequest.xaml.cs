/*
 * Code-behind for a sick leave request page. It creates a new view model or loads one by request
 * and workflow ID, and that model is the page's binding context. The user can add photos from the
 * camera or gallery as attachments, flag them deleted or recovered, save them through a platform
 * service, and open a leave calculation popup. Each attachment change rebinds the list and sizes
 * it at 81 units per item. Two text-changed handlers navigate away, but each one ignores its first
 * call.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.IO;
using Xamarin.Forms;

namespace LanleRa
{
    public partial class SickLeaveRequest : ContentPage
    {
        /// <summary>
        /// Each flag makes its navigation handler skip only its first call.
        /// </summary>
        private bool firstTimeRoot = true;
        private bool firstTimeRequest = true;
        public SickLeaveRequest()
        {
            InitializeComponent();
            // A new request starts with the list hidden, and it is shown once a photo is added.
            this.attachmentList.IsVisible = false;

            attachmentList.GestureRecognizers.Clear();
            // Replaces any recognizers on the list with a single tap recognizer.
            attachmentList.GestureRecognizers.Add(new TapGestureRecognizer());
            // The setter stores the model in BindingContext, so this also binds the page.
            this.viewModel = new SickLeaveRequestViewModel();
        }

        public SickLeaveRequest(int requestID, int workflowID)
        {
            InitializeComponent();
            this.viewModel = new SickLeaveRequestViewModel(requestID, workflowID);
            this.BindingContext = viewModel;
            

            if (this.viewModel.Attachments.Count > 0)
            {
                attachmentList.ItemsSource = viewModel.Attachments;
                // The list height grows with each row, so three attachments give 3 * 81 = 243.
                attachmentList.HeightRequest = this.viewModel.Attachments.Count * 81;
            }
            else
            {
                attachmentList.HeightRequest = 0;
            }
            
            attachmentList.GestureRecognizers.Clear();
            attachmentList.GestureRecognizers.Add(new TapGestureRecognizer());
        }

        /// <summary>
        /// The model lives only in BindingContext; the getter uses "as", so it returns null if the
        /// context holds any other type.
        /// </summary>
        private SickLeaveRequestViewModel viewModel
        {
            get { return BindingContext as SickLeaveRequestViewModel; }
            set { BindingContext = value; }
        }

        private async void OnCameraButtonClicked(object sender, EventArgs args)
        {
            // Any result other than "Camera" or "Gallery", including "Cancel", ends the handler
            // without adding anything.
            string action = await DisplayActionSheet("Select Action", "Cancel", null, "Camera", "Gallery");

            // Day, month, year, hour and minute are joined by underscores with no zero padding, so
            // minute 7 appears as "7".
            var now = DateTime.Now;
            // The file name carries the time only to the minute, so two photos taken within one
            // minute get the same name.
            var DateString = $"{now.Day}_{now.Month}_{now.Year}_{now.TimeOfDay.Hours}_{now.TimeOfDay.Minutes}";

            if (action == "Camera")
            {
                // The plugin is initialized before its camera capability flags are read.
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("No Camera", "No camera available", "OK");
                    return;
                }

                using MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = "ESSLeave",
                    Name = "SickLeave.jpg",
                    PhotoSize = PhotoSize.Small,
                });

                // A null file means no photo was returned, so the list stays unchanged.
                if (file == null)
                {
                    return;
                }

                using var stream = file.GetStream();
                // Convert.ToInt32 throws for a stream longer than int.MaxValue bytes. ReadExactly
                // throws if the stream ends before that many bytes are read.
                var fileSizeInt = Convert.ToInt32(stream.Length);
                var data = new byte[fileSizeInt];
                stream.ReadExactly(data, 0, fileSizeInt);
                // The stored attachment name is built from the timestamp and does not use the
                // "SickLeave.jpg" name given to the camera.
                viewModel.Attachments.Add(new Attachment("SickLeave_" + DateString + ".jpg", data));

                // Resetting to null first makes the list rebuild, because assigning the same
                // collection again would not change the property.
                attachmentList.ItemsSource = null;
                attachmentList.ItemsSource = viewModel.Attachments;

                attachmentList.HeightRequest = this.viewModel.Attachments.Count * 81;
                // This is always true straight after an Add.
                if (viewModel.Attachments.Count > 0)
                {
                    this.attachmentList.IsVisible = true;
                }
            }
            else if (action == "Gallery")
            {
               

                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DisplayAlert("No Upload", "Picking Photo is not supported", "OK");
                    return;
                }
                using var file = await CrossMedia.Current.PickPhotoAsync();
              

                if (file == null)
                {
                    return;
                }

                using var stream = file.GetStream();

                var fileSizeInt = Convert.ToInt32(stream.Length);
                var data = new byte[fileSizeInt];
                stream.ReadExactly(data, 0, fileSizeInt);
                viewModel.Attachments.Add(new Attachment("SickLeave_" + DateString + ".jpg", data));

                attachmentList.ItemsSource = null;
                attachmentList.ItemsSource = viewModel.Attachments;

                attachmentList.HeightRequest = this.viewModel.Attachments.Count * 81;
                if (viewModel.Attachments.Count > 0)
                {
                    this.attachmentList.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Copies the input from its current position to the end into a new array.
        /// </summary>
        public byte[] ReadFully(Stream input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }
        protected async void ViewAttachment_Clicked(object sender, EventArgs e)
        {
            // The sender must be a Button whose CommandParameter is an Attachment, otherwise this
            // dereferences null.
            var attachment = (sender as Button).CommandParameter as Attachment;
            var image = attachment.AttachmentByte;

            // The platform's ISaveFile implementation receives the file name and raw bytes.
            await DependencyService.Get<ISaveFile>().SaveFiles(attachment.FileName, image);
        }

        protected void DeleteAttachment_Clicked(object sender, EventArgs e)
        {
            var btnSender = (sender as Button);
            var selectedItem = btnSender.CommandParameter as Attachment;

            // Deleting only flags the tapped item, so it stays in the list and can be recovered.
            selectedItem.IsDeleted = true;

            // Rebinding lets each row's template show the changed IsDeleted flag.
            attachmentList.ItemsSource = null;
            attachmentList.ItemsSource = viewModel.Attachments;
        }

        protected void RecoverAttachment_Clicked(object sender, EventArgs e)
        {
            var btnSender = (sender as Button);
            var selectedItem = btnSender.CommandParameter as Attachment;

            selectedItem.IsDeleted = false;

            attachmentList.ItemsSource = null;
            attachmentList.ItemsSource = viewModel.Attachments;
        }

        private async void CalculateSickLeavePopup(object sender, EventArgs args)
        {
            // When a workflow ID is set and the model is disabled, the popup opens without calling
            // CalculateLeave.
            if (AppSettings.workflowId > 0 && (!viewModel.IsEnabled))
            {
                await PopupNavigation.Instance.PushAsync(new CalculateSickLeavePopup(viewModel), true);
                return;

            }

            // A non-empty message means the input was rejected; the popup opens only for a null or
            // empty result.
            string msg = await this.viewModel.CalculateLeave();

            if (!string.IsNullOrEmpty(msg))
            {
                
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Input Error", msg, "OK");
                return;
            }

            await PopupNavigation.Instance.PushAsync(new CalculateSickLeavePopup(viewModel), true);
            
        }

        private async void ReturnToRootPage(object sender, TextChangedEventArgs e)
        {
            // The first call only clears the flag, and every later call pops this page.
            if (!this.firstTimeRoot)
            {
                await this.Navigation.PopAsync();
            }
            this.firstTimeRoot = false;
        }

        private async void ReturnToRequestPage(object sender, TextChangedEventArgs e)
        {
            if (!this.firstTimeRequest)
            {
                // The requests page is pushed and this page removed, so going back skips this
                // form.
                await this.Navigation.PushAsync(new EmployeeRequests());
                this.Navigation.RemovePage(this);
            }
            this.firstTimeRequest = false;
        }
    }
}
