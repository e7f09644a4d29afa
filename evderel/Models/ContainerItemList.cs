/*
 * Represents a list entry whose title, name and id are fixed by the constructor. Of its
 * properties, only IsVisible raises PropertyChanged, so bound views refresh when it is shown or
 * hidden.
 */
using System;
using System.ComponentModel;
namespace evderel.Models
{
    public class ContainerItemList : INotifyPropertyChanged
    {
        public String Title { get; set; }

        public String Name { get; set; }

        public int Id { get; set; }

        bool isVisible;
        public bool IsVisible {
            get { return isVisible; }
            // Raises the event on every assignment, even when the value does not change.
            set { isVisible = value; RaisedOnPropertyChanged("IsVisible"); } 
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ContainerItemList(string title, string name, int id)
        {
            Title = title;
            Name = name;
            Id = id;
        }

        public void RaisedOnPropertyChanged(string _PropertyName)
        {
            // The event is null when nothing has subscribed, so it is checked before invoking.
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(_PropertyName));
            }
        }
    }
}
