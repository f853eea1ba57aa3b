/*
 * Shows one packing photo received under the "Image" navigation parameter and, when the page
 * disappears, stores it again through DAL.Packing unless it is already synced. The image is the
 * instance Info passed, so changes made here are seen in Info's list.
 */
using FFImageLoading;
using PrilaTec.Classes;
using PrilaTec.Classes.Entities;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;

namespace PrilaTec.ViewModels.Packing
{
    public class InfoImg : BaseViewModel
    {
        public PackingImages Image { get => _Image; set => SetProperty(ref _Image, value); }
        public InfoImg(INavigationService navigationService)
            : base(navigationService)
        {

        }
        private PackingImages _Image;
        public override async void OnNavigatedTo(Prism.Navigation.INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            parameters.TryGetValue("Image", out PackingImages Item);
            // Without an image the page alerts and returns, leaving Image null so OnDisappearing
            // saves nothing.
            if (Item == null)
            {
                Dialogs.Alert("Não foi possivel selecionar a imagem");
                await NavigationService.GoBackAsync();
            }
            else
            {
                Image = Item;
            }
        }
        public override async void OnDisappearing()
        {
            if (Image != null)
            {
                if (!Image.Sync)
                {
                    using (Classes.DAL.Packing loDAL = new Classes.DAL.Packing())
                    {
                        await loDAL.SaveImg(Image);
                    }
                }

            }
        }
    }
}
