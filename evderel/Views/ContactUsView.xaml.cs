/*
 * Code-behind for a contact page that builds its XAML layout and shows a placeholder label only
 * while the message editor's text is empty.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms.Xaml;
using evderel.Controls;
using evderel.ViewModels.Base;
using evderel.Utility;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsView : ContentPageBase
    {
        public ContactUsView()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // A bare throw rethrows after logging and keeps the original stack trace, so the
                // page still fails to construct.
                throw;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void editorMessage_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var editor = sender as CustomEditor;
            if (e.PropertyName == nameof(CustomEditor.Text))
            {
                // If the sender is not a CustomEditor, this check sees null, treats it as empty
                // and shows the placeholder.
                if (string.IsNullOrEmpty(editor?.Text))
                {
                    lblPlaceHolder2.IsVisible = true;
                }
                else
                {
                    lblPlaceHolder2.IsVisible = false;
                }
            }

        }

    }
}
