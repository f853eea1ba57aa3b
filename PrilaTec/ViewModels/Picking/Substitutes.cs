/*
 * Lets the user replace the product on a picking-detail line with one of that product's registered
 * substitutes, or register a new substitute. Initialize takes the detail from the "Item"
 * navigation parameter and loads its substitutes from the API into Items. AddNew registers a
 * searched product on the server and then appends it locally. Substitute rewrites the detail in
 * place, saves it locally and navigates back with "Substituted" and the updated detail. Both
 * commands are disabled while CanNavigate is false, which AddNew holds false for its whole run.
 */
using PrilaTec.Classes;
using Midavo.API.Fact.Client.Entities;
using Midavo.Extensions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace PrilaTec.ViewModels.Picking
{
    public class Substitutes : BaseViewModel
    {
        protected IDialogService _dialogService;
        /// <summary>
        /// Detail line being replaced, set only in Initialize; Substitute mutates this same object
        /// before returning it to the previous page.
        /// </summary>
        PrilaTec.Classes.Entities.PickingDetail Selected;
        public DelegateCommand AddNewCommand { get; private set; }
        public DelegateCommand<Midavo.API.Fact.Client.Entities.Product> SubstituteCommand { get; private set; }
        private ObservableCollection<Midavo.API.Fact.Client.Entities.Product> _Items;
        public ObservableCollection<Midavo.API.Fact.Client.Entities.Product> Items { get => _Items; set => SetProperty(ref _Items, value); }
        public Substitutes(INavigationService navigationService, IDialogService dialogService) : base(navigationService)
        {
            _dialogService = dialogService;
            Title = "Artigos substitutos";
            SubstituteCommand = new DelegateCommand<Midavo.API.Fact.Client.Entities.Product>(async p => await Substitute(p)).ObservesCanExecute(() => CanNavigate);
            AddNewCommand = new DelegateCommand(async () => await AddNew()).ObservesCanExecute(() => CanNavigate);
        }
        private async Task AddNew()
        {
            try
            {
                CanNavigate = false;
                var pp = await SharedClass.SearchProducts(_dialogService);
                if (pp != null)
                {
                    // Compared to true because Items can still be null, in which case the product
                    // is not treated as a duplicate.
                    if (Items?.Any(p => p.ID.Equals(pp.ID)) == true)
                        await Dialogs.AlertAsync($"O artigo {pp.FullCode} - {pp.Name} já existe na lista ");
                    else if (await Dialogs.ConfirmAsync($"Deseja adicionar o artigo {pp.FullCode} - {pp.Name} a lista de substitutos?", default, "Sim", "Não"))
                    {
                        using (Dialogs.Loading("A criar o substituto"))
                        {
                            // The server registers pp as a substitute of the detail's current
                            // product; the local list changes only when Status is OK and Return is
                            // true, otherwise the first error message is thrown and shown by the
                            // catch below.
                            var r = await SharedClass.APIService.Products.SubstitutesAdd(SharedClass.Session.Company.Code, Selected.Product, pp.ID);
                            if (r.Status == Midavo.API.Fact.Client.StatusEnum.OK && r.Return)
                            {
                                // Items stays null when Initialize got an ArgumentNotFound
                                // response, so the first substitute creates the collection.
                                if (Items == null)
                                    Items = new ObservableCollection<Midavo.API.Fact.Client.Entities.Product>();
                                Items.Add(pp);
                            }
                            else
                                throw new Exception(r?.Errors?.FirstOrDefault()?.Message);
                        }
                    }
                }
            }
            catch (Exception ex) { await SharedClass.Warning(_dialogService, "Erro", ex.Message); }
            finally { CanNavigate = true; }
        }
        private async Task Substitute(Midavo.API.Fact.Client.Entities.Product p)
        {
            if (await Dialogs.ConfirmAsync($"Deseja substituir o artigo\n\r» {Selected.Description}\n\rpelo artigo\n\r» {p.Name}", "Substituir artigo", "Substituir", "Cancelar"))
            {
                // Copies the chosen product's identity, location and stock onto the detail;
                // IsSubstituted flags the line as replaced.
                Selected.With(s =>
                {
                    s.BarCode = p.BarCode;
                    s.Code = p.Code;
                    s.WareHouse = p.Warehouse;
                    s.Color = p.Color;
                    s.Size = p.Size;
                    s.Description = p.Name;
                    s.Product = p.ID;
                    s.Stock = (decimal)p.Stock;
                    s.IsSubstituted = true;
                });
                // Saved before navigating back, so the substitution is persisted even if the
                // previous page ignores the returned parameters.
                using (var loDAL = new PrilaTec.Classes.DAL.Picking())
                    await loDAL.SaveDetail(Selected);
                var p2 = new NavigationParameters();
                p2.Add("Substituted", true);
                p2.Add("Item", Selected);
                await NavigationService.GoBackAsync(p2);
            }
        }
        /// <summary>
        /// async void: the caller does not await the load, so every failure must be caught here.
        /// </summary>
        public override async void Initialize(INavigationParameters parameters)
        {
            try
            {
                IsBusy = true;
                parameters.TryGetValue("Item", out Selected);
                if (Selected == null)
                    throw new Exception("Não foi possivel recolher o artigo selecionado");
                var r = await SharedClass.APIService.Products.Substitutes(SharedClass.Session.Company.Code, Selected.Product);
                // An ArgumentNotFound error means the product has no substitutes: Items is left
                // null and no error is shown.
                if (r.Status == Midavo.API.Fact.Client.StatusEnum.OK)
                    Items = new ObservableCollection<Midavo.API.Fact.Client.Entities.Product>(r.Return);
                else if (r?.Errors.FirstOrDefault()?.Type != Midavo.API.Fact.Client.Exceptions.ApiException.ErrorType.ArgumentNotFound)
                    throw new Exception(r?.Errors.FirstOrDefault()?.Message);
            }
            catch (Exception ex)
            {
                // Any failure, including a missing "Item" parameter, shows an alert and leaves the
                // page.
                await Dialogs.AlertAsync(ex.Message, "Erro ao Carregar");
                await NavigationService.GoBackAsync();
            }
            finally { IsBusy = false; }
        }
    }
}
