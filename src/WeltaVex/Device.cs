using UnityEngine;

namespace WeltaVex
{
    /// <summary>
    /// Static device and network facts sent with ad requests. Several of them return the fixed text
    /// "U3D".
    /// </summary>
    public class Device
    {
        #region Fields

        // Store device id, because not all version of UnityEngine would have an API to get it.
        private static string _deviceId;

        // Because these operations are time-costing, we should store them so as to
        // quicken the appearance of ad.
        private static string _memorySize;

        #endregion

        #region Properties
        
        /// <summary>
        /// Gets the unique device identifier.
        /// </summary>
        public static string DeviceId
        {
            get
            {
                // Read from Unity on every call.
                return SystemInfo.deviceUniqueIdentifier;
            }
        }

        /// <summary>
        /// Gets the model of the device.
        /// </summary>
        public static string DeviceName
        {
            get
            {
                return SystemInfo.deviceModel;
            }
        }

        /// <summary>
        /// Gets the manufacturer of the device.
        /// </summary>
        public static string DeviceManufacturer
        {
            get
            {
                return "U3D";
            }
        }

        /// <summary>
        /// Gets the firmware version of the device.
        /// </summary>
        public static string DeviceFirmwareVersion
        {
            get
            {
                return "U3D";
            }
        }

        /// <summary>
        /// Gets the hardware version of the device.
        /// </summary>
        public static string DeviceHardwareVersion
        {
            get
            {
                return "U3D";
            }
        }


        /// <summary>
        /// Gets the name of the MobileOperator.
        /// </summary>
        public static string CellularMobileOperator
        {
            get
            {
                return "U3D";
            }
        }

        /// <summary>
        /// Gets network type of mobile.
        /// </summary>
        public static string NetworkType
        {
            get
            {
                // Only local-area reachability counts as Wi-Fi. Unity reports a wired connection
                // the same way.
                switch (Application.internetReachability)
                {
                    case NetworkReachability.NotReachable:
                        return "NotAvailable";
                    case NetworkReachability.ReachableViaCarrierDataNetwork:
                        return "CellularData";
                    case NetworkReachability.ReachableViaLocalAreaNetwork:
                        return "WiFi";
                    default:
                        return "Unknown";
                }
            }
        }

        /// <summary>
        /// Gets whether network is Wi-Fi.
        /// </summary>
        public static bool IsWiFi
        {
            get
            {
                // Requests send n=0 when this is true and n=1 otherwise, including when there is
                // no network.
                return NetworkType == "WiFi";
            }
        }

        /// <summary>
        /// 手机总内存大小
        /// </summary>
        public static string MemorySize
        {
            get
            {
                // Computed once and cached as text. systemMemorySize is in megabytes, e.g. 3072
                // gives "3072".
                if (string.IsNullOrEmpty(_memorySize))
                {
                    _memorySize = string.Format("{0:D}", SystemInfo.systemMemorySize);
                }

                return _memorySize;
            }
        }
        #endregion
    }
}
