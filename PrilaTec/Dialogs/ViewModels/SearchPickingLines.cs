/*
 * Backs a modal dialog that searches picking lines and returns the bar codes of the rows the user
 * ticks. LoadCommand runs Load, which builds a PickingSearchLine from FindParams, calls the
 * production-picking line search for the session company and wraps each returned line in a
 * selectable CollectionSelected. SelectedItemCommand flips a row's flag, and SelectCommand closes
 * the dialog with the ticked rows' bar codes.
 */
using Midavo.API.Fact.Client.Calls;
using Midavo.API.Fact.Client.Entities;
using PrilaTec.Classes;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Midavo.API.Fact.Client.Entities.Document;

namespace PrilaTec.Dialogs.ViewModels
{
    public class SearchPickingLines : ModalDialogBase<List<string>>
    {
        private ObservableCollection<CollectionSelected<PickingSearchLineReturn>> _Data;
        public ObservableCollection<CollectionSelected<PickingSearchLineReturn>> Data
        {
            get { return _Data; }
            set { SetProperty(ref _Data, value); }
        }

        private SearchParams _FindParams = new SearchParams();
        public SearchParams FindParams
        {
            get { return _FindParams; }
            set { SetProperty(ref _FindParams, value); }
        }

        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand SelectCommand { get; private set; }
        public DelegateCommand LoadCommand { get; private set; }
        public DelegateCommand<object> SelectedItemCommand { get; set; }

        public SearchPickingLines() : base()
        {
            CloseCommand = new DelegateCommand(() => CloseDialog()).ObservesCanExecute(() => CanNavigate);
            SelectCommand = new DelegateCommand(() => Ok()).ObservesCanExecute(() => CanNavigate);
            LoadCommand = new DelegateCommand(async () => await Load()).ObservesCanExecute(() => CanNavigate);
            // Toggles rather than sets, so tapping a row twice deselects it; arguments of any
            // other type are ignored.
            SelectedItemCommand = new DelegateCommand<object>((object SelRow) =>
            {
                var ac = SelRow as CollectionSelected<PickingSearchLineReturn>;
                if (ac != null)
                    ac.Selected = !ac.Selected;
            });
        }

        private async Task Load()
        {
            try
            {
                // Clearing CanNavigate disables the close, select and load commands until the
                // finally block restores it.
                CanNavigate = false;

                IsBusy = true;
                // Dropping the old rows first leaves the list empty if the search fails or only
                // returns warnings.
                Data = null;

                // A document filter is sent only when its series is non-empty and its number is
                // set, so OriginSerie "A" with no OriginNumber sends Origin as null. The origin is
                // always a sale order and the target a delivery note.
                var getParams = new PickingSearchLine()
                {
                    BarCode = FindParams.BarCode,
                    Product = FindParams.Product,
                    OnlyWithPicking = FindParams.OnlyWithPicking,
                    Origin = !string.IsNullOrEmpty(FindParams.OriginSerie) && FindParams.OriginNumber.HasValue ? new Document() { Type = DocumentTypeEnum.SaleOrder, Serie = FindParams.OriginSerie, Number = FindParams.OriginNumber.Value } : null,
                    Document = !string.IsNullOrEmpty(FindParams.DocumentSerie) && FindParams.DocumentNumber.HasValue ? new Document() { Type = DocumentTypeEnum.DeliveryNote, Serie = FindParams.DocumentSerie, Number = FindParams.DocumentNumber.Value } : null,
                };
                var result = await SharedClass.APIService.ProductionPicking.SearchLine(SharedClass.Session.Company.Code, getParams);
                if (result.Status == Midavo.API.Fact.Client.StatusEnum.OK)
                    Data = new ObservableCollection<CollectionSelected<PickingSearchLineReturn>>(result.Return.Select(d => new CollectionSelected<PickingSearchLineReturn>(d)));
                else
                {
                    // A DataWarning among the errors is treated as an empty result with no alert.
                    // Any other failure is thrown with the first error's message so the catch
                    // reports it.
                    if (!(result?.Errors?.Any(t => t.Type == Midavo.API.Fact.Client.Exceptions.ApiException.ErrorType.DataWarning) ?? false))
                        throw new Exception(result?.Errors?.FirstOrDefault()?.Message);
                }

            }
            catch (Exception ex)
            {
                await Dialogs.AlertAsync($"Não foi possível recolher pesquisar\n\r»{ex.Message}", "ERRO");
            }
            finally
            {
                IsBusy = false;
                CanNavigate = true;
            }
        }

        private async void Ok()
        {
            // Absent or unticked data falls into the alert branch, leaving the dialog open.
            var selectedItem = Data?.Where(b => b.Selected)?.ToList();

            if (selectedItem != null && selectedItem.Any())
            {
                // The result holds only the BarCode of each ticked line, in list order.
                CloseDialog(selectedItem.Select(t => t.Value.BarCode)?.ToList());
            }
            else
            {
                await Dialogs.AlertAsync("Deve ser selecionado pelo menos uma linha", "");
            }
        }
    }
}
