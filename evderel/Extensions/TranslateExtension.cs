using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using evderel.AppResources;

namespace evderel.Extensions
{
    /// <summary>
    /// {tr:Translate Key}: the text of Key in the current language.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Resources.ResourceManager.GetString(Text, Resources.Culture);
        }
    }
}
