/*
 * Builds the details tab view and, when the layout is right-to-left, reorders its five main tabs
 * so their order is mirrored. The view then clears the selection flag on one tab whose index
 * depends on the direction.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using evderel.Constants;
using evderel.ViewModels;

namespace evderel.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class _ControlTabViewForDetails : ContentView
    {
        public _ControlTabViewForDetails()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // A bare throw rethrows with the original stack trace, so a XAML load failure
                // still stops construction after it is logged.
                throw;
            }
            try
            {
                if (evderel.Services.Helper.IsRtl)
                {
                    // The tabs are captured by reference before any move, so later Remove calls
                    // find the right item even after the indices shift.
                    var _homePage = tabMain.Items[(int)MainTab.Home];
                    var _shopPage = tabMain.Items[(int)MainTab.Shop];
                    var _promotionPage = tabMain.Items[(int)MainTab.Offers];
                    var _loginPage = tabMain.Items[(int)MainTab.Login];
                    var _otherSectionTab = tabMain.Items[(int)MainTab.Other];

                    // Each pair puts one tab at a fixed slot, giving Other, Login, Offers, Shop,
                    // Home at indices 0 to 4.
                    tabMain.Items.Remove(_homePage); tabMain.Items.Insert(4, _homePage);
                    tabMain.Items.Remove(_otherSectionTab); tabMain.Items.Insert(0, _otherSectionTab);

                    tabMain.Items.Remove(_shopPage); tabMain.Items.Insert(3, _shopPage);
                    tabMain.Items.Remove(_promotionPage); tabMain.Items.Insert(2, _promotionPage);
                    tabMain.Items.Remove(_loginPage); tabMain.Items.Insert(1, _loginPage);
                }
            }
            catch (Exception exp)
            {
                Console.Write(exp.Message);
                throw;
            }


            // In right-to-left layouts index 4 now holds the Home tab.
            if (evderel.Services.Helper.IsRtl)
                tabMain.Items[4].IsSelected = false;
            else
                tabMain.Items[0].IsSelected = false;

            var _parent = (HomeViewModel)this.BindingContext;

        }
    }
}
