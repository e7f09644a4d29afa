/*
 * Lets callers ask a drawer menu view to update its login menu items.
 */
namespace evderel.Contracts.Services.Data
{
    public interface IDrawerMenuViewSection
    {
        void UpdateLoginMenuItems();
    }
}
