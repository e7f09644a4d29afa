/*
 * Shows messages to the user: an awaitable message box, a toast that is not awaited, and a confirm
 * prompt with custom button labels whose choice comes back as a bool.
 */
using System.Threading.Tasks;

namespace evderel.Contracts.Services.General
{
    public interface IDialogService
    {
        Task ShowDialog(string message, string title, string buttonLabel);

        void ShowToast(string message);
        Task<bool> ShowConfirm(string message, string title, string ok, string cancel);
    }
}
