/*
 * Builds a grouped list page for one rank: a header with a circular progress bar and the rank
 * description, group headers from each group's Title, and one row per qualification. It binds to a
 * context that exposes Progress, RankDescription and RankQualificationsData.Qualifications. Rows
 * use DataTemplateRankQualificationSelector, and tapping a row opens a popup with that
 * qualification's status.
 */
using Solnenia_MobileApiModels.Shared;
using CyvaLio.Controls;
using CyvaLio.Localization.Resources;
using CyvaLio.Styles;
using CyvaLio.Views.Main;
using Xamarin.Forms;
using Xamarin.Forms.BehaviorsPack;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace CyvaLio.Views.Ranks.Cell
{
    public class RankDetailCarouselCell : Xamarin.Forms.ListView
    {
        public RankDetailCarouselCell()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            SeparatorVisibility = SeparatorVisibility.None;
            BackgroundColor = Color.Transparent;
            SelectionMode = ListViewSelectionMode.None;
            HasUnevenRows = true;
            // With grouping on, each element of the bound Qualifications is a group, and its Title
            // and ShowTitle drive the header template below.
            IsGroupingEnabled = true;
            ItemTemplate = new DataTemplateRankQualificationSelector();
            GroupHeaderTemplate = new DataTemplate(() =>
            {
                // Main label of cell
                Label mainLabel = new LabelDarkPrimary()
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    FontAttributes = FontAttributes.Bold,
                    Margin = Layouts.Margin,
                };

                ContentView mainContainer = new ContentView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Content = mainLabel
                };

                // Binding to data
                mainLabel.SetBinding(Label.TextProperty, "Title");
                // Binding visibility on the container rather than the label hides the whole header
                // content when ShowTitle is false.
                mainContainer.SetBinding(IsVisibleProperty, "ShowTitle");

                ViewCell headerCell = new ViewCell() { View = mainContainer };
                // On iOS this makes the header cell's background transparent, so it matches the
                // list's transparent background.
                headerCell.On<iOS>().SetDefaultBackgroundColor(Color.Transparent);
                return headerCell;
            });

            // Header
            CircleProgressBar circleProgressBar = new CircleProgressBar
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = Layouts.DisplayXSizePX * 0.35,
                HeightRequest = Layouts.DisplayXSizePX * 0.35,
                MinimumWidthRequest = Layouts.DisplayXSizePX * 0.35,
                MinimumHeightRequest = Layouts.DisplayXSizePX * 0.35,
                ProgressColor = Colors.RankProgress,
                BackColor = Colors.RankProgressBackground,
                BarWidth = 10,
            };

            Label headerLabel = new LabelDarkPrimary()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            StackLayout headerView = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Children = {
                    circleProgressBar,
                    headerLabel
                }
            };

            Header = headerView;

            // ItemTapped is routed to the command, and the args' Item property, which is the
            // tapped row's data, becomes the command parameter.
            EventToCommandBehavior eventToCommandBehavior = new EventToCommandBehavior()
            {
                EventName = "ItemTapped",
                EventArgsPropertyPath = "Item",
                Command = new Command(async (param) =>
                {
                    var rankQualification = param as RankQualificationDetail;
                    // Taps on anything other than a RankQualificationDetail do nothing.
                    if (rankQualification == null)
                    {
                        return;
                    }

                    // Boolean qualifications show Accomplished or NotQualified. Other
                    // qualifications show rounded counts: for example, ActualAsDecimal 1234.4 and
                    // RequiredAsDecimal 5000 give "1,234 {OutOF} 5,000" in an en-US culture.
                    var popup = new TitleContentInfoPopup(rankQualification.QualificationDescription,
                        rankQualification.IsBooleanQualification ? (rankQualification.Qualifies ? Labels.Accomplished : Labels.NotQualified)
                        : $"{rankQualification.ActualAsDecimal:N0} {Labels.OutOF} {rankQualification.RequiredAsDecimal:N0}");

                    await popup.ShowPopup();
                })
            };

            Behaviors.Add(eventToCommandBehavior);

            headerLabel.SetBinding(Label.TextProperty, "RankDescription");
            // The path is resolved against this list's BindingContext, the same object that
            // supplies RankDescription and Progress.
            this.SetBinding(ItemsSourceProperty, "RankQualificationsData.Qualifications");

            circleProgressBar.SetBinding(CircleProgressBar.ProgressProperty, "Progress");
            // Progress is bound twice, once as the value and once as text; for example, 42.6 shows
            // as "43%".
            circleProgressBar.SetBinding(CircleProgressBar.TextProperty, "Progress", stringFormat: "{0:N0}%");
        }
    }
}
