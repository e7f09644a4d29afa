/*
 * Describes a tab section that exposes a name, normal and selected icons, a selection flag and one
 * asynchronous loader.
 */
using System.Threading.Tasks;

namespace evderel.Contracts.Services.Data
{
    public interface ITabOtherSection
    {
        string Name { get; set; }
        string NormalIcon { get; set; }
        string SelectedIcon { get; set; }
        bool IsSelected { get; set; }
        Task LoadData();
    }
}
