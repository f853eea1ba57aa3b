using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using Midavo.Mobile.Extensions.Renders;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using XFTextAlignment = Xamarin.Forms.TextAlignment;

namespace Midavo.Mobile.Extensions.Platforms.Droid.Renders
{
    /// <inheritdoc />
    /// <summary>
    /// Renderer nativo do Picker
    /// </summary>
    public class PickerEntryRender : PickerRenderer
    {
        #region Properties
        /// <inheritdoc />
        /// <summary>
        /// Objeto PickerEntry específico
        /// </summary>
        public PickerEntry ElementV2 => Element as PickerEntry;
        #endregion

        #region Constructors
        /// <summary>
        /// Xamarin.Forms renderers take the Android context, which the base class uses to build the
        /// native control.
        /// </summary>
        public PickerEntryRender(Context context) : base(context)
        {

        }
        #endregion

        #region Methods
        /// <inheritdoc />
        /// <summary>
        /// Cria o controle nativo
        /// </summary>
        /// <returns>A EditText script element.</returns>
        protected override EditText CreateNativeControl()
        {
            // Cria o objeto nativo
            var control = base.CreateNativeControl();
            // Atualiza o controle
            UpdateControl(control);
            // Retorna o objeto
            return control;
        }
        /// <inheritdoc />
        /// <summary>
        /// Atualiza o fundo do objeto nativo
        /// </summary>
        protected override void UpdateBackground()
        {
            // Chama a atualização do objeto
            UpdateControl();
        }
        /// <summary>
        /// Atualiza o objeto do renderer
        /// </summary>
        protected void UpdateControl()
        {
            // Chama a atualização do objeto nativo
            UpdateControl(Control);
        }
        /// <inheritdoc />
        /// <summary>
        /// Alteração de propriedades do objeto
        /// </summary>
        /// <param name="sender">Objeto que executou a alteração</param>
        /// <param name="e">Informações do evento</param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // CornerRadius
            if (e.PropertyName == StandardEntry.CornerRadiusProperty.PropertyName)
            {
                // The property names are checked against StandardEntry's bindable properties; a
                // PickerEntry property registered under the same name also matches.
                UpdateControl();
            }
            // BorderColor
            if (e.PropertyName == StandardEntry.BorderColorProperty.PropertyName)
            {
                UpdateControl();
            }
            // The base handler always runs after any custom handling.
            base.OnElementPropertyChanged(sender, e);
        }
        /// <summary>
        /// Atualiza a formatação do objeto nativo de acordo com as configurações do objeto
        /// </summary>
        /// <param name="control">Objeto a ser atualizado</param>
        protected void UpdateControl(EditText control)
        {
            // Valida se o objeto nativo foi preenchido
            if (control == null)
            {
                // Nothing is done while the native control does not exist yet.
                return;
            }
            // Cria o objeto de desenho do fundo do EditText
            GradientDrawable gradientDrawable = new GradientDrawable();
            // Define a cor de fundo do EditText
            gradientDrawable.SetColor((int)ElementV2.InputColor.ToAndroid());
            // Define o raio de borda caso esteja definido
            if (ElementV2.CornerRadius > 0)
            {
                // Define o raio de borda
                gradientDrawable.SetCornerRadius(Context.ToPixels(ElementV2.CornerRadius));
            }
            // Define o estilo de borda, apenas se a espessura de borda estiver definida
            if (ElementV2.BorderThickness > 0 && ElementV2.BorderColor != Color.Transparent)
            {
                // Define os parâmetros da borda
                gradientDrawable.SetStroke((int)Context.ToPixels(ElementV2.BorderThickness), ElementV2.BorderColor.ToAndroid());
            }
            else if (ElementV2.CornerRadius > 0)
            {
                // Define os parâmetros da borda
                gradientDrawable.SetStroke((int)Context.ToPixels(2), Color.LightGray.ToAndroid());
            }
            // Atualiza o padding do objeto
            control.SetPadding(
                (int)Context.ToPixels(ElementV2.Padding.Left),
                (int)Context.ToPixels(ElementV2.Padding.Top),
                (int)Context.ToPixels(ElementV2.Padding.Right),
                (int)Context.ToPixels(ElementV2.Padding.Bottom)
            );
            // Chama a atualização do plano de fundo do controle
            control.SetBackground(gradientDrawable);
        }
        #endregion
    }
}
