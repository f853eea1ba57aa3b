/*
 * Shows the server-side history of one picking detail, which is passed in the navigation
 * parameters under "Item". Initialize reads that detail, puts its description in the title and
 * requests the history by picking ID and detail ID. Any failure shows an alert and navigates back.
 */
using System;
using System.Linq;
using Prism.Commands;
using Prism.Navigation;

using Midavo.API.Fact.Client.Entities;
using System.Collections.ObjectModel;
using PrilaTec.Classes.Entities;

namespace PrilaTec.ViewModels.Picking
{
    public class History : Classes.BaseViewModel
    {
        private PickingDetail Selected;

        private ObservableCollection<ProductionHistory> _Items;
        public ObservableCollection<ProductionHistory> Items
        {
            get => _Items;
            set => SetProperty(ref _Items, value);
        }

        public History(INavigationService navigationService) : base(navigationService)
        {
            Title = "Histórico";
        }

        public override async void Initialize(INavigationParameters parameters)
        {
            try
            {
                IsBusy = true;

                // If the "Item" key is missing, Selected stays null and the next check throws.
                parameters.TryGetValue("Item", out Selected);

                if (Selected == null)
                {
                    throw new Exception("Não foi possivel recolher o artigo selecionado");
                }

                Title = $"Histórico - {Selected.Description}";

                var loResult = await SharedClass.APIService.ProductionPicking.History(SharedClass.Session.Company.Code, Selected.PickingID, Selected.DetailID);
                if (loResult.Status == Midavo.API.Fact.Client.StatusEnum.Success)
                {
                    Items = new ObservableCollection<ProductionHistory>(loResult.Return);
                }
                else
                {
                    // An error of type Requirement is ignored. The page then stays open with Items
                    // never assigned.
                    if (loResult?.Errors?.FirstOrDefault()?.Type != Midavo.API.Fact.Client.Exceptions.ApiException.ErrorType.Requirement)
                    {
                        throw new Exception(loResult?.Errors?.FirstOrDefault()?.Message);
                    }
                }
            }
            catch(Exception e)
            {
                await Dialogs.AlertAsync(e.Message, "Erro ao Carregar");
                // After any error the page closes itself, so the user never sees an empty history
                // screen.
                await NavigationService.GoBackAsync();
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
