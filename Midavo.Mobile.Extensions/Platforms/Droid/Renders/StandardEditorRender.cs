using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using Midavo.Mobile.Extensions.Renders;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Midavo.Mobile.Extensions.Platforms.Droid.Renders
{
    /// <inheritdoc />
    /// <summary>
    /// Editor Renderer customizado
    /// </summary>
    public class StandardEditorRender : EditorRenderer
    {
        #region Constructors
        /// <summary>
        /// Xamarin.Forms renderers take the Android context, which the base class uses to build the
        /// native control.
        /// </summary>
        public StandardEditorRender(Context context) : base(context)
        {
            
        }
        #endregion

        #region Properties
        /// <inheritdoc />
        /// <summary>
        /// Objeto StandardEditor atrelado
        /// </summary>
        public StandardEditor ElementV2 => Element as StandardEditor;
        #endregion

        #region Methods
        /// <inheritdoc />
        /// <summary>
        /// Create Native Control
        /// </summary>
        /// <returns>The Native Object</returns>
        protected override FormsEditText CreateNativeControl()
        {
            // Recupera o objeto nativo para customizar
            var control = base.CreateNativeControl();
            // Realiza o update do controle
            UpdateControl(control);
            // Retorna o texto customizado
            return control;
        }
        /// <inheritdoc />
        /// <summary>
        /// Método chamado na alteração de propriedades do objeto
        /// </summary>
        /// <param name="sender">Objeto que originou a alteração</param>
        /// <param name="e">Objeto de chamada do método</param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Cornerradius
            if (e.PropertyName == StandardEntry.CornerRadiusProperty.PropertyName)
            {
                // The property names are checked against StandardEntry's bindable properties; only
                // matching names cause a rebuild.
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
        /// <inheritdoc />
        /// <summary>
        /// Atualiza o fundo do objeto nativo
        /// </summary>
        protected override void UpdateBackground()
        {
            // Replaces the base background with the rounded drawable whenever the base renderer
            // refreshes the background.
            UpdateControl();
        }
        /// <summary>
        /// Atualiza o objeto do renderer
        /// </summary>
        protected void UpdateControl()
        {
            UpdateControl(Control);
        }
        /// <summary>
        /// Atualiza a formatação do objeto nativo de acordo com as configurações do objeto
        /// </summary>
        /// <param name="control">Objeto a ser atualizado</param>
        protected void UpdateControl(FormsEditText control)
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
            else if(ElementV2.CornerRadius > 0)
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
