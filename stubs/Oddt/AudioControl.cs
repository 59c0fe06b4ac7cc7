/*
 * Stand-in for the phone's native ODDT audio-control COM object, compiled into the Dtmf app: a
 * volume register and the current output device (0 default, 1 earpiece, 2 loudspeaker). Every
 * call answers result 0; each change of volume or device prints a line.
 */
using System;
using System.Runtime.InteropServices;

namespace Dtmf
{
    [Guid("c41d7e95-2a6b-4f08-8d3c-6b9e02f5a7d1")]
    class AudioControl : IAudioControlInterface
    {
        static readonly string[] Devices = { "default", "earpiece", "loudspeaker" };

        uint volume = 0x80000000;
        uint device;

        public void StartAudioLoopback(out int handle, out int result)
        {
            handle = 1;
            result = 0;
        }

        public void StopAudioLoopback() { }

        public void SetCurrentDevice(uint deviceId, out uint result)
        {
            result = 0;
            if (device != deviceId)
                Console.WriteLine("[audio control] output " + Devices[deviceId]);
            device = deviceId;
        }

        public void GetVolume(out uint volume, out uint result)
        {
            volume = this.volume;
            result = 0;
        }

        public void SetVolume(uint volume, out uint result)
        {
            result = 0;
            if (this.volume != volume)
                Console.WriteLine("[audio control] volume 0x" + volume.ToString("X8"));
            this.volume = volume;
        }
    }
}
