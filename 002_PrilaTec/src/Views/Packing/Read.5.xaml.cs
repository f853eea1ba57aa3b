using System;
using PrilaTec.ViewModels.Packing;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Packing {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Read : ContentPage {
        public Read() {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Width is the laid-out size and stays -1 until the first layout pass, so at this
            // point it may print -1.
            Console.WriteLine(StopProductionButton.Width);
            // HeightRequest prints the requested height, -1 when unset, not the rendered height.
            Console.WriteLine(StopProductionButton.HeightRequest);
            Console.WriteLine(StopProductionButton.BackgroundColor);
        }
    }
}
