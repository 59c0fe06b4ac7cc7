/*
 * Shows each hardware key press and release that the native keyboard test reports. Opening the
 * page registers a KeyboardCallback with the COM object taken from application resources and
 * starts the test; leaving it stops the test, unregisters and clears the listener.
 */
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace HardwareButtons
{
    public partial class MainPage : PhoneApplicationPage
    {
        IKeyboardInterface keyboard;
        KeyboardCallback callback = new KeyboardCallback();

        public MainPage()
        {
            InitializeComponent();
            keyboard = (IKeyboardInterface)Application.Current.Resources["OddtCom"];
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            callback.CallBackEvent = ShowKey;
            keyboard.RegisterForCallback(callback);
            keyboard.KeyboardTestStart();
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            keyboard.KeyboardTestStop();
            keyboard.UnRegisterCallback();
            callback.CallBackEvent = null;
        }

        void ShowKey(object sender, KeyboardCallbackEventArgs e)
        {
            keys.Text += string.Format("\n0x{0:X2} {1}", e.ScanCode, e.KeyDown ? "down" : "up");
        }
    }
}
