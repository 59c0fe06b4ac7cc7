/*
 * Stand-in for the Windows Phone SDK: pages and the frame that navigates them, the toolkit's
 * toggle switch and progress bar, the application service, the network and device information
 * (the phone's settings, from the environment as the README names them), the COM bridge, and the
 * phone's hardware keys, which the phone host presses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Devices;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : FrameworkElement
    {
        public UIElement Content { get; set; }

        public NavigationService NavigationService { get; internal set; }

        public NavigationContext NavigationContext { get; internal set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e) { }

        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e) { }

        protected internal virtual void OnNavigatingFrom(NavigatingCancelEventArgs e) { }

        protected internal virtual void OnBackKeyPress(CancelEventArgs e) { }
    }

    public class PhoneApplicationFrame : UIElement
    {
        readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();

        public PhoneApplicationPage Content { get; private set; }

        /// <summary>
        /// Opens the page whose .xaml the URI names, once the UI thread's current work is done.
        /// </summary>
        public bool Navigate(Uri source)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() => Open(source.OriginalString));
            return true;
        }

        void Open(string uri)
        {
            var target = Application.Page(uri.Split('?')[0]);
            if (target.Assembly == null)
            {
                Console.WriteLine("[navigates to] " + uri + " (not on this phone)");
                return;
            }
            var page = (PhoneApplicationPage)Activator.CreateInstance(target.Class);
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext(uri);
            if (Content != null)
                backStack.Push(Content);
            Show(page);
            Console.WriteLine("[navigated to] " + uri);
        }

        /// <summary>
        /// The Back key: false when nothing cancels it and the back stack is empty, and the app
        /// closes.
        /// </summary>
        internal bool BackKey()
        {
            var e = new CancelEventArgs();
            Content.OnBackKeyPress(e);
            if (e.Cancel)
                return true;
            Show(backStack.Count > 0 ? backStack.Pop() : null);
            return Content != null;
        }

        void Show(PhoneApplicationPage page)
        {
            var left = Content;
            // The Cancel flag that OnNavigatingFrom may set is never read here, unlike the phone's
            // frame, where setting it keeps the current page open.
            left?.OnNavigatingFrom(new NavigatingCancelEventArgs());
            Content = page;
            left?.OnNavigatedFrom(new NavigationEventArgs());
            page?.OnNavigatedTo(new NavigationEventArgs());
        }
    }

    public class ToggleSwitch : FrameworkElement
    {
        bool? isChecked = false;

        public object Header { get; set; }

        /// <summary>
        /// A change raises Checked or Unchecked.
        /// </summary>
        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                (value == true ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs());
            }
        }

        public event EventHandler<RoutedEventArgs> Checked;

        public event EventHandler<RoutedEventArgs> Unchecked;
    }

    public class PerformanceProgressBar : ProgressBar { }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs { }

    public class NavigatingCancelEventArgs : CancelEventArgs { }

    public sealed class NavigationService
    {
        readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }
    }

    public sealed class NavigationContext
    {
        internal NavigationContext(string uri)
        {
            var query = uri.Split('?', 2);
            if (query.Length > 1)
                foreach (var pair in query[1].Split('&'))
                {
                    var parts = pair.Split('=', 2);
                    QueryString[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : "";
                }
        }

        public IDictionary<string, string> QueryString { get; } = new Dictionary<string, string>();
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }

    public class PhoneApplicationService
    {
        public static PhoneApplicationService Current { get; } = new PhoneApplicationService();

        public IdleDetectionMode UserIdleDetectionMode
        {
            // The setter only prints the mode, and the property has no getter, unlike the SDK's,
            // which keeps the mode and keeps the screen on while it is Disabled.
            set { Console.WriteLine("[idle detection] " + value); }
        }
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public static class DeviceNetworkInformation
    {
        public static string CellularMobileOperator
        {
            get { return System.Environment.GetEnvironmentVariable("PHONE_OPERATOR") ?? ""; }
        }

        public static bool IsCellularDataEnabled
        {
            get { return Setting("PHONE_CELLULAR_DATA", true); }
        }

        public static bool IsCellularDataRoamingEnabled
        {
            get { return Setting("PHONE_ROAMING", false); }
        }

        public static bool IsNetworkAvailable
        {
            get { return Setting("PHONE_NETWORK", true); }
        }

        public static bool IsWiFiEnabled
        {
            get { return Setting("PHONE_WIFI", true); }
        }

        static bool Setting(string name, bool unset)
        {
            var value = System.Environment.GetEnvironmentVariable(name);
            // Read from the environment, where the SDK reports the device's actual connection
            // settings; any value other than "on" counts as off.
            return value == null ? unset : value == "on";
        }
    }
}

namespace Microsoft.Devices
{
    public enum DeviceType { Emulator, Device }

    public static class Environment
    {
        public static DeviceType DeviceType
        {
            get { return System.Environment.GetEnvironmentVariable("PHONE_DEVICE") == "Emulator" ? DeviceType.Emulator : DeviceType.Device; }
        }
    }
}

namespace Microsoft.Phone.InteropServices
{
    public static class ComBridge
    {
        /// <summary>
        /// 0 on the device; the emulator lacks the native DLLs: REGDB_E_CLASSNOTREG.
        /// </summary>
        public static uint RegisterComDll(string componentDll, Guid clsid)
        {
            // Both arguments are ignored and the result depends only on the PHONE_DEVICE setting,
            // whereas the real bridge registers the named DLL for the class ID.
            return Microsoft.Devices.Environment.DeviceType == DeviceType.Device ? 0 : 0x80040154;
        }
    }
}

namespace WindowsPhone
{
    /// <summary>
    /// The phone's hardware keys: the phone host presses them, the ODDT keyboard object listens.
    /// </summary>
    public static class HardwareKeys
    {
        public static event Action<ushort> Pressed;

        internal static void Press(ushort scanCode)
        {
            Pressed?.Invoke(scanCode);
        }
    }
}
