/*
 * Drives the main tab bar. Each time a tab is shown, it checks the stored sign-in token and
 * refreshes the token-bearing web views if a new token was issued. It then loads, reloads or
 * clears pages according to the selected tab. Home shows fetch the environment configuration,
 * which is cached in a field, and the unread count, which is pushed to the native badge. Changing
 * the count can reload the home web view, but only after the configuration has been cached. A
 * missing token ends the session with an alert and sign-out.
 */
using Cysaria.Consumer.Mobile.Common.Exceptions;
using Cysaria.Consumer.Mobile.Common.Models;
using Cysaria.Consumer.Mobile.ViewModels.Base;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Cysaria.Consumer.Mobile.ViewModels
{
    public class CustomTabbedViewModel : ViewModelBase
    {
        private UnreadMessages _unreadMessages;
        private int _selectedIndex;
        /// <summary>
        /// Null until the Home tab is first shown. While it is null, changes to UnreadMessages
        /// never trigger a reload.
        /// </summary>
        private EnvironmentConfiguration _environmentConfiguration;

        public UnreadMessages UnreadMessages
        {
            get => _unreadMessages;
            // A reload needs three things: the value changed, the configuration is loaded, and the
            // lowercased home URL contains one of the refresh routes. Example: with route
            // "/messages" and a URL ending "/Messages/Inbox", the lowercased URL contains the
            // route, so the home view reloads. Routes are compared as stored, so only lowercase
            // entries can match.
            set
            {
                try
                {
                    if (SetProperty(ref _unreadMessages, value))
                    {
                        if (_environmentConfiguration == null)
                        {
                            return;
                        }

                        bool useMobileRefreshRoutes = _environmentConfiguration.MobileRefreshRoutes.Any(ViewModelLocator.HomeViewModel.HomeWebView.CurrentUrl.ToLower().Contains);
                        if (useMobileRefreshRoutes)
                        {
                            ViewModelLocator.HomeViewModel.Reload();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, such as a missing web view or URL, is logged and swallowed.
                    // Assigning the count never throws to the caller.
                    App.LogRuntimeData(LogLevel.Error, LogScope.Messaging, "UnreadMessages.", ex);
                }
            }
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set => SetProperty(ref _selectedIndex, value);
        }

        /// <summary>
        /// A null count is logged and replaced by a zero count, so UnreadMessages is never null
        /// after construction. This assignment cannot trigger a reload, because the configuration
        /// is still null.
        /// </summary>
        public CustomTabbedViewModel(UnreadMessages unreadMessages)
        {
            if (unreadMessages == null)
            {
                App.LogRuntimeData(LogLevel.Warning, LogScope.Messaging, "Constructor: UnreadMessages is null");

                unreadMessages = new UnreadMessages(0);
            }

            UnreadMessages = unreadMessages;
        }

        /// <summary>
        /// Each read builds a new Command that starts ExecuteOnShow without awaiting it, so all
        /// errors must be handled inside.
        /// </summary>
        public ICommand OnShowCommand => new Command(async () => await ExecuteOnShow());

        private async System.Threading.Tasks.Task ExecuteOnShow()
        {
            try
            {
                App.LogRuntimeData(LogLevel.Trace, LogScope.Messaging, "ExecuteOnShow: START");

                ExistingTokenResponse tokenResponse = await CysariaSsoService.GetExistingTokenAsync();

                // A new token makes the URLs built earlier stale. The home, photo and scheduler
                // views rebuild their sources before the tab-specific step.
                if (tokenResponse.IsNewToken)
                {
                    ViewModelLocator.HomeViewModel.SetSource();
                    ViewModelLocator.TakePhotoViewModel.SetSourceIndex();
                    ViewModelLocator.InteleVisitSchedulerViewModel.SetSource();
                }

                // Every tab except Messages blanks the messaging view, so that view holds a page
                // only while its own tab is selected.
                switch (SelectedIndex)
                {
                    case (int)Common.Models.PageIndex.Home:
                        // The configuration is loaded before the count is assigned, so the
                        // UnreadMessages setter can use it to decide on a reload.
                        _environmentConfiguration = await EnvironmentService.GetEnvironmentConfiguration(App.AccessToken);
                        UnreadMessages = await ConsumerWebService.UnreadMessagesAsync(App.AccessToken);
                        DeviceService.UpdateNativeBadge(UnreadMessages.Count);
                        ViewModelLocator.MessagingViewModel.ClearSource();
                        break;
                    case (int)Common.Models.PageIndex.TakePhoto:
                        ViewModelLocator.TakePhotoViewModel.Reload();
                        ViewModelLocator.MessagingViewModel.ClearSource();
                        break;
                    case (int)Common.Models.PageIndex.Messages:
                        ViewModelLocator.MessagingViewModel.SetSource();
                        break;
                    case (int)Common.Models.PageIndex.InteleVisitScheduler:
                        // Runs the scheduler's permission command, which starts the prompts
                        // without waiting for them to finish.
                        ViewModelLocator.InteleVisitSchedulerViewModel.AskForPermissions.Execute(null);
                        ViewModelLocator.MessagingViewModel.ClearSource();
                        break;
                }
            }
            catch (TokenDoesNotExistException tex)
            {
                App.LogRuntimeData(LogLevel.Warning, LogScope.Messaging, "ExecuteOnShow", tex);
                // A missing stored token is treated as an expired session: the user is told, then
                // signed out.
                await Application.Current.MainPage.DisplayAlert("Error", "Session has expired. Please sign in.", "OK");
                NavigationService.SignOut();
            }
            catch (Exception ex)
            {
                App.LogRuntimeData(LogLevel.Error, LogScope.Messaging, "ExecuteOnShow", ex);
                await Application.Current.MainPage.DisplayAlert("Error", "Something went wrong.", "OK");
            }
        }

        /// <summary>
        /// These icons are loaded from resources embedded in the assembly that holds App.
        /// </summary>
        public ImageSource HomeIcon => ImageSource.FromResource("Cysaria.Consumer.Mobile.Images.home-icon.png", typeof(App));

        public ImageSource CameraIcon => ImageSource.FromResource("Cysaria.Consumer.Mobile.Images.camera-icon.png", typeof(App));

        public ImageSource MessageIcon => ImageSource.FromResource("Cysaria.Consumer.Mobile.Images.message-icon.png", typeof(App));
    }
}
