/*
 * The first-use page: shows whether the phone is in a listed country, and the operator and network
 * states. Every text is a StringLibrary resource read through LocaleStrings.StringResource, by name,
 * as a binding's path would.
 */
using System;
using System.Windows;
using NoaFTU.Utilities;
using Microsoft.Phone.Controls;

namespace NoaFTU
{
    public partial class MainPage : PhoneApplicationPage
    {
        LocaleStrings strings = new LocaleStrings();

        public MainPage()
        {
            InitializeComponent();
            ApplicationTitle.Text = Text("ApplicationTitle");
            PageTitle.Text = Text("PageTitle");
            try
            {
                Country.Text = Text(ConfigurationManager.IsCountryBelongsToEmbargoNations() ? "CountryListed" : "CountryNotListed");
            }
            catch (ArgumentException exception)
            {
                Country.Text = exception.Message;
            }

            var network = new NetworkAvailabilityCheck();
            Operator.Text = string.Format(Text("Operator"), network.Operator);
            CellularData.Text = string.Format(Text("CellularData"), OnOff(network.IsCellularDataEnabled));
            Roaming.Text = string.Format(Text("Roaming"), OnOff(network.IsCellularDataRoamingEnabled));
            Network.Text = string.Format(Text("Network"), OnOff(network.IsNetworkAvailable));
            WiFi.Text = string.Format(Text("WiFi"), OnOff(network.IsWiFiEnabled));
        }

        string Text(string name)
        {
            return (string)strings.StringResource.GetType().GetProperty(name).GetValue(strings.StringResource);
        }

        string OnOff(bool on)
        {
            return Text(on ? "On" : "Off");
        }
    }
}
