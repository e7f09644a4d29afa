/*
 * Describes one menu entry as a bindable object holding its text, a MenuItemType value and the
 * Type of view model to load. Each setter stores the value and raises a change notification on
 * every assignment, even an unchanged one.
 */
using System;
using Xamarin.Forms;

namespace evderel.Models
{
    public class MainMenuItem : BindableObject
    {
        string _menuText;
        evderel.Enumerations.MenuItemType _menuItemType;
        Type _viewModelToLoad;
    
        public Enumerations.MenuItemType MenuItemType {
            get
            {
                return _menuItemType;
            }

            set
            {
                _menuItemType = value;
                OnPropertyChanged(nameof(MenuItemType));
            }
        }
        public string MenuText
        {
            get
            {
                return _menuText;
            }

            set
            {
                _menuText = value;
                OnPropertyChanged(nameof(MenuText));
            }
        }
       
        /// <summary>
        /// Holds a System.Type, not an instance, and nothing here checks which type is assigned.
        /// </summary>
        public Type ViewModelToLoad
        {
            get
            {
                return _viewModelToLoad;
            }

            set
            {
                _viewModelToLoad = value;
                OnPropertyChanged(nameof(ViewModelToLoad));
            }
        }
        
    }
}
