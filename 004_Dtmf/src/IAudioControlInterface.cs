/*
 * Declares a COM interface, matched by its GUID, for audio loopback, output device choice and
 * volume; most methods report status through an out result.
 */
namespace Dtmf
{
using System.Runtime.InteropServices;

[Guid(ComGuids.IID_IAudioControlInterface)]
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
internal interface IAudioControlInterface
{
    void StartAudioLoopback(out int handle, out int result);
    void StopAudioLoopback();
    void SetCurrentDevice(uint deviceId, out uint result);
    void GetVolume(out uint volume, out uint result);
    void SetVolume(uint volume, out uint result);
}
}
