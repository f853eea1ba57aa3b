using PrilaTec.Classes.Entities;
using PrilaTec.Views.Picking.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickingQuantities : ContentPage
    {
        public PickingQuantities()
        {
            InitializeComponent();
            cvData.ItemTemplate = new DataTemplate(CreateQuantityView);
        }

        /// <summary>
        /// Sets the line's missing quantity, then tells the page's PickingQuantitiesViewModel; any
        /// other context throws InvalidCastException here.
        /// </summary>
        private void swMissing_Toggled(object sender, ToggledEventArgs e)
        {
            // Acts only when the switch is bound to a PickingDetail.
            if(((Switch)sender)?.BindingContext is PickingDetail detail) 
            {
                // Switched on for a line already lacking: the binding showing it, not the user.
                if (e.Value && detail.IsLacking)
                    return;
                // Switching on keeps a LackingQtd that was already entered and only copies
                // MissingQtd when it is null; switching off clears it to null.
                if (e.Value)
                    detail.LackingQtd = detail.LackingQtd.HasValue ? detail.LackingQtd : detail.MissingQtd;
                else
                    detail.LackingQtd = null;
            }

            var viewModel = (PickingQuantitiesViewModel)this.BindingContext;

            viewModel.ToggleMissing();
        }
    }
}
