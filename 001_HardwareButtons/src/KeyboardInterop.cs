/*
 * Bridges key events from a COM keyboard component into managed code. IKeyboardInterface starts
 * and stops the component and accepts an IKeyboardAppCallback. KeyboardCallback implements that
 * callback, posts each scan code and up/down state to the UI dispatcher, and raises CallBackEvent
 * there with KeyboardCallbackEventArgs.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace HardwareButtons
{
    public class KeyboardCallbackEventArgs : EventArgs
    {
        public KeyboardCallbackEventArgs(UInt16 scanCode, bool keyDown)
        {
            this.ScanCode = scanCode;
            this.KeyDown = keyDown;
        }

        public UInt16 ScanCode { get; private set; }
        public bool KeyDown { get; private set; }
    }

    internal class KeyboardCallback : IKeyboardAppCallback
    {
        public EventHandler<KeyboardCallbackEventArgs> CallBackEvent { get; set; }

        public void SendKeyEventData(UInt16 scanCode, bool keyDown)
        {
            // Will be called on a background thread, so marshal to the UI thread
            Deployment.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // The handler is read when the dispatched delegate runs, not when the key arrives,
                // so an event queued while no handler is set is dropped.
                if (CallBackEvent != null)
                {
                    CallBackEvent(this, new KeyboardCallbackEventArgs(scanCode, keyDown));
                }
            }));
        }
    }

    /// <summary>
    /// For IUnknown-based COM imports, member order must match the native vtable; reordering or
    /// inserting members misroutes calls.
    /// </summary>
    [ComImport]
    [Guid("0245C142-0099-428e-A136-725FC6B6A710")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IKeyboardInterface
    {
        void KeyboardTestStart();
        void KeyboardTestStop();
        void RegisterForCallback(IKeyboardAppCallback callback);
        void UnRegisterCallback();
    }

    /// <summary>
    /// KeyboardCallback implements this and is passed to RegisterForCallback so native code can
    /// call back into managed code.
    /// </summary>
    [ComImport]
    [Guid("96A27DE3-127C-4210-99C9-CE9D8165EB70")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IKeyboardAppCallback
    {
        void SendKeyEventData(ushort scanCode, bool keyDown);
    }
}
