/*
 * Loads every line of the selected product, lets the page change each line's picked quantity
 * through commands, and writes all lines back through the Picking DAL when a missing switch
 * changes or on close. Initialize must run first: it fills Selected and Items, which the commands,
 * Save and Close read. Adding and closing share the Exceeds rule, and pages opened from here hand
 * back lines that OnNavigatedTo merges into Items.
 */
using PrilaTec.Classes;
using PrilaTec.Classes.Entities;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace PrilaTec.Views.Picking.ViewModels
{
    /// <summary>
    /// Quantities of one product on the picking lines that hold it (one picking's lines when
    /// opened with a PickingID): picked and missing quantities, other parent orders, substitutes
    /// and history. Saving goes back to the picking screen with ForceRefresh.
    /// </summary>
    public class PickingQuantitiesViewModel : BaseViewModel
    {
        /// <summary>
        /// The product passed in as "Item"; it titles the page, chooses the lines to load and goes
        /// on unchanged to AddParent.
        /// </summary>
        private Picking2Pick Selected;
        private ObservableCollection<PickingDetail> _Items;

        public ObservableCollection<PickingDetail> Items { get => _Items; set => SetProperty(ref _Items, value); }

        public DelegateCommand<PickingDetail> AddQtdCommand { get; private set; }
        public DelegateCommand<PickingDetail> RemoveQtdCommand { get; private set; }
        public DelegateCommand<PickingDetail> TotalQtdCommand { get; private set; }
        public DelegateCommand SelectParentCommand { get; private set; }
        public DelegateCommand<PickingDetail> SubstitutesCommand { get; private set; }
        public DelegateCommand<PickingDetail> HistoryCommand { get; private set; }
        public DelegateCommand CloseCommand { get; private set; }

        public PickingQuantitiesViewModel(INavigationService navigationService) : base(navigationService)
        {
            AddQtdCommand = new DelegateCommand<PickingDetail>(async d => await AddQtd(d));
            // Lowers by one but never below zero, a null quantity counting as zero: 0.4 becomes 0,
            // 3 becomes 2.
            RemoveQtdCommand = new DelegateCommand<PickingDetail>(d => d.PickingQtd = Math.Max(decimal.Zero, d.PickingQtd.GetValueOrDefault() - 1));
            // Sets picked to requested minus missing, a null missing counting as zero: requested
            // 10, missing 3 gives 7, and 7 plus 3 is not above 10, so Exceeds accepts it.
            TotalQtdCommand = new DelegateCommand<PickingDetail>(d => d.PickingQtd = d.RequestQtd - d.LackingQtd.GetValueOrDefault());
            SelectParentCommand = new DelegateCommand(async () => await NavigationService.NavigateAsync("Picking.Quantities.AddParent", ("Item", Selected))).ObservesCanExecute(() => CanNavigate);
            SubstitutesCommand = new DelegateCommand<PickingDetail>(async d => await NavigationService.NavigateAsync("Picking.Substitutes", ("Item", d))).ObservesCanExecute(() => CanNavigate);
            HistoryCommand = new DelegateCommand<PickingDetail>(async d => await NavigationService.NavigateAsync("Picking.History", ("Item", d))).ObservesCanExecute(() => CanNavigate);
            CloseCommand = new DelegateCommand(async () => await Close()).ObservesCanExecute(() => CanNavigate);
        }

        /// <summary>
        /// A line's missing switch changed (the page has set its LackingQtd): the lines are saved
        /// at once.
        /// </summary>
        public async void ToggleMissing()
        {
            // Every line is written, not just the toggled one, followed by one refresh of the
            // picking status.
            await Save();
        }

        /// <summary>
        /// Past the requested quantity only with the setting "Ultrapassar quantidades"; manual
        /// lines have nothing requested.
        /// </summary>
        private bool Exceeds(PickingDetail Line, decimal Picked)
        {
            // Picked plus missing is compared with the request: requested 5, missing 2, picked 3
            // gives 5 and is allowed, picked 4 gives 6 and is refused.
            return !Line.Manual && !SharedClass.Settings.Application.Picking.ExceedingQuanty && Picked + Line.LackingQtd.GetValueOrDefault() > Line.RequestQtd;
        }

        private async Task AddQtd(PickingDetail Line)
        {
            // A null quantity counts as zero, so the first add gives 1; after an alert the line is
            // left unchanged.
            decimal Picked = Line.PickingQtd.GetValueOrDefault() + 1;
            if (Exceeds(Line, Picked))
                await Dialogs.AlertAsync("A quantidade não deve exceder " + Line.RequestQtd.ToString("n3"), "ERRO");
            else
                Line.PickingQtd = Picked;
        }

        private async Task Save()
        {
            using (var loDAL = new Classes.DAL.Picking())
            {
                foreach (var Line in Items)
                    await loDAL.SaveDetail(Line);
                await loDAL.RefreshPickingStatus();
            }
        }

        /// <summary>
        /// A typed quantity past the requested one keeps the page open.
        /// </summary>
        private async Task Close()
        {
            var Exceeding = Items?.FirstOrDefault(d => Exceeds(d, d.PickingQtd.GetValueOrDefault()));
            // Only the first exceeding line is named, and the page neither saves nor goes back
            // until no line exceeds.
            if (Exceeding != null)
            {
                await Dialogs.AlertAsync($"{Exceeding.DocMask}: a quantidade não deve exceder {Exceeding.RequestQtd:n3}", "ERRO");
                return;
            }

            await Save();
            await NavigationService.GoBackAsync(("ForceRefresh", true));
        }

        public override async void Initialize(INavigationParameters parameters)
        {
            try
            {
                IsBusy = true;
                // An absent "Item", or one of another type, leaves Selected null and ends in the
                // error path below; an absent PickingID is passed on as null.
                parameters.TryGetValue("Item", out Selected);
                parameters.TryGetValue("PickingID", out Guid? PickingID);
                if (Selected == null)
                    throw new Exception("Não foi possivel recolher o artigo selecionado");

                Title = Selected.Description;
                using (var loDAL = new Classes.DAL.Picking())
                    Items = new ObservableCollection<PickingDetail>(await loDAL.GetDetailsByProduct(Selected.Product, PickingID));
            }
            catch (Exception e)
            {
                // Any failure here, the DAL's included, is shown and the page goes back; finally
                // clears IsBusy on both paths.
                await Dialogs.AlertAsync(e.Message, "Erro ao Carregar");
                await NavigationService.GoBackAsync();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// On return: the lines QuantitiesAddParent created ("NewItens"), or the line Substitutes
        /// replaced ("Substituted", "Item"), shown again.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.TryGetValue("NewItens", out List<PickingDetail> NewItens))
            {
                // A null list adds nothing; each Add already notifies the view, and Items is then
                // announced once more.
                NewItens?.ForEach(Items.Add);
                RaisePropertyChanged(nameof(Items));
            }

            // The returned line must already be in Items; writing it back at its own index raises
            // a replace change so that row is redrawn.
            if (parameters.TryGetValue("Substituted", out bool Substituted) && Substituted && parameters.TryGetValue("Item", out PickingDetail Line) && Items.Contains(Line))
                Items[Items.IndexOf(Line)] = Line;
        }
    }
}
