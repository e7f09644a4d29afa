/*
 * Builds one Autofac container and resolves types from it afterward. RegisterDependencies must run
 * before either Resolve overload, because _container stays null until Build is called. The eight
 * services are marked SingleInstance, so every resolve returns the same object. The sections and
 * view models get no lifetime call, so Autofac's default gives a new instance on each resolve.
 */
using System;
using System.Reflection;
using Autofac;
using evderel.Contracts.Repository;
using evderel.Contracts.Services.Data;
using evderel.Contracts.Services.General;
using evderel.Repository;
using evderel.Services.Data;
using evderel.Services.General;
using evderel.ViewModels.Base;

namespace evderel.Bootstrap
{
    /// <summary>
    /// The app's container: services are shared, tab sections and view models are new per request.
    /// </summary>
    public static class AppContainer
    {
        private static IContainer _container;

        public static void RegisterDependencies()
        {
            var builder = new ContainerBuilder();

            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();
            builder.RegisterType<DialogService>().As<IDialogService>().SingleInstance();
            builder.RegisterType<ConnectionService>().As<IConnectionService>().SingleInstance();
            builder.RegisterType<SettingsService>().As<ISettingsService>().SingleInstance();
            builder.RegisterType<GenericRepository>().As<IGenericRepository>().SingleInstance();
            builder.RegisterType<AuthenticationService>().As<IAuthenticationService>().SingleInstance();
            builder.RegisterType<CatalogDataService>().As<ICatalogDataService>().SingleInstance();
            builder.RegisterType<CartService>().As<ICartService>().SingleInstance();

            builder.RegisterType<TabHomeSection>().As<ITabHomeSection>();
            builder.RegisterType<TabShopSection>().As<ITabShopSection>();
            builder.RegisterType<TabPromotionSection>().As<ITabPromotionSection>();
            builder.RegisterType<TabLoginSection>().As<ITabLoginSection>();
            builder.RegisterType<TabOtherSection>().As<ITabOtherSection>();
            builder.RegisterType<DrawerMenuViewSection>().As<IDrawerMenuViewSection>();

            // This registers each class in this assembly that derives from ViewModelBase as its
            // own type, not as an interface, so view models must be resolved by their concrete
            // type. IsSubclassOf leaves out ViewModelBase itself.
            builder.RegisterAssemblyTypes(typeof(AppContainer).GetTypeInfo().Assembly)
                .Where(t => t.IsSubclassOf(typeof(ViewModelBase)));

            // Running RegisterDependencies a second time builds a new container and replaces this
            // one, along with all of its shared instances.
            _container = builder.Build();
        }

        public static object Resolve(Type type)
        {
            return _container.Resolve(type);
        }

        public static T Resolve<T>()
        {
            return _container.Resolve<T>();
        }
    }
}
