/*
 * Exercises the product requests list opened from the main menu. It covers the pending and
 * processed tabs, adding a request from a typed or camera-read bar code with its quantity checks,
 * and removing one behind a confirmation. Requests are created on the server through
 * SharedClass.APIService and read back by switching tabs, which reloads the lists. The camera
 * setting is static and is always reset in finally.
 */
using System;
using System.Linq;
using FormsHost;
using Midavo.API.Fact.Client.Entities;
using PrilaTec.ViewModels;
using Xunit;
using static PrilaTec.Tests.AppFixture;
using RequestsList = PrilaTec.ViewModels.Requests.List;

namespace PrilaTec.Tests
{
    /// <summary>
    /// Product requests: the pending and processed tabs, a new request and removing one, run from
    /// the main menu as App joins them.
    /// </summary>
    [Collection("App")]
    public class RequestsTests
    {
        /// <summary>
        /// IDs of two seeded requests: one pending and one finished.
        /// </summary>
        static readonly Guid SeededPending = new Guid("80000000-0000-0000-0000-000000000001");
        static readonly Guid SeededFinished = new Guid("80000000-0000-0000-0000-000000000002");

        readonly AppFixture _App;

        public RequestsTests(AppFixture App)
        {
            _App = App;
        }

        RequestsList Open()
        {
            _App.Login();
            Run(() => ViewModel<MainPageViewModel>().NavigateToCommand.Execute("Requests"));
            return ViewModel<RequestsList>();
        }

        [Fact]
        public void PendingTabListsTheUsersOpenRequests()
        {
            var Requests = Open();

            Assert.Contains(Requests.ItemsPending, r => r.ID == SeededPending);
            Assert.All(Requests.ItemsPending, r => Assert.Equal(ProductsRequests.RequestStatusEnum.Pending, r.Status));
        }

        [Fact]
        public void ProcessedTabListsFinishedRequestsSinceTheDatePicked()
        {
            var Requests = Open();

            // Tab 1 is the processed tab, which lists finished requests since ProcessedFrom.
            Run(() => Requests.TabChangedCommand.Execute(1));
            Assert.Contains(Requests.ItemsFinished, r => r.ID == SeededFinished);

            Run(() =>
            {
                // A start date of tomorrow leaves no finished request, which shows the date
                // filters the list.
                Requests.ProcessedFrom = DateTime.Today.AddDays(1);
                Requests.RefreshFinishedCommand.Execute();
            });
            Assert.Empty(Requests.ItemsFinished);
        }

        [Fact]
        public void BarcodeReadWithTheCameraOpensTheProductAndSavesTheRequest()
        {
            var Requests = Open();
            SharedClass.Settings.Application.UserCameraToScan = true;
            try
            {
                // With UserCameraToScan on, the list shows an image button at index 2. After
                // tapping it, the bar code is typed into element 1 as if it had been scanned.
                Assert.Contains("[2] image button", Shown);
                Screen.Do("tap 2");
                Screen.Do("type 1 5601000000048");

                var Add = ViewModel<Dialogs.ViewModels.RequestsAdd>();
                Assert.Equal("Perna de carvalho 72cm", Add.Product.Name);
                Run(() =>
                {
                    Add.Quantity = 7;
                    Add.OkCommand.Execute();
                });
                // Confirmar saves the request and returns to the list.
                Tap("Confirmar");
                Assert.IsType<Views.Requests.List>(Top);
            }
            finally
            {
                SharedClass.Settings.Application.UserCameraToScan = false;
            }

            // Switching to tab 0 reloads the pending requests, where the new one appears with
            // quantity 7.
            Run(() => Requests.TabChangedCommand.Execute(0));
            Assert.Contains(Requests.ItemsPending, r => r.ProductBarcode == "5601000000048" && r.RequestQtd == 7);
        }

        [Fact]
        public void NewRequestRefusesAnUnknownBarcodeAndAnEmptyOrZeroQuantity()
        {
            var Requests = Open();

            Run(() => Requests.ReadBarCodeCommand.Execute("5609999999999"));
            Assert.Contains("Não foram encontrados artigos", Shown);
            Tap("OK");

            Run(() => Requests.ReadBarCodeCommand.Execute("5601000000031"));
            var Add = ViewModel<Dialogs.ViewModels.RequestsAdd>();
            // Both null and 0 give the same message and keep the dialog open, so Cancelar can
            // still close it.
            foreach (decimal? Quantity in new decimal?[] { null, 0 })
            {
                Run(() =>
                {
                    Add.Quantity = Quantity;
                    Add.OkCommand.Execute();
                });
                Assert.Contains("A quantidade deve ser superior a 0", Shown);
                Tap("OK");
            }
            Tap("Cancelar");
            Assert.IsType<Views.Requests.List>(Top);
        }

        [Fact]
        public void RemoveCancelledKeepsTheRequestAndConfirmedRemovesIt()
        {
            var Requests = Open();
            Guid ID = default;
            // A request for 5 units is saved on the server directly, so the removal does not
            // depend on the add screens.
            Run(async () => ID = (await SharedClass.APIService.ProductsRequests.Save(SharedClass.Session.Company.Code, SharedClass.DeviceID, new Guid("10000000-0000-0000-0000-000000000003"), 5)).Return.ID);
            Run(() => Requests.TabChangedCommand.Execute(0));
            var Request = Requests.ItemsPending.Single(r => r.ID == ID);

            // Cancelar keeps the item. Remover drops it from the list and, as the reload below
            // shows, from the server.
            Run(() => Requests.RemoveRequestCommand.Execute(Request));
            Tap("Cancelar");
            Assert.Contains(Request, Requests.ItemsPending);

            Run(() => Requests.RemoveRequestCommand.Execute(Request));
            Tap("Remover");
            Assert.DoesNotContain(Request, Requests.ItemsPending);

            Run(() => Requests.TabChangedCommand.Execute(0));
            Assert.DoesNotContain(Requests.ItemsPending, r => r.ID == ID);
        }
    }
}
