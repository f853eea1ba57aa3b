/*
 * Lists the pickings stored on the device and, once the user confirms, sends the ones flagged for
 * sync to the production picking API in a single Save call. OnAppearing reloads the pickings and
 * their details from the local DAL and flags every picking whose status is not Pending. Sync
 * builds one ProductionPicking per flagged item and adds the component output document settings
 * from the application settings. Only when the server returns Success with a true result are those
 * pickings deleted locally, the material list optionally printed and the page left two levels
 * back. Every failure ends up as one alert, and IsBusy is cleared in finally.
 */
using Midavo.API.Fact.Client.Entities;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using PrilaTec.Classes;
using PrilaTec.Classes.DAL;
using PrilaTec.Classes.Entities;
using PrilaTec.Classes.Setting;

using Midavo.Extensions;
using Midavo.API.Fact.Client;

using PrilaTec.PrintTemplates;
using Midavo.Mobile.Extensions.Services;

namespace PrilaTec.ViewModels.Picking
{
    public class Finish : BaseViewModel
    {
        public DelegateCommand SyncCommand { get; private set; }

        private ObservableCollection<PrilaTec.Classes.Entities.Picking> _Items;
        public ObservableCollection<PrilaTec.Classes.Entities.Picking> Items
        {
            get => _Items;
            set => SetProperty(ref _Items, value);
        }

        public Finish(INavigationService navigationService) : base(navigationService)
        {
            // Sync catches all of its own exceptions, so the async lambda never lets an error
            // escape the command.
            this.SyncCommand = new DelegateCommand(async () => await Sync());
        }

