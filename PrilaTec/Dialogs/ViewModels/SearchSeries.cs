/*
 * Modal dialog view model that lists the company's document series for the document type given
 * when it opens, and closes returning the series the user picks. Opening reads the Type parameter
 * and loads at once, and LoadCommand reloads on demand. All three commands are enabled only while
 * CanNavigate is true.
 */
using Acr.UserDialogs;
using Midavo.API.Fact.Client;
using Midavo.API.Fact.Client.Entities;
using static Midavo.API.Fact.Client.Entities.Document;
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
    public class SearchSeries : ModalDialogBase<DocumentSeries>
    {
        private ObservableCollection<DocumentSeries> _Itens;
        /// <summary>
        /// Document type filter taken from the dialog parameters; it keeps the enum default when
        /// the caller passes no Type.
        /// </summary>
        private DocumentTypeEnum _Type;

        public ObservableCollection<DocumentSeries> Itens
        {
            get => _Itens;
            set => SetProperty(ref _Itens, value);
        }

        public DelegateCommand CloseCommand { get; private set; }
        public DelegateCommand<DocumentSeries> SelectCommand { get; private set; }
        public DelegateCommand LoadCommand { get; private set; }

        public SearchSeries()
        {
            this.CloseCommand = new DelegateCommand(() => CloseDialog()).ObservesCanExecute(() => CanNavigate);
            this.SelectCommand = new DelegateCommand<DocumentSeries>((Serie) => Ok(Serie)).ObservesCanExecute(() => CanNavigate);
            this.LoadCommand = new DelegateCommand(async () => await Load()).ObservesCanExecute(() => CanNavigate);
        }

        private async Task Load()
        {
            try
            {
                this.IsBusy = true;

                // The null check matters because Itens stays null until the first successful load.
                this.Itens?.Clear();

                Result<IList<DocumentSeries>> loList = await SharedClass.APIService.Documents.Series.List(SharedClass.Session.Company.Code, _Type);

                // On success the whole collection is replaced rather than refilled, so SetProperty
                // notifies the binding.
                if (loList.Status == StatusEnum.Ok)
                    this.Itens = new ObservableCollection<DocumentSeries>(loList.Return);
                else
                {
                    // A failure is thrown unless one of its errors is a logout; when the error
                    // list is null the expression falls back to true and still throws. A logout
                    // error ends the load with no alert and an empty list.
                    if (!loList?.Errors?.Any(t => t.Type == Midavo.API.Fact.Client.Exceptions.ApiException.ErrorType.Logout) ?? true)
                        throw new System.Exception(loList?.Errors?.FirstOrDefault()?.Message);
                }
            }
            catch (Exception e)
            {
                // Errors from the fetch, including the one thrown above, are shown here as an
                // alert instead of reaching LoadCommand or OnOpen.
                await this.Dialogs.AlertAsync($"Não foi possível recolher os sujeitos\n\r»{e.Message}", "ERRO");
            }
            finally
            {
                // Cleared on every path so the busy state does not stay on after a failure.
                this.IsBusy = false;
            }
        }

        private void Ok(DocumentSeries Serie)
        {
            // A null selection is ignored and the dialog stays open.
            if (Serie != null)
                CloseDialog(Serie);
        }

        /// <summary>
        /// async void because the dialog hook returns void; Load catches its own errors.
        /// </summary>
        public override async void OnOpen(IDialogParameters parameters)
        {
            parameters.TryGetValue("Type", out _Type);
            await Load();
        }
    }
}
