using Midavo.Enumerations;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Midavo.API.Fact.Client.Models;

namespace PrilaTec.Views.Packing
{
	public partial class Info : global::Xamarin.Forms.ContentPage
	{
		[System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private global::Xamarin.Forms.FlexLayout llImgs;

		private void __InitComponentRuntime()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::PrilaTec.Views.Packing.Info));
			llImgs = ((global::Xamarin.Forms.FlexLayout)global::Xamarin.Forms.NameScopeExtensions.FindByName(this, "llImgs"));
		}
	}
}
