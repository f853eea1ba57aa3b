/*
 * Holds two flags, Synced and Expandaded, each raising a change notification through SetProperty
 * when set.
 */
using FFImageLoading;
using PrilaTec.Classes;
using PrilaTec.Classes.Entities;
using Midavo.Mobile.Extensions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace PrilaTec.ViewModels.Packing
{
    public class ReadGroup : BaseClass
    {
        /// <summary>
        /// Leaves both flags at false.
        /// </summary>
        public ReadGroup()
        {

        }
        /// <summary>
        /// Both values go through the properties rather than the fields.
        /// </summary>
        public ReadGroup(bool Synced, bool Expandaded)
        {
            this.Synced = Synced;
            this.Expandaded = Expandaded;
        }
        public bool Synced { get => _Synced; set => SetProperty(ref _Synced, value); }
        public bool Expandaded { get => _Expandaded; set => SetProperty(ref _Expandaded, value); }

        private bool _Synced;
        private bool _Expandaded;


    }

}
