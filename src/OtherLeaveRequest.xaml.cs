/*
 * Code-behind for a leave request page that gathers photo attachments and hands leave calculation
 * to a popup. Each constructor creates a view model and stores it as the BindingContext, which the
 * viewModel property reads back, so every handler works on one shared Attachments collection.
 * Photos from the camera or gallery are read into byte arrays, added as Attachment objects, and
 * the list is rebound and resized at 81 units per row. Delete and recover only toggle IsDeleted
 * and rebind. Two text-changed handlers skip their first call and navigate on later ones.
 */
using System;
using System.IO;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.Media;

using Rg.Plugins.Popup.Services;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherLeaveRequest : ContentPage
    {
        /// <summary>
        /// The view model lives only in BindingContext, so reading this returns null if
        /// BindingContext holds any other type.
        /// </summary>
        private OtherLeaveViewModel viewModel
        {
            get { return BindingContext as OtherLeaveViewModel; }
            set { BindingContext = value; }
        }

        /// <summary>
        /// Each flag starts true, which makes its text-changed handler skip only the first call
        /// before the flag is cleared.
        /// </summary>
        private bool firstTimeRoot = true;
        private bool firstTimeRequest = true;

        public OtherLeaveRequest()
        {
            InitializeComponent();

            attachmentList.IsVisible = false;
            attachmentList.GestureRecognizers.Clear();
            attachmentList.GestureRecognizers.Add(new TapGestureRecognizer()); // To disable tap event

            viewModel = new OtherLeaveViewModel();
        }

        /// <summary>
        /// Loads an existing request by its two IDs. ItemsSource is set here only when the view
        /// model already holds attachments; otherwise the list gets zero height.
        /// </summary>
        public OtherLeaveRequest(Int32 requestID, Int32 workflowID)
        {
            InitializeComponent();

            viewModel = new OtherLeaveViewModel(requestID, workflowID);
            BindingContext = viewModel;

            // Attachments
            if (viewModel.Attachments.Count > 0)
            {
                attachmentList.ItemsSource = viewModel.Attachments;
                // Height grows at 81 units per attachment, so three attachments request 243.
                attachmentList.HeightRequest = viewModel.Attachments.Count * 81;
            }
            else
            {
                attachmentList.HeightRequest = 0;
            }

            attachmentList.GestureRecognizers.Clear();
            attachmentList.GestureRecognizers.Add(new TapGestureRecognizer()); // To disable tap event
        }

        // Events
        private async void OnCameraButtonClicked(Object sender, EventArgs args)
        {
            // Parameters
            string action = await DisplayActionSheet("Select Action", "Cancel", null, new string[] { "Camera", "Gallery" });
            DateTime now = DateTime.Now;
            // Parts are not zero-padded, so day 5, month 3 and 9:07 give 5_3 before the year and
            // 9_7 after it. Two photos added in the same minute get the same file name.
            string DateString = now.Day + "_" + now.Month + "_" + now.Year + "_" + now.TimeOfDay.Hours + "_" + now.TimeOfDay.Minutes;
            // Events
            if (action == "Camera")
            {
                // Initialize is awaited before the camera availability checks are read.
                await CrossMedia.Current.Initialize();
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("No Camera", "No camera available", "OK");
                    return;
                }

                using var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions()
                {
                    Directory = "ESSLeave",
                    Name = "OtherLeave.jpg",
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Small
                });
                // A null file means no photo was taken, so nothing is added.
                if (file == null)
                    return;

                using var stream = file.GetStream();
                // Convert.ToInt32 throws OverflowException if the stream is longer than
                // Int32.MaxValue. ReadExactly then fills the whole buffer or throws
                // EndOfStreamException.
                int count = Convert.ToInt32(stream.Length);
                byte[] photo = new byte[count];
                stream.ReadExactly(photo, 0, count);
                viewModel.Attachments.Add(new Attachment("OtherLeave_" + DateString + ".jpg", photo));
                // Clearing ItemsSource before assigning the same collection again makes the list
                // reload its rows, including the new one.
                attachmentList.ItemsSource = null;
                attachmentList.ItemsSource = viewModel.Attachments;
                attachmentList.HeightRequest = viewModel.Attachments.Count * 81;
                if (viewModel.Attachments.Count > 0)
                {
                    attachmentList.IsVisible = true;
                }
            }
            else if (action == "Gallery")
            {
                // Unlike the camera path, this path checks support without first awaiting
                // Initialize.
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DisplayAlert("No Upload", "Picking Photo is not supported", "OK");
                    return;
                }

                using var file = await CrossMedia.Current.PickPhotoAsync();
                if (file == null)
                    return;


                using var stream = file.GetStream();


                int count = Convert.ToInt32(stream.Length);
                byte[] photo = new byte[count];
                stream.ReadExactly(photo, 0, count);
                viewModel.Attachments.Add(new Attachment("OtherLeave_" + DateString + ".jpg", photo));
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
        /// Copies the input from its current position to the end into memory and returns those
        /// bytes.
        /// </summary>
        public byte[] ReadFully(Stream input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }

        // Action Button
        protected async void ViewAttachment_Clicked(object sender, EventArgs e)
        {
            var button = sender as Xamarin.Forms.Button;
            // CommandParameter must carry the tapped row's Attachment; a non-button sender or a
            // missing parameter causes a NullReferenceException on the next line.
            Attachment attachment = button.CommandParameter as Attachment;
            byte[] file = attachment.AttachmentByte;
            // Hands the file name and bytes to whatever ISaveFile implementation DependencyService
            // resolves for the platform.
            await DependencyService.Get<ISaveFile>().SaveFiles(attachment.FileName, file);
        }
        protected void DeleteAttachment_Clicked(object sender, EventArgs e)
        {
            Xamarin.Forms.Button button = sender as Xamarin.Forms.Button;
            Attachment selectedItem = button.CommandParameter as Attachment;
            // Deleting only flags the tapped item. It stays in the list so Recover can undo it, and
            // the template switches buttons on IsDeleted.
            selectedItem.IsDeleted = true;
            attachmentList.ItemsSource = null;
            attachmentList.ItemsSource = viewModel.Attachments;
        }
        protected void RecoverAttachment_Clicked(object sender, EventArgs e)
        {
            Xamarin.Forms.Button button = sender as Xamarin.Forms.Button;
            Attachment selectedItem = button.CommandParameter as Attachment;
            // Undoes DeleteAttachment_Clicked; the rebind lets the template switch its buttons
            // back.
            selectedItem.IsDeleted = false;
            attachmentList.ItemsSource = null;
            attachmentList.ItemsSource = viewModel.Attachments;
        }

        // Methods
        private async void CalculateOtherLeavePopup(Object sender, EventArgs args)
        {
            // With a workflow ID above zero and the view model disabled, the popup opens on the
            // existing values. Otherwise CalculateLeave runs first, and a non-empty message is
            // shown as an input error instead of opening the popup.
            if (AppSettings.workflowId > 0 && !viewModel.IsEnabled)
            {
                await PopupNavigation.Instance.PushAsync(new CalculateOtherLeavePopup(viewModel), true);
            }
            else
            {
                string message = await viewModel.CalculateLeave();

                if (!String.IsNullOrEmpty(message))
                {
                    await Application.Current.MainPage.DisplayAlert("Input Error", message, "OK");
                }
                else
                {
                    await PopupNavigation.Instance.PushAsync(new CalculateOtherLeavePopup(viewModel), true);
                }
            }
        }

        // OnTextEvent
        private async void ReturnToRootPage(Object sender, TextChangedEventArgs e)
        {
            // The first text change is ignored; every later one pops this page off the navigation
            // stack.
            if (!firstTimeRoot)
                await Navigation.PopAsync();
            firstTimeRoot = false;
        }

        private async void ReturnToRequestPage(Object sender, TextChangedEventArgs e)
        {
            // Same first-call guard as above. On later changes this page is removed once
            // EmployeeRequests is pushed, so Back does not return to this request.
            if (!firstTimeRequest)
            {
                await Navigation.PushAsync(new EmployeeRequests());
                Navigation.RemovePage(this);
            }
            firstTimeRequest = false;
        }
    }
}
