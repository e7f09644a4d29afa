/*
 * Describes a home tab section with a display name, normal and selected icon strings, a selection
 * flag and a HomeViewModel reference. It has separate async loaders for general, new-product,
 * trend and best-seller data, plus a handler for a "more" command that takes a type string.
 */
using evderel.ViewModels;
using System.Threading.Tasks;

namespace evderel.Contracts.Services.Data
{
    public interface ITabHomeSection
    {
        string Name { get; set; }
        string NormalIcon { get; set; }
        string SelectedIcon { get; set; }
        HomeViewModel homeViewModel { get; set; }
        bool IsSelected { get; set; }
        void OnMoreCommand(string type);
        Task LoadNewProducts();
        Task LoadDataTrend();
        Task LoadData();
        Task LoadDataBestSeller();
    }
}
