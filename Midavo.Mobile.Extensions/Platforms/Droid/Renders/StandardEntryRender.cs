using Android.Content;
using Android.Graphics.Drawables;
using Android.Views.InputMethods;
using Android.Widget;
using AView = Android.Views.View;
using Android.Text;
using Android.Util;
using Midavo.Mobile.Extensions.Renders;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Midavo.Mobile.Extensions.Platforms.Droid.Renders
{
    /// <inheritdoc />
    /// <summary>
    /// Entry Renderer customizado
    /// </summary>
    public class StandardEntryRender : EntryRenderer
    {
        #region Constructors
        /// <summary>
        /// Xamarin.Forms renderers take the Android context, which the base class uses to build the
        /// native control.
        /// </summary>
        public StandardEntryRender(Context context) : base(context)
        {
            
        }
        #endregion

        #region Properties
        /// <inheritdoc />
        /// <summary>
        /// Objeto StandardEntry atrelado
        /// </summary>
        public StandardEntry ElementV2 => Element as StandardEntry;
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
        /// Método chamado na alteração do elemento de texto
        /// </summary>
        /// <param name="e">Informações da alteração</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            // The base runs first so Control exists before the handlers use it.
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                // The handler is attached to the new element and removed from the old one, so a
                // reused renderer never keeps a handler on a stale element.
                e.NewElement.PropertyChanging += OnPropertyChanging;
            }
            if (e.OldElement != null)
            {
                e.OldElement.PropertyChanging -= OnPropertyChanging;
            }
        }
        /// <summary>
        /// Método chamado na alteração de propriedades do objeto
        /// </summary>
        /// <param name="sender">Objeto que originou a alteração</param>
        /// <param name="e">Informações da alteração</param>
        void OnPropertyChanging(object sender, Xamarin.Forms.PropertyChangingEventArgs e)
        {
            // Valida se o teclado deve ser ocultado
            if ((ElementV2 != null)
                && (e.PropertyName == VisualElement.IsFocusedProperty.PropertyName)
                && (ElementV2.HideKeyboard))
            {
                // Realiza a ocultação do teclado
                var inputMethodManager = Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
                // Runs on PropertyChanging for IsFocused, so the keyboard is hidden both when
                // focus is gained and when it is lost.
                inputMethodManager.HideSoftInputFromWindow(Control.WindowToken, HideSoftInputFlags.None);
            }
        }
        /// <inheritdoc />
        /// <summary>
        /// Método chamado na alteração de propriedades do objeto
        /// </summary>
        /// <param name="sender">Objeto que originou a alteração</param>
        /// <param name="e">Objeto de chamada do método</param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // CornerRadius
            // BorderColor
            // BorderThickness
            // Padding
            // SelectAllOnFocus
            if (e.PropertyName == StandardEntry.CornerRadiusProperty.PropertyName)
            {
                // Each of these properties leads to a full rebuild of background, padding,
                // select-all and keyboard settings.
                UpdateControl();
            }
            else if (e.PropertyName == StandardEntry.BorderColorProperty.PropertyName)
            {
                UpdateControl();
            }
            else if (e.PropertyName == StandardEntry.BorderThicknessProperty.PropertyName)
            {
                UpdateControl();
            }
            else if (e.PropertyName == StandardEntry.PaddingProperty.PropertyName)
            {
                UpdateControl();
            }
            else if (e.PropertyName == StandardEntry.SelectAllOnFocusProperty.PropertyName)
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
            // SelectAllOnFocus
            control.SetSelectAllOnFocus(ElementV2.SelectAllOnFocus);
            // HideKeyboard
            control.ShowSoftInputOnFocus = !ElementV2.HideKeyboard;
        }
        #endregion
    }
}
