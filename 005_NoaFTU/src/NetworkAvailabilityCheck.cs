/*
 * Wraps the platform's static DeviceNetworkInformation values as instance properties for the
 * operator name and the cellular data, roaming, network and Wi-Fi states. Each getter reads the
 * platform value again on every access. Nothing is cached, and the class raises no change
 * notifications, so a consumer must read a property again to see a new state.
 */
using System.Windows;

using Microsoft.Phone.Net.NetworkInformation; 


namespace NoaFTU
{    
    /// <summary>
    /// Provides network availability related information of the device.
    /// </summary>
    public class NetworkAvailabilityCheck
    {
        
        /// <summary>
        /// Queries the current network operator.
        /// </summary>
        public string Operator
        {
            get { return DeviceNetworkInformation.CellularMobileOperator; }
        }       
        /// <summary>
        /// Queries whether the cellular data is enabled.
        /// </summary>
        public bool IsCellularDataEnabled
        {
            get { return DeviceNetworkInformation.IsCellularDataEnabled; }
        }

        /// <summary>
        /// Queries whether the cellular data roaming is enabled.
        /// </summary>
        public bool IsCellularDataRoamingEnabled
        {
            get { return DeviceNetworkInformation.IsCellularDataRoamingEnabled; }
        }

        /// <summary>
        /// Queries whether the network is available.
        /// </summary>
        public bool IsNetworkAvailable
        {
            // This is the same check ConfigurationManager uses to decide whether to read the SIM's
            // mobile country code.
            get { return DeviceNetworkInformation.IsNetworkAvailable; }
        }

        /// <summary>
        /// Queries whether the WiFi is enabled.
        /// </summary>
        public bool IsWiFiEnabled
        {
            get { return DeviceNetworkInformation.IsWiFiEnabled; }
        }        
    }
}
