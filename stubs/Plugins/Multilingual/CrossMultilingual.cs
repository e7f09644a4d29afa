// Stands in for Plugin.Multilingual: CrossMultilingual.Current.CurrentCultureInfo reads and sets
// the app's UI culture.
using System.Globalization;

namespace Plugin.Multilingual
{
    public interface IMultilingual
    {
        CultureInfo CurrentCultureInfo { get; set; }
    }

    public static class CrossMultilingual
    {
        public static IMultilingual Current { get; } = new Multilingual();

        class Multilingual : IMultilingual
        {
            CultureInfo _current;

            /// <summary>
            /// Setting it sets the UI culture of this thread and of threads started later; reading
            /// it gives the culture last set, else this thread's UI culture.
            /// </summary>
            public CultureInfo CurrentCultureInfo
            {
                get => _current ?? CultureInfo.CurrentUICulture;
                set
                {
                    _current = value;
                    CultureInfo.CurrentUICulture = value;
                    CultureInfo.DefaultThreadCurrentUICulture = value;
                }
            }
        }
    }
}
