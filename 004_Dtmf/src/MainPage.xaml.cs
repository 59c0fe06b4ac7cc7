/*
 * Runs a two-stage audio output check on a keypad page. On arrival, OnNavigatedTo records the
 * device volume, raises it to the maximum, routes audio to the earpiece and builds the key
 * objects. Each keypad click plays a tone from a bundled wave file, and once enough distinct keys
 * are pressed the continue button is enabled. The first continue switches routing to the
 * loudspeaker and resets the count; the second restores routing and volume and navigates to a
 * pass/fail page or back to this page, depending on the context query value. The Volume and
 * Routing properties make the device calls and refresh the status text, and OnNavigatingFrom
 * repeats the restore when the page is left.
 */
using Microsoft.Phone.Controls;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System.Windows.Threading;
using System.Collections.Generic;

namespace Dtmf
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Number of distinct keys that must be pressed in a stage before continue is enabled;
        /// KeyClick compares with == so its enabling block runs once per stage, on the key that
        /// brings the count to this value.
        /// </summary>
        const int HowManyRequired = 1; // a tone must be played 

        /// <summary>
        /// The Routing setter maps these to SetCurrentDevice arguments: original to 0, earpiece to
        /// 1, loudspeaker to 2. ButtonContinue_Click advances earpiece to loudspeaker, then
        /// loudspeaker to original.
        /// </summary>
        enum AudioRouting { original, earpiece, loudspeaker };
        /// <summary>
        /// maximum is reported by the Volume getter only while volumeModified is true.
        /// </summary>
        enum VolumeSetting { original, maximum };

        /// <summary>
        /// All 32 bits set, the largest uint, passed as the target volume.
        /// </summary>
        const uint MaxVolume = 0xFFFFFFFF;

        // ODDT DLL
        IAudioControlInterface audioInterface;

        // DTMF access
        Key[] keys;

        // Control of these properties cause UI update
        int howManyPressed;
        /// <summary>
        /// The four display strings are joined by UpdateStatus: volume and routing on their own
        /// lines, then the instruction followed directly by its addendum.
        /// </summary>
        string displayedVolume;
        string displayedRouting;
        string instruction;
        string instructionAddendum;
        /// <summary>
        /// Read once per visit by TryGetOriginalVolume and written back by TryRestoreVolume.
        /// </summary>
        uint originalVolume;
        uint currentVolume;
        /// <summary>
        /// True only after a successful SetVolume to the maximum and false again after a successful
        /// restore; TryRestoreVolume does nothing while it is false, so repeated restores make at
        /// most one device call.
        /// </summary>
        bool volumeModified;
        AudioRouting routing;

        /// <summary>
        /// Filled in OnNavigatedTo so KeyClick can find the key object for the clicked button; the
        /// indexer assignment replaces entries, so a repeated visit overwrites rather than adding
        /// duplicates.
        /// </summary>
        Dictionary<Button, Key> buttonToKey = new Dictionary<Button, Key>();

        // set property to cause UpdateStatus method to be called and UI to be updated.
        string DisplayedVolume { set { displayedVolume = value; UpdateStatus(); } }

        // set property to cause UpdateStatus method to be called and UI to be updated.
        string DisplayedRouting { set { displayedRouting = value; UpdateStatus(); } }

        // set property to cause UpdateStatus method to be called and UI to be updated.
        string Instruction { set { instruction = value; UpdateStatus(); } }

        // set property to cause UpdateStatus method to be called and UI to be updated.
        string InstructionAddendum { set { instructionAddendum = value; UpdateStatus(); } }

        // get the current value for audio volume but do not change it
        void TryGetOriginalVolume()
        {
            // Starts at 0, so when the call throws and never assigns it, the nonzero-result trace
            // below is skipped and only the exception message is traced.
            uint result = 0;
            // Zeroed first so originalVolume has a defined value if the call throws, e.g. on the
            // emulator where audioInterface stays null.
            originalVolume = 0;
            // get the current volume.  this is used to restored the volume
            // to the original state when this test is done.
            try
            {
                audioInterface.GetVolume(out originalVolume, out result);

                // A result of 0 is treated as success; any other value is traced below.
                if (result == 0)
                    currentVolume = originalVolume;
            }
            catch (Exception exc)
            {
                Trace("TryGetOriginalVolume: " + exc.Message);
            }
            if (result != 0)
                Trace($"TryGetOriginalVolume: result = {result}");
        }

        // cause the volume to be changed to the maximum value
        void TrySetVolumeToMaximum()
        {
            uint result = 0;
            // Reset before the attempt so a failure leaves the state describing the original
            // volume, and the Volume setter then shows its error text.
            currentVolume = originalVolume;
            volumeModified = false;
            try
            {
                audioInterface.SetVolume(MaxVolume, out result);

                if (result == 0)
                {
                    currentVolume = MaxVolume;
                    volumeModified = true;
                }
            }
            catch (Exception exc)
            {
                Trace("TrySetVolumeToMaximum: " + exc.Message);
            }
            if (result != 0)
                Trace($"TrySetVolumeToMaximum: result = {result}");
        }

        // cause the volume to be changed back (restored) to the original value
        void TryRestoreVolume()
        {
            // Skipped when the maximum was never set, so a failed raise never writes
            // originalVolume back; it also makes the OnNavigatingFrom restore after
            // ButtonContinue_Click a no-op.
            if (!volumeModified)
                return;

            uint result = 0;
            try
            {
                audioInterface.SetVolume(originalVolume, out result);

                if (result == 0)
                {
                    currentVolume = originalVolume;
                    volumeModified = false;
                }
            }
            catch (Exception exc)
            {
                Trace("TryRestoreVolume: " + exc.Message);
            }
            if (result != 0)
                Trace($"TryRestoreVolume: result = {result}");
        }

        // Control of this property causes the UpdateStatus method to be
        // invoked and the UI to be updated.
        VolumeSetting Volume
        {
            // Derived from the flag, not read back from the device.
            get { return volumeModified == true ? VolumeSetting.maximum : VolumeSetting.original; }
            set
            {
                switch (value)
                {
                    case VolumeSetting.original: TryRestoreVolume(); break;
                    case VolumeSetting.maximum: TrySetVolumeToMaximum(); break;
                }

                // The message compares the requested setting with the outcome. Asking for maximum
                // when SetVolume returned nonzero leaves volumeModified false and shows "ERROR:
                // Volume is still at original setting". A restore that fails keeps it true and
                // shows the other error text.
                if (volumeModified)
                {
                    DisplayedVolume = value == VolumeSetting.maximum ? "Volume is set to maximum" : "ERROR: Volume is set to maximum";
                }
                else
                {
                    DisplayedVolume = value == VolumeSetting.maximum ? "ERROR: Volume is still at original setting" : "Volume is restored to original setting";
                }
            }
        }

        // Control of this property causes the UpdateStatus method to be
        // invoked and the UI to be updated.
        AudioRouting Routing
        {
            get { return routing; }

            set
            {
                uint result = 0;

                // Stored before the device call and whatever its result, so ButtonContinue_Click
                // branches on the requested stage.
                routing = value;

                switch (routing)
                {
                    case AudioRouting.earpiece:
                        {
                            // audioInterface is set only on a device whose resource status was 0;
                            // without it the routing text still changes.
                            if (audioInterface != null)
                                audioInterface.SetCurrentDevice(1u, out result);

                            DisplayedRouting = "Audio is routed to earpiece";
                            break;
                        }

                    // Entering the loudspeaker stage relabels the continue button, and KeyClick
                    // copies this label into the instruction addendum; OnNavigatedTo sets it back
                    // to Continue after selecting earpiece routing.
                    case AudioRouting.loudspeaker:
                        {
                            // last time the button was pressed, this will become the exit button
                            buttonContinue.Content = "Done";

                            if (audioInterface != null)
                                audioInterface.SetCurrentDevice(2u, out result);

                            DisplayedRouting = "Audio is routed to loudspeaker";
                            break;
                        }

                    case AudioRouting.original:
                        {
                            if (audioInterface != null)
                                audioInterface.SetCurrentDevice(0u, out result);

                            DisplayedRouting = "Audio routing is restored to default setting";
                            break;
                        }
                }
            }
        }

        // control has the UI updated to display the information contained
        // in the properties for volume, audio routing, and instructions for
        // the tester
        void UpdateStatus()
        {
            // Instruction and addendum are joined without a separator, so the addendum carries its
            // own leading space, as in " or press Done".
            textBlockStatus.Text = displayedVolume + "\n" + displayedRouting + "\n" + instruction + instructionAddendum;
        }

        // writing text to the diagnostic page.  most recent line printed
        // is the last line
        void Trace(string message)
        {
            if (trace != null)
            {
                // The buffer is created on the first call and sized from the trace block's height:
                // the page's 90 px gives 2 lines, 100 px or more gives 6.
                if (traceMessages == null)
                {
                    // 45px is about the height of a single line and what
                    // phone is about 90px.
                    int numLines = trace.Height < 100 ? 2 : 6;
                    traceMessages = new string[numLines];
                }
            }

            // shift the lines up
            for (int i = 1; i < traceMessages.Length; ++i)
                traceMessages[i - 1] = traceMessages[i];

            // put the new most recent lines at the end
            var lastIndex = traceMessages.Length - 1;
            // Example with two slots holding "a" and "b": the shift gives "b","b", then "c"
            // overwrites the last slot, giving "b","c". Slots not yet filled are null, and
            // String.Join renders them as empty lines.
            traceMessages[lastIndex] = message;

            if (trace != null)
                trace.Text = String.Join("\n", traceMessages);
        }

        string[] traceMessages;

        // average of two colors, used for the inactive keypad button color
        static System.Windows.Media.Color AverageColor(System.Windows.Media.Color color1, System.Windows.Media.Color color2)
        {
            // Each channel is averaged in int arithmetic, so the sum cannot overflow a byte before
            // halving; 0x80 and 0x00 give 0x40, and two alphas of 0xFF give 0xFF.
            return System.Windows.Media.Color.FromArgb
                ((byte)((color1.A + color2.A) / 2),
                (byte)((color1.R + color2.R) / 2),
                (byte)((color1.G + color2.G) / 2),
                (byte)((color1.B + color2.B) / 2)
                );
        }

        // get the audio control object that the application has placed in its resources
        void InitializeCOMObject()
        {
            try
            {
                // The object is taken only when the stored status is 0; any failure reading or
                // casting either resource is caught and only written to the console.
                uint status = (uint)Application.Current.Resources["OddtComStatus"];

                if (status == 0)
                    audioInterface = (IAudioControlInterface)Application.Current.Resources["OddtCom"];
                else
                    Console.WriteLine("ComBridge.RegisterComDll returned err = " + status);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
            }
        }

        // constructor.  hides the trace and gets the audio control object
        public MainPage()
        {
            // Off a physical device InitializeCOMObject is skipped below, so audioInterface stays
            // null: the volume methods then throw and trace inside their catch blocks, and the
            // Routing setter skips its device call.
            InitializeComponent();

            // Hidden, but Trace still writes to it, including the master volume line below.
            trace.Visibility = Visibility.Collapsed;

            // check that the com object could be retrieved
            if (Microsoft.Devices.Environment.DeviceType == Microsoft.Devices.DeviceType.Device)
                InitializeCOMObject();

            Trace("SoundEffect.MasterVolume = " + SoundEffect.MasterVolume);
        }

        // return the file name for the specific button
        string SoundFileName(string keyName)
        {
            // Maps a key label to a bundled wave path: "5" gives tones\5.wav, "*" gives
            // tones\star.wav, "#" gives tones\pound.wav.
            switch (keyName)
            {
                case "*":
                    return "tones\\star.wav";
                case "#":
                    return "tones\\pound.wav";
                default:
                    return "tones\\" + keyName + ".wav";
            }
        }

        // play the tone for the button press
        void PlayTone(string keyName)
        {
            string fileName = SoundFileName(keyName);

            try
            {
                using (var stream = TitleContainer.OpenStream(fileName))
                {
                    var effect = SoundEffect.FromStream(stream);
                    // XNA audio used from a Silverlight page needs the framework dispatcher pumped
                    // before a sound plays.
                    FrameworkDispatcher.Update();
                    // Full volume, no pitch shift, centered pan. Any failure to open, decode or
                    // play is swallowed, so no tone plays, yet the BEEP trace in KeyClick still
                    // appears.
                    effect.Play(1f, 0f, 0f);
                }
            }
            catch (Exception)
            { }
        }

        // called when DTMF buttons are pressed.  update
        void KeyClick(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            var key = buttonToKey[button];

            // The count rises only on a key's first press in a stage, so pressing the same key
            // twice counts once.
            if (key.Pressed == false)
                ++howManyPressed;

            // change the button?
            key.Pressed = true;

            // play the tone for the key the user pressed
            PlayTone(key.Label);

            Trace("BEEP '" + key.Label + "'");

            if (howManyPressed == HowManyRequired)
            {
                // Set through the property, so the prompt shows at once.
                InstructionAddendum = " or press " + buttonContinue.Content;
                buttonContinue.IsEnabled = true;
                Trace($"{HowManyRequired} button has been pressed");
            }
        }

        // this button is available so that the user may explicitly indicate when
        // they are finished testing the audio output
        void ButtonContinue_Click(object sender, RoutedEventArgs e)
        {
            Trace($"{buttonContinue.Content} button has been pressed");

            string strContext = "";
            if (NavigationContext.QueryString.ContainsKey("context"))
                strContext = NavigationContext.QueryString["context"];

            Trace($"strContext = \"{strContext}\"");

            // Routing holds the current stage; original matches no case and does nothing.
            switch (Routing)
            {
                // test earpiece
                case AudioRouting.earpiece:
                    {
                        // test loudspeaker
                        Routing = AudioRouting.loudspeaker;
                        // The Routing setter has already refreshed the status text; setting the
                        // addendum through its property refreshes it again with both new values.
                        instruction = "Press keys to test DTMF tones";
                        InstructionAddendum = "";

                        // reset the pressed status
                        foreach (var key in keys)
                            key.Pressed = false;

                        // Each stage needs its own HowManyRequired distinct presses before
                        // continue is enabled again.
                        howManyPressed = 0;
                        buttonContinue.IsEnabled = false;
                        break;
                    }

                // test loudspeaker
                case AudioRouting.loudspeaker:
                    {
                        // Restoring before Navigate means the later restore in OnNavigatingFrom
                        // finds volumeModified false and skips the volume call.
                        Routing = AudioRouting.original;
                        Volume = VolumeSetting.original;

                        // said will occur, a navigate to a specified page (from phone test sequence framwork)
                        // or will exit diag if no forward page is designated (non phone test sequence framework use)
                        string strExitNavString = GetExitNavString();

                        // GetExitNavString returns an empty string unless the context query value
                        // matches, so otherwise the page navigates to /MainPage.xaml.
                        if (strExitNavString.Length > 0)
                            NavigationService.Navigate(new Uri(strExitNavString, UriKind.Relative));
                        else
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));

                        break;
                    }
            }
        }

        // restore the volume to its original setting, then put the
        // application in the original state when it was first launched
        protected override void OnNavigatingFrom(System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            // restore volume
            Routing = AudioRouting.original;
            // Runs on every navigation away, including back, so volume and default routing are put
            // back even when both stages were not completed.
            Volume = VolumeSetting.original;

            // Reset so the next OnNavigatedTo starts the earpiece stage with a zero count and a
            // disabled continue button.
            buttonContinue.IsEnabled = false;
            howManyPressed = 0;

            base.OnNavigatingFrom(e);
        }

        // put the application in the initial state when it is first
        // launched and/or restarted from the tombstone
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            var activeButtonColor = System.Windows.Media.Color.FromArgb(0xff, 0x80, 0x80, 0x80);
            Key.ActiveButtonColor = activeButtonColor;

            var backgroundColor = (System.Windows.Media.Color)Resources["PhoneBackgroundColor"];
            // Inactive color halfway between the gray and the theme background.
            Key.InactiveButtonColor = AverageColor(activeButtonColor, backgroundColor);

            // Must precede the Volume setter, since TrySetVolumeToMaximum copies originalVolume
            // into currentVolume and TryRestoreVolume later writes originalVolume back.
            TryGetOriginalVolume();
            Volume = VolumeSetting.maximum;
            // Earpiece routing is set first, then the label, which replaces the Done text that the
            // loudspeaker stage set.
            Routing = AudioRouting.earpiece;
            buttonContinue.Content = "Continue";

            // Rebuilt on every visit, in keypad row order.
            keys = new Key[]
            {
                new Key(button1),
                new Key(button2),
                new Key(button3),
                new Key(buttonA),

                new Key(button4),
                new Key(button5),
                new Key(button6),
                new Key(buttonB),

                new Key(button7),
                new Key(button8),
                new Key(button9),
                new Key(buttonC),

                new Key(buttonStar),
                new Key(button0),
                new Key(buttonPound),
                new Key(buttonD),
            };

            // allow reverse lookups from button to key object
            foreach (Key key in keys)
                this.buttonToKey[key.button] = key;

            // Set directly, then shown by the single UpdateStatus call below.
            instruction = "Press keys to test DTMF tones";
            instructionAddendum = "";

            UpdateStatus();

            base.OnNavigatedTo(e);
        }

        // allow dignostic of device to return to the test sequence
        // when the back key is pressed
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);

            // use this resource to allow this diag to ID back key, and return to CareTestSequence
            Application.Current.Resources.Remove("TestSequenceBack");
            // Removed first so Add finds no existing key left by an earlier visit.
            Application.Current.Resources.Add("TestSequenceBack", true);
        }

        /// <summary>
        /// this method will grab the querystring's context value and query against whether or not it was 
        /// the phone test sequence framwork that launched this diag, and perform the proper naviagation
        /// </summary>
        string GetExitNavString()
        {
            string strNavToString = "";

            if (GetRunContext() == "CareTestSequence")
            {
                // Relative URI of the pass/fail page in another assembly, with an id query value
                // naming the test.
                strNavToString = "/CareTestSequence;component/PassFailPage.xaml?id=DTMF Test"; // go to pass/fail page
            }

            return strNavToString;
        }

        /// <summary>
        /// share the contest string that will be returned whenever a users navigates away from this diag.
        /// </summary>        
        string GetRunContext()
        {
            // Stays empty when the page was opened without a context query value.
            string strReturnValue = "";

            if (NavigationContext.QueryString.ContainsKey("context"))
                strReturnValue = NavigationContext.QueryString["context"];

            return strReturnValue;
        }
    }
}
