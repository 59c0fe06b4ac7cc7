/*
 * Checks that the HardwareButtons page registers a keyboard callback, lists each key as down then
 * up, and on Back stops the test and unregisters. The second test uses a KeyboardCallback alone,
 * without the page.
 */
using System.Windows;
using HardwareButtons;
using Xunit;

namespace Tests
{
    public class HardwareButtonsTests : PhoneTest
    {
        [Fact]
        public void KeyPressesShowDownAndUpAndBackStopsTheTest()
        {
            var phone = Start("HardwareButtons");
            Assert.StartsWith("[keyboard] callback registered\n[keyboard] test started\n", Printed());

            phone.Do("key 0x73");
            phone.Do("key 0x72");
            Assert.EndsWith("Press the hardware buttons\n0x73 down\n0x73 up\n0x72 down\n0x72 up\n", phone.Screen());

            var page = (MainPage)phone.Page;
            Printed();
            phone.Do("back");
            Assert.Equal("[keyboard] test stopped\n[keyboard] callback unregistered\n[app closed]\n", Printed());
            // After Back, key presses no longer reach the old page's list.
            phone.Do("key 0x73");
            Assert.EndsWith("0x72 up", page.keys.Text);
        }

        [Fact]
        public void ListenerClearedBeforeTheQueuedReportRunsDropsThePress()
        {
            Start("HardwareButtons");
            var raised = false;
            var callback = new KeyboardCallback { CallBackEvent = (sender, e) => raised = true };

            // The listener is cleared before Run and nothing is raised, so it is read when the
            // queued report runs, not when the key is sent.
            callback.SendKeyEventData(0x73, true);
            callback.CallBackEvent = null;
            Deployment.Current.Dispatcher.Run();

            Assert.False(raised);
        }
    }
}
