/*
 * Holds app-wide state and dialog helpers for a Xamarin and Prism app: lazily created Settings and
 * Session objects, an API client rebuilt whenever the configured URL changes, and a device
 * identifier kept in SecureStorage. Every dialog helper goes through ShowDialogAsync, which turns
 * Prism's callback-based ShowDialog into an awaitable Task whose result is the "return" parameter
 * the dialog hands back. SelectCompany loads companies through the API client and stores the
 * chosen one in Session. SetDeviceID has to be awaited before DeviceID is read, since DeviceID
 * stays null until then.
 */
using Acr.UserDialogs;
using BarcodeScanner.Mobile;
using PrilaTec.Classes;
using Midavo.API.Fact.Client;
using Midavo.API.Fact.Client.Entities;
using PrilaTec.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Midavo.API.Fact.Client.Calls;
using Midavo.Extensions;
using Xamarin.Essentials;
using Prism.Services.Dialogs;

namespace PrilaTec
{
    public static class SharedClass
    {
        public static Settings Settings
        {
            get
            {
                // Created on first access, and later reads return the same instance, so changes
                // made through it are seen everywhere.
                if (_Settings == null)
                    _Settings = new Settings();
                return _Settings;
            }
        }

        public static Session Session
        {
            get
            {
                if (_Session == null)
                    _Session = new Session();

                return _Session;
            }
        }

        public static Client APIService
        {
            get
            {
                // A new URL set on the Settings page takes a new client; the timeout is read when it is made.
                if (_APIService == null || _APIServiceURL != Settings?.API?.URL)
                {
                    _APIService = new Client(Settings?.API?.URL, Settings?.API?.Timeout ?? 30);
                    // The cached URL is what the next call compares against; while the URL stays
                    // the same, the existing client is reused.
                    _APIServiceURL = Settings?.API?.URL;
                }

                return _APIService;
            }
        }

        public static string DeviceID
        {
            get { return _DeviceID; }
        }

        public static string AppName
        {
            get { return AppInfo.Name; }
        }

        public static string AppVersion
        {
            get { return AppInfo.VersionString; }
        }

        private static string _DeviceID;

        private static Settings _Settings;
        private static Session _Session;
        private static Client _APIService;
        private static string _APIServiceURL;

        /// <summary>
        /// Returns true only when a company has been stored in Session, and false on cancel or on
        /// any error, which is shown in an alert first.
        /// </summary>
        public static async Task<bool> SelectCompany(IDialogService dialogService)
        {
            bool Result;

            try
            {
                var Response = await APIService.Companies.All();

                if (Response.Status == StatusEnum.Success)
                {
                    // With exactly one company it is taken without asking. Zero companies, or a
                    // null list, fall through to the picker dialog.
                    if (Response?.Return?.Count() == 1)
                    {
                        Session.Company = Response.Return.FirstOrDefault();

                        Result = true;
                    }
                    else
                    {
                        // The picker gets the full list plus the last used company code as its
                        // default, and a null result means the user closed it without choosing.
                        Company Company = await dialogService.ShowDialogAsync<Company>("Companies",
                            new DialogParameters()
                            {
                                { "List", Response.Return },
                                { "Default", Settings.LastUsed.CompanyCode }
                            });

                        if (Company != null)
                        {
                            Session.Company = Company;
                            Result = true;
                        }
                        else
                            Result = false;
                    }
                }
                else
                    throw new Exception(Response?.Errors?.FirstOrDefault()?.Message);
            }
            catch (Exception ex)
            {
                // Catches both API call failures and the exception thrown for a non-success
                // status, whose message is the first returned error.
                await UserDialogs.Instance.AlertAsync(ex.Message, "ERRO");
                Result = false;
            }

            return Result;
        }

        /// <summary>
        /// Gives back the scanned text, or an empty string when camera permission is missing.
        /// </summary>
        public static async Task<string> ReadBarCode(IDialogService dialogService)
        {
            if (await SharedClass.CheckAndRequestPermission(new Permissions.Camera()))
            {
                return await dialogService.ShowDialogAsync<string>("BarCodeReader", null);
            }
            else
            {
                await UserDialogs.Instance.AlertAsync("Não existem permissões para aceder a este recurso", "Permissões");
                return "";
            }
        }

        /// <summary>
        /// Same as the four-argument overload, with no confirm option.
        /// </summary>
        public static Task<bool> Warning(IDialogService dialogService, string Title, string Message)
        {
            return Warning(dialogService, Title, Message, false);
        }

        public static async Task<bool> Warning(IDialogService dialogService, string Title, string Message, bool ShowConfirm)
        {
            return await dialogService.ShowDialogAsync<bool>("Warning", new DialogParameters()
            {
                { "title", Title },
                { "message", Message },
                { "confirm", ShowConfirm}
            });
        }

        public static async Task<bool> CheckAndRequestPermission(Permissions.BasePlatformPermission Permission)
        {
            // Because || short-circuits, the permission prompt is requested only when the check is
            // not already Granted.
            return (await Permission.CheckStatusAsync() == PermissionStatus.Granted) || (await Permission.RequestAsync() == PermissionStatus.Granted);
        }


        /// <summary>
        /// Params may stay null. AutoLoad is passed under the key "Auto".
        /// </summary>
        public static async Task<Subject> SearchSubjects(IDialogService dialogService, SubjectFind Params = null, bool AutoLoad = true)
        {
            return await dialogService.ShowDialogAsync< Subject>("SearchSubjects", new DialogParameters()
            {
                { "Params", Params },
                { "Auto", AutoLoad }
            });
        }

        public static async Task<DocumentSeries> SearchSeries(IDialogService dialogService, Document.DocumentTypeEnum Type)
        {
            return await dialogService.ShowDialogAsync<DocumentSeries>("SearchSeries", new DialogParameters()
            {
                { "Type", Type }
            });
        }

        public static async Task<Product> SearchProducts(IDialogService dialogService)
        {
            return await dialogService.ShowDialogAsync<Product>("SearchProducts", null);
        }

        

        public static async Task SetDeviceID()
        {
            string ID = await SecureStorage.GetAsync("DeviceID");

            // A new ID is generated only when none is stored, so once saved the same value is
            // reused across app restarts.
            if (string.IsNullOrEmpty(ID))
            {
                ID = "".Random(20).Shuffle();
                await SecureStorage.SetAsync("DeviceID", ID);
            }

            _DeviceID = ID;
        }

        /// <summary>
        /// Extension on IDialogService, which is why SharedClass is static.
        /// </summary>
        public static Task<T> ShowDialogAsync<T>(this IDialogService dialogService, string dialog, IDialogParameters parameters)
        {
            var tcs = new TaskCompletionSource<T>();
            try
            {
                dialogService.ShowDialog(dialog, parameters, result =>
                {
                    // A dialog exception faults the task, so it reaches callers at their await, as
                    // in SelectCompany's catch.
                    if (result.Exception != null)
                    {
                        tcs.SetException(result.Exception);
                    }
                    else
                    {
                        // Reads the value the dialog put under the "return" key when it closed.
                        var returnValue = result.Parameters.GetValue<T>("return");
                        tcs.SetResult(returnValue);
                    }
                });
            }
            catch (Exception ex) { tcs.SetException(ex); }

            // If ShowDialog itself throws, the catch has already faulted this task, so callers see
            // that failure through await as well.
            return tcs.Task;
        }
    }
}
