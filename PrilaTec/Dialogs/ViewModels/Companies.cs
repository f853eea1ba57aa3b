/*
 * Backs a modal company picker whose result is the chosen Company. OnOpen fills the list from the
 * "List" dialog parameter and preselects the entry whose Code equals the "Default" parameter. The
 * select command shows an alert instead of closing when nothing is selected. The close command
 * closes with no result.
 */
using PrilaTec.Classes;
using Midavo.API.Fact.Client.Entities;
using Prism.Commands;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PrilaTec.Dialogs.ViewModels
{
    public class Companies : ModalDialogBase<Company>
    {
        protected Company _CompanySelected;
        protected IEnumerable<Company> _CompaniesList;
        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand SelectCommand { get; private set; }

        public Company Selected
        {
            get => _CompanySelected;
            set => SetProperty(ref _CompanySelected, value);
        }

        public IEnumerable<Company> CompaniesList
        {
            get => _CompaniesList;
            set => SetProperty(ref _CompaniesList, value);
        }

        public Companies() : base()
        {
            this.Title = "Selecionar Empresa";

            // Both commands observe CanNavigate, so they are disabled together whenever it is
            // false.
            CloseCommand = new DelegateCommand(() => CloseDialog()).ObservesCanExecute(() => CanNavigate);
            SelectCommand = new DelegateCommand(async () => await Ok()).ObservesCanExecute(() => CanNavigate);
        }

        private async Task Ok()
        {
            if (Selected == null)
            {
                await Dialogs.AlertAsync("Por favor selecione uma empresa para continuar", "ERRO");
                return;
            }

            CloseDialog(Selected);
        }

        public override void OnOpen(IDialogParameters parameters)
        {
            parameters.TryGetValue("List", out IEnumerable<Company> List);
            parameters.TryGetValue("Default", out string Default);

            CompaniesList = List;
            // If List is missing, Selected becomes null. If no Code matches Default,
            // FirstOrDefault also gives null, so nothing is preselected.
            Selected = List?.FirstOrDefault(c => c.Code == Default);
        }
    }
}
