/*
 * Code-behind for a XAML-defined content view whose XAML is compiled at build time; it adds no
 * logic.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace evderel.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressListView : ContentView
    {
        public AddressListView()
        {
            // Builds the controls declared in the paired XAML; without this call the view stays
            // empty.
            InitializeComponent();
        }
    }
}
