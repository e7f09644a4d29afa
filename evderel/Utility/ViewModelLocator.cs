/*
 * An attached bindable property that gives a view its view model when set. It maps the view's type
 * name to a view-model type name, resolves that type through AppContainer and assigns the result
 * as the view's BindingContext.
 */
using System;
using System.Globalization;
using System.Reflection;
using Xamarin.Forms;
using evderel.Bootstrap;

namespace evderel.Utility
{
    public class ViewModelLocator
    {
        /// <summary>
        /// The default is false. The change callback runs only on a real change, so setting true in
        /// XAML starts the wiring.
        /// </summary>
        public static readonly BindableProperty AutoWireViewModelProperty =
            BindableProperty.CreateAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator),
                false, propertyChanged: OnAutoWireViewModelChanged);

        public static bool GetAutoWireViewModel(BindableObject bindable)
        {
            return (bool)bindable.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(BindableObject bindable, bool value)
        {
            bindable.SetValue(AutoWireViewModelProperty, value);
        }

        /// <summary>
        /// newValue is never checked, so any change, including back to false, runs the same lookup
        /// and assignment.
        /// </summary>
        private static void OnAutoWireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Bindables that are not Elements have no BindingContext to set and are skipped.
            var view = bindable as Element;
            if (view == null)
            {
                return;
            }

            var viewType = view.GetType();

            if (viewType.FullName != null)
            {
                // Every ".Views." segment is replaced. For example, "evderel.Views.HomeView"
                // becomes "evderel.ViewModels.HomeViewModel", looked up in the view's own
                // assembly.
                var viewName = viewType.FullName.Replace(".Views.", ".ViewModels.");
                var viewAssemblyName = viewType.GetTypeInfo().Assembly.FullName;
                // Appending "Model" turns the mapped view name into the view-model name.
                // InvariantCulture keeps the formatting the same on every device locale.
                var viewModelName = string.Format(CultureInfo.InvariantCulture, "{0}Model, {1}", viewName, viewAssemblyName);

                var viewModelType = Type.GetType(viewModelName);
                // When no type matches, the method returns quietly and the view keeps its current
                // BindingContext.
                if (viewModelType == null)
                {
                    return;
                }
                // The instance is built by AppContainer rather than here, so its construction is
                // left to the container.
                var viewModel = AppContainer.Resolve(viewModelType);
                view.BindingContext = viewModel;
            }
        }
    }
}
