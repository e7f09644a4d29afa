/*
 * Has the same shape as the login tab contract: a name, two icon strings, a HomeViewModel
 * reference, an observable item collection and one async loader.
 */
using evderel.Models;
using evderel.ViewModels;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace evderel.Contracts.Services.Data
{
    public interface ITabPromotionSection
    {
        string Name { get; set; }
        string NormalIcon { get; set; }
        string SelectedIcon { get; set; }
        HomeViewModel homeViewModel { get; set; }

        ObservableCollection<Item> ListViewItems { get; set; }

        Task LoadData();
    }
}
