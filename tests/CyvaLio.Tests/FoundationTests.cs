using System;
using CyvaLio.Extensions;
using CyvaLio.Styles;
using Xamarin.Forms;
using Xunit;

namespace CyvaLio.Tests
{
    /// <summary>
    /// Rules of the app's styles and extensions that the pages rest on.
    /// </summary>
    public class FoundationTests
    {
        [Fact]
        public void FontSizesFollowTheLevelFromSmallestToLargest()
        {
            try
            {
                Fonts.SetFontSizeLevel(-2);
                Assert.Equal(12, Fonts.MediumSize);
                var smallest = Fonts.SmallSize;

                Fonts.SetFontSizeLevel(2);
                Assert.Equal(18, Fonts.MediumSize);
                Assert.Equal(smallest + 6, Fonts.SmallSize);
                Assert.True(Fonts.ExtraSmallSize < Fonts.SmallSize && Fonts.SmallSize < Fonts.MediumSize && Fonts.MediumSize < Fonts.LargeSize);
            }
            finally
            {
                Fonts.SetFontSizeLevel(0);
            }
        }

        [Theory]
        [InlineData(23, true)]
        [InlineData(5, true)]
        [InlineData(6, false)]
        [InlineData(12, false)]
        public void DarkModeWindowRunsOverMidnight(int hour, bool inside)
        {
            Assert.Equal(inside, new DateTime(2026, 12, 14, hour, 0, 0).IsBetween(TimeSpan.FromHours(22), TimeSpan.FromHours(6)));
        }

        [Fact]
        public void DaytimeWindowHoldsOnlyItsHours()
        {
            Assert.True(new DateTime(2026, 12, 14, 9, 0, 0).IsBetween(TimeSpan.FromHours(8), TimeSpan.FromHours(18)));
            Assert.False(new DateTime(2026, 12, 14, 19, 0, 0).IsBetween(TimeSpan.FromHours(8), TimeSpan.FromHours(18)));
        }

        [Fact]
        public void ScreenMarkupIsAPercentOfTheScreenPlusAnOffset()
        {
            var extension = new ScreenMarckupExtension { FullValue = 400, RequiredPercentage = 35, AddValueToResult = -15 };
            Assert.Equal(125d, extension.ProvideValue(null));
            Assert.Equal(35d, new MathMinMarckupExtension { Value1 = 40, Value2 = 35 }.ProvideValue(null));
        }
    }
}
