/*
 * Shows picking lines in a collection view and highlights the tapped item frame through visual
 * states, so only one frame is marked at a time.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrilaTec.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPickingLines : Frame
    {
        /// <summary>
        /// Null until the first tap.
        /// </summary>
        Xamarin.Forms.Frame lastElementSelected;


        public SearchPickingLines()
        {
            InitializeComponent();
            // Each item view is built by CreatePickingLineView.
            cvDados.ItemTemplate = new DataTemplate(CreatePickingLineView);
        }

        void _GridItemTapped(object sender, EventArgs e)
        {
            // Tapping the same frame again still leaves it Selected, because Selected is set after
            // UnSelected.
            if (lastElementSelected != null)
            {
                VisualStateManager.GoToState(lastElementSelected, "UnSelected");
            }


            Frame _Item = (Frame)sender;
            VisualStateManager.GoToState(_Item, "Selected");

            lastElementSelected = _Item;
        }

        private void cvDados_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            object _SelectedElement = e.CurrentSelection;
        }
    }
}
