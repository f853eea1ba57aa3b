/*
 * Bindable holder for a barcode, its load status and a message. Each setter raises change
 * notification through SetProperty.
 */
using PrilaTec.Classes;

namespace PrilaTec.ViewModels.Picking
{
    public class LoadItemStatus : BaseClass
    {
        private string _BarCode;
        public string BarCode
        {
            get => _BarCode;
            set => SetProperty(ref _BarCode, value);
        }

        private StatusEnum _Status;
        public StatusEnum Status
        {
            get => _Status;
            set => SetProperty(ref _Status, value);
        }

        private string _Msg;
        public string Msg
        {
            get => _Msg;
            set => SetProperty(ref _Msg, value);
        }

        /// <summary>
        /// Error is -1, below Loading and Success.
        /// </summary>
        public enum StatusEnum
        {
            Loading = 0,
            Success = 1,
            Error = -1
        }
    }
}
