// Stand-in for RagePluginHook and the game: the caller plays the game's part.
using System;
using System.Runtime.InteropServices;

namespace Rage {
    public static class Game {
        private static byte[] module = new byte[0];
        private static IntPtr moduleAddress = IntPtr.Zero;

        /// <summary>Copies a module image to unmanaged memory, where FindPattern searches it.</summary>
        public static void LoadModule(byte[] image) {
            if (moduleAddress != IntPtr.Zero) Marshal.FreeHGlobal(moduleAddress);
            module = image;
            moduleAddress = Marshal.AllocHGlobal(Math.Max(image.Length, 1));
            Marshal.Copy(image, 0, moduleAddress, image.Length);
        }

        /// <summary>Returns the address of the first match of the space-separated hex bytes, or IntPtr.Zero.</summary>
        public static IntPtr FindPattern(string pattern) {
            string[] parts = pattern.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            byte[] bytes = Array.ConvertAll(parts, p => Convert.ToByte(p, 16));
            for (int i = 0; i + bytes.Length <= module.Length; i++) {
                int j = 0;
                while (j < bytes.Length && module[i + j] == bytes[j]) j++;
                if (j == bytes.Length) return moduleAddress + i;
            }
            return IntPtr.Zero;
        }
    }

    public struct Model {
        public uint Hash { get; }
        public Model(uint hash) { Hash = hash; }
    }

    public class Vehicle {
        public Model Model { get; }
        public IntPtr MemoryAddress { get; }
        public Vehicle(Model model, IntPtr memoryAddress) { Model = model; MemoryAddress = memoryAddress; }
    }

    public struct Vector2 {
        public float X, Y;
        public Vector2(float x, float y) { X = x; Y = y; }
    }

    public struct Vector3 {
        public float X, Y, Z;
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
    }
}
