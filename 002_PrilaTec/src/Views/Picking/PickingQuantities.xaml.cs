using Essential.Fox.Interfaces;
using PrilaTec.Classes.Entities;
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
        }

        private void swMissing_Toggled(object sender, ToggledEventArgs e)
        {
            // Acts only when the switch is bound to a PickingDetail.
            if(((Switch)sender)?.BindingContext is PickingDetail detail) 
            {
                // Switching on keeps a LackingQtd that was already entered and only copies
                // MissingQtd when it is null; switching off clears it to null.
                if (e.Value)
                    detail.LackingQtd = detail.LackingQtd.HasValue ? detail.LackingQtd : detail.MissingQtd;
                else
                    detail.LackingQtd = null;
            }
        }
    }
}
