/*
 * Modal dialog that lists packing rows received through the "Rows" parameter; the OK and close
 * commands both just close it.
 */
using System.Collections.Generic;
using System.Linq;
using BarcodeScanner.Mobile.Core;
using PrilaTec.Classes;
using PrilaTec.Classes.Entities;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace PrilaTec.ViewModels.Packing {
    public class SyncResult : ModalDialogBase<bool> {

        private List<Classes.Entities.Packing> _Rows;
        public List<Classes.Entities.Packing> Rows { get => _Rows;
            set => SetProperty(ref _Rows, value); }

        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand OkCommand { get; private set; }
        public DelegateCommand<List<BarcodeResult>> DetectedBarcodeCommand { get; private set; }

        public SyncResult() {
            Title = "Selecionar Empresa";

            // Each command re-evaluates its enabled state whenever CanNavigate raises a change.
            OkCommand = new DelegateCommand(() => {
                CloseDialog();
            }).ObservesCanExecute(() => CanNavigate);
            CloseCommand = new DelegateCommand(() => CloseDialog()).ObservesCanExecute(() => CanNavigate);
        }

        public override void OnOpen(IDialogParameters parameters) {
            // A missing, null or empty "Rows" list closes the dialog at once with false, and Rows
            // stays unset.
            if (!parameters.TryGetValue("Rows", out List<Classes.Entities.Packing> lst) || lst == null || !lst.Any()) {
                CloseDialog(false);
                return;
            }

            // The list is copied, so later changes to the caller's list don't alter the rows
            // shown, and SetProperty notifies the view.
            Rows = new List<Classes.Entities.Packing>(lst);
        }

    }
}
