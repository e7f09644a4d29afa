/*
 * Represents a group header with a title, a visibility flag and an inner list of Item. IsVisible
 * and InnerItemList raise PropertyChanged, so bound views update when the group is shown, hidden
 * or given a new list. Changes to Title are not reported.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace evderel.Models
{
    public class HeadItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool isVisible;

        public bool IsVisible { get { return isVisible; } set { isVisible = value; RaisedOnPropertyChanged("IsVisible"); } }
        public string Title { get; set; }

        private ObservableCollection<Item> innerItemList;

        /// <summary>
        /// Assigning a new collection notifies bindings. Adds and removes inside the collection are
        /// reported by ObservableCollection itself.
        /// </summary>
        public ObservableCollection<Item> InnerItemList { get { return innerItemList; } set { innerItemList = value; RaisedOnPropertyChanged("InnerItemList"); } }
        public void RaisedOnPropertyChanged(string _PropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(_PropertyName));
            }
        }
    }
}
