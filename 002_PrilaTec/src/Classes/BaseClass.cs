using Acr.UserDialogs;
using Midavo.Mobile.Extensions.Apis;
using Midavo.Mobile.Extensions.DAL;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Prism.AppModel;
using Prism.Mvvm;
using Prism.Navigation;

namespace PrilaTec.Classes
{
    /// <summary>
    /// Shared bindable base for plain models that raise property change notifications.
    /// </summary>
    public class BaseClass : BindableBase
    {
        public BaseClass()
        { }
    }
}
