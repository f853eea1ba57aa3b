/*
 * Collects Validation objects and publishes their combined state to the bound view model through
 * OneWayToSource properties: IsValid, the list of messages, a count and the messages joined with
 * line breaks. Add and Remove only change membership. ForceValidate runs every validation and then
 * Update, while Update alone reads each validation's current IsValid without running it again.
 */
using Midavo.Mobile.Extensions.Behaviors;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Midavo.Mobile.Extensions.Validations
{
    public class Group : BindableObject
    {
        /// <summary>
        /// Defaults to true, so an empty or never-updated group reports valid.
        /// </summary>
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(
            "IsValid",
            typeof(bool),
            typeof(Group),
            true,
            BindingMode.OneWayToSource);
        public bool IsValid
        {
            get => (bool)GetValue(IsValidProperty);
            set => SetValue(IsValidProperty, value);
        }
        public static readonly BindableProperty ErrosProperty = BindableProperty.Create(
            "Erros",
            typeof(IList<string>),
            typeof(Group),
            null,
            BindingMode.OneWayToSource);
        public static readonly BindableProperty TotalErrosProperty = BindableProperty.Create(
            "TotalErros",
            typeof(int),
            typeof(Group),
            0,
            BindingMode.OneWayToSource);
        public int TotalErros
        {
            get => (int)GetValue(TotalErrosProperty);
            set => SetValue(TotalErrosProperty, value);
        }
        public IList<string> Erros
        {
            get => (IList<string>)GetValue(ErrosProperty);
            set => SetValue(ErrosProperty, value);
        }
        public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create(
            "ErrorMessage",
            typeof(string),
            typeof(Group),
            "",
            BindingMode.OneWayToSource);
        public string ErrorMessage
        {
            get => (string)GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }

        protected IList<Validation> _Validations;
        
        public Group()
        {
            _Validations = new List<Validation>();
        }

        /// <summary>
        /// Changing membership does not recompute the published state; call Update or ForceValidate
        /// afterwards.
        /// </summary>
        public void Add(Validation Validation)
        {
            _Validations.Add(Validation);
        }

        public void Remove(Validation Validation)
        {
            _Validations.Remove(Validation);
        }

        public void ForceValidate()
        {
            foreach (Validation validation in _Validations)
                validation.Validate();
            Update();
        }

        public void Update()
        {
            IsValid = !(_Validations?.Any(t => !t.IsValid) ?? false);
            // Example: two failing validations with messages A and B give Erros [A, B], TotalErros
            // 2 and ErrorMessage of A, a line break, then B. With none failing, the list is empty,
            // the count is 0 and the text is empty.
            Erros = _Validations.Where(b => !b.IsValid).Select(b => b.Message)?.ToList() ?? null;
            TotalErros = Erros?.Count() ?? 0;
            ErrorMessage = Erros == null ? "" : String.Join("\n", Erros);
        }
    }
}
