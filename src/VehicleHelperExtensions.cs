/*
 * Reads vehicle values straight from game memory, using field offsets found once by scanning the
 * game's code for byte patterns, and wraps a few native calls as `Vehicle` extension methods. The
 * static constructor fills the offset properties before any extension method runs. The memory
 * readers then add an offset to a vehicle's `MemoryAddress` and read a float there.
 */
using Common.API;
using System;
using Rage;
using Rage.Native;
using System.Runtime.InteropServices;

namespace Common
{
    public static class VehicleHelperExtensions
    {
        /// <summary>
        /// Each offset is a byte distance from a vehicle's `MemoryAddress`. Zero means the offset
        /// was not found, and the matching reader then returns 0f.
        /// </summary>
        public static int CurrentRpmOffset { get; private set; }
        public static int AccelerationOffset { get; }
        public static int OilLevelOffset { get; private set; } 

        public static int WheelSpeedOffset {get; private set;} 

    /// <summary>
    /// Each offset is the 32-bit value stored a fixed number of bytes into the matched byte
    /// sequence. An exception skips every assignment after it, so those offsets stay zero and their
    /// readers fall back to 0f.
    /// </summary>
    static VehicleHelperExtensions()
        {
            try
            {
                var pattern = Game.FindPattern("76 03 0F 28 F0 F3 44 0F 10 93");
                CurrentRpmOffset = Marshal.ReadInt32(pattern + 10);
                // The acceleration field is taken to sit 16 bytes past the rpm field. For example,
                // if the value read is 0x800, `CurrentRpmOffset` is 0x800 and `AccelerationOffset`
                // is 0x810.
                AccelerationOffset = Marshal.ReadInt32(pattern + 10) + 16;

                pattern = Game.FindPattern("74 2D 0F 57 C0 0F 2F 83");
                // Only this search checks for a missing match. Without a match, `OilLevelOffset`
                // stays zero.
                if (pattern != IntPtr.Zero) 
                {
                OilLevelOffset = Marshal.ReadInt32(pattern + 8);
                }

                pattern = Game.FindPattern("F3 0F 10 8F 10 0A 00 00 F3 0F 59 05");
                WheelSpeedOffset = Marshal.ReadInt32(pattern + 4);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Failed to find pattern: " + ex.Message);
            }
        }
        /// <summary>
        /// Passes the vehicle and value to the native with this hash and returns its result as a
        /// float.
        /// </summary>
        public static float EngineTorqueMultiplier(this Vehicle veh, float value)
        {
            return NativeFunction.CallByHash<int>(0xB59E4BD37AE292DB, veh, value);
        }

        /// <summary>
        /// The four memory readers share one shape: a zero vehicle address, a zero offset or any
        /// exception (logged to the console) gives 0f. A caller therefore cannot tell a real zero
        /// from a failed read.
        /// </summary>
        public static float OilLevel(this Vehicle veh)
        {
            try
            {
                var vehicleAddress = veh.MemoryAddress;
                if (vehicleAddress != IntPtr.Zero && OilLevelOffset != 0)
                {
                    return CommonFunctions.ReadFloat(vehicleAddress + OilLevelOffset);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to read oil level: " + e.Message);
            }
            return 0f;
        }

        public static float WheelSpeed(this Vehicle vehicle)
        {
            try
            {
                var vehicleAddress = vehicle.MemoryAddress;
                if (vehicleAddress != IntPtr.Zero && WheelSpeedOffset != 0)
                {
                    return CommonFunctions.ReadFloat(vehicleAddress + WheelSpeedOffset);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to read wheel speed: " + e.Message);
            }
            return 0f;
        }

        public static float CurrentRPM(this Vehicle vehicle)
        {
            try
            {
                var vehicleAddress = vehicle.MemoryAddress;
                if (vehicleAddress != IntPtr.Zero && CurrentRpmOffset != 0)
                {
                    return CommonFunctions.ReadFloat(vehicleAddress + CurrentRpmOffset);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to read rpm: " + e.Message);
            }
            return 0f;
        }

        public static float Acceleration(this Vehicle vehicle)
        {
            try
            {
                var vehicleAddress = vehicle.MemoryAddress;
                if (vehicleAddress != IntPtr.Zero && AccelerationOffset != 0)
                {
                    return CommonFunctions.ReadFloat(vehicleAddress + AccelerationOffset);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to read acceleration: " + e.Message);
            }
            return 0f;
        }

        /// <summary>
        /// Unlike the memory readers, this has no offset check or exception handling; it returns
        /// the native's float result directly.
        /// </summary>
        public static float PetrolTankHealth(this Vehicle vehicle)
        {
            return NativeFunction.CallByHash<float>(0x7D5DABE888D2D074, vehicle);
        }

        /// <summary>
        /// Passes the model hash, not the vehicle, to the native and casts the returned object to
        /// string.
        /// </summary>
        public static string DisplayName(this Vehicle vehicle)
        {
            return (string)NativeFunction.CallByHash(0xB215AAC32D25D019, typeof(string), vehicle.Model.Hash);
        }
    }
}
