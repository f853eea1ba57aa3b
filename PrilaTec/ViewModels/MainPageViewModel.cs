/*
 * Builds the fixed main menu and a command that navigates to a menu entry's Action string. The
 * command depends on CanNavigate, which NavigateTo clears for the duration of the navigation.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PrilaTec.Classes;

namespace PrilaTec.ViewModels
{
    public class MainPageViewModel : BaseViewModel
    {
        public IEnumerable<Menu> Menu { get; set; }
        public DelegateCommand<string> NavigateToCommand { get; private set; }

        public MainPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            Title = "Main Page";
            // Each Action is the relative navigation path handed to NavigateToCommand; the
            // MaterialRequest entry uses an Image instead of an Icon glyph.
            Menu = new List<Menu>
            {
                new Menu{ Name = "Requisições", Action="Requests", Active=true, Icon="\uF217"},
                new Menu{ Name = "Picking", Action="Picking", Active=true, Icon="\uF274"},
                new Menu{ Name = "Packing", Action="Packing", Active=true, Icon="\uF49E"},
                new Menu{ Name = "Levantamento", Action="MaterialRequest", Active=true, Image="BoxHand_Icon.png"},
                new Menu{ Name = "Definições", Action="Settings", Active=true, Icon="\uF013"}
            };

            NavigateToCommand = new DelegateCommand<string>(async (c) =>
            {
                await NavigateTo(c);
            }).ObservesCanExecute(() => CanNavigate);
        }

        public async Task NavigateTo(string Path)
        {
            CanNavigate = false;
            // Prism arguments: no parameters, useModalNavigation false, animated true. The path is
            // relative, so the page is pushed onto the current stack.
            await NavigationService.NavigateAsync(Path, null, false, true);
            CanNavigate = true;
        }
    }
}
