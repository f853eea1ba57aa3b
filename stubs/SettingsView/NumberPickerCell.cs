// Stand-in for AiForms SettingsView's NumberPickerCell: the title and a Picker of the numbers Min
// to Max, two-way with Number; a pick runs SelectedCommand with the number.
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace AiForms.Renderers
{
    /// <summary>
    /// Lists Min to Max in an inline Picker and maps index to number: Min 1 and Number 3 select
    /// index 2. The updating flag keeps programmatic changes from writing Number back or running
    /// SelectedCommand. This cell is a View, unlike AiForms' Cell.
    /// </summary>
    public class NumberPickerCell : CellBase
    {
        public static readonly BindableProperty MinProperty = BindableProperty.Create(nameof(Min), typeof(int), typeof(NumberPickerCell), 0,
            propertyChanged: (b, o, n) => ((NumberPickerCell)b).UpdateItems());

        public static readonly BindableProperty MaxProperty = BindableProperty.Create(nameof(Max), typeof(int), typeof(NumberPickerCell), 0,
            propertyChanged: (b, o, n) => ((NumberPickerCell)b).UpdateItems());

        public static readonly BindableProperty NumberProperty = BindableProperty.Create(nameof(Number), typeof(int), typeof(NumberPickerCell), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((NumberPickerCell)b).UpdatePicker());

        public static readonly BindableProperty PickerTitleProperty = BindableProperty.Create(nameof(PickerTitle), typeof(string), typeof(NumberPickerCell));

        public static readonly BindableProperty SelectedCommandProperty = BindableProperty.Create(nameof(SelectedCommand), typeof(ICommand), typeof(NumberPickerCell));

        private readonly Picker picker = new Picker();
        private bool updating;

        public NumberPickerCell()
        {
            picker.SetBinding(Picker.TitleProperty, new Binding(nameof(PickerTitle), source: this));
            picker.SelectedIndexChanged += OnPicked;
            Build(TitleLabel(), picker);
        }

        public int Min { get => (int)GetValue(MinProperty); set => SetValue(MinProperty, value); }

        public int Max { get => (int)GetValue(MaxProperty); set => SetValue(MaxProperty, value); }

        public int Number { get => (int)GetValue(NumberProperty); set => SetValue(NumberProperty, value); }

        public string PickerTitle { get => (string)GetValue(PickerTitleProperty); set => SetValue(PickerTitleProperty, value); }

        public ICommand SelectedCommand { get => (ICommand)GetValue(SelectedCommandProperty); set => SetValue(SelectedCommandProperty, value); }

        /// <summary>
        /// Refills the items with the numbers Min to Max.
        /// </summary>
        private void UpdateItems()
        {
            updating = true;
            picker.ItemsSource = Enumerable.Range(Min, Math.Max(0, Max - Min + 1)).ToList();
            updating = false;
            UpdatePicker();
        }

        /// <summary>
        /// Selects Number; none when it is out of range.
        /// </summary>
        private void UpdatePicker()
        {
            updating = true;
            picker.SelectedIndex = Number - Min;
            updating = false;
        }

        private void OnPicked(object sender, EventArgs e)
        {
            if (updating || picker.SelectedIndex < 0)
                return;
            Number = Min + picker.SelectedIndex;
            if (SelectedCommand?.CanExecute(Number) == true)
                SelectedCommand.Execute(Number);
        }
    }
}
