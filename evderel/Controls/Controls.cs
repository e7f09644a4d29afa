using System.Windows.Input;
using Xamarin.Forms;

namespace evderel.Controls
{
    /// <summary>
    /// An entry drawn without its own border; its rounded frame comes from the surrounding border.
    /// </summary>
    public class RoundedEntry : Entry
    {
    }

    public class CustomEditor : Editor
    {
    }

    public class CustomSwitch : Switch
    {
    }

    /// <summary>
    /// A web view that hands its navigating and navigated events to bound commands, with the
    /// event arguments as the parameter.
    /// </summary>
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty NavigatingCommandProperty =
            BindableProperty.Create(nameof(NavigatingCommand), typeof(ICommand), typeof(CustomWebView));

        public static readonly BindableProperty NavigatedCommandProperty =
            BindableProperty.Create(nameof(NavigatedCommand), typeof(ICommand), typeof(CustomWebView));

        public ICommand NavigatingCommand
        {
            get => (ICommand)GetValue(NavigatingCommandProperty);
            set => SetValue(NavigatingCommandProperty, value);
        }

        public ICommand NavigatedCommand
        {
            get => (ICommand)GetValue(NavigatedCommandProperty);
            set => SetValue(NavigatedCommandProperty, value);
        }

        public CustomWebView()
        {
            Navigating += (sender, e) => NavigatingCommand?.Execute(e);
            Navigated += (sender, e) => NavigatedCommand?.Execute(e);
        }
    }
}
