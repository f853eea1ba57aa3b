// Stand-in for Acr.UserDialogs: alerts and confirms are modal pages with a title label, the message
// and OK / Cancel buttons, pushed over the current page; they complete when a button is tapped, or as Cancel on back.
// Loading indicators are listed in Loadings, where a text host reads them.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    /// <summary>
    /// The process-wide dialogs.
    /// </summary>
    public class UserDialogs : IUserDialogs
    {
        internal static readonly List<IProgressDialog> Shown = new List<IProgressDialog>();

        public static IUserDialogs Instance { get; } = new UserDialogs();

        /// <summary>
        /// Loading indicators now shown, oldest first; a host prints "busy: Title" for each.
        /// </summary>
        public static IProgressDialog[] Loadings
        {
            get
            {
                lock (Shown)
                    return Shown.ToArray();
            }
        }

        public void Alert(string message)
        {
            _ = AlertAsync(message);
        }

        public Task AlertAsync(string message, string title = null)
        {
            return Show(message, title, "OK", null);
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
        {
            return Show(message, title, okText ?? "OK", cancelText ?? "Cancel");
        }

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var dialog = new ProgressDialog { Title = title };
            if (show)
                dialog.Show();
            return dialog;
        }

        /// <summary>
        /// Pushes a modal page with the message and a button for each text; a cancelText of null
        /// leaves only OK. The result is true for OK, false for Cancel.
        /// </summary>
        static Task<bool> Show(string message, string title, string okText, string cancelText)
        {
            var result = new TaskCompletionSource<bool>();
            var buttons = new StackLayout { Orientation = StackOrientation.Horizontal };
            var page = new AlertPage
            {
                // The back key answers as Cancel.
                Back = async () =>
                {
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                    result.TrySetResult(false);
                },
                Content = new StackLayout
                {
                    Padding = 20,
                    Children =
                    {
                        new Label { Text = title, FontAttributes = FontAttributes.Bold, IsVisible = !string.IsNullOrEmpty(title) },
                        new Label { Text = message },
                        buttons
                    }
                }
            };

            void AddButton(string text, bool value)
            {
                var button = new Button { Text = text };
                button.Clicked += async (s, e) =>
                {
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                    result.TrySetResult(value);
                };
                buttons.Children.Add(button);
            }

            AddButton(okText, true);
            if (cancelText != null)
                AddButton(cancelText, false);

            Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.Navigation.PushModalAsync(page));
            return result.Task;
        }

        class AlertPage : ContentPage
        {
            public Action Back;

            protected override bool OnBackButtonPressed()
            {
                Back();
                return true;
            }
        }
    }
}
