/*
 * Builds the app's shared services, forwards lifecycle events to view models and offers static
 * logging helpers. The constructor registers each singleton in DependencyService in dependency
 * order, caches three of them in properties and shows a SplashPage. OnSleep and OnResume call into
 * whichever view models the ViewModelLocator currently holds, skipping null ones. OnResume first
 * refreshes the static AccessToken and, when the token is new, makes the view models reload their
 * sources before resuming them.
 */
using System;
using Cysaria.Consumer.Mobile.Common.Clients;
using Cysaria.Consumer.Mobile.Common.Extensions;
using Cysaria.Consumer.Mobile.Common.Models;
using Cysaria.Consumer.Mobile.Common.Services;
using Cysaria.Consumer.Mobile.Services;
using Cysaria.Consumer.Mobile.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cysaria.Consumer.Mobile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class App : Application
	{
		/// <summary>
		/// Assigned only as the constructor's last step, so it is null until construction
		/// completes.
		/// </summary>
		public static App Instance { get; private set; }
		
		private static ILogger Logger { get; set; }

        private ViewModelLocator ViewModelLocator { get; set; }
        
        private ICysariaSsoService CysariaSsoService { get; set; }

        /// <summary>
        /// Static and shared app-wide; OnResume overwrites it each time the app resumes.
        /// </summary>
        public static string AccessToken { get; set; }

        public App()
		{
			InitializeComponent();

            DependencyService.RegisterSingleton<ILogger>(new Logger());

            DependencyService.RegisterSingleton<ICysariaSsoClient>(new CysariaSsoClient());
            DependencyService.RegisterSingleton<IConsumerWebClient>(new ConsumerWebClient());

            // Each service here takes a singleton fetched with Get, so the client or service it
            // needs must already be registered above it.
            DependencyService.RegisterSingleton<ICysariaSsoService>(new CysariaSsoService(DependencyService.Get<ICysariaSsoClient>()));
			DependencyService.RegisterSingleton<IConsumerWebService>(new ConsumerWebService(DependencyService.Get<IConsumerWebClient>()));

			DependencyService.RegisterSingleton<IEnvironmentService>(new EnvironmentService(DependencyService.Get<IConsumerWebService>()));

            DependencyService.RegisterSingleton<IContentModerationService>(new ContentModerationService(DependencyService.Get<IEnvironmentService>()));

			DependencyService.RegisterSingleton<NavigationService>(new NavigationService(
				DependencyService.Get<ICysariaSsoService>(),
				DependencyService.Get<IConsumerWebService>()));

            DependencyService.RegisterSingleton<ViewModelLocator>(new ViewModelLocator());

            Sharpnado.Tabs.Initializer.Initialize();
            Sharpnado.Shades.Initializer.Initialize();

            // LogRuntimeData called before this line would hit a null Logger; the
            // NullReferenceException is caught and written to the console.
            Logger = DependencyService.Get<ILogger>();
            ViewModelLocator = DependencyService.Get<ViewModelLocator>();
            CysariaSsoService = DependencyService.Get<ICysariaSsoService>();

            VersionTracking.Track();

            MainPage = new SplashPage();

            Instance = this;
		}

		protected override void OnSleep()
		{
			// Handle when your app sleeps
			this.ViewModelLocator.HomeViewModel?.HandleOnSleep();
			this.ViewModelLocator.TakePhotoViewModel?.HandleOnSleep();
			this.ViewModelLocator.MessagingViewModel?.HandleOnSleep();
			this.ViewModelLocator.InteleVisitSchedulerViewModel?.HandleOnSleep();
		}

		/// <summary>
		/// An async void override cannot be awaited by its caller, so all failures are caught
		/// inside.
		/// </summary>
		protected override async void OnResume()
        {
            try
            {
                // Handle when your app resumes
                var tokenResponse = await this.CysariaSsoService.GetExistingTokenAsync();
                App.AccessToken = tokenResponse.AccessToken;
                
                // Sources are reloaded only for a new token, and always before the HandleOnResume
                // calls below.
                if (tokenResponse.IsNewToken)
                {
                    this.ViewModelLocator.HomeViewModel?.SetSource();
                    this.ViewModelLocator.TakePhotoViewModel?.SetSourceIndex();
                    this.ViewModelLocator.MessagingViewModel?.SetSource();
                    this.ViewModelLocator.InteleVisitSchedulerViewModel?.SetSource();
                }

                this.ViewModelLocator.HomeViewModel?.HandleOnResume();
				this.ViewModelLocator.TakePhotoViewModel?.HandleOnResume();
				this.ViewModelLocator.MessagingViewModel?.HandleOnResume();
				this.ViewModelLocator.InteleVisitSchedulerViewModel?.HandleOnResume();
			}
			catch (Exception)
            {
                // Any failure in token retrieval or resume handling sends the user back to the
                // splash page.
                this.MainPage = new SplashPage();
            }
		}

		/// <summary>
		/// Logging failures are swallowed and printed to the console so that logging never throws
		/// into callers.
		/// </summary>
		public static void LogRuntimeData(LogLevel logLevel, LogScope logScope, string message)
        {
			try
			{
                Logger.Insert(logLevel, logScope, message);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
        }

		public static void LogRuntimeData(LogLevel logLevel, LogScope logScope, string message, Exception ex)
        {
			// Folds the exception's LogMessage into the text, separated by " | exception: ", and
			// logs it through the overload above.
			LogRuntimeData(logLevel, logScope, $"{message} | exception: {ex.LogMessage()}");
		}
    }
}
