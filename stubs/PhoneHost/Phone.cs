/*
 * The phone host's phone: creates an app's App as the phone does, opens its start page in the
 * root frame, and does what the phone's user does (tap, Back, a hardware key). After each it runs
 * the UI thread's pending work and prints the screen: the visible elements in order.
 */
using System;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace PhoneHost
{
    public class Phone
    {
        readonly PhoneApplicationFrame frame;

        public Phone(string app, string startPage = "/MainPage.xaml")
        {
            Activator.CreateInstance(Assembly.Load(app).GetType(app + ".App"));
            frame = (PhoneApplicationFrame)Application.Current.RootVisual;
            frame.Navigate(new Uri(startPage, UriKind.Relative));
            Settle();
        }

        public bool Closed { get; private set; }

        public PhoneApplicationPage Page
        {
            get { return frame.Content; }
        }

        /// <summary>
        /// tap NAME, back or key SCANCODE (hex with 0x, else decimal).
        /// </summary>
        public void Do(string command)
        {
            var words = command.Trim().Split(' ', 2);
            var element = words.Length > 1 ? Page?.FindName(words[1]) : null;
            if (words[0] == "tap" && element is Button button && button.IsEnabled)
                button.OnClick();
            else if (words[0] == "tap" && element is ToggleSwitch toggle && toggle.IsEnabled)
                toggle.IsChecked = toggle.IsChecked != true;
            else if (words[0] == "back")
                Closed = !frame.BackKey();
            else if (words[0] == "key" && words.Length > 1)
                WindowsPhone.HardwareKeys.Press(words[1].StartsWith("0x") ? Convert.ToUInt16(words[1], 16) : ushort.Parse(words[1]));
            else
                Console.WriteLine("nothing to do: tap NAME (an enabled button or switch), back, key SCANCODE, quit");
            Settle();
        }

        /// <summary>
        /// Shows the screen while work is pending (a worker running, say), then once it is done.
        /// </summary>
        void Settle()
        {
            var dispatcher = Deployment.Current.Dispatcher;
            if (dispatcher.HasWork && Page != null)
                Console.Write(Screen());
            dispatcher.Run();
            Console.Write(Closed ? "[app closed]\n" : Screen());
        }

        public string Screen()
        {
            var screen = new StringBuilder("---- screen ----\n");
            Show(Page, screen);
            return screen.ToString();
        }

        static void Show(UIElement element, StringBuilder screen)
        {
            if (element == null || element.Visibility == Visibility.Collapsed)
                return;
            if (element is PhoneApplicationPage page)
                Show(page.Content, screen);
            else if (element is Panel panel)
                foreach (var child in panel.Children)
                    Show(child, screen);
            else if (element is TextBlock block && !string.IsNullOrEmpty(block.Text))
                screen.AppendLine(block.Text);
            else if (element is TextBox box)
                screen.AppendLine("[" + box.Text + "]");
            else if (element is Button button)
                screen.AppendLine(button.Name + ": (" + button.Content + ")" + (button.IsEnabled ? "" : " disabled"));
            else if (element is ToggleSwitch toggle)
                screen.AppendLine(toggle.Name + ": " + toggle.Header + " " + (toggle.IsChecked == true ? "On" : "Off") + (toggle.IsEnabled ? "" : " disabled"));
            else if (element is ProgressBar bar && bar.IsIndeterminate)
                screen.AppendLine("(progress bar running)");
        }
    }
}
