/*
 * A view model that loads the picking records returned by GetMissingProduct for the product of an
 * item passed in by navigation. It lets the user select some of them and saves one manual detail
 * that links each selected record to that item. Initialize reads the "Item" parameter and fills
 * Items. If the item is absent or loading fails, it shows an alert and navigates back. SaveCommand
 * runs Save, which sends the created details back to the previous page.
 */
using Acr.UserDialogs;
using PrilaTec.Classes;
using PrilaTec.Classes.DAL;
using PrilaTec.Classes.Entities;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Debug = System.Diagnostics.Debug;

namespace PrilaTec.ViewModels.Picking
{
    public class QuantitiesAddParent : BaseViewModel
    {
        public DelegateCommand SaveCommand { get; private set; }
        /// <summary>
        /// Set in Initialize from the "Item" parameter; Save pairs every selected record with it.
        /// </summary>
        Picking2Pick Selected;
        private ObservableCollection<Classes.Entities.Picking> _Items;

        public ObservableCollection<Classes.Entities.Picking> Items
        {
            get => _Items;
            set => SetProperty(ref _Items, value);
        }

        public QuantitiesAddParent(INavigationService navigationService)
            : base(navigationService)
        {
            // Stays true until the finally block in Initialize clears it.
            IsBusy = true;
            Title = "Relacionar linhas";
            SaveCommand = new DelegateCommand(async () =>
            {
                // Any failure in Save shows this alert and skips navigation, and details already
                // saved before the failure remain saved.
                try { await Save(); }
                catch (Exception e) { await Dialogs.AlertAsync("Não foi possível criar as relações\n\r»" + e.Message, "ERRO"); }
            });
        }

        private async Task<bool> Save()
        {
            List<PickingDetail> CreatedItens = new List<PickingDetail>();
            using (Dialogs.Loading("A criar relações..."))
            using (Classes.DAL.Picking loDAL = new Classes.DAL.Picking())
            {
                // Details are saved one at a time in selection order; with nothing selected, no
                // detail is saved and an empty list is returned.
                foreach (var item in Items.Where(t => t.Selected))
                {
                    //criar registo na picking detail
                    PickingDetail NewItem = new PickingDetail(item, Selected) { Manual = true };
                    await loDAL.SaveDetail(NewItem);
                    CreatedItens.Add(NewItem);
                }

                // The previous page receives the created details under the key "NewItens".
                await NavigationService.GoBackAsync(("NewItens", CreatedItens));
                return true;
            }
        }

        /// <summary>
        /// Being async void, the caller cannot await or catch it, so every failure is handled
        /// inside the try.
        /// </summary>
        public async override void Initialize(INavigationParameters parameters)
        {
            try
            {
                IsBusy = true;
                parameters.TryGetValue("Item", out Selected);

                if (Selected == null)
                {
                    throw new Exception("Não foi possivel recolher o artigo selecionado");
                }

                using (Classes.DAL.Picking loDAL = new Classes.DAL.Picking())
                {
                    var ol = await loDAL.GetMissingProduct(Selected.Product);
                    Items = new ObservableCollection<Classes.Entities.Picking>(ol);
                }
            }
            catch (Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Erro ao Carregar");
                await NavigationService.GoBackAsync();
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
