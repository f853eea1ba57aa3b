// Stand-in for Prism's page lifecycle interfaces.
using System;

namespace Prism.AppModel
{
    /// <summary>
    /// A page's view model hears of the page's Appearing and Disappearing.
    /// </summary>
    public interface IPageLifecycleAware
    {
        void OnAppearing();
        void OnDisappearing();
    }

    /// <summary>
    /// Declared by the app's view models; nothing here sets IsActive.
    /// </summary>
    public interface IActiveAware
    {
        bool IsActive { get; set; }
        event EventHandler IsActiveChanged;
    }
}
