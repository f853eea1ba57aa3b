using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Views.Packing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Read : ContentPage
    {
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void __InitComponentRuntime()
        {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::PrilaTec.Views.Packing.Read));
            pgPackingRead = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentPage>(this, "pgPackingRead");
            BarCodeInput = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Midavo.Mobile.Extensions.Renders.StandardEntry>(this, "BarCodeInput");
            cvData = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.CollectionView>(this, "cvData");
        }
    }
}
