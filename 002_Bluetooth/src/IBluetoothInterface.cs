/*
 * Declares the native COM contract that the page casts its resource object to, along with a
 * byte-sized radio power-state enum.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Bluetooth
{
    public enum EnumBtPowerState : byte
    {
        BT_PWR_STATE_OFF            = 0,
        BT_PWR_STATE_ON_SLEEP       = 1,
        BT_PWR_STATE_ON_WAKE        = 2,
    };
    
    /// <summary>
    /// Because the interface derives from IUnknown, the order of its methods must match the native
    /// vtable.
    /// </summary>
    [ComImport, Guid("f27ea439-7662-4137-8481-da2312fd3469"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IBluetoothInterface
    {
        void BTStart();

        void BTStop();

        void BTSelfTest();

        void BTMakeDiscoverable();

        void BTEnableDUTMode(out int hresult);

        void BTGetPowerStatus(out EnumBtPowerState state);

        void BTGetMACAddress(StringBuilder outString, int capacity);
    };
}
