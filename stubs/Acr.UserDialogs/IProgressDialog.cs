// Stand-in for Acr.UserDialogs: a loading indicator is a progress object listed in UserDialogs.Loadings while shown.
using System;

namespace Acr.UserDialogs
{
    /// <summary>
    /// A loading indicator; disposing it hides it.
    /// </summary>
    public interface IProgressDialog : IDisposable
    {
        string Title { get; set; }

        int PercentComplete { get; set; }

        void Show();

        void Hide();
    }

    class ProgressDialog : IProgressDialog
    {
        public string Title { get; set; }

        public int PercentComplete { get; set; }

        public void Show()
        {
            lock (UserDialogs.Shown)
            {
                if (!UserDialogs.Shown.Contains(this))
                    UserDialogs.Shown.Add(this);
            }
        }

        public void Hide()
        {
            lock (UserDialogs.Shown)
                UserDialogs.Shown.Remove(this);
        }

        public void Dispose()
        {
            Hide();
        }
    }
}
