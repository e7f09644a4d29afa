using System.Threading.Tasks;
using evderel.Contracts.Services.General;
using Xamarin.Forms;

namespace evderel.Services.General
{
    /// <summary>
    /// Dialogs through the current page's alerts. A toast is handed to the platform, which shows
    /// it briefly without waiting for an answer.
    /// </summary>
    public class DialogService : IDialogService
    {
        public const string ToastMessage = "Toast";

        public Task ShowDialog(string message, string title, string buttonLabel)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, buttonLabel);
        }

        public void ShowToast(string message)
        {
            MessagingCenter.Send(Application.Current, ToastMessage, message);
        }

        public Task<bool> ShowConfirm(string message, string title, string ok, string cancel)
        {
            return Application.Current.MainPage.DisplayAlert(title, message, ok, cancel);
        }
    }
}
