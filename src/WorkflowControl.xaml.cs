/*
 * Shows an existing workflow request or starts a new one, depending on whether a workflow id is
 * set in AppSettings. For an existing request the constructor fetches four permission flags from
 * DataService, and these decide whether the history list, the cancel and edit buttons and the
 * action picker appear. The cancel and submit handlers use the service instance created during
 * that setup. Each handler shows a busy state, reports the result in an alert, navigates away on
 * success and then resets the workflow id to 0.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using UXDivers.Artina.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PopupPage = Rg.Plugins.Popup.Pages.PopupPage;

namespace LanleRa {
    public partial class WorkflowControl : ContentView {
        /// <summary>
        /// Filled only when the view flag is true; its count sets the history list height.
        /// </summary>
        public List<WorkflowStep> Items;
        /// <summary>
        /// Picker entries are added in this list's order, so the picker's SelectedIndex indexes
        /// straight into it on submit.
        /// </summary>
        public List<WorkflowAction> Actions;
        /// <summary>
        /// Unpacked in order as view, cancel, edit, confirm.
        /// </summary>
        public (bool, bool, bool, bool) Setup;
        DataService _service;
        public WorkflowControl() {
            InitializeComponent();
            InitializeAttachmentTemplate();

            attachmentListWorkflow.GestureRecognizers.Clear();
            attachmentListWorkflow.GestureRecognizers.Add(new TapGestureRecognizer {  });

            WorkflowHistory.GestureRecognizers.Clear();
            WorkflowHistory.GestureRecognizers.Add(new TapGestureRecognizer {  });

            // An id of 0 or less counts as a new request, and then only the Send button is shown.
            if (AppSettings.workflowId > 0) {
                initializeWorkflow();
            } else {//new Workflow
                BtnSendRequest.IsVisible = true;
            }
        }
        void initializeWorkflow() {
            //check display status
            _service = new DataService();
            // Result blocks the constructor until the call finishes; a failed task surfaces here
            // as an AggregateException.
            Setup = _service.WorkflowSetup(AppSettings.employeeNo, AppSettings.UserID, AppSettings.workflowId).Result;
            var view = Setup.Item1;
            var cancel = Setup.Item2;
            var edit = Setup.Item3;
            var confirm = Setup.Item4;

            if (view) {
                //display history
                Items = _service.WorkflowStep(AppSettings.workflowId).Result;
                WorkflowHistory.ItemsSource = Items;
                WorkflowHistory.IsVisible = true;

                // One step gets 200; otherwise each step gets 150, so 3 steps give 450, and an
                // empty list gives 0.
                if (Items.Count==1) {
                    WorkflowHistory.HeightRequest = 200;
                }else 
                    WorkflowHistory.HeightRequest = 150 * Items.Count;
            }
            if (cancel) {
                //add cancel button
                BtnCancelRequest.IsVisible = true;
            }
            if (edit) {
                //add edit button
                BtnEditRequest.IsVisible = true;
            }
            if (confirm) {
                Actions = _service.GetWorkflowAction().Result;
                // Left-to-right layouts show EDescription, others ADescription; both loops keep
                // the Actions order.
                if (Settings.LayoutDirectionService.LayoutDirection == LayoutDirection.LeftToRight) {
                    foreach (var item in Actions) {
                        ActionPicker.Items.Add(item.EDescription);
                    }
                } else {
                    foreach (var item in Actions) {
                        ActionPicker.Items.Add(item.ADescription);
                    }
                }
                // Preselects the first action so submitting without touching the picker still maps
                // to an Actions entry.
                ActionPicker.SelectedIndex = 0;
                actionMode.IsVisible = true;
            }

        }
        protected void AttachmentList_BindingContextChanged(object sender, EventArgs e) {
            // A null source hides the stack; a source that is not a List<Attachment> makes this
            // cast throw.
            var items = (List<Attachment>)attachmentListWorkflow.ItemsSource;
            if (items != null) {
                if (items.Count > 0) {
                    attachmentStack.IsVisible = true;

                    // 20 plus 81 per attachment, so 2 attachments give 182.
                    attachmentListWorkflow.HeightRequest = 20 + (items.Count * 81);
                } else {
                    attachmentStack.IsVisible = false;
                }
            } else {
                attachmentStack.IsVisible = false;
            }
        }

        protected async void ViewAttachment_Clicked(object sender, EventArgs e) {
            Attachment att = (sender as Xamarin.Forms.Button).CommandParameter as Attachment;

            byte[] myFile = att.AttachmentByte;

            // Saving is handed to the platform's ISaveFile implementation, resolved through
            // DependencyService.
            await DependencyService.Get<ISaveFile>().SaveFiles(att.FileName, myFile);
        }
        /// <summary>
        /// mke it editable, hide buttons
        /// </summary> 
        void EditRequest_Clicked(object sender, EventArgs e) {
            // Hides every action and history element so only the Update button remains while
            // EnableField opens the fields for editing.
            attachmentStack.IsVisible = false;
            BtnEditRequest.IsVisible = false;
            BtnCancelRequest.IsVisible = false;
            BtnSendRequest.IsVisible = false;

            actionMode.IsVisible = false;
            WorkflowHistory.IsVisible = false;
            BtnUpdateRequest.IsVisible = true;

            EnableField.IsEnabled = true;
        }
        async void CancelWorkflow_Clicked(object sender, EventArgs e) {
            //call the cancel request function
            BusyField.IsEnabled = true;
            bool result;
            try {
                result = await _service.CancelWorkflow(AppSettings.UserID, AppSettings.workflowId);
            } catch (Exception) {
                // A call that fails, e.g. with the server unreachable, is told as a failed cancel.
                result = false;
            }
            BusyField.IsEnabled = false;
            if (result) {
                // The accept button ("Home") returns true and sends the Main_Page message; the
                // other button pops this page instead.
                if (await Application.Current.MainPage.DisplayAlert("Success", "The Request has been Cancelled Successfully", "Home", "Go to my Requests")) {
                    MessagingCenter.Send<object>(this, MessageEvents.Main_Page);
                } else {
                    await Navigation.PopAsync();
                }
                // Cleared after navigating so the next construction of this view treats the
                // request as new.
                AppSettings.workflowId = 0;
            } else {
                await Application.Current.MainPage.DisplayAlert("Input Error", "An Issue Has Occured", "OK");
            }
        }
        /// <summary>
        /// check for the selected action then act accordingly
        /// </summary>
        async void SubmitAction_Clicked(object sender, EventArgs e) {
            // The English display value is sent whatever the layout direction, and "Returned" is
            // turned into "Return" both for the service call and for the success text.
            string action = Actions[ActionPicker.SelectedIndex].EDisplayValue;
            if (action.Equals("Returned")) {
                action = "Return";
            }
            string remarks = actionRemarks.Text;
            // Null or blank remarks are sent as an empty string, never null.
            if (string.IsNullOrWhiteSpace(remarks)) {
                remarks = string.Empty;
            }

            // BusyField stays enabled only while the service call runs, and it is turned off again
            // even when the call throws.
            BusyField.IsEnabled = true;
            bool result;
            try {
                result = await _service.ConfirmWorkFlow(AppSettings.UserID, AppSettings.workflowId, action, remarks);
            } catch (Exception) {
                // A call that fails, e.g. with the server unreachable, is told as a failed action.
                result = false;
            }
            BusyField.IsEnabled = false;

            if (result) {
                if (await Application.Current.MainPage.DisplayAlert("Success", "The Request has been " + action + " Successfully", "Home", "Go to Incoming Requests")) {

                    MessagingCenter.Send<object>(this, MessageEvents.Main_Page);
                } else {
                    await Navigation.PopAsync();
                }
                AppSettings.workflowId = 0;
            } else {
                await Application.Current.MainPage.DisplayAlert("Input Error", "An Issue Has Occured", "OK");
            }
        }
    }
}
