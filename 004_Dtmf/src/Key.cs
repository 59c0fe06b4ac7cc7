/*
 * Wraps a keypad button so that its pressed state shows as one of two background colours shared by
 * all keys. The colour setters only store the values; a key repaints only when its Pressed is set,
 * which first happens in its constructor.
 */
namespace Dtmf {
    #region Using

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Media;

    #endregion

    class Key {
        public Button button;
        private static Color activeButtonColor;
        private static Color inactiveButtonColor;


        public static Color ActiveButtonColor {
            set {
                activeButtonColor = value;
            }
        }

        public static Color InactiveButtonColor {
            set {
                inactiveButtonColor = value;
            }
        }


        private bool pressed;

        public bool Pressed {
            get {
                return pressed;
            }
            // A pressed key gets the inactive colour and a released key the active one; the cast
            // needs a SolidColorBrush background.
            set {
                pressed = value;
                ((SolidColorBrush)button.Background).Color = pressed ? inactiveButtonColor : activeButtonColor;
            }
        }

        public string Label {
            get {
                // A key with null content throws here.
                return button.Content.ToString();
            }
        }
        public Key(Button button) {
            this.button = button;
            // Paints the released colour immediately, so the shared colours must be set
            // beforehand.
            Pressed=false;
        }
    }
}
