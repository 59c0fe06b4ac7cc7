/*
 * Tests how the NoaFTU page decides whether the country is on the embargo list from the current
 * culture, the SIM country code and the network setting, and checks the operator and network lines
 * it prints. Open sets CultureInfo.CurrentCulture before starting the app, and Dispose puts back
 * the culture saved when the instance was built, which xUnit does once per test. Two tests change
 * the settings file in the working folder and restore it in a finally block.
 */
using System;
using System.Globalization;
using System.IO;
using NoaFTU;
using NoaFTU.Localization;
using NoaFTU.Utilities;
using Xunit;

namespace Tests
{
    public class NoaFTUTests : PhoneTest, IDisposable
    {
        readonly CultureInfo culture = CultureInfo.CurrentCulture;

        public void Dispose()
        {
            CultureInfo.CurrentCulture = culture;
        }

        MainPage Open(string cultureName, params string[] settings)
        {
            // Set before Start so the page is built under this culture.
            CultureInfo.CurrentCulture = new CultureInfo(cultureName);
            return (MainPage)Start("NoaFTU", "/MainPage.xaml", settings).Page;
        }

        /// <summary>
        /// A fa-IR culture, also with the Arab script tag, is listed even with the network off,
        /// while SIM code 368 is listed with any culture unless the network is off.
        /// </summary>
        [Theory]
        [InlineData("fa-IR", "PHONE_NETWORK=off", "This country is on the embargo list")]
        [InlineData("en-GB", "PHONE_SIM_MCC=368", "This country is on the embargo list")]
        [InlineData("en-GB", "PHONE_NETWORK=on", "This country is not on the embargo list")]
        [InlineData("", "PHONE_SIM_MCC=368", "This country is on the embargo list")]
        [InlineData("fa-Arab-IR", "PHONE_NETWORK=off", "This country is on the embargo list")]
        public void PageShowsWhetherTheCountryIsListed(string cultureName, string setting, string shown)
        {
            Assert.Equal(shown, Open(cultureName, setting).Country.Text);
        }

        [Fact]
        public void WithoutNetworkTheListedSimIsNotChecked()
        {
            Assert.Equal("This country is not on the embargo list", Open("en-GB", "PHONE_SIM_MCC=368", "PHONE_NETWORK=off").Country.Text);
        }

        [Fact]
        public void ErrorsReachTheCallerAsArgumentException()
        {
            // With the file gone the check throws, and the FileNotFoundException arrives as the
            // inner exception of an ArgumentException.
            File.Move("nokia-startup-settings.confml", "nokia-startup-settings.moved");
            try
            {
                var error = Assert.Throws<ArgumentException>(() => ConfigurationManager.IsCountryBelongsToEmbargoNations());
                Assert.IsType<FileNotFoundException>(error.InnerException);
            }
            finally
            {
                File.Move("nokia-startup-settings.moved", "nokia-startup-settings.confml");
            }
        }

        [Fact]
        public void WithoutTheSettingsElementNothingIsListed()
        {
            var settings = File.ReadAllText("nokia-startup-settings.confml");
            try
            {
                // The replaced text matches both the opening and the closing tag, so the file
                // keeps no settings element.
                File.WriteAllText("nokia-startup-settings.confml", settings.Replace("nokia-startup-settings>", "other-settings>"));
                CultureInfo.CurrentCulture = new CultureInfo("fa-IR");
                // Culture and SIM code that are listed elsewhere, so false here comes from the
                // missing element alone; set directly because Start is not called.
                Environment.SetEnvironmentVariable("PHONE_SIM_MCC", "432");
                Assert.False(ConfigurationManager.IsCountryBelongsToEmbargoNations());
            }
            finally
            {
                File.WriteAllText("nokia-startup-settings.confml", settings);
            }
        }

        [Fact]
        public void PageShowsTheOperatorAndNetworkStates()
        {
            Open("en-GB", "PHONE_OPERATOR=Elisa", "PHONE_CELLULAR_DATA=off", "PHONE_ROAMING=on", "PHONE_NETWORK=off", "PHONE_WIFI=off");
            Assert.EndsWith("Operator: Elisa\nCellular data: off\nData roaming: on\nNetwork: off\nWi-Fi: off\n", Printed());
        }

        [Fact]
        public void PageTextsComeFromTheStringLibrary()
        {
            var page = Open("en-GB");
            Assert.Equal(StringLibrary.PageTitle, page.PageTitle.Text);
            Assert.Equal(StringLibrary.CountryNotListed, page.Country.Text);
        }
    }
}
