/*
 * Holds one tracking event's app, user, device and network fields along with a timestamp in ticks.
 * ToString turns the fields into one name=value string joined by '&' and percent-escapes the whole
 * result. It also adds the seconds that have passed since the timestamp. The param field is
 * included only when it has text.
 */
using System;
using UnityEngine;

namespace WeltaVex.Tracking
{
    /// <summary>
    /// A mutable holder with no validation; any null string property shows up as an empty value,
    /// because string.Format writes null as empty text.
    /// </summary>
    public class UserTrackingData
    {
        public int AppId { get; set; }

        public int VersionId { get; set; }

        public string UserId { get; set; }

        public string DeviceId { get; set; }

        public string DeviceName { get; set; }

        public string DeviceManufacturer { get; set; }

        public string DeviceFirmwareVersion { get; set; }

        public string DeviceHardwareVersion { get; set; }

        public string CellularMobileOperator { get; set; }

        public string Platform { get; set; }

        public string OSVersion { get; set; }

        public string NetworkType { get; set; }

        public string MemorySize { get; set; }

        public string Country { get; set; }

        public string Action { get; set; }

        public string Param { get; set; }

        /// <summary>
        /// Compared against DateTime.Now.Ticks, so it should be set from local time in
        /// 100-nanosecond units.
        /// </summary>
        public long Ticks { get; set; }

        public override string ToString()
        {
            // Integer division truncates, so 90 seconds gives 900,000,000 / 10,000,000 = 90, and
            // 2.9 seconds gives 2.
            var timegap = (DateTime.Now.Ticks - Ticks) / TimeSpan.TicksPerSecond;
            // A timestamp in the future, for example after a clock change, would give a negative
            // gap, so it is clamped to zero.
            if (timegap < 0) timegap = 0;

            // When Param is null or empty, the param pair is left out and timegap moves to
            // placeholder 13. Either way, EscapeDataString escapes the '&' and '=' separators as
            // well, so the result is one escaped string.
            if (!string.IsNullOrEmpty(Param))
                return Uri.EscapeDataString(string.Format
                    ("appId={0}&versionId={1}&userId={2}&deviceId={3}&deviceName={4}&deviceManufacturer={5}&deviceFirmwareVersion={6}&deviceHardwareVersion={7}&cellularMobileOperator={8}&platform={9}&osVersion={10}&country={11}&action={12}&param={13}&timegap={14}&networkType={15}&memorySize={16}",
                    AppId,
                    VersionId,
					UserId,
                    DeviceId,
                    DeviceName,
                    DeviceManufacturer,
                    DeviceFirmwareVersion,
                    DeviceHardwareVersion,
                    CellularMobileOperator,
                    Platform,
                    OSVersion,
                    Country,
                    Action,
                    Param,
                    timegap,
                    NetworkType,
                    MemorySize));
            else
                return Uri.EscapeDataString(string.Format
                    ("appId={0}&versionId={1}&userId={2}&deviceId={3}&deviceName={4}&deviceManufacturer={5}&deviceFirmwareVersion={6}&deviceHardwareVersion={7}&cellularMobileOperator={8}&platform={9}&osVersion={10}&country={11}&action={12}&timegap={13}&networkType={14}&memorySize={15}",
                     AppId,
                    VersionId,
					UserId,
                    DeviceId,
                    DeviceName,
                    DeviceManufacturer,
                    DeviceFirmwareVersion,
                    DeviceHardwareVersion,
                    CellularMobileOperator,
                    Platform,
                    OSVersion,
                    Country,
                    Action,
                    timegap,
                    NetworkType,
                    MemorySize));
        }
    }
}
