namespace Midavo.Mobile.Extensions.Renders
{
    using Xamarin.Forms;

    /// <summary>
    /// Spinner for a row that is still loading. IsRunning and its bindable property come from
    /// ActivityIndicator.
    /// </summary>
    public class Loader : ActivityIndicator
    {
    }
}
