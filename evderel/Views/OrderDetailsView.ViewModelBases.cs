/*
 * Gives the order details page a public list of view models, created empty with each page
 * instance.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    public partial class OrderDetailsView : ViewModels.Base.ContentPageBase
    {
        public List<ViewModels.Base.ViewModelBase> ViewModelBases = new List<ViewModels.Base.ViewModelBase>();
    }
}
