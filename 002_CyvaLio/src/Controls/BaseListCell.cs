using CyvaLio.Styles;
using Xamarin.Forms;

namespace CyvaLio.Controls
{
    /// <summary>
    /// A list row: an icon on the left, a title over a subtitle, an icon on the right. Subclasses
    /// bind these, or put their own views in the places of the title, the subtitle or the right
    /// icon.
    /// </summary>
    public class BaseListCell : ViewCell
    {
        readonly Grid _grid;

        public BaseListCell()
        {
            IconLeft = new SvgIconButton { VerticalOptions = LayoutOptions.Center };
            IconRight = new SvgIconButton { VerticalOptions = LayoutOptions.Center, WidthRequest = Layouts.IconSize, HeightRequest = Layouts.IconSize };
            Title = new LabelDarkPrimary();
            SubTitle1 = new LabelDarkSecondary();

            _grid = new Grid
            {
                Padding = Layouts.Padding,
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            _grid.Children.Add(IconLeft, 0, 0);
            Grid.SetRowSpan(IconLeft, 2);
            _grid.Children.Add(Title, 1, 0);
            _grid.Children.Add(SubTitle1, 1, 1);
            _grid.Children.Add(IconRight, 2, 0);
            Grid.SetRowSpan(IconRight, 2);
            View = _grid;
        }

        public SvgIconButton IconLeft { get; }
        public SvgIconButton IconRight { get; }
        public Label Title { get; }
        public Label SubTitle1 { get; }

        protected void OverrideTitle(View view) => Replace(Title, view);

        protected void OverrideSubtitle1(View view) => Replace(SubTitle1, view);

        protected void OverrideRightIcon(View view) => Replace(IconRight, view);

        void Replace(View old, View view)
        {
            int column = Grid.GetColumn(old), row = Grid.GetRow(old), rowSpan = Grid.GetRowSpan(old);
            _grid.Children.Remove(old);
            _grid.Children.Add(view, column, row);
            Grid.SetRowSpan(view, rowSpan);
        }
    }
}
