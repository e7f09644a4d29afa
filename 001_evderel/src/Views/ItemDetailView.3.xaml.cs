using System.Diagnostics;
using evderel.Context;
using evderel.Helper;
using evderel.ViewModels;
using evderel.ViewModels.Base;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemDetailView
    {
        public ItemDetailView()
        {
            InitializeComponent();

            // The handler runs on every appearance, not only the first, so the selection is
            // rebuilt each time the page comes back into view.
            this.Appearing += ItemDetailViewOnAppearing;
        }


        private void ItemDetailViewOnAppearing(object sender, System.EventArgs e)
        {
            if (BindingContext is ItemDetailViewModel vm)
            {
                // Any other source page leaves SelectedItem as it was set before.
                switch (vm.InternalPage)
                {
                    case ViewEnum.CategoryView:
                        vm.SelectedItem = vm.Items[vm.ClickedItemFromCategoryView];
                        break;
                    case ViewEnum.SearchView:
                        vm.SelectedItem = vm.Items[vm.ClickedItemFromSearchView];
                        break;
                    case ViewEnum.TagView:
                        // Tag taps index IncomingItems, while the other source pages index Items.
                        vm.SelectedItem = vm.IncomingItems[vm.ClickedItemFromTagView];
                        break;
                    case ViewEnum.PromotionView:
                        vm.SelectedItem = vm.Items[vm.ClickedItemFromPromotionView];
                        break;
                    default:
                        break;
                }

                // With no selection the page keeps its previous title.
                if (vm.SelectedItem != null)
                {
                    vm.Title = vm.SelectedItem.Name;
                }

                // In offline mode both lists are reloaded from local storage and the selection is
                // picked again, so the page shows the stored copy of the tapped item.
                if (vm.OfflineSwitch)
                {
                    vm.Title = vm.SelectedItem.Name;
                    vm.Items = ItemsContext.GetItems();
                    vm.IncomingItems = ItemsContext.GetIncomingItems();

                    if (vm.Items.Count > 0)
                    {
                        switch (vm.InternalPage)
                        {
                            case ViewEnum.CategoryView:
                                vm.SelectedItem = vm.Items[vm.ClickedItemFromCategoryView];
                                break;
                            case ViewEnum.SearchView:
                                vm.SelectedItem = vm.Items[vm.ClickedItemFromSearchView];
                                break;
                            case ViewEnum.TagView:
                                vm.SelectedItem = vm.IncomingItems[vm.ClickedItemFromTagView];
                                break;
                            case ViewEnum.PromotionView:
                                vm.SelectedItem = vm.Items[vm.ClickedItemFromPromotionView];
                                break;
                            default:
                                break;
                        }

                        if (vm.SelectedItem != null)
                        {
                            // Reads the first entry, so a selected item must carry at least one
                            // image here.
                            vm.FirstImageUrl = vm.SelectedItem.ImageCollection[0].Image;
                        }
                    }
                }
                else
                {
                    if (vm.Items.Count > 0)
                    {
                        switch (vm.InternalPage)
                        {
                            case ViewEnum.CategoryView:
                                vm.SelectedItem = vm.Items[vm.ClickedItemFromCategoryView];
                                break;
                            case ViewEnum.SearchView:
                                vm.SelectedItem = vm.Items[vm.ClickedItemFromSearchView];
                                break;
                            case ViewEnum.TagView:
                                vm.SelectedItem = vm.IncomingItems[vm.ClickedItemFromTagView];
                                break;
                            case ViewEnum.PromotionView:
                                vm.SelectedItem = vm.Items[vm.ClickedItemFromPromotionView];
                                break;
                            default:
                                break;
                        }

                        if (vm.SelectedItem != null)
                        {
                            vm.FirstImageUrl = vm.SelectedItem.ImageCollection[0].Image;
                        }
                    }
                }

                if (vm.SelectedItem != null)
                {
                    Debug.WriteLine("SelectedItnemImageCollection count:   " + vm.SelectedItem.ImageCollection?.Count);

                    // A null or empty gallery leaves the view model's previous ImageCollection
                    // untouched rather than clearing it.
                    if (vm.SelectedItem.ImageCollection?.Count != null && vm.SelectedItem.ImageCollection?.Count != 0)
                    {
                        vm.ImageCollection = vm.SelectedItem.ImageCollection;
                    }
                }
            }
        }
    }
}
