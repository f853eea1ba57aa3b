/*
 * Backs a modal dialog that searches products with the ProductFind criteria in FindParams for the
 * session company and returns the one product the user taps. LoadCommand refills Itens,
 * SelectCommand closes with the tapped product and CloseCommand closes without one; all three are
 * enabled only while CanNavigate is true.
 */
using Midavo.API.Fact.Client.Calls;
using Midavo.API.Fact.Client.Entities;
using PrilaTec.Classes;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PrilaTec.Dialogs.ViewModels
{
    public class SearchProducts : ModalDialogBase<Product>
    {
        private ObservableCollection<Product> _Itens;
        public ObservableCollection<Product> Itens
        {
            get { return _Itens; }
            set { SetProperty(ref _Itens, value); }
        }

        private ProductFind _FindParams = new ProductFind();
        public ProductFind FindParams
        {
            get { return _FindParams; }
            set { SetProperty(ref _FindParams, value); }
        }

        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand<Product> SelectCommand { get; private set; }
        public DelegateCommand LoadCommand { get; private set; }

        public SearchProducts() : base()
        {
            CloseCommand = new DelegateCommand(() => CloseDialog()).ObservesCanExecute(() => CanNavigate);
            SelectCommand = new DelegateCommand<Product>((Product c) => Ok(c)).ObservesCanExecute(() => CanNavigate);
            LoadCommand = new DelegateCommand(async () => await Load()).ObservesCanExecute(() => CanNavigate);
        }

        private async Task Load()
        {
            try
            {
                // Load leaves CanNavigate untouched, so the commands stay enabled while the
                // request runs; only IsBusy marks the load.
                IsBusy = true;
                // The current collection is emptied in place, so after a failure or a warning-only
                // response the list shows nothing.
                Itens?.Clear();

                var result = await SharedClass.APIService.Products.Find(SharedClass.Session.Company.Code, FindParams);
                if (result.Status == Midavo.API.Fact.Client.StatusEnum.OK)
                    Itens = new ObservableCollection<Product>(result.Return);
                else
                {
                    // DataWarning errors end the load quietly; other errors are thrown with the
                    // first message for the alert below.
                    if (!(result?.Errors?.Any(t => t.Type == Midavo.API.Fact.Client.Exceptions.ApiException.ErrorType.DataWarning) ?? false))
                        throw new Exception(result?.Errors?.FirstOrDefault()?.Message);
                }
            }
            catch (Exception ex)
            {
                await Dialogs.AlertAsync($"Não foi possível recolher os artigos\n\r»{ex.Message}", "ERRO");
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void Ok(Product Product)
        {
            // A null product is ignored and the dialog stays open.
            if (Product != null)
                CloseDialog(Product);
        }
    }
}
