/*
 * Backs a modal barcode-scanning dialog whose result is the first numeric value read. The scanner
 * view passes each batch of detections to DetectedBarcodeCommand. A batch with no numeric value
 * sets IsScanning to true so scanning resumes. CloseCommand stops scanning and closes with no
 * value.
 */
using BarcodeScanner.Mobile.Core;
using PrilaTec.Classes;
using Midavo.Extensions;
using Prism.Commands;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Linq;

namespace PrilaTec.Dialogs.ViewModels
{
    public class BarCodeReader : ModalDialogBase<string>
    {
        private bool _TorchStatus;
        private bool _IsScanning;
        public bool TorchStatus
        {
            get => _TorchStatus;
            set => SetProperty(ref _TorchStatus, value);
        }

        public bool IsScanning
        {
            get => _IsScanning;
            set => SetProperty(ref _IsScanning, value);
        }

        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand ToggleTorchCommand { get; private set; }
        public DelegateCommand<List<BarcodeResult>> DetectedBarcodeCommand { get; private set; }

        public BarCodeReader() : base()
        {
            TorchStatus = false;
            IsScanning = false;

            DetectedBarcodeCommand = new DelegateCommand<List<BarcodeResult>>((e) => DetectedBarcode(e));

            CloseCommand = new DelegateCommand(() => Close()).ObservesCanExecute(() => CanNavigate);
            ToggleTorchCommand = new DelegateCommand(() => TorchStatus = !TorchStatus);
        }

        private void DetectedBarcode(List<BarcodeResult> Result)
        {
            string val = string.Empty;
            // A null or empty batch leaves val empty, so it falls through to resume scanning.
            if ((Result?.Count() ?? 0) >= 1)
            {
                // Only the first value that IsNumeric accepts is taken. For a non-numeric value
                // followed by "5601234", val becomes "5601234"; the ?? keeps val non-null.
                val = Result.Where(b => b.DisplayValue.IsNumeric()).Select(b => b.DisplayValue).FirstOrDefault() ?? "";
            }

            if (string.IsNullOrEmpty(val))
            {
                IsScanning = true;
                return;
            }

            CloseDialog(val);
        }

        private void Close()
        {
            // CanNavigate is cleared first, so CloseCommand, which observes it, is disabled while
            // closing.
            CanNavigate = false;
            IsScanning = false;
            CloseDialog();
        }
    }
}
