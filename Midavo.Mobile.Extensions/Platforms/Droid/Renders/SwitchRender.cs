using Android.Content;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using XFSwitch = Xamarin.Forms.Switch;

namespace Midavo.Mobile.Extensions.Platforms.Droid.Renders
{
    /// <summary>
    /// Replaces the native control with an Android Switch that shows the element's text labels.
    /// </summary>
    public class SwitchRender : SwitchRenderer
    {
        #region Class variables

        // Declaração do contexto do aplicativo.
        protected Context _context;

        #endregion

        #region Constructors

        public SwitchRender(Context context) : base(context)
        {
            // The context is kept because the replacement Switch is built in OnElementChanged.
            _context = context;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        /// <summary>
        /// This method is called when the custom renderer is created, so you create and connect to the new Android view.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnElementChanged(ElementChangedEventArgs<XFSwitch> e)
        {
            //Chamando o evento no construtor base
            base.OnElementChanged(e);

            //Criando o evento para avaliar se o novo e o antigo elemento não são nulos
            if (e.OldElement != null || Element == null)
                return;

            // If the element is a plain Xamarin.Forms Switch, the cast gives null and the labels
            // stay unset.
            var element = Element as Midavo.Mobile.Extensions.Renders.Switch;

            //Criando e instanciando um novo Switch.
            var s = new Android.Widget.Switch(_context)
            {
                ShowText = true,
                Text = element?.Text,
                TextOn = element?.TextOn,
                TextOff = element?.TextOff
            };

            // Runs only when there is no old element, so the native switch is created once for the
            // first element.
            SetNativeControl(s);
        }

        #endregion
    }
}
