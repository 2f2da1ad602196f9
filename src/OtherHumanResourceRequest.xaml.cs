/*
 * Lets a user collect photo attachments for a human-resource request, view them, flag them as
 * deleted or recovered, and leave the page when bound text changes. The page's BindingContext is
 * the view model, read back through the viewModel property. Its Attachments collection is the
 * shared state every handler works on. The camera and gallery handlers read a photo's bytes into a
 * new Attachment, then rebind attachmentList and size it at 81 units per row. Two TextChanged
 * handlers each skip their first event, and after that either pop this page or replace it with
 * EmployeeRequests.
 */
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace LanleRa
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherHumanResourceRequest : ContentPage
    {
        /// <summary>
        /// Each flag makes its TextChanged handler ignore the first event it receives; the handler
        /// then clears the flag, so every later event navigates.
        /// </summary>
        bool firstTimeRoot = true;
        bool firstTimeRequest = true;

        /// <summary>
        /// Starts a new, empty request. Assigning viewModel sets BindingContext, and the list stays
        /// hidden until the first photo is added.
        /// </summary>
        public OtherHumanResourceRequest()
        {
            InitializeComponent();

            attachmentList.IsVisible = false;
            // Any recognizers already on the list are replaced by a single tap recognizer that has
            // no handler attached here.
            attachmentList.GestureRecognizers.Clear();
            attachmentList.GestureRecognizers.Add(new TapGestureRecognizer());

            viewModel = new OtherHumanResourceRequestViewModel();
        }

        /// <summary>
        /// Loads an existing request by its IDs. With 3 saved attachments the list gets ItemsSource
        /// and a height of 3 * 81 = 243; with none, its height is 0.
        /// </summary>
        public OtherHumanResourceRequest(int requestID, int workflowID)
        {
            InitializeComponent();

            viewModel = new OtherHumanResourceRequestViewModel(requestID, workflowID);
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
        /// Backed by BindingContext, so the getter returns null whenever the context is anything
        /// other than this view model type.
        /// </summary>
        OtherHumanResourceRequestViewModel viewModel
        {
            get { return BindingContext as OtherHumanResourceRequestViewModel; }
            set { BindingContext = value; }
        }

        async void OnCameraButtonClicked(object sender, EventArgs args)
        {
            // Choosing Cancel or dismissing the sheet gives a value that matches neither branch,
            // so nothing happens.
            string action = await DisplayActionSheet("Select Action", "Cancel", null, "Camera", "Gallery");
            DateTime now = DateTime.Now;
            // Names carry only day, month, year, hour and minute, so two photos added within the
            // same minute get the same FileName.
            string DateString = now.Day + "_" + now.Month + "_" + now.Year + "_" + now.TimeOfDay.Hours + "_" + now.TimeOfDay.Minutes;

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
                    Name = "HumanRequest.jpg",
                    PhotoSize = PhotoSize.Small
                });

                // A null file means no photo came back, and returning here leaves the attachments
                // and the list untouched.
                if (file == null)
                {
                    return;
                }

                using var stream = file.GetStream();
                // Convert.ToInt32 throws OverflowException for a stream longer than int.MaxValue
                // bytes; otherwise the array is sized to the stream's full length.
                int numBytes = Convert.ToInt32(stream.Length);

                Byte[] bytes = new Byte[numBytes];
                // ReadExactly reads until the array is full, however many reads that takes.
                stream.ReadExactly(bytes, 0, numBytes);
                // The attachment is named from DateString, not from the name given to the camera
                // when storing the photo.
                viewModel.Attachments.Add(new Attachment("HumanRequest_" + DateString + ".jpg", bytes));

                // Setting ItemsSource to null first makes the reassignment a real change, so the
                // list rebuilds its rows and shows the new item. The height then grows by 81 for
                // it.
                attachmentList.ItemsSource = null;
                attachmentList.ItemsSource = viewModel.Attachments;
                attachmentList.HeightRequest = viewModel.Attachments.Count * 81;

                if (viewModel.Attachments.Count > 0)
                {
                    // After the Add the count is at least one, so this branch shows the list.
                    attachmentList.IsVisible = true;
                }
            }
            else if (action == "Gallery")
            {
                // This branch checks only whether picking is supported before it opens the picker.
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

                int numBytes = Convert.ToInt32(stream.Length);

                Byte[] bytes = new Byte[numBytes];
                stream.ReadExactly(bytes, 0, numBytes);
                // Uses the same naming and rebinding steps as the camera branch.
                viewModel.Attachments.Add(new Attachment("HumanRequest_" + DateString + ".jpg", bytes));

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
        /// Expects sender to be a Button whose CommandParameter is an Attachment. The name and
        /// bytes are passed to the ISaveFile implementation resolved through DependencyService.
        /// </summary>
        protected async void ViewAttachment_Clicked(object sender, EventArgs e)
        {
            var button = sender as Button;
            var ImageName = (button.CommandParameter as Attachment).FileName;
            var ImageFile = (button.CommandParameter as Attachment).AttachmentByte;

            await DependencyService.Get<ISaveFile>().SaveFiles(ImageName, ImageFile);
        }

        protected void DeleteAttachment_Clicked(object sender, EventArgs e)
        {
            var button = sender as Button;
            Attachment selectedItem = button.CommandParameter as Attachment;

            // Deleting only flags the tapped item; it stays in the list so Recover can clear the
            // flag, and the template swaps the Delete and Recover buttons on IsDeleted.
            selectedItem.IsDeleted = true;

            // Rebinding redraws the rows so the template reflects the changed IsDeleted flag.
            attachmentList.ItemsSource = null;
            attachmentList.ItemsSource = viewModel.Attachments;
        }

        /// <summary>
        /// Clears the flag that DeleteAttachment_Clicked set on the same Attachment, then rebinds
        /// the list the same way.
        /// </summary>
        protected void RecoverAttachment_Clicked(object sender, EventArgs e)
        {
            var button = sender as Button;
            Attachment selectedItem = button.CommandParameter as Attachment;

            selectedItem.IsDeleted = false;

            attachmentList.ItemsSource = null;
            attachmentList.ItemsSource = viewModel.Attachments;
        }

        private async void ReturnToRootPage(object sender, TextChangedEventArgs e)
        {
            // The first event only clears the flag; every later one pops this page off the
            // navigation stack.
            if (!firstTimeRoot)
                await Navigation.PopAsync();

            firstTimeRoot = false;
        }

        /// <summary>
        /// Same first-fire skip as ReturnToRootPage; on a later change this page is removed from
        /// the stack once EmployeeRequests is pushed, so Back does not return here.
        /// </summary>
        private async void ReturnToRequestPage(object sender, TextChangedEventArgs e)
        {
            if (!firstTimeRequest)
            {
                await Navigation.PushAsync(new EmployeeRequests());
                Navigation.RemovePage(this);
            }

            firstTimeRequest = false;
        }
    }
}
