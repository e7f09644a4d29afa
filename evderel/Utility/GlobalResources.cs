/*
 * Holds app-wide UI state (network connection, login state and cart count) in one shared instance,
 * Current, so any binding can watch it. Each setter raises PropertyChanged even when the new value
 * equals the old one.
 */
using System.ComponentModel;

namespace evderel.Utility
{
    public class GlobalResources : INotifyPropertyChanged
    {
        public static GlobalResources Current = new GlobalResources();

        /// <summary>
        /// Starts true, so the app counts as connected until something sets this to false.
        /// </summary>
        private bool _isNetworkConnected = true;
        public bool IsNetworkConnected
        {
            get => _isNetworkConnected;
            set
            { _isNetworkConnected = value; OnPropertyChanged(nameof(IsNetworkConnected)); }
        }

        private bool _isUserLoggedIn;
        public bool IsUserLoggedIn
        {
            get => _isUserLoggedIn;
            set
            { _isUserLoggedIn = value; OnPropertyChanged(nameof(IsUserLoggedIn)); }
        }
        private int _cartCount;
        public int CartCount
        {
            get => _cartCount;
            set
            { _cartCount = value; OnPropertyChanged(nameof(CartCount)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is skipped rather than invoked on null.
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
