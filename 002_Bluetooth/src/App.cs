/*
 * The application, the class the phone creates: it registers the phone's ODDT Bluetooth COM object
 * and creates it, leaving the status (a boxed uint) and the object in its resources for the page,
 * and its frame opens the start page.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.InteropServices;

namespace Bluetooth
{
    public partial class App : Application
    {
        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            uint status = ComBridge.RegisterComDll("OddtBluetooth.dll", typeof(BluetoothRadio).GUID);
            Resources.Add("OddtComStatus", status);
            if (status == 0)
                Resources.Add("OddtCom", new BluetoothRadio());
            RootVisual = RootFrame = new PhoneApplicationFrame();
        }
    }
}
