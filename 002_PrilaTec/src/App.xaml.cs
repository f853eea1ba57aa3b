using Prism;
using Prism.DryIoc;
using Prism.Ioc;
using Acr.UserDialogs;
using PrilaTec.Classes;
using PrilaTec.Dialogs;
using Midavo.Extensions;
using Xamarin.Essentials;
using Midavo.API.Fact.Client.Serializable;
using Midavo.API.Fact.Client.Calls;
using Midavo.API.Fact.Client.Entities;
using System.Security.Cryptography;
using Essential.Interfaces;
using Prism.Services.Dialogs;
using PrilaTec.Behaviors;
using PrilaTec;
using PrilaTec.Mobile.Core.Services.Navigation;
using PrilaTec.Mobile.Core.Services.Database;
using Xamarin.Forms.Xaml;
using Prism.Services;

namespace PrilaTec
{
    public partial class App : PrismApplication
    {
    }
}
