/*
 * Has the same members as the other-tab contract: a name, two icon strings, a selection flag and
 * an asynchronous LoadData.
 */
using System.Threading.Tasks;

namespace evderel.Contracts.Services.Data
{
    public interface ITabShopSection
    {
        string Name { get; set; }
        string NormalIcon { get; set; }
        string SelectedIcon { get; set; }
        bool IsSelected { get; set; }

        Task LoadData();
    }
}
