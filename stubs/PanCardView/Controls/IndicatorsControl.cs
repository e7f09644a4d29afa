// Stands in for PanCardView's IndicatorsControl: the position dots of a carousel. Here a plain View that draws
// nothing.
using Xamarin.Forms;

namespace PanCardView.Controls
{
    public class IndicatorsControl : View
    {
    }
}
