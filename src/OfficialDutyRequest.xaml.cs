/*
 * Code-behind for the official duty request page, which either starts a new request or loads one
 * by request and workflow id into a view model held as the BindingContext. Photos from the camera
 * or gallery are read into byte arrays and added to the view model's Attachments. Each change then
 * rebinds the attachment list and resizes it to 81 units per row. Row buttons pass their
 * Attachment through CommandParameter to save it, flag it deleted or clear that flag. Two
 * text-change handlers navigate away, but each ignores its first event.
 */
using Plugin.Media;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfficialDutyRequest : ContentPage
    {
        /// <summary>
        /// The first ReturnToRootPage call only clears this flag, and every later call pops the
        /// page.
        /// </summary>
        private bool firstTimeRoot = true;
        private bool firstTimeRequest = true;
        /// <summary>
        /// A new request starts with the attachment list hidden, and the first added photo makes it
        /// visible.
        /// </summary>
        public OfficialDutyRequest()
        {
            InitializeComponent();
            attachmentList.IsVisible = false;
            attachmentList.GestureRecognizers.Clear();
            attachmentList.GestureRecognizers.Add(new TapGestureRecognizer()); 
            viewModel = new OfficialDutyRequestViewModel();
        }

        /// <summary>
        /// Height is 81 per stored attachment, so 3 attachments give 243, and none gives 0.
        /// IsVisible is left at its default here.
        /// </summary>
        public OfficialDutyRequest(int requestID, int workflowId)
        {
            InitializeComponent();
            viewModel = new OfficialDutyRequestViewModel(requestID, workflowId);
            BindingContext = viewModel;
            if (viewModel.Attachments.Count > 0)
            {
                attachmentList.ItemsSource = viewModel.Attachments;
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
        /// Stores nothing itself: reading casts BindingContext, giving null if that holds any other
        /// type, and writing replaces the binding context.
        /// </summary>
        private OfficialDutyRequestViewModel viewModel
        {
            get => BindingContext as OfficialDutyRequestViewModel;
            set => BindingContext = value;
        }

        private async void OnCameraButtonClicked(object sender, EventArgs args)
        {
            // The sheet returns the tapped button's text, so "Cancel" matches neither branch and
            // the handler does nothing.
            string action = await DisplayActionSheet("Select Action", "Cancel", null, "Camera", "Gallery");

            DateTime now = DateTime.Now;
            // Minute resolution only: two photos added within the same minute get the same
            // FileName.
            string DateString = now.Day + "_" + now.Month + "_" + now.Year + "_" + now.TimeOfDay.Hours + "_" + now.TimeOfDay.Minutes;
            if (action == "Camera")
            {
                // Initialize runs before the availability flags are read so they reflect the
                // device.
                await CrossMedia.Current.Initialize();
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await DisplayAlert("No Camera", "No camera available", "OK");
                    return;
                }
                using var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                {
                    Directory = "ESSLeave",
                    Name = "OfficialDuty.jpg",
                    PhotoSize = Plugin.Media.Abstractions.PhotoSize.Small
                });
                // A cancelled capture yields no file, and then nothing is added.
                if (file == null) return;
                using var stream = file.GetStream();
                // Convert.ToInt32 throws OverflowException for a stream longer than int.MaxValue
                // bytes.
                int bytesAvailable = Convert.ToInt32(stream.Length);
                byte[] bytes = new byte[bytesAvailable];
                // ReadExactly reads until the array is full, however many reads that takes.
                stream.ReadExactly(bytes, 0, bytesAvailable);
                // The stored name comes from DateString, not from the Name given to the camera,
                // e.g. OfficialDuty_5_3_2024_14_7.jpg.
                viewModel.Attachments.Add(new Attachment("OfficialDuty_" + DateString + ".jpg", bytes));
                // Clearing ItemsSource before assigning the same collection again makes the list
                // rebuild its rows.
                attachmentList.ItemsSource = null;
                attachmentList.ItemsSource = viewModel.Attachments;
                attachmentList.HeightRequest = viewModel.Attachments.Count * 81;
                // The Add above means this always holds here, so the list is shown after any
                // photo.
                if (viewModel.Attachments.Count > 0)
                {
                    attachmentList.IsVisible = true;
                }
            }
            else if (action == "Gallery")
            {
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await DisplayAlert("No Upload", "Picking Photo is not supported", "OK");
                    return;
                }
                // Nothing is added when the user picks no photo.
                using var file = await CrossMedia.Current.PickPhotoAsync();

                if (file == null) return;
                using var stream = file.GetStream();
                int bytesAvailable = Convert.ToInt32(stream.Length);
                byte[] bytes = new byte[bytesAvailable];
                stream.ReadExactly(bytes, 0, bytesAvailable);
                viewModel.Attachments.Add(new Attachment("OfficialDuty_" + DateString + ".jpg", bytes));
                attachmentList.ItemsSource = null;
                attachmentList.ItemsSource = viewModel.Attachments;
                attachmentList.HeightRequest = viewModel.Attachments.Count * 81;
                if (viewModel.Attachments.Count > 0)
                {
                    attachmentList.IsVisible = true;
                }
            }
        }
        public byte[] ReadFully(Stream input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }
        /// <summary>
        /// The platform ISaveFile service receives the name and bytes, and what "view" means is up
        /// to that service.
        /// </summary>
        protected async void ViewAttachment_Clicked(object sender, EventArgs e)
        {
            Button button = sender as Button;
            Attachment attachment = button.CommandParameter as Attachment;
            byte[] attachmentByte = attachment.AttachmentByte;
            await DependencyService.Get<ISaveFile>().SaveFiles(attachment.FileName, attachmentByte);
        }

        protected void DeleteAttachment_Clicked(object sender, EventArgs e)
        {
            Button button = sender as Button;
            Attachment attachment = button.CommandParameter as Attachment;
            // Delete only flags the tapped attachment; it stays in the list so Recover can clear
            // the flag.
            attachment.IsDeleted = true;
            // Rebinding redraws the row so it reflects the new IsDeleted value, and the height
            // stays unchanged because the count does not change.
            attachmentList.ItemsSource = null;
            attachmentList.ItemsSource = viewModel.Attachments;
        }
        protected void RecoverAttachment_Clicked(object sender, EventArgs e)
        {
            Button button = sender as Button;
            Attachment attachment = button.CommandParameter as Attachment;
            attachment.IsDeleted = false;
            attachmentList.ItemsSource = null;
            attachmentList.ItemsSource = viewModel.Attachments;
        }
        /// <summary>
        /// Any text change after the first pops this page off the navigation stack.
        /// </summary>
        private async void ReturnToRootPage(object sender, TextChangedEventArgs e)
        {
            if (!firstTimeRoot)
            {
                await Navigation.PopAsync();
            }
            firstTimeRoot = false;
        }
        private async void ReturnToRequestPage(object sender, TextChangedEventArgs e)
        {
            // Same first-change guard; this page is removed once EmployeeRequests is pushed so
            // Back does not return to it.
            if (!firstTimeRequest)
            {
                // The push comes before RemovePage, so this page is still on the stack while
                // EmployeeRequests is added.
                await Navigation.PushAsync(new EmployeeRequests());
                Navigation.RemovePage(this);
            }
            firstTimeRequest = false;
        }
    }
}
