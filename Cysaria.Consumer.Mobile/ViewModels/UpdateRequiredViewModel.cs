using Cysaria.Consumer.Mobile.ViewModels.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Cysaria.Consumer.Mobile.ViewModels
{
    /// <summary>
    /// Shown when the server's minimum supported version is above this app's.
    /// </summary>
    public class UpdateRequiredViewModel : ViewModelBase
    {
        public ICommand UpdateCommand => new Command(async () => await ExecuteUpdate());

        /// <summary>
        /// Opens the app's store page.
        /// </summary>
        private async Task ExecuteUpdate()
        {
            try
            {
                await Browser.OpenAsync($"https://play.google.com/store/apps/details?id={AppInfo.PackageName}", BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Something went wrong.", "OK");
            }
        }
    }
}
