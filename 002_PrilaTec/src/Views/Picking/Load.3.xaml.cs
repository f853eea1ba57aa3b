using Midavo.API.Fact.Client;
using Midavo.Responses;
using PrilaTec.Permissions;
using PrilaTec.Strings;
using PrilaTec.Views.PendingGoods;
using OneLib.Base;
using OneLib.Database;
using OneLib.Database.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace PrilaTec.Views.Picking;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Load
{
    public Load()
    {
        // Builds the compiled XAML; it must run before any named element is used.
        InitializeComponent();
        // Hides the navigation bar this page would otherwise get when shown inside a
        // NavigationPage.
        NavigationPage.SetHasNavigationBar(this, false);
    }
}
