// Stand-in for Prism's container abstraction over DryIoc: registrations of pages, dialogs and
// services, and construction of pages, view models and dialogs by constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Xamarin.Forms;

namespace Prism.Ioc
{
    /// <summary>
    /// What App.RegisterTypes registers. A name left out is the view's class name.
    /// </summary>
    public interface IContainerRegistry
    {
        /// <summary>
        /// A page reached by name; its BindingContext is left as the page sets it.
        /// </summary>
        void RegisterForNavigation<TView>(string name = null) where TView : Page;

        /// <summary>
        /// A page reached by name, with a new TViewModel as its BindingContext.
        /// </summary>
        void RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page;

        /// <summary>
        /// A dialog shown by name: the view with a new TViewModel (an IDialogAware) as its BindingContext.
        /// </summary>
        void RegisterDialog<TView, TViewModel>(string name = null) where TView : View where TViewModel : IDialogAware;

        /// <summary>
        /// One TTo, made when first needed, for every TFrom asked for.
        /// </summary>
        void RegisterSingleton<TFrom, TTo>() where TTo : TFrom;
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);
        T Resolve<T>();
    }

    /// <summary>
    /// Builds a type with its public constructor of most parameters that can all be given:
    /// registered types, INavigationService (the one of the page being built, else a new one for the
    /// top page) and IDialogService.
    /// </summary>
    internal class Container : IContainerRegistry, IContainerProvider
    {
        private readonly Dictionary<Type, Func<object>> _services = new Dictionary<Type, Func<object>>();
        private readonly IDialogService _dialogService;

        public Container()
        {
            _dialogService = new DialogService(this);
        }

        internal Dictionary<string, (Type View, Type ViewModel)> Pages { get; } = new Dictionary<string, (Type View, Type ViewModel)>();
        internal Dictionary<string, (Type View, Type ViewModel)> Dialogs { get; } = new Dictionary<string, (Type View, Type ViewModel)>();

        public void RegisterForNavigation<TView>(string name = null) where TView : Page
        {
            Pages[name ?? typeof(TView).Name] = (typeof(TView), null);
        }

        public void RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page
        {
            Pages[name ?? typeof(TView).Name] = (typeof(TView), typeof(TViewModel));
        }

        public void RegisterDialog<TView, TViewModel>(string name = null) where TView : View where TViewModel : IDialogAware
        {
            Dialogs[name ?? typeof(TView).Name] = (typeof(TView), typeof(TViewModel));
        }

        public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            object instance = null;
            _services[typeof(TFrom)] = () => instance ?? (instance = Build(typeof(TTo), null));
        }

        public object Resolve(Type type)
        {
            return Resolve(type, null);
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        internal object Resolve(Type type, INavigationService navigation)
        {
            if (_services.TryGetValue(type, out var factory))
                return factory();
            if (type == typeof(INavigationService))
                return navigation ?? new PageNavigationService(this);
            if (type == typeof(IDialogService))
                return _dialogService;
            return Build(type, navigation);
        }

        private object Build(Type type, INavigationService navigation)
        {
            var constructor = type.GetConstructors()
                .Where(c => c.GetParameters().All(p => CanResolve(p.ParameterType)))
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault() ?? throw new InvalidOperationException($"No constructor of {type} has parameters that can all be resolved.");
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType, navigation)).ToArray());
        }

        private bool CanResolve(Type type)
        {
            return _services.ContainsKey(type) || type == typeof(INavigationService) || type == typeof(IDialogService);
        }
    }
}
