// Stand-in for Prism's page navigation: paths of registered page names, as the app's view models use
// them, over Xamarin.Forms' NavigationPage and modal stack. Without a platform no one raises a page's
// Appearing/Disappearing, so this service raises them for the pages it shows and hides.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.AppModel;
using Prism.Ioc;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>
    /// "/nav/Login" makes a new MainPage (a NavigationPage, if the first name is one, holding the
    /// pages named after it); "Settings" or "A/B" pushes onto the current NavigationPage (modally when
    /// useModal is true); each leading ".." goes back one page first.
    /// </summary>
    internal class PageNavigationService : INavigationService
    {
        /// <summary>
        /// True while this service pops a page itself, so Popped is not taken for the back button.
        /// </summary>
        private static bool _popping;

        private readonly Container _container;

        public PageNavigationService(Container container)
        {
            _container = container;
        }

        /// <summary>
        /// The page whose view model holds this service; null for the application's own.
        /// </summary>
        public Page Page { get; set; }

        public Task NavigateAsync(string name)
        {
            return NavigateAsync(name, null, null, true);
        }

        public Task NavigateAsync(string name, INavigationParameters parameters)
        {
            return NavigateAsync(name, parameters, null, true);
        }

        public Task NavigateAsync(string name, params (string Key, object Value)[] parameters)
        {
            return NavigateAsync(name, ToParameters(parameters), null, true);
        }

        public async Task NavigateAsync(string name, INavigationParameters parameters, bool? useModal, bool animated)
        {
            parameters = parameters ?? new NavigationParameters();
            var from = Page ?? TopPage();
            if (!CanNavigate(from, parameters))
                return;

            var segments = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (name.StartsWith("/"))
            {
                var pages = segments.Select(s => CreatePage(s, parameters)).ToList();
                foreach (var page in pages.Skip(1))
                    await pages[0].Navigation.PushAsync(page, false);

                var old = Application.Current.MainPage;
                Application.Current.MainPage = pages[0];
                Shown(from, Current(pages[0]), parameters, true);
                foreach (var page in old is NavigationPage oldNavigation ? oldNavigation.Navigation.NavigationStack.ToList() : new List<Page> { old })
                    (page?.BindingContext as IDestructible)?.Destroy();
                return;
            }

            var back = segments.TakeWhile(s => s == "..").Count();
            if (back > 0)
                from = await Back(from, back, parameters, back == segments.Length);

            foreach (var segment in segments.Skip(back))
            {
                var page = CreatePage(segment, parameters);
                if (useModal == true)
                    await from.Navigation.PushModalAsync(page, animated);
                else
                    await from.Navigation.PushAsync(page, animated);
                Shown(from, page, parameters, true);
                from = page;
            }
        }

        public Task GoBackAsync()
        {
            return GoBackAsync((INavigationParameters)null);
        }

        public Task GoBackAsync(params (string Key, object Value)[] parameters)
        {
            return GoBackAsync(ToParameters(parameters));
        }

        /// <summary>
        /// Pops this service's page (or the top page); the page returned to gets OnNavigatedTo with
        /// the parameters.
        /// </summary>
        public async Task GoBackAsync(INavigationParameters parameters)
        {
            parameters = parameters ?? new NavigationParameters();
            var page = Page ?? TopPage();
            if (CanNavigate(page, parameters))
                await Back(page, 1, parameters, true);
        }

        /// <summary>
        /// The page the user sees: the top modal page or the MainPage, inside its NavigationPage.
        /// </summary>
        internal static Page TopPage()
        {
            var main = Application.Current?.MainPage;
            return Current(main?.Navigation.ModalStack.LastOrDefault() ?? main);
        }

        private static Page Current(Page page)
        {
            return page is NavigationPage navigation ? navigation.CurrentPage : page;
        }

        private static bool CanNavigate(Page page, INavigationParameters parameters)
        {
            return !(page?.BindingContext is IConfirmNavigation confirm) || confirm.CanNavigate(parameters);
        }

        private static INavigationParameters ToParameters((string Key, object Value)[] parameters)
        {
            var result = new NavigationParameters();
            foreach (var parameter in parameters)
                result.Add(parameter.Key, parameter.Value);
            return result;
        }

        /// <summary>
        /// Builds the registered page and its view model (each given a service bound to the page),
        /// wires Appearing/Disappearing to IPageLifecycleAware and calls IInitialize. A NavigationPage
        /// also handles pages popped by the hardware back button.
        /// </summary>
        private Page CreatePage(string name, INavigationParameters parameters)
        {
            var registration = _container.Pages[name];
            var navigation = new PageNavigationService(_container);
            var page = (Page)_container.Resolve(registration.View, navigation);
            navigation.Page = page;
            if (registration.ViewModel != null)
                page.BindingContext = _container.Resolve(registration.ViewModel, navigation);

            page.Appearing += (sender, e) => (page.BindingContext as IPageLifecycleAware)?.OnAppearing();
            page.Disappearing += (sender, e) => (page.BindingContext as IPageLifecycleAware)?.OnDisappearing();
            (page.BindingContext as IInitialize)?.Initialize(parameters);
            if (page is NavigationPage navigationPage)
                navigationPage.Popped += (sender, e) =>
                {
                    // The hardware back button popped the page: same calls as GoBackAsync.
                    if (_popping)
                        return;
                    Shown(e.Page, navigationPage.CurrentPage, new NavigationParameters(), true);
                    (e.Page.BindingContext as IDestructible)?.Destroy();
                };
            return page;
        }

        /// <summary>
        /// After a page change: Disappearing of the page left, Appearing of the page shown, then
        /// OnNavigatedFrom to the left one's view model and (when arrived) OnNavigatedTo to the shown one's.
        /// </summary>
        private static void Shown(Page left, Page shown, INavigationParameters parameters, bool arrived)
        {
            if (left != null)
                ((IPageController)left).SendDisappearing();
            ((IPageController)shown).SendAppearing();
            (left?.BindingContext as INavigatedAware)?.OnNavigatedFrom(parameters);
            if (arrived)
                (shown.BindingContext as INavigatedAware)?.OnNavigatedTo(parameters);
        }

        /// <summary>
        /// Takes off the page (a modal page, or the top count pages of its NavigationPage), raises the
        /// lifecycle calls, destroys the pages taken off and returns the page now shown.
        /// </summary>
        private static async Task<Page> Back(Page page, int count, INavigationParameters parameters, bool arrived)
        {
            var removed = new List<Page> { page };
            if (Application.Current.MainPage.Navigation.ModalStack.Contains(page))
                await page.Navigation.PopModalAsync();
            else
            {
                var navigation = (NavigationPage)page.Parent;
                var stack = navigation.Navigation.NavigationStack;
                removed = stack.Skip(stack.Count - count).ToList();
                foreach (var below in removed.Take(count - 1))
                    navigation.Navigation.RemovePage(below);
                _popping = true;
                try
                {
                    await navigation.PopAsync();
                }
                finally
                {
                    _popping = false;
                }
            }

            var shown = TopPage();
            Shown(page, shown, parameters, arrived);
            foreach (var gone in removed)
                (gone.BindingContext as IDestructible)?.Destroy();
            return shown;
        }
    }
}
