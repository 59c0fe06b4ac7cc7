/*
 * Runs the DTMF app through its earpiece and loudspeaker stages and checks the audio control calls
 * and the page text. At start the volume goes to maximum and output to the earpiece. A key press
 * enables Continue, which moves output to the loudspeaker and turns into a disabled Done. A second
 * key press enables Done, which restores default output and volume and then reopens the page, or
 * opens the pass/fail page when started in the CareTestSequence context.
 */
using System.Windows;
using Xunit;

namespace Tests
{
    public class DtmfTests : PhoneTest
    {
        [Fact]
        public void EarpieceThenLoudspeakerStageThenDoneRestoresAndReopensThePage()
        {
            var phone = Start("Dtmf");
            Assert.StartsWith("[audio control] volume 0xFFFFFFFF\n[audio control] output earpiece\n", Printed());
            Assert.Contains("Volume is set to maximum\nAudio is routed to earpiece\n", phone.Screen());

            phone.Do("tap button5");
            Assert.EndsWith("buttonContinue: (Continue)\n", Printed());

            phone.Do("tap buttonContinue");
            var printed = Printed();
            Assert.StartsWith("[audio control] output loudspeaker\n", printed);
            Assert.EndsWith("buttonContinue: (Done) disabled\n", printed);

            phone.Do("tap button5");
            phone.Do("tap buttonContinue");
            // Read without clearing, so the restore lines stay in the text that Printed returns
            // below.
            Assert.Contains("[audio control] output default\n[audio control] volume 0x80000000\n", Output.ToString());
            Assert.Contains("Audio is routed to earpiece\n", phone.Screen());
            Assert.EndsWith("[navigated to] /MainPage.xaml\n" + phone.Screen(), Printed());
        }

        [Fact]
        public void DoneInTheTestSequenceOpensItsPassFailPageAndBackIsMarked()
        {
            var phone = Start("Dtmf", "/MainPage.xaml?context=CareTestSequence");
            phone.Do("tap button5");
            phone.Do("tap buttonContinue");
            phone.Do("tap button5");
            phone.Do("tap buttonContinue");
            Assert.Contains("[navigates to] /CareTestSequence;component/PassFailPage.xaml?id=DTMF Test (not on this phone)\n", Printed());

            // A fresh start in the sequence checks that Back also restores the audio and sets
            // TestSequenceBack.
            phone = Start("Dtmf", "/MainPage.xaml?context=CareTestSequence");
            Printed();
            phone.Do("back");
            Assert.Equal("[audio control] output default\n[audio control] volume 0x80000000\n[app closed]\n", Printed());
            Assert.Equal(true, Application.Current.Resources["TestSequenceBack"]);
        }

        [Fact]
        public void EmulatorRunsWithoutDeviceCallsAndLeavesTheVolumeAlone()
        {
            var phone = Start("Dtmf", "/MainPage.xaml", "PHONE_DEVICE=Emulator");
            // With no device calls made, the volume stays at its original setting.
            Assert.Contains("ERROR: Volume is still at original setting\nAudio is routed to earpiece\n", phone.Screen());

            phone.Do("tap button5");
            phone.Do("tap buttonContinue");
            phone.Do("back");
            Assert.DoesNotContain("[audio control]", Output.ToString());
        }
    }
}
