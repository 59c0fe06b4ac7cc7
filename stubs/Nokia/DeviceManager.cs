/*
 * Stand-in for Nokia's device library (Nokia.Device.Utilities), compiled into the NoaFTU app: the
 * device manager hands out the active SIM's details, read from the phone's setting PHONE_SIM_MCC;
 * with no SIM (the setting unset or empty) there are none.
 */
using System;

namespace Nokia.Device.Utilities.Data
{
    public class SimData
    {
        public string MCC { get; set; }
    }
}

namespace Nokia.Device.Utilities.Core
{
    public class DeviceManager : IDisposable
    {
        public Data.SimData GetActiveSimDetails()
        {
            var mcc = Environment.GetEnvironmentVariable("PHONE_SIM_MCC");
            return string.IsNullOrEmpty(mcc) ? null : new Data.SimData { MCC = mcc };
        }

        public void Dispose()
        {
        }
    }
}
