using Cysaria.Consumer.Mobile.ViewModels;

namespace Cysaria.Consumer.Mobile.Services
{
    /// <summary>
    /// Holds the view model each page publishes, so other pages and App can reach it.
    /// </summary>
    public class ViewModelLocator
    {
        public HomeViewModel HomeViewModel { get; set; }
        public TakePhotoViewModel TakePhotoViewModel { get; set; }
        public MessagingViewModel MessagingViewModel { get; set; }
        public InteleVisitSchedulerViewModel InteleVisitSchedulerViewModel { get; set; }
        public CustomTabbedViewModel CustomTabbedViewModel { get; set; }
        public CameraViewModel CameraViewModel { get; set; }
        public PhotoConfirmationViewModel PhotoConfirmationViewModel { get; set; }
    }
}
