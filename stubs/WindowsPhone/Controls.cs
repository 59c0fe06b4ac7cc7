/*
 * Stand-in for the Windows Phone runtime's controls and colours: only the properties and events
 * that the apps and their markup use. Nothing is drawn; the phone host prints them.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Grid : Panel { }

    public class StackPanel : Panel { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class TextBox : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class ProgressBar : FrameworkElement
    {
        public bool IsIndeterminate { get; set; }
    }

    public class Button : FrameworkElement
    {
        public object Content { get; set; }

        public SolidColorBrush Background { get; set; } = new SolidColorBrush();

        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public class SolidColorBrush
    {
        public Color Color { get; set; }
    }
}
