/*
 * Empty bindable base that gives plain model classes Prism's change notification through
 * SetProperty.
 */
using Acr.UserDialogs;
using Prism.AppModel;
using Prism.Mvvm;
using Prism.Navigation;

namespace PrilaTec.Classes
{
    public class BaseClass : BindableBase
    {
        public BaseClass()
        { }
    }
}
