// Stands in for Melvaren.Enumerations.TabMoreList, a type from outside this app used only as a
// property type (Models/ItemData.cs).
namespace Melvaren.Enumerations
{
    public enum TabMoreList
    {
        None
    }
}
