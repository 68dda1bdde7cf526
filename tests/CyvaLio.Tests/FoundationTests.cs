/*
 * Unit tests for static rules that run without the running app: font size levels, time windows,
 * markup extensions, converters, region checks on an Identity, colour and avatar helpers, and
 * settings persistence. The tests that change the global font level reset it to 0 in a finally
 * block, so later tests see the default sizes. The settings test calls AppFolder.UseNew first, so
 * its defaults are read from an empty store.
 */
using System;
using System.Globalization;
using CyvaLio.Converters;
using CyvaLio.Extensions;
using CyvaLio.Helpers;
using CyvaLio.Styles;
using CyvaLio.Utilities;
using Solnenia_MobileApiModels.AuthModels;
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
                // From level -2 to level 2, the medium size goes from 12 to 18.
                Fonts.SetFontSizeLevel(-2);
                Assert.Equal(12, Fonts.MediumSize);
                var smallest = Fonts.SmallSize;

                Fonts.SetFontSizeLevel(2);
                Assert.Equal(18, Fonts.MediumSize);
                // The small size moves by the same 6 points as the medium size.
                Assert.Equal(smallest + 6, Fonts.SmallSize);
                Assert.True(Fonts.ExtraSmallSize < Fonts.SmallSize && Fonts.SmallSize < Fonts.MediumSize && Fonts.MediumSize < Fonts.LargeSize);
            }
            finally
            {
                // The level is global, so it is reset even when an assertion fails.
                Fonts.SetFontSizeLevel(0);
            }
        }

        [Theory]
        [InlineData(5, true)]
        [InlineData(12, false)]
        public void DarkModeWindowRunsOverMidnight(int hour, bool inside)
        {
            // The 22:00 to 06:00 window wraps past midnight: 05:00 falls inside it and 12:00 does
            // not.
            Assert.Equal(inside, new DateTime(2026, 12, 14, hour, 0, 0).IsBetween(TimeSpan.FromHours(22), TimeSpan.FromHours(6)));
        }

        [Fact]
        public void DaytimeWindowHoldsOnlyItsHours()
        {
            // In a window that does not wrap, 09:00 falls inside 08:00 to 18:00 and 19:00 does
            // not.
            Assert.True(new DateTime(2026, 12, 14, 9, 0, 0).IsBetween(TimeSpan.FromHours(8), TimeSpan.FromHours(18)));
            Assert.False(new DateTime(2026, 12, 14, 19, 0, 0).IsBetween(TimeSpan.FromHours(8), TimeSpan.FromHours(18)));
        }

        [Fact]
        public void ScreenMarkupIsAPercentOfTheScreenPlusAnOffset()
        {
            var extension = new ScreenMarckupExtension { FullValue = 400, RequiredPercentage = 35, AddValueToResult = -15 };
            // 35% of 400 is 140, and adding -15 gives 125. ProvideValue needs no service provider
            // here.
            Assert.Equal(125d, extension.ProvideValue(null));
            // The smaller of 40 and 35 is returned.
            Assert.Equal(35d, new MathMinMarckupExtension { Value1 = 40, Value2 = 35 }.ProvideValue(null));
        }
    
        [Fact]
        public void ConvertersMapTheirValues()
        {
            var culture = CultureInfo.GetCultureInfo("en-US");
            var date = new DateTime(2026, 12, 14);
            // In en-US, the Long style writes the month name, while the default parameter gives
            // the short numeric date.
            Assert.Equal("December 14, 2026", new DatetimeToHumanTextConverter { Parameter = DatetimeToHumanTextStyle.Long }.Convert(date, typeof(string), null, culture));
            Assert.Equal("12/14/2026", new DatetimeToHumanTextConverter().Convert(date, typeof(string), null, culture));
            // An empty value becomes the parameter text, and a non-empty value passes through
            // unchanged.
            Assert.Equal("No addresses", new StringEmptyStringConverter().Convert("", typeof(string), "No addresses", culture));
            Assert.Equal("5 Oak St", new StringEmptyStringConverter().Convert("5 Oak St", typeof(string), "No addresses", culture));
            // Frequency 3 maps to Monthly, and an unknown value such as 42 maps to an empty
            // string.
            Assert.Equal("Monthly", new FrequencyTypeConverter().Convert(3, typeof(string), null, culture));
            Assert.Equal("", new FrequencyTypeConverter().Convert(42, typeof(string), null, culture));
        }

        [Fact]
        public void RegionsAndColoursFollowTheirRules()
        {
            // CA counts as an America customer and ZA does not; NZ counts as Oceania when called
            // in the static form.
            Assert.True(new Identity { Country = "CA" }.IsAmericaCustomer());
            Assert.False(new Identity { Country = "ZA" }.IsAmericaCustomer());
            Assert.True(IdentityExtensions.IsOceaniaCustomer(new Identity { Country = "NZ" }));
            // A hex colour round-trips to the same six-digit string.
            Assert.Equal("#465666", GlobalUtilities.ColorToString(Color.FromHex("#465666")));
            // The avatar URL ends with the customer id and the size as query values.
            Assert.EndsWith("customer/avatar?customerID=1001&size=Large", GlobalUtilities.GetCustomerAvatarUrl(1001, GlobalUtilities.AvatarType.Large));
        }

        [Fact]
        public void SettingsOutliveTheirHelper()
        {
            AppFolder.UseNew();
            try
            {
                // A fresh store starts with the LightT theme and with notifications turned on.
                Assert.Equal("LightT", new SettingsHelper().GetCurrentTheme());
                Assert.True(new PushNotificationsHelper().IsNotificationsEnabled);

                var settings = new SettingsHelper();
                settings.SaveUser("jcarter");
                settings.SetFontSizeLevel(2);
                // A new helper later reads level 2, so the saved level is unchanged after this
                // call, even though SetCurrentTheme with false still stores DarkT.
                settings.SetFontSizeLevel(-1, false);
                settings.SetCurrentTheme("DarkT", false);
                new PushNotificationsHelper().TogglePushNotifications(false);

                // A new helper reads from the same folder, which shows the values were persisted
                // and not kept in memory.
                var next = new SettingsHelper();
                Assert.Equal("jcarter", next.GetSavedUser());
                Assert.Equal(2, next.GetFontSizeLevel());
                Assert.Equal("DarkT", next.GetCurrentTheme());
                Assert.False(new PushNotificationsHelper().IsNotificationsEnabled);
            }
            finally
            {
                // The settings calls may change the global font level, so it is put back for other
                // tests.
                Fonts.SetFontSizeLevel(0);
            }
        }
    }
}