        private async Task Sync()
        {
            try
            {
                IsBusy = true;

                var loConfirm = await Dialogs.ConfirmAsync("Deseja efetuar a sincronização dos artigos selecionados?");

                if(loConfirm)
                {
                    using (var loLoading = Dialogs.Loading("A sincronizar artigos..."))
                    {
                        List<ProductionPicking> loData = new List<ProductionPicking>();

                        // This is a deferred query, so it runs again against Items each time it is
                        // enumerated (Any, foreach, the local removal and the print filter). Each
                        // run reflects the current Sync flags, and those flags decide what is
                        // sent.
                        var loNotSyncServices = Items.Where(t=>t.Sync);

                        if (loNotSyncServices.Any())
                        {
                            // The check applies only when component output documents are enabled.
                            // If any flagged picking has a manually added detail, both serie and
                            // subject must be set, otherwise the whole sync stops here before
                            // anything is sent.
                            if(SharedClass.Settings.Application.Picking.ComponentOutputDoc_Type != ApplicationPicking.ComponentOutputDocEnum.Disabled)
                            {
                                if (loNotSyncServices.Where(t => t.Details.Any(m => m.Manual)).Any())
                                {
                                    if (string.IsNullOrEmpty(SharedClass.Settings.Application.Picking.ComponentOutputDoc_Subject) || string.IsNullOrEmpty(SharedClass.Settings.Application.Picking.ComponentOutputDoc_Serie))
                                    {
                                        throw new Exception("Para continuar deve preencher a série e o sujeito para a criação dos documentos dos artigos adicionais");
                                    }
                                }
                            }                        

                            foreach (var loModel in loNotSyncServices)
                            {
                                // One payload per flagged picking, stamped with this device's ID,
                                // using the parent warehouse, color and size of the picking's
                                // product. Disable is true only for the Disabled type and
                                // CreateForAllComponents only for All, so any other type sends
                                // both as false.
                                loData.Add(new ProductionPicking()
                                {
                                    Picking = new Midavo.API.Fact.Client.Entities.Picking()
                                    {
                                        ID = loModel.PickingID,
                                        Volumes = loModel.Volumes,
                                        Status = loModel.Status,
                                        Device = SharedClass.DeviceID
                                    },
                                    Document = new Midavo.API.Fact.Client.Entities.Document()
                                    {
                                        ID = loModel.DocumentID,
                                        Mask = loModel.DocMask,
                                        BarCode = loModel.BarCode
                                    },
                                    Subject = new Midavo.API.Fact.Client.Entities.Subject()
                                    {
                                        ID = loModel.SubjectID
                                    },
                                    Line = new Midavo.API.Fact.Client.Entities.LineData()
                                    {
                                        Line = new DocumentLines()
                                        {
                                            ID = loModel.LineID
                                        },
                                        Product = new Product()
                                        {
                                            ID = loModel.ProductID,

                                            Code = loModel.ProductCode,
                                            Warehouse = loModel.ParentWareHouse,
                                            Color = loModel.ParentColor,
                                            Size = loModel.ParentSize
                                        }
                                    },
                                    ComponentOutputDocument = new ComponentOutputDocument()
                                    {
                                        Disable = SharedClass.Settings.Application.Picking.ComponentOutputDoc_Type == ApplicationPicking.ComponentOutputDocEnum.Disabled,
                                        CreateForAllComponents = SharedClass.Settings.Application.Picking.ComponentOutputDoc_Type == ApplicationPicking.ComponentOutputDocEnum.All,
                                        Serie = SharedClass.Settings.Application.Picking.ComponentOutputDoc_Serie,
                                        Subject = SharedClass.Settings.Application.Picking.ComponentOutputDoc_Subject
                                    },                                
                                    Details = new List<ProductionPickingDetail>
                                    (
                                        from t in loModel.Details
                                        select new ProductionPickingDetail()
                                        {
                                            // Details are mapped one to one. Line stays null when
                                            // the detail has no line and is otherwise unboxed to a
                                            // Guid, and the picked quantity is converted to
                                            // decimal.
                                            ID = t.DetailID,
                                            Lacking = t.LackingQtd,
                                            Picking = t.PickingQtd.As<decimal>(),
                                            Manual = t.Manual,
                                            Substituted = t.IsSubstituted,
                                            Location = t.Location,
                                            Line = t.Line == null ? null :  new DocumentLines() { ID = (Guid)t.Line },
                                            Product = new Product()
                                            {
                                                ID = t.Product,

                                                Code = t.Code,
                                                Warehouse = t.WareHouse,
                                                Color = t.Color,
                                                Size = t.Size
                                            }
                                        }
                                    )
                                });
                               
                            }

                            // All flagged pickings go in this one request, together with the
                            // current session's company code.
                            var loResult = await SharedClass.APIService.ProductionPicking.Save(SharedClass.Session.Company.Code, loData);
                            // A Success status alone is not enough: Return must also be true,
                            // otherwise the next line throws.
                            if(loResult.Status == Midavo.API.Fact.Client.StatusEnum.Success)
                            {
                                if (!loResult.Return)
                                {
                                    throw new Exception("Não foi possivel gravar os registos, tente novamente!");
                                }

                                // Local records are deleted only after the save is confirmed, so a
                                // failed save leaves them on the device to be synced again.
                                using(var loDAL = new PrilaTec.Classes.DAL.Picking())
                                {
                                    foreach (var t in loNotSyncServices)
                                        await loDAL.Remove(t.PickingID);
                                }

                                // Only pickings with at least one detail are printed. The loading
                                // dialog's title is switched while the HTML is generated and
                                // printed.
                                if(SharedClass.Settings.Application.Picking.PrintMaterialList)
                                {
                                    loLoading.Title = "A imprimir lista de material";
                                    var loPrintData = loNotSyncServices.Where(r => r.Details.Any());                                
                                    var loModel = new PickingFinish()
                                    {
                                        Model = loPrintData
                                    };

                                    var lHTML = loModel.GenerateString();
                                    await PrintService.PrintHTML(lHTML);
                                }

                                // "../../" pops two pages off the navigation stack.
                                await NavigationService.NavigateAsync("../../");
                            }
                            else
                            {
                                // If the result carries no error message, Exception receives null
                                // and falls back to its default message.
                                throw new Exception(loResult?.Errors?.FirstOrDefault()?.Message);
                            }
                        }
                        else
                        {
                            // Reached when no picking is flagged, for example when all of them are
                            // Pending.
                            await Dialogs.AlertAsync("Não existem registos para sincronizar");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Validation errors, API errors and print failures all end here with the same
                // title.
                await Dialogs.AlertAsync(e.Message, "Não foi possível enviar os registos");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Runs on every appearance, so Items is rebuilt and any Sync flags the user changed
        /// earlier are reset to the status rule below.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();

            using (var loDAL = new PrilaTec.Classes.DAL.Picking())
            {
                var loSync = await loDAL.GetPickingWithDetails();

                Items = new ObservableCollection<PrilaTec.Classes.Entities.Picking>(loSync);

                // Pending pickings start unflagged and every other status starts flagged for sync.
                Items?.ForEach(i => i.Sync = i.Status != PickingStatusEnum.Pending);
            }
        }
    }
}
