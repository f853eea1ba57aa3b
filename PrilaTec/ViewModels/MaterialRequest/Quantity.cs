/*
 * Edits a material request passed in by navigation and saves it. On the first navigation to the
 * page it takes the request from the "Item" parameter and sets the title to its product
 * description. If no item is given, it shows an alert and goes back. The save command stores the
 * request through the DAL and then returns to the previous page.
 */
using System;
using System.Threading.Tasks;
using PrilaTec.Classes;
using PrilaTec.Classes.Entities;
using PrilaTec.Classes.DAL;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace PrilaTec.ViewModels.MaterialRequest
{
    public class Quantity : BaseViewModel
    {
        #region Construtores
        public Quantity(INavigationService navigationService)
            : base(navigationService) {
            // The command can run only while CanNavigate is true, as observed through
            // ObservesCanExecute.
            SaveCommand = new DelegateCommand(async () => {
                await Save();
            }).ObservesCanExecute(() => CanNavigate);
        }
        #endregion

        #region Propriedades
        private Classes.Entities.MaterialRequest _MaterialRequest;
        public DelegateCommand SaveCommand { get; private set; }

        public Classes.Entities.MaterialRequest MaterialRequest {
            get {
                return _MaterialRequest;
            }
            set {
                SetProperty(ref _MaterialRequest, value);
            }
        }
        #endregion

        #region Metodos
        private async Task Save() {
            // A request already marked as synced is not saved and the page stays open, so the
            // command does nothing.
            if (MaterialRequest != null && !MaterialRequest.Sync) {
                // The DAL object is disposed once the save finishes, before navigating back.
                using (var loDAL = new Classes.DAL.MaterialRequest()) {
                    await loDAL.Save(MaterialRequest);
                }

                await NavigationService.GoBackAsync();
            }
        }
        #endregion

        #region Eventos
        public async override void OnNavigatedTo(INavigationParameters parameters) {
            base.OnNavigatedTo(parameters);

            // Only the first arrival loads the request, so returning to this page keeps the
            // instance already being edited.
            if (_MaterialRequest == null) {
                parameters.TryGetValue("Item", out Classes.Entities.MaterialRequest Item);

                if (Item == null) {
                    Dialogs.Alert("O registo de levantamento não foi encontrado");
                    await NavigationService.GoBackAsync();
                } else {
                    MaterialRequest = Item;
                }

                // Skipped when the item was missing, since the request stays null while the page
                // goes back.
                if (MaterialRequest != null) {
                    Title = MaterialRequest.ProductDescription;
                }
            }
        }
        #endregion
    }
}
