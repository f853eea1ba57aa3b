/*
 * Backs a modal dialog that looks up production pickings by barcode and returns the one the user
 * chooses. LoadCommand passes a barcode to Load. Load clears the list, queries the picking API for
 * the session company and fills Pickings with the results. SelectCommand closes with the chosen
 * picking and ignores a null one.
 */
using PrilaTec.Classes;
using Midavo.API.Fact.Client.Entities;
using Midavo.API.Fact.Client;
using Prism.Commands;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Midavo.API.Fact.Client.Exceptions;

namespace PrilaTec.Dialogs.ViewModels
{
    public class SearchPicking : ModalDialogBase<ProductionPicking>
    {
        private ObservableCollection<ProductionPicking> _Picking;
        public ObservableCollection<ProductionPicking> Pickings
        {
            get => _Picking;
            set => SetProperty(ref _Picking, value);
        }

        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand<ProductionPicking> SelectCommand { get; private set; }
        public DelegateCommand<string> LoadCommand { get; private set; }

        public SearchPicking()
        {
            CloseCommand = new DelegateCommand(() => CloseDialog()).ObservesCanExecute(() => CanNavigate);
            SelectCommand = new DelegateCommand<ProductionPicking>((c) => Ok(c)).ObservesCanExecute(() => CanNavigate);
            LoadCommand = new DelegateCommand<string>(async (s) => await Load(s)).ObservesCanExecute(() => CanNavigate);
        }

        private async Task Load(string BarCode)
        {
            try
            {
                // IsBusy is cleared in the finally block, so it drops even when the search fails.
                IsBusy = true;
                // Clearing first means a failed or not-found search leaves the list empty instead
                // of showing the previous results.
                Pickings = null;

                var res = await SharedClass.APIService.ProductionPicking.Search(SharedClass.Session.Company.Code, BarCode);

                if (res.Status == StatusEnum.Success)
                {
                    Pickings = new ObservableCollection<ProductionPicking>(res?.Return);
                }
                else
                {
                    // A not-found error does not count as a failure: no alert appears and Pickings
                    // stays null. Any other error goes to the catch block's alert.
                    if (!(res?.Errors?.Any(t => t.Type == ApiException.ErrorType.NotFound) ?? false))
                    {
                        throw new Exception(res?.Errors?.FirstOrDefault()?.Message);
                    }
                }
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync("Não foi possível recolher o picking\n\r»" + e.Message, "ERRO");
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void Ok(ProductionPicking Picking)
        {
            if (Picking != null)
            {
                CloseDialog(Picking);
            }
        }
    }
}
