/*
 * Adds a tap-to-toggle password visibility icon to the Android EditText behind a Xamarin.Forms
 * entry. OnAttached reads IconColor from the matching shared effect on the element.
 * ConfigureControl tints the show-password drawable, places it at the end of the field and
 * installs an OnDrawableTouchListener that carries the same tint. Each tap on the icon then swaps
 * the text transformation and puts in a new icon tinted the same way.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Midavo.Mobile.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = Android.App.Application;
using Color = Xamarin.Forms.Color;
using EditText = Android.Widget.EditText;
using View = Android.Views.View;

namespace Midavo.Mobile.Extensions.Platforms.Droid.Effects
{
    public class ShowHidePass : PlatformEffect
    {
        protected override void OnAttached()
        {
            // The shared effect is found by type in the element's Effects list; if the element has
            // none, the control is left unchanged.
            var attached = Element.Effects.FirstOrDefault(e => e is Extensions.Effects.ShowHidePass);
            if (attached == null) return;
            var config = (Extensions.Effects.ShowHidePass)attached;
            ConfigureControl(config.IconColor);
        }

        protected override void OnDetached()
        {
        }

        private void ConfigureControl(Color color)
        {
            var entry = (EditText) Control;
            Drawable icon = Application.Context.GetDrawable(Resource.Drawable.avd_show_password);
            Android.Graphics.Color iconTint = Android.Graphics.Color.White;
            if (color != Color.White)
                iconTint = color.ToAndroid();
            // BlendModeColorFilter needs API 29 (Q), so older versions use the PorterDuff
            // overload; both paint the tint over the icon's opaque pixels (SrcAtop).
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                icon.SetColorFilter(new BlendModeColorFilter(iconTint, BlendMode.SrcAtop));
            else
                icon.SetColorFilter(iconTint, PorterDuff.Mode.SrcAtop);
            // Relative placement puts the icon in the end slot, which is the right side in
            // left-to-right layouts, where OnTouch measures it.
            entry.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, icon, null);
            entry.SetOnTouchListener(new OnDrawableTouchListener(iconTint));
        }
    }
    
    public class OnDrawableTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        /// <summary>
        /// Each replacement icon gets this tint, so it matches the first one.
        /// </summary>
        protected Android.Graphics.Color Color;
        public OnDrawableTouchListener(Android.Graphics.Color Color)
        {
            this.Color = Color;
        }
        
        public bool OnTouch(View v, MotionEvent e)
        {
            if (v is EditText editText)
                if (e.Action == MotionEventActions.Up)
                    if (e.GetX() >= (editText.Width - editText.GetCompoundDrawables()[2].Bounds.Width()))
                    {
                        Drawable icon = null;
                        // A null transformation means the text is shown in clear, so it is masked
                        // and the show icon is offered; otherwise the mask is removed and the hide
                        // icon is shown.
                        if (editText.TransformationMethod == null)
                        {
                            editText.TransformationMethod = PasswordTransformationMethod.Instance;
                            icon = Application.Context.GetDrawable(Resource.Drawable.avd_show_password);
                        }
                        else
                        {
                            editText.TransformationMethod = null;
                            icon = Application.Context.GetDrawable(Resource.Drawable.avd_hide_password);
                        }
                        
                        if (icon != null)
                        {
                            if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                                icon.SetColorFilter(new BlendModeColorFilter(Color, BlendMode.SrcAtop));
                            else
                                icon.SetColorFilter(Color, PorterDuff.Mode.SrcAtop);
                            editText.SetCompoundDrawablesRelativeWithIntrinsicBounds(
                                null, null, icon, null);
                        }
                        // Returning true consumes the release so the EditText does not handle it;
                        // touches elsewhere return false and get the field's normal handling.
                        return true;
                    }
            return false;
        }
    }
}
