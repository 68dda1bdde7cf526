/*
 * Chooses the cell template for each rank qualification row. Decimal qualifications get the
 * decimal cell; every other item, including one that is not a RankQualificationDetail, gets the
 * boolean cell.
 */
using Solnenia_MobileApiModels.Shared;
using CyvaLio.Views.Main;
using Xamarin.Forms;

namespace CyvaLio.Views.Ranks
{
    public class DataTemplateRankQualificationSelector : DataTemplateSelector
    {
        public DataTemplate DecimalDataTemplate = new DataTemplate(typeof(RankQualificationDecimalCell));
        public DataTemplate BooleanDataTemplate = new DataTemplate(typeof(RankQualificationBooleanCell));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var vm = item as RankQualificationDetail;

            if (vm == null)
            {
                // Unlike the rank selector, unknown or null items fall back to the boolean
                // template instead of returning null.
                return BooleanDataTemplate;
            }

            if (vm.IsDecimalQualification)
            {
                return DecimalDataTemplate;
            }

            return BooleanDataTemplate;
        }
    }
}
