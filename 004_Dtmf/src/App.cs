/*
 * The application, the class the phone creates: it registers the phone's ODDT audio-control COM object
 * and creates it, leaving the status (a boxed uint) and the object in its resources for the page,
 * and its frame opens the start page.
 */
using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.InteropServices;

namespace Dtmf
{
    public partial class App : Application
    {
        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            uint status = ComBridge.RegisterComDll("OddtAudioControl.dll", typeof(AudioControl).GUID);
            Resources.Add("OddtComStatus", status);
            if (status == 0)
                Resources.Add("OddtCom", new AudioControl());
            RootVisual = RootFrame = new PhoneApplicationFrame();
        }
    }
}
