/*
 * Abstract base for page view models that plugs into Prism's navigation and page lifecycle, with
 * each hook an empty virtual method for subclasses to override. It holds the navigation service
 * passed to the constructor and the shared dialog service, and exposes bindable page state such as
 * Title, IsBusy, IsRefreshing, CanNavigate and a validation group. Setting IsActive to a new value
 * calls OnActiveChanged, which raises IsActiveChanged.
 */
using Acr.UserDialogs;
using Prism.AppModel;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using Midavo.Mobile.Extensions.Validations;
using Midavo.API.Fact.Client.Exceptions;

namespace PrilaTec.Classes
{
    public abstract class BaseViewModel : BindableBase, IInitialize, INavigationAware, INavigatedAware, IActiveAware, IDestructible, IConfirmNavigation, IPageLifecycleAware
    {
        protected INavigationService NavigationService { get; private set; }
        protected IUserDialogs Dialogs { get; }

        public event EventHandler IsActiveChanged;

        private string _Title = "";
        public string Title
        {
            get => _Title;
            set => SetProperty(ref _Title, value);
        }

        private bool _IsBusy;
        public bool IsBusy
        {
            get => _IsBusy;
            set => SetProperty(ref _IsBusy, value);
        }

        private bool _IsRefreshing;
        public bool IsRefreshing
        {
            get => _IsRefreshing;
            set => SetProperty(ref _IsRefreshing, value);
        }

        private bool _IsActive;
        public bool IsActive
        {
            get => _IsActive;
            // SetProperty runs the callback only when the value really changes, so assigning the
            // same value raises neither PropertyChanged nor IsActiveChanged.
            set => SetProperty(ref _IsActive, value, () => OnActiveChanged(value));
        }

        private bool _canNavigate = true;
        public bool CanNavigate
        {
            get => _canNavigate;
            set => SetProperty(ref _canNavigate, value);
        }

        private Midavo.Mobile.Extensions.Validations.Group _ValidationGroup;
        public Midavo.Mobile.Extensions.Validations.Group ValidationGroup
        {
            get { return _ValidationGroup; }
            set { SetProperty(ref _ValidationGroup, value); }
        }

        public BaseViewModel(INavigationService navigationService)
        {
            this.NavigationService = navigationService;
            // Dialogs comes from the Acr.UserDialogs static instance, so subclasses pass only the
            // navigation service to this constructor.
            this.Dialogs = UserDialogs.Instance;
        }

        public virtual void Initialize(INavigationParameters parameters) { }

        public virtual void OnNavigatedFrom(INavigationParameters parameters) { }
        public virtual void OnNavigatedTo(INavigationParameters parameters) { }
        public virtual void OnNavigatingTo(INavigationParameters parameters) { }

        public virtual void Destroy() { }

        /// <summary>
        /// Overrides should call the base method to keep IsActiveChanged firing.
        /// </summary>
        public virtual void OnActiveChanged(bool IsActive)
        {
            this.IsActiveChanged?.Invoke(this, EventArgs.Empty);
        }

        public virtual bool OnBeforeNavigate(INavigationParameters parameters)
        {
            return true;
        }

        /// <summary>
        /// Explicit implementation routes Prism's confirm-navigation check to the overridable
        /// OnBeforeNavigate; returning false there stops the navigation.
        /// </summary>
        bool IConfirmNavigation.CanNavigate(INavigationParameters parameters)
        {
            return OnBeforeNavigate(parameters);
        }

        public virtual void OnAppearing()
        {
        }

        public virtual void OnDisappearing()
        {
        }
    }
}
