/*
 * Validates one property of a visual element, read by reflection under PropertyName, against an
 * ordered list of validators, and publishes the result through IsValid and Message. Those two bind
 * one way to source, so the bound data receives the result. Validation runs when that property
 * changes, when the element loses focus and when IsActive changes. Each result moves the element
 * to the "Valid" or "Invalid" visual state and can swap its Style. An optional group gets the
 * behavior added on attach and removed on detach, and is updated after each loss of focus.
 */
using Midavo.Mobile.Extensions.Interfaces;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Midavo.Mobile.Extensions.Validations;

namespace Midavo.Mobile.Extensions.Behaviors
{
    public class Validation : Behavior<VisualElement>
    {
        public const string ValidVisualState = "Valid";
        public const string InvalidVisualState = "Invalid";
        public static readonly BindableProperty IsValidProperty;
        public static readonly BindableProperty MessageProperty;
        public static readonly BindableProperty IsActiveProperty;
        public static BindableProperty ValidationGroupProperty;
        public static BindableProperty ValidStyleProperty;
        public static BindableProperty InvalidStyleProperty;
        /// <summary>
        /// Checked in collection order; the first failing validator supplies the message and the
        /// rest are skipped.
        /// </summary>
        public ObservableCollection<IValidator> Validators { get; set; } = new ObservableCollection<IValidator>();
        public string PropertyName { get; set; } = "Text";
        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        static void OnPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as Validation)?.Validate();
        }

        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }


        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        public Group ValidationGroup
        {
            get => (Group)GetValue(ValidationGroupProperty);
            set => SetValue(ValidationGroupProperty, value);
        }

        public Style ValidStyle
        {
            get => (Style)GetValue(ValidStyleProperty);
            set => SetValue(ValidStyleProperty, value);
        }

        public Style InvalidStyle
        {
            get => (Style)GetValue(InvalidStyleProperty);
            set => SetValue(InvalidStyleProperty, value);
        }


        public bool Validate()
        {
            bool IsOk = true;
            string Msg = "";
            string Text = "";

            // While inactive no validator runs, so the element reports valid with an empty
            // message.
            if (IsActive)
                foreach (IValidator v in Validators)
                {
                    // The property must exist on the element's runtime type; a value that is not a
                    // string reaches the validator as null.
                    Text = (_Element.GetType().GetProperty(PropertyName).GetValue(_Element)) as string;
                    if (!v.Check(Text))
                    {
                        Msg = v.Message;
                        IsOk = false;
                        break;
                    }
                }

            IsValid = IsOk;
            Message = Msg;
            UpdateStyle(IsOk);

            return IsOk;
        }

        void UpdateStyle(bool Valid)
        {
            if (_Element == null) return;

            VisualStateManager.GoToState(_Element, Valid ? ValidVisualState : InvalidVisualState);

            // Style is changed only when at least one style is set; with only ValidStyle set, an
            // invalid result sets Style to null.
            if (ValidStyle != null || InvalidStyle != null)
                _Element.Style = Valid ? ValidStyle : InvalidStyle;

        }

        VisualElement _Element;

        /// <summary>
        /// ValidationGroup is read only here and at detach, so a group joins only if it is set
        /// before the behavior is attached.
        /// </summary>
        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);

            _Element = bindable as VisualElement;
            _Element.PropertyChanged += OnPropertyChanged;
            _Element.Unfocused += OnUnFocused;

            if (ValidationGroup != null)
                ValidationGroup.Add(this);
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            base.OnDetachingFrom(bindable);
            _Element.PropertyChanged -= OnPropertyChanged;
            _Element.Unfocused -= OnUnFocused;

            if (ValidationGroup != null)
                ValidationGroup.Remove(this);
        }

        /// <summary>
        /// Validates first, so the group's Update sees this behavior's current result.
        /// </summary>
        void OnUnFocused(object sender, FocusEventArgs e)
        {
            Validate();
            if (ValidationGroup != null)
                ValidationGroup.Update();
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == PropertyName)
                Validate();
        }

        /// <summary>
        /// IsValid starts true, so an element reads as valid until it is first checked; only
        /// IsActive has a change callback.
        /// </summary>
        static Validation()
        {
            MessageProperty = BindableProperty.Create("Message", typeof(string), typeof(Validation), null, BindingMode.OneWayToSource);
            IsValidProperty = BindableProperty.Create("IsValid", typeof(bool), typeof(Validation), true, BindingMode.OneWayToSource);
            IsActiveProperty = BindableProperty.Create("IsActive", typeof(bool), typeof(Validation), true, BindingMode.OneWay, propertyChanged: OnPropertyChanged);
            ValidationGroupProperty = BindableProperty.Create("ValidationGroup", typeof(Group), typeof(Validation), null, BindingMode.OneWay);
            ValidStyleProperty = BindableProperty.Create("ValidStyle", typeof(Style), typeof(Validation), null, BindingMode.OneWay);
            InvalidStyleProperty = BindableProperty.Create("InvalidStyle", typeof(Style), typeof(Validation), null, BindingMode.OneWay);
        }
    }
}
