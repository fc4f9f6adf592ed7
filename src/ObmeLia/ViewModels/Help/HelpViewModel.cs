/*
 * Runs the help page's feedback form. The user enters a title and text and attaches images, which
 * are size-checked, turned into base64 and sent through the API service. The send button is gated
 * by IsValid, which follows the FeedbackModel's ValidationChanged event; OnAppearing subscribes to
 * that event and OnDisappearing unsubscribes. A successful send reports the ticket and tracking
 * number to Sentry and shows the positive popup, whose button or hide request resets the form with
 * a fresh model. A failed send re-enables sending and shows the negative popup.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using ObmeLia.API;
using ObmeLia.API.Requests;
using ObmeLia.API.Responses;
using ObmeLia.Enums;
using ObmeLia.Helpers;
using ObmeLia.Models;
using ObmeLia.ViewModels.Base;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using Mvvm.Nucleus.Maui;
using ObmeLia.Constants;
using Sentry;

namespace ObmeLia.ViewModels.Help
{
    [TabParent(TabItemEnum.Help)]
    public partial class HelpViewModel : BaseViewModel, IInitializable, IPageLifecycleAware, INavigatedAware
    {
        private readonly IApiService _apiService;
        /// <summary>
        /// 1572864 is 1.5 × 1024 × 1024, so any image larger than 1.5 MiB on disk is rejected by
        /// IsFileSizeValid.
        /// </summary>
        private const long MaxFileSizeBytes = 1572864L;

        [ObservableProperty]
        private string _dataState = "Idle";

        [ObservableProperty]
        private bool _hasShortTitleWarnings;

        [ObservableProperty]
        private bool _hasFeedbackWarnings;
        
        /// <summary>
        /// SendFeedback returns at once while this is false, and it is cleared before the upload
        /// starts, so a second tap during a request does nothing.
        /// </summary>
        [ObservableProperty]
        private bool _isValid;
        /// <summary>
        /// Reset to true at the start of each pick and set false if any picked file was over the
        /// size limit.
        /// </summary>
        [ObservableProperty]
        private bool _isAttachValid;

        [ObservableProperty]
        private bool _isShortTitleValid;

        [ObservableProperty]
        private bool _isFeedbackValid;
        
        [ObservableProperty]
        private bool _isAnyFiles;

        /// <summary>
        /// True once the attachment count reaches Constants.MaxAttachFilesCount; while it is set,
        /// AttachFiles returns without opening the picker.
        /// </summary>
        [ObservableProperty]
        private bool _isMaxCountFiles;
        
        [ObservableProperty]
        private FeedbackModel _feedbackModel;

        /// <summary>
        /// Set true once a send attempt passes the required-field checks, and back to false when
        /// the form is reset.
        /// </summary>
        public bool IsSoftCheck { get; set; }



        public PopupHelper PosPopupHelper { get; set; }
        public PopupHelper NegPopupHelper { get; set; }

        public HelpViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService)
        {
            IsAttachValid = true;
            IsShortTitleValid = true;
            IsFeedbackValid = true;
            IsValid = false;
            _apiService = apiService;
            FeedbackModel = new FeedbackModel();
            // Starts with an empty list, so Count and Add work before anything is attached.
            FeedbackModel.Files = [];
            IsAnyFiles = FeedbackModel.Files.Count > 0;
            PosPopupHelper = new PopupHelper();
            NegPopupHelper = new PopupHelper();
        }

       

        private void OnValidationChanged(bool isValid)
        {
            IsValid = isValid;
        }

        public void Init(IDictionary<string, object> navigationParameters)
        {

        }

        public void Refresh(IDictionary<string, object> navigationParameters)
        {

        }


        private void OnInternetStateChanged(bool isConnected)
        {
            if (!isConnected) 
                IsInternetConnectionOff = true;
            else
                IsInternetConnectionOff = false;
        }

        public void OnAppearing()
        {
            // Removing the handler before adding it keeps repeated appearances from stacking
            // handlers on the DataManager event.
            DataManager.InternetStateChanged -= OnInternetStateChanged;
            DataManager.InternetStateChanged += OnInternetStateChanged;


            PosPopupHelper.PrimaryButtonClicked += OnPrimaryButtonClicked;
            PosPopupHelper.HidePopupRequested += OnPrimaryButtonClicked;
            
            
            // Only the current model is hooked here; OnPrimaryButtonClicked hooks each replacement
            // model it creates.
            FeedbackModel.ValidationChanged += OnValidationChanged;
        }

        private void OnPrimaryButtonClicked(object sender, EventArgs e)
        {
            // A new model clears the title, text and files, and the flags below are recomputed
            // from the empty list, so both come out false.
            FeedbackModel = new FeedbackModel();
            FeedbackModel.Files = [];
            IsValid = false;
            IsSoftCheck = false;
            IsMaxCountFiles = FeedbackModel.Files.Count >= Constants.Constants.MaxAttachFilesCount;
            IsAnyFiles = FeedbackModel.Files.Count > 0;
            FeedbackModel.ValidationChanged += OnValidationChanged;
        }

        public void OnDisappearing()
        {
            // Undoes the subscriptions made in OnAppearing.
            FeedbackModel.ValidationChanged -= OnValidationChanged;
            DataManager.InternetStateChanged -= OnInternetStateChanged;
            
            PosPopupHelper.PrimaryButtonClicked -= OnPrimaryButtonClicked;
            PosPopupHelper.HidePopupRequested -= OnPrimaryButtonClicked;

        }
        
        public void OnFirstAppearing()
        {
        }

        [RelayCommand]
        private async Task SendFeedback()
        {
            if (!IsValid) 
                return;
            // A blank or whitespace-only title raises its warning and stops; the text is checked
            // only after the title passes.
            if (string.IsNullOrWhiteSpace(FeedbackModel.ShortTitle))
            {
                HasShortTitleWarnings = true;
                return;
            }

            if (string.IsNullOrWhiteSpace(FeedbackModel.Feedback))
            {
                HasFeedbackWarnings = true;
                return;
            }

            IsSoftCheck = true;
            try
            {
                // Each attached image is sent as its base64 string, in the order it was attached.
                var req = new FeedbackRequest()
                {
                    Title = FeedbackModel.ShortTitle, Text = FeedbackModel.Feedback,
                    Screenshots = FeedbackModel.Files.Select(i => i.FileAsBase64).ToList()
                };
                IsValid = false;
                DataState = "Loading";
                IsLoading = true;
                var data = await _apiService.UploadFeedbackAsync(req);
                if (data.IsSuccess)
                {
                    await SetDataToSentryAsync(data.Data.FeedbackId, data.Data.TrackingNumber);
                    PosPopupHelper.ShowPopup();
                }
                else
                {
                    // On an unsuccessful response sending is re-enabled, so the user can retry
                    // with the same content.
                    IsValid = true;
                    NegPopupHelper.ShowPopup();
                }
            }
            catch (Exception ex)
            {
                // An exception is handled like a failed response and is also passed to the general
                // error handler.
                IsValid = true;
                NegPopupHelper.ShowPopup();
                await DataManager.HandleGeneralErrorsAsync(ex);
            }
            finally
            {
                // Runs on every path, so the loading state never stays on after success, failure
                // or an exception.
                IsLoading = false;
                DataState = "Idle";
            }
        }
        
        /// <summary>
        /// The message is captured first so its eventId can link the feedback sent at the end; the
        /// scope tags, user and log attachment are set in between.
        /// </summary>
        private async Task SetDataToSentryAsync(string ticketId, string trackingNumber)
        {
            LogManager.LogFeedback(ticketId, trackingNumber, FeedbackModel.ShortTitle, FeedbackModel.Feedback);
            var eventId = Sentry.SentrySdk.CaptureMessage(
                $"Feedback submitted – Tracking number: {trackingNumber}",
                Sentry.SentryLevel.Info
            );

            Sentry.SentrySdk.ConfigureScope(scope =>
            {
                
                // Instead of "Extra", we MUST use TAGS to customize the feedback layout.
                scope.SetTag("feedback_server_ticket", ticketId);
                scope.SetTag("feedback_server_tracking_number", trackingNumber);
                scope.SetTag("feedback_title", FeedbackModel.ShortTitle);
    
                // The main text becomes a tag only when it is not blank, and it is trimmed first.
                if (!string.IsNullOrWhiteSpace(FeedbackModel.Feedback))
                    scope.SetTag("feedback_main_text", FeedbackModel.Feedback.Trim());

                // User Context
                scope.User = new SentryUser
                {
                    Id = SettingsService.UserProfile.Id?.ToString(),
                    Email = SettingsService.UserProfile.Email
                };

                // Attach Log File
                try
                {
                    // Any exception while attaching the log is caught and ignored, so the feedback
                    // capture below still runs.
                    string logPath = LogManager.GetLogPath();
                    if (!string.IsNullOrWhiteSpace(logPath))
                    {
                        byte[] logBytes = Encoding.UTF8.GetBytes(logPath);
                        if (logBytes.Length < 20 * 1024 * 1024)
                        {
                            scope.AddAttachment(LogManager.GetLogPath(), AttachmentType.Default, contentType: null);
                        }
                    }
                }
                catch (Exception)
                {
                    
                }
            });

            // Sends the tracking-number message with the user's email as the name, or "Anonymous"
            // when there is none, and links it to the event captured above.
            Sentry.SentrySdk.CaptureFeedback(
                $"Tracking number: {trackingNumber}",
                null,
                SettingsService.UserProfile.Email ?? "Anonymous",
                null,
                null,
                eventId
            );
        }

        [RelayCommand]
        private async Task AttachFiles()
        {
            IsAttachValid = true;
            if (IsMaxCountFiles)
                return;
            
            try
            {
                // Limits the picker to image types, using the identifier form that each platform
                // expects.
                var customFileType = new FilePickerFileType(
                    new Dictionary<DevicePlatform, IEnumerable<string>>
                    {
                        { DevicePlatform.iOS, new[] { "public.image" } },
                        { DevicePlatform.Android, new[] { "image/*" } },
                        { DevicePlatform.WinUI, new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" } },
                        { DevicePlatform.macOS, new[] { "public.image" } }
                    });

                var options = new PickOptions
                {
                    FileTypes = customFileType,
                    PickerTitle = "Select images"
                };

                var files = await FilePicker.Default.PickMultipleAsync(options);
                if (files != null && files.Any())
                {
                    foreach (var file in files)
                    {
                        // Stops at the limit, even partway through a selection; with two slots
                        // left and five images picked, only the first two that pass the checks are
                        // added.
                        if (FeedbackModel.Files.Count >= Constants.Constants.MaxAttachFilesCount)
                            break;
                        // An oversized file is skipped and the size warning is raised, but the
                        // remaining picked files are still processed.
                        if (!IsFileSizeValid(file))
                        {
                            IsAttachValid = false;
                            continue;
                        }
                        var processedFile = await ProcessImageAsync(file);
                        // A null result means the file could not be read; it is skipped without a
                        // warning.
                        if (processedFile != null)
                        {
                            FeedbackModel.Files.Add(processedFile);
                            IsMaxCountFiles = FeedbackModel.Files.Count >= Constants.Constants.MaxAttachFilesCount;
                        }
                    }
                    
                    // Recomputed only when the picker returned at least one file.
                    IsAnyFiles = FeedbackModel.Files.Count > 0;
                }
            }
            catch (Exception exception)
            {
                //ignored
            }
        }

        
        /// <summary>
        /// Measures the file on disk at FullPath. A null ContentType or a missing file counts as
        /// size 0 and passes, and an exception while measuring also counts as a pass.
        /// </summary>
        private bool IsFileSizeValid(FileResult file)
        {
            try
            {
                var fileSize = file.ContentType == null
                    ? 0L
                    : File.Exists(file.FullPath) ? new FileInfo(file.FullPath).Length : 0L;
                return fileSize <= MaxFileSizeBytes;
            }
            catch (Exception ex)
            {
                return true;
            }
        }
        
        /// <summary>
        /// Reads the whole file into memory; base64 grows the data by a third, so a file at the 1.5
        /// MiB limit becomes a 2,097,152-character string.
        /// </summary>
        private async Task<FileModel> ProcessImageAsync(FileResult file)
        {
            try
            {
                var fileName = Path.GetFileName(file.FileName);
                var fileBytes = File.ReadAllBytes(file.FullPath);
                var base64String = Convert.ToBase64String(fileBytes);
                return new FileModel()
                {
                    FileName = fileName, FileAsBase64 = base64String
                };
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        [RelayCommand]
        private async Task RemoveFile(FileModel file)
        {
            // After a removal both flags are recomputed, so dropping below the limit lets
            // AttachFiles open the picker again.
            FeedbackModel.Files.Remove(file);
            IsMaxCountFiles = FeedbackModel.Files.Count >= Constants.Constants.MaxAttachFilesCount;
            IsAnyFiles = FeedbackModel.Files.Count > 0;
        }
        
        public void OnNavigatedTo(IDictionary<string, object> navigationParameters)
        {
            // Records the help page as the destination before writing the user-action log.
            SettingsService.LogUserNavigateTo = Constants.Constants.NavigateNames.HelpPage;
            LogManager.LogUserActions();
        }

        public void OnNavigatedFrom(IDictionary<string,object> navigationParameters)
        {
            // Only records the help page as the origin; no log entry is written here.
            SettingsService.LogUserNavigateFrom = Constants.Constants.NavigateNames.HelpPage;
        }


        public void OnNavigatingFrom(IDictionary<string, object> navigationParameters)
        {
        }

    }

}
