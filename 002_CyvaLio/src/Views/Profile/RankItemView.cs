/*
 * Shows one rank as a horizontal row: an SVG badge at icon size, then a title above a progress bar
 * that fills the rest of the width. Four bindable properties carry the values. Each property's
 * propertyChanged callback copies the new value straight into its child control, so the children
 * have no bindings of their own and update whenever the property is set or bound.
 */
using CyvaLio.Controls;
using CyvaLio.Styles;
using Xamarin.Forms;

namespace CyvaLio.Views.Profile
{
    /// <summary>
    /// A rank the member works towards: its badge, coloured once the rank is completed, its name
    /// and a bar of the progress made, in percent.
    /// </summary>
    public class RankItemView : ContentView
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(RankItemView),
            propertyChanged: (b, o, n) => ((RankItemView)b)._title.Text = (string)n);
        /// <summary>
        /// The value reaches the bar unchanged, with no clamping or scaling here; the default 0
        /// leaves the bar as it was built.
        /// </summary>
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(RankItemView), 0d,
            propertyChanged: (b, o, n) => ((RankItemView)b)._progress.Progress = (double)n);
        public static readonly BindableProperty BadgeProperty = BindableProperty.Create(nameof(Badge), typeof(string), typeof(RankItemView),
            propertyChanged: (b, o, n) => ((RankItemView)b)._badge.Source = (string)n);
        public static readonly BindableProperty IsCompletedProperty = BindableProperty.Create(nameof(IsCompleted), typeof(bool), typeof(RankItemView), false,
            propertyChanged: (b, o, n) => ((RankItemView)b)._badge.OverrideColor = (bool)n ? Colors.RankIconCompletedColor : Colors.RankIconUncompletedColor);

        /// <summary>
        /// Starts with the uncompleted colour to match IsCompleted's default of false, because
        /// propertyChanged does not run while a property keeps its default value.
        /// </summary>
        readonly SvgIconButton _badge = new SvgIconButton { WidthRequest = Layouts.IconSize, HeightRequest = Layouts.IconSize, ColorToOverride = "#000000", OverrideColor = Colors.RankIconUncompletedColor };
        readonly LabelDarkPrimary _title = new LabelDarkPrimary();
        readonly Controls.ProgressBar _progress = new Controls.ProgressBar { HorizontalOptions = LayoutOptions.FillAndExpand };

        public RankItemView()
        {
            // The inner vertical stack expands, so the progress bar can stretch across the row
            // beside the badge.
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = Layouts.Margin,
                Children = { _badge, new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Children = { _title, _progress } } }
            };
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        public string Badge
        {
            get => (string)GetValue(BadgeProperty);
            set => SetValue(BadgeProperty, value);
        }

        public bool IsCompleted
        {
            get => (bool)GetValue(IsCompletedProperty);
            set => SetValue(IsCompletedProperty, value);
        }
    }
}
