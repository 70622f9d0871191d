/*
 * Code-behind for the main tab page. It builds the tabs from XAML, then creates their view model
 * from the unread messages, publishes it in ViewModelLocator and binds to it. OnShowCommand runs
 * each time the page appears and each time the model's SelectedIndex changes.
 */
using System.ComponentModel;
using Cysaria.Consumer.Mobile.Common.Models;
using Cysaria.Consumer.Mobile.ViewModels;
using Xamarin.Forms.Xaml;

namespace Cysaria.Consumer.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomTabbedPage
    {
        private readonly CustomTabbedViewModel model;

        /// <summary>
        /// The tab views publish their view models while the XAML builds them, so the tab view
        /// model comes after InitializeComponent.
        /// </summary>
        public CustomTabbedPage(UnreadMessages unreadMessages)
        {
            InitializeComponent();

            model = new CustomTabbedViewModel(unreadMessages);
            ViewModelLocator.CustomTabbedViewModel = model;
            BindingContext = model;
            // Changes made while the model was being built are not seen here; OnAppearing covers
            // the first showing.
            model.PropertyChanged += Model_PropertyChanged;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            model.OnShowCommand.Execute(null);
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CustomTabbedViewModel.SelectedIndex))
            {
                model.OnShowCommand.Execute(null);
            }
        }
    }
}
