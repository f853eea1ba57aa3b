// Stand-in for Prism's dialog service: a dialog's view is shown wrapped in a modal page over the
// current page, and taken off when its view model asks to close.
using System;
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Services.Dialogs
{
    internal class DialogService : IDialogService
    {
        private readonly Container _container;

        public DialogService(Container container)
        {
            _container = container;
        }

        /// <summary>
        /// Builds the view and its view model, calls OnDialogOpened, then pushes the modal page
        /// (unless the view model asked to close meanwhile). On RequestClose allowed by CanCloseDialog:
        /// pops the page, calls OnDialogClosed, then callback with the parameters. The hardware back
        /// button asks to close with no parameters.
        /// </summary>
        public async void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            try
            {
                var registration = _container.Dialogs[name];
                var view = (View)_container.Resolve(registration.View, null);
                var dialog = (IDialogAware)_container.Resolve(registration.ViewModel, null);
                var page = new DialogPage { Content = view, BindingContext = dialog };
                bool shown = false, closed = false;

                Action<IDialogParameters> close = null;
                close = async result =>
                {
                    if (closed || !dialog.CanCloseDialog())
                        return;

                    closed = true;
                    dialog.RequestClose -= close;
                    if (shown)
                        await page.Navigation.PopModalAsync();
                    dialog.OnDialogClosed();
                    callback?.Invoke(new DialogResult { Parameters = result ?? new DialogParameters() });
                };
                dialog.RequestClose += close;
                page.BackPressed = () => close(new DialogParameters());

                dialog.OnDialogOpened(parameters ?? new DialogParameters());
                if (!closed)
                {
                    await PageNavigationService.TopPage().Navigation.PushModalAsync(page);
                    shown = true;
                }
            }
            catch (Exception ex)
            {
                callback?.Invoke(new DialogResult { Exception = ex, Parameters = new DialogParameters() });
            }
        }

        /// <summary>
        /// The modal page holding a dialog's view; the view model is the BindingContext of both.
        /// </summary>
        private class DialogPage : ContentPage
        {
            public Action BackPressed { get; set; }

            protected override bool OnBackButtonPressed()
            {
                BackPressed();
                return true;
            }
        }
    }
}
