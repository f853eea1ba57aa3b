/*
 * Backs a modal dialog that creates a product request for a quantity and returns true once the API
 * saves it. OnOpen takes the Product and an optional "Qtd" from the dialog parameters. OkCommand
 * runs Save, which checks the quantity and asks for confirmation. It then calls the requests API
 * with the session company code and the device ID, and closes with true on success. Any failure is
 * shown as an alert and the dialog stays open.
 */
using Acr.UserDialogs;
using PrilaTec.Classes;
using Midavo.API.Fact.Client;
using Midavo.API.Fact.Client.Entities;
using Prism.Commands;
using Prism.Services.Dialogs;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PrilaTec.Dialogs.ViewModels
{
    public class RequestsAdd : ModalDialogBase<bool>
    {
        private Product _Product;
        private decimal? _Quantity;

        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand OkCommand { get; private set; }
        public Product Product
        {
            get => _Product;
            set => SetProperty(ref _Product, value);
        }

        public decimal? Quantity
        {
            get => _Quantity;
            set => SetProperty(ref _Quantity, value);
        }

        public RequestsAdd() : base()
        {
            CloseCommand = new DelegateCommand(() => CloseDialog()).ObservesCanExecute(() => CanNavigate);
            OkCommand = new DelegateCommand(async () => await Save()).ObservesCanExecute(() => CanNavigate);
        }

        private async Task Save()
        {
            try
            {
                // A null quantity counts as 0, so null, zero and negative values are all rejected
                // through the catch block's alert.
                if ((Quantity ?? 0) <= 0)
                {
                    throw new Exception("A quantidade deve ser superior a 0");
                }

                if (await Dialogs.ConfirmAsync("Deseja criara uma requisição para o artigo " + Product.Name + " de " + Quantity?.ToString("n2") + " unidades", null, "Confirmar", "Cancelar"))
                {
                    // The loading indicator is disposed when the using block ends, even when the
                    // error below is thrown, so it is gone before the catch block shows its alert.
                    using (Dialogs.Loading("A gravar requisição", null, null, true))
                    {
                        var res = await SharedClass.APIService.ProductsRequests.Save(SharedClass.Session.Company.Code, SharedClass.DeviceID, Product.ID, Quantity.Value);

                        if (res.Status == StatusEnum.Success)
                        {
                            CloseDialog(true);
                        }
                        else
                        {
                            throw new Exception(res?.Errors.FirstOrDefault().Message);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message);
            }
        }

        public override void OnOpen(IDialogParameters parameters)
        {
            parameters.TryGetValue("Product", out Product product);
            if (product == null)
            {
                Dialogs.Alert("O artigo não foi informado");
                CloseDialog();
            }
            else
            {
                this.Product = product;
            }

            // Qtd is optional; without it, Quantity stays null until the user enters one.
            if (parameters.TryGetValue("Qtd", out decimal qtd))
            {
                Quantity = qtd;
            }
        }
    }
}
