// Stand-in for Xamarin.CommunityToolkit.Markup's GridRowsColumns: Columns.Define and Star, for
// grids built in code.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Markup
{
    public static class GridRowsColumns
    {
        public static GridLength Star => GridLength.Star;

        public static class Columns
        {
            /// <summary>
            /// One column definition per width, in order.
            /// </summary>
            public static ColumnDefinitionCollection Define(params GridLength[] widths)
            {
                var columns = new ColumnDefinitionCollection();
                foreach (var width in widths)
                    columns.Add(new ColumnDefinition { Width = width });
                return columns;
            }
        }
    }
}
