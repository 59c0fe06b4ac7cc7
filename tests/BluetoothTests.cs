/*
 * Drives the Bluetooth app in the phone host and checks what its switch and radio print. Printed
 * empties the captured console, so each assertion sees only the output since the previous call.
 * The last test builds MainPage directly with a stub radio in the OddtCom resource, sets the
 * switch and runs the dispatcher before checking it.
 */
using System.Text;
using System.Windows;
using Bluetooth;
using Xunit;

namespace Tests
{
    public class BluetoothTests : PhoneTest
    {
        [Fact]
        public void DutModeSwitchesOnAndOffAndBackStopsTheRadio()
        {
            var phone = Start("Bluetooth");
            Assert.StartsWith("[idle detection] Disabled", Printed());
            Assert.DoesNotContain("MAC Address", phone.Screen());

            // The first tap disables the switch behind a progress bar while the radio wakes into
            // DUT mode, then shows On.
            phone.Do("tap Bluetooth_onoff");
            var printed = Printed();
            Assert.Contains("Bluetooth_onoff: DUT Mode Off disabled\n(progress bar running)\n", printed);
            Assert.Contains("[bluetooth radio] BT_PWR_STATE_ON_WAKE\n[bluetooth radio] DUT mode\n", printed);
            Assert.EndsWith("Bluetooth_onoff: DUT Mode On\n", printed);

            phone.Do("tap Bluetooth_onoff");
            Assert.StartsWith("[bluetooth radio] BT_PWR_STATE_OFF\n", Printed());
            Assert.EndsWith("Bluetooth_onoff: DUT Mode Off\n", phone.Screen());

            // The output of this third tap is discarded so the Back check sees only the shutdown.
            phone.Do("tap Bluetooth_onoff");
            Printed();
            phone.Do("back");
            Assert.Equal("[bluetooth radio] BT_PWR_STATE_OFF\n[idle detection] Enabled\n[app closed]\n", Printed());
            Assert.True(phone.Closed);
        }

        [Fact]
        public void EmulatorShowsTheComDllMessageAndTheSwitchStaysOff()
        {
            var phone = Start("Bluetooth", "/MainPage.xaml", "PHONE_DEVICE=Emulator");
            // On the emulator this message box appears at start, and a tap leaves the switch Off.
            Assert.StartsWith("[message box] can't load com dll: 2147746132\n", Printed());

            phone.Do("tap Bluetooth_onoff");
            Assert.EndsWith("Bluetooth_onoff: DUT Mode Off\n", Printed());
        }

        [Fact]
        public void AnswerOtherThanSOkLeavesTheSwitchOff()
        {
            Start("Bluetooth");
            // Set before the page is built, so the page uses the stub; its DUT-mode answer 1 is
            // not S_OK, so the switch is unchecked and enabled again.
            Application.Current.Resources["OddtCom"] = new RefusingRadio();
            var page = new MainPage();

            page.Bluetooth_onoff.IsChecked = true;
            Deployment.Current.Dispatcher.Run();

            Assert.False(page.Bluetooth_onoff.IsChecked);
            Assert.True(page.Bluetooth_onoff.IsEnabled);
        }

        class RefusingRadio : IBluetoothInterface
        {
            public void BTStart() { }
            public void BTStop() { }
            public void BTSelfTest() { }
            public void BTMakeDiscoverable() { }
            public void BTEnableDUTMode(out int hresult) { hresult = 1; }
            public void BTGetPowerStatus(out EnumBtPowerState state) { state = EnumBtPowerState.BT_PWR_STATE_ON_WAKE; }
            public void BTGetMACAddress(StringBuilder outString, int capacity) { }
        }
    }
}
