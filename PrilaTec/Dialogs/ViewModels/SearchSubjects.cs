/*
 * Modal dialog view model that searches the company's subjects with the criteria held in FindData,
 * and closes returning the subject the user picks. Opening takes the criteria from the Params
 * parameter and searches at once only when Auto is true; otherwise LoadCommand runs the search.
 * All three commands are enabled only while CanNavigate is true.
 */
using Acr.UserDialogs;
using Midavo.API.Fact.Client;
using Midavo.API.Fact.Client.Calls;
using Midavo.API.Fact.Client.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using PrilaTec.Classes;
using PrilaTec.Dialogs.ViewModels;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace PrilaTec.Dialogs.ViewModels
{
    public class SearchSubjects : ModalDialogBase<Subject>
    {
        private SubjectFind _FindData;
        private ObservableCollection<Subject> _Itens;

        public ObservableCollection<Subject> Itens
        {
            get => _Itens;
            set => SetProperty(ref _Itens, value);
        }

        public SubjectFind FindData
        {
            get => _FindData;
            set => SetProperty(ref _FindData, value);
        }

        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand<Subject> SelectCommand { get; private set; }
        public DelegateCommand LoadCommand { get; private set; }

        public SearchSubjects()
        {
            this.CloseCommand = new DelegateCommand(() => CloseDialog()).ObservesCanExecute(() => CanNavigate);
            this.SelectCommand = new DelegateCommand<Subject>((Subject) => Ok(Subject)).ObservesCanExecute(() => CanNavigate);
            this.LoadCommand = new DelegateCommand(async () => await Load()).ObservesCanExecute(() => CanNavigate);
        }

        private async Task Load()
        {
            try
            {
                this.IsBusy = true;

                this.Itens?.Clear();

                // FindData is sent as OnOpen or any later assignment left it, and is null when no
                // Params were passed.
                Result<IList<Subject>> loList = await SharedClass.APIService.Subjects.Find(SharedClass.Session.Company.Code, this.FindData);
            
                if (loList.Status == StatusEnum.Ok)
                    this.Itens = new ObservableCollection<Subject>(loList.Return);
                else
                {
                    // Logout errors end the search with no alert; any other failure, or one with
                    // no error list, goes to the catch below with the first error's message.
                    if (!loList?.Errors?.Any(t => t.Type == Midavo.API.Fact.Client.Exceptions.ApiException.ErrorType.Logout) ?? true)
                        throw new System.Exception(loList?.Errors?.FirstOrDefault()?.Message);
                }
            }
            catch (Exception e)
            {
                await this.Dialogs.AlertAsync($"Não foi possível recolher os sujeitos\n\r»{e.Message}", "ERRO");
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        private void Ok(Subject Subject)
        {
            // A null selection is ignored and the dialog stays open.
            if (Subject != null)
                CloseDialog(Subject);
        }

        /// <summary>
        /// async void because the dialog hook returns void; Load catches its own errors.
        /// </summary>
        public override async void OnOpen(IDialogParameters parameters)
        {
            // A missing key leaves loParams null and lbAuto false, so no search runs until
            // LoadCommand fires.
            parameters.TryGetValue("Params", out SubjectFind loParams);
            parameters.TryGetValue("Auto", out bool lbAuto);

            this.FindData = loParams;

            if (lbAuto)
                await this.Load();
        }
    }
}
