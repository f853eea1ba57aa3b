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
    /// Renderer nativo do DatePicker
    /// </summary>
    public class DatePickerRender : DatePickerRenderer
    {
        #region Properties
        /// <inheritdoc />
        /// <summary>
        /// Objeto DatePickerEntry específico
        /// </summary>
        public DatePickerEntry ElementV2 => Element as DatePickerEntry;
        #endregion

        #region Constructors
        /// <summary>
        /// Xamarin.Forms renderers take the Android context, which the base class uses to build the
        /// native control.
        /// </summary>
        public DatePickerRender(Context context) : base(context)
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
        /// Método chamado na alteração do elemento
        /// </summary>
        /// <param name="e">Informaçções do evento</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            // Chama a execução do método base
            base.OnElementChanged(e);
            // Converte o Control atual para o tipo específico
            var lpControl = (Element as DatePickerEntry);
            // Valida se o Control foi convertido
            if (lpControl != null)
            {
                // Atualiza o alinhamento do objeto
                SetTextAlignment(lpControl);
                // Atualiza o Texto do objeto
                SetNullableText(lpControl);
                // Atualiza o Placeholder do objeto
                SetPlaceholder(lpControl);
                // Atualiza a cor do Placeholder do objeto
                SetPlaceholderTextColor(lpControl);
            }
        }
        /// <inheritdoc />
        /// <summary>
        /// Alteração de propriedades do objeto
        /// </summary>
        /// <param name="sender">Objeto que executou a alteração</param>
        /// <param name="e">Informações do evento</param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This hard cast assumes the element is always a DatePickerEntry; a plain DatePicker
            // would throw here.
            var element = (DatePickerEntry)Element;
            // Only corner radius and border color rebuild the background; other styling values
            // take effect the next time UpdateControl runs.
            if (e.PropertyName == DatePickerEntry.CornerRadiusProperty.PropertyName
                || e.PropertyName == DatePickerEntry.BorderColorProperty.PropertyName)
            {
                UpdateControl();
            }
            else if (e.PropertyName == DatePickerEntry.NullableDateProperty.PropertyName)
            {
                // Only a null date clears the text; a date that has a value is left for the base
                // renderer to display.
                SetNullableText(element);
            }
            else if (e.PropertyName == DatePickerEntry.PlaceholderProperty.PropertyName)
            {
                SetPlaceholder(element);
            }
            else if (e.PropertyName == DatePickerEntry.PlaceholderTextColorProperty.PropertyName)
            {
                SetPlaceholderTextColor(element);
            }
            else if (e.PropertyName == DatePickerEntry.TextAlignmentProperty.PropertyName)
            {
                SetTextAlignment(element);
            }

            // The base handler runs after the custom handling, so base updates to text and
            // background follow these changes.
            base.OnElementPropertyChanged(sender, e);
        }
        /// <summary>
        /// Define o alinhamento do texto do Entry
        /// </summary>
        /// <param name="view">Entry a ser alterado</param>
        void SetTextAlignment(DatePickerEntry view)
        {
            // Define o Alinhamento do texto com base no Enum
            switch (view.TextAlignment)
            {
                // Center maps to horizontal centering only; the vertical gravity is not kept.
                case XFTextAlignment.Center:
                    Control.Gravity = Android.Views.GravityFlags.CenterHorizontal;
                    break;
                case XFTextAlignment.End:
                    Control.Gravity = Android.Views.GravityFlags.End;
                    break;
                case XFTextAlignment.Start:
                    Control.Gravity = Android.Views.GravityFlags.Start;
                    break;
                default:
                    // Any other alignment value leaves the current gravity unchanged.
                    return;
            }
        }
        /// <summary>
        /// Define a data quando a mesma está nula
        /// </summary>
        /// <param name="view">Entry a ser alterado</param>
        void SetNullableText(DatePickerEntry view)
        {
            // Valida se não pode vir definição
            if (!view.NullableDate.HasValue)
            {
                // Realiza o Clear do texto do objeto
                Control.Text = string.Empty;
            }
        }
        /// <summary>
        /// Define o Placeholder do DatePickerEntry
        /// </summary>
        /// <param name="view">Entry a ser alterado</param>
        void SetPlaceholder(DatePickerEntry view)
        {
            // Define o Placeholder do objeto de acordo com as informações da View
            Control.Hint = view.Placeholder;
        }
        /// <summary>
        /// Define a cor do Placeholder do DatePickerEntry
        /// </summary>
        /// <param name="view">Entry a ser alterado</param>
        void SetPlaceholderTextColor(DatePickerEntry view)
        {
            // Valida se a informação foi fornecida
            if (view.PlaceholderTextColor != Color.Default)
            {
                // Altera a cor do texto do Placeholder
                Control.SetHintTextColor(view.PlaceholderTextColor.ToAndroid());
            }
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
                // Called before the native control exists too, for example from UpdateBackground
                // early on; in that case nothing is done.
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
