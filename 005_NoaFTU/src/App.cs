/*
 * The application, the class the phone creates: its frame opens the start page.
 */
using System.Windows;
using Microsoft.Phone.Controls;

namespace NoaFTU
{
    public partial class App : Application
    {
        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            RootVisual = RootFrame = new PhoneApplicationFrame();
        }
    }
}
