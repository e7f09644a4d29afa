// Stands in for Telerik's list view commands (Telerik UI for Xamarin, DataControls): the base class a user command
// derives from, its id and the context of an item tap.
namespace Telerik.XamarinForms.DataControls.ListView.Commands
{
    public enum CommandId
    {
        Unknown,
        ItemTap
    }

    public class ListViewCommand
    {
        public CommandId Id { get; set; }

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public virtual void Execute(object parameter)
        {
        }
    }

    public class ItemTapCommandContext
    {
        public object Item { get; set; }
    }
}
