/*
 * Stand-in for the phone's native ODDT keyboard COM object, compiled into the HardwareButtons app:
 * while the test is started and a callback registered, each hardware key that the phone host
 * presses is reported through the callback, down then up, from a background thread, as the native
 * object does. Each change of state prints a line.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using WindowsPhone;

namespace HardwareButtons
{
    [Guid("8e3f2b71-6c4d-4a0e-b5d9-1f7a93c2e684")]
    class KeyboardTest : IKeyboardInterface
    {
        volatile bool started;
        volatile IKeyboardAppCallback callback;

        public KeyboardTest()
        {
            HardwareKeys.Pressed += Press;
        }

        public void KeyboardTestStart()
        {
            started = true;
            Console.WriteLine("[keyboard] test started");
        }

        public void KeyboardTestStop()
        {
            started = false;
            Console.WriteLine("[keyboard] test stopped");
        }

        public void RegisterForCallback(IKeyboardAppCallback callback)
        {
            this.callback = callback;
            Console.WriteLine("[keyboard] callback registered");
        }

        public void UnRegisterCallback()
        {
            callback = null;
            Console.WriteLine("[keyboard] callback unregistered");
        }

        void Press(ushort scanCode)
        {
            var reported = callback;
            if (!started || reported == null)
                return;
            // Pending on the UI thread until both reports are queued there.
            var operation = AsyncOperationManager.CreateOperation(null);
            new Thread(() =>
            {
                reported.SendKeyEventData(scanCode, true);
                reported.SendKeyEventData(scanCode, false);
                operation.OperationCompleted();
            }).Start();
        }
    }
}
