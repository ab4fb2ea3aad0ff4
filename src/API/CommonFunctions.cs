using System;
using System.Runtime.InteropServices;

namespace Common.API {
    public static class CommonFunctions {
        /// <summary>
        /// Reads the 4-byte float at the address.
        /// </summary>
        public static float ReadFloat(IntPtr address) {
            float[] value = new float[1];
            Marshal.Copy(address, value, 0, 1);
            return value[0];
        }
    }
}
