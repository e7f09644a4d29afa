/*
 * A Telerik list-view command that answers an item tap with an alert showing the tapped item's
 * ToString text.
 */
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Utility
  
{
    public class ItemTappedUserCommand : ListViewCommand
    {
        public ItemTappedUserCommand()
            : base()
        {
            // Setting Id to ItemTap ties this command to the list view's item-tap action.
            this.Id = CommandId.ItemTap;
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {        
            object item = (parameter as ItemTapCommandContext).Item;
            // A null item makes the message end after "You've selected ", since concatenating null
            // adds nothing.
            Application.Current.MainPage.DisplayAlert("ItemTap", "You've selected " + (item == null ? null : item.ToString()), "OK");
        }
    }
}
