/*
 * Stand-in for the phone's native ODDT Bluetooth COM object, compiled into the Bluetooth app: a
 * radio with a power state. BTStart powers it on, BTStop off, and DUT mode can be entered only
 * while it is on. Each change of state prints a line.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Bluetooth
{
    [Guid("5b0c7a62-3e1d-4c9b-9f5e-2d8a61c4b7e0")]
    class BluetoothRadio : IBluetoothInterface
    {
        /// <summary>
        /// HRESULT_FROM_WIN32(ERROR_NOT_READY): DUT mode asked for with the radio off.
        /// </summary>
        const int NotReady = unchecked((int)0x80070015);

        EnumBtPowerState power = EnumBtPowerState.BT_PWR_STATE_OFF;
        bool dutMode;

        public void BTStart()
        {
            Power(EnumBtPowerState.BT_PWR_STATE_ON_WAKE);
        }

        public void BTStop()
        {
            Power(EnumBtPowerState.BT_PWR_STATE_OFF);
        }

        public void BTSelfTest() { }

        public void BTMakeDiscoverable() { }

        public void BTEnableDUTMode(out int hresult)
        {
            hresult = power == EnumBtPowerState.BT_PWR_STATE_OFF ? NotReady : 0;
            if (hresult == 0 && !dutMode)
                Console.WriteLine("[bluetooth radio] DUT mode");
            dutMode = hresult == 0;
        }

        public void BTGetPowerStatus(out EnumBtPowerState state)
        {
            state = power;
        }

        public void BTGetMACAddress(StringBuilder outString, int capacity) { }

        void Power(EnumBtPowerState state)
        {
            if (power == state)
                return;
            power = state;
            dutMode = false;
            Console.WriteLine("[bluetooth radio] " + state);
        }
    }
}
