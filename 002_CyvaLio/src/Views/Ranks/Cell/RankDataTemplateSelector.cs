/*
 * Picks one of three cached cell templates for each rank row: the first row gets the top-rounded
 * cell, the last row the bottom-rounded cell, and every other row the plain cell.
 */
using static CyvaLio.Views.Ranks.Cell.RankListCell;
using CyvaLio.Models.Ranks;
using Xamarin.Forms;

namespace CyvaLio.Views.Ranks.Cell
{
    public class RankDataTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _topDataTemplate = new DataTemplate(typeof(RankTopListCell));
        private DataTemplate _bottomDataTemplate = new DataTemplate(typeof(RankBottomListCell));
        private DataTemplate _normalDataTemplate = new DataTemplate(typeof(RankListCell));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var vm = item as CustomerRankProgress;

            if (vm == null)
            {
                // Items that are not CustomerRankProgress get no template from this selector.
                return null;
            }

            // IsFirst is checked before IsLast, so a lone row that is both first and last gets the
            // top template.
            if (vm.IsFirst)
            {
                return _topDataTemplate;
            }

            if (vm.IsLast)
            {
                return _bottomDataTemplate;
            }

            return _normalDataTemplate;
        }
    }
}
