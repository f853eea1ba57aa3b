// Stand-in for Xamarin.Essentials MediaPicker: the camera is a modal page asking for the path of an
// image file; OK returns that file, Cancel returns null.
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    /// <summary>
    /// A picked or captured file.
    /// </summary>
    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);

        public Task<Stream> OpenReadAsync()
        {
            return Task.FromResult<Stream>(File.OpenRead(FullPath));
        }
    }

    public static class MediaPicker
    {
        public static Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null)
        {
            var result = new TaskCompletionSource<FileResult>();
            var path = new Entry { Placeholder = "Image file path" };
            var ok = new Button { Text = "OK" };
            var cancel = new Button { Text = "Cancel" };
            var page = new ContentPage
            {
                Content = new StackLayout
                {
                    Padding = 20,
                    Children =
                    {
                        new Label { Text = options?.Title, FontAttributes = FontAttributes.Bold, IsVisible = !string.IsNullOrEmpty(options?.Title) },
                        path,
                        new StackLayout { Orientation = StackOrientation.Horizontal, Children = { ok, cancel } }
                    }
                }
            };

            ok.Clicked += async (s, e) =>
            {
                await Application.Current.MainPage.Navigation.PopModalAsync();
                // OK wraps whatever path was typed, without checking that the file exists;
                // Xamarin.Essentials returns only a photo the camera actually took.
                result.TrySetResult(new FileResult(path.Text));
            };
            cancel.Clicked += async (s, e) =>
            {
                await Application.Current.MainPage.Navigation.PopModalAsync();
                result.TrySetResult(null);
            };

            Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.Navigation.PushModalAsync(page));
            return result.Task;
        }
    }
}
