// Stand-in for Prism.Navigation's interfaces: the navigation service and the callbacks that a page's
// view model may implement (see PageNavigationService for when each is called).
using System.Threading.Tasks;

namespace Prism.Navigation
{
    /// <summary>
    /// Navigates from the page it was handed to (a view model's), or from the app's top page.
    /// </summary>
    public interface INavigationService
    {
        Task NavigateAsync(string name);
        Task NavigateAsync(string name, INavigationParameters parameters);
        Task NavigateAsync(string name, params (string Key, object Value)[] parameters);
        Task NavigateAsync(string name, INavigationParameters parameters, bool? useModal, bool animated);
        Task GoBackAsync();
        Task GoBackAsync(INavigationParameters parameters);
        Task GoBackAsync(params (string Key, object Value)[] parameters);
    }

    public interface INavigationParameters
    {
        bool TryGetValue<T>(string key, out T value);
    }

    /// <summary>
    /// Called once, when the page is created for a navigation, before it is shown.
    /// </summary>
    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware
    {
    }

    /// <summary>
    /// Called before the page is left; false keeps it.
    /// </summary>
    public interface IConfirmNavigation
    {
        bool CanNavigate(INavigationParameters parameters);
    }

    /// <summary>
    /// Called when the page is taken off for good.
    /// </summary>
    public interface IDestructible
    {
        void Destroy();
    }
}
