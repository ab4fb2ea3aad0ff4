// Runs each feature once, with the stand-in in stubs/ playing the game's part.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Common;
using Common.UI;
using Common.UI.Elements;
using Rage;
using Rage.Native;

// The screen: 1920x1080, safe-zone size 0.9, 16:9.
NativeFunction.Handlers["GET_ACTUAL_SCREEN_RESOLUTION"] = a => { ((NativePointer)a[0]).SetValue(1920); ((NativePointer)a[1]).SetValue(1080); return null; };
NativeFunction.Handlers["GET_SAFE_ZONE_SIZE"] = a => 0.9f;
NativeFunction.Handlers["GET_ASPECT_RATIO"] = a => 16f / 9f;
// A camera at the origin looking along +Y projects (x, y, z) to (0.5 + x/2y, 0.5 - z/2y).
NativeFunction.Handlers["x34E82F05DF2974F5"] = a => {
    ((NativePointer)a[3]).SetValue(0.5f + (float)a[0] / (2f * (float)a[1]));
    ((NativePointer)a[4]).SetValue(0.5f - (float)a[2] / (2f * (float)a[1]));
    return true;
};

// The game's module holds each scanned pattern followed by the offset it gives.
var image = new List<byte>(new byte[16]);
// Appends the pattern's bytes, then the offset as four bytes in the machine's byte order, then
// eight zero bytes, so a scan that matches the pattern finds the offset right behind it.
void AddPattern(string pattern, int offset) {
    image.AddRange(Convert.FromHexString(pattern.Replace(" ", "")));
    image.AddRange(BitConverter.GetBytes(offset));
    image.AddRange(new byte[8]);
}
// These offsets have to match where the vehicle memory below puts each value: 0x850 for RPM and
// 0x100 for oil.
AddPattern("76 03 0F 28 F0 F3 44 0F 10 93", 0x850);
AddPattern("74 2D 0F 57 C0 0F 2F 83", 0x100);
AddPattern("F3 0F 10 8F 10 0A 00 00 F3 0F 59 05", 0);
// The image is loaded before any vehicle figure is read, because the patterns are looked up in it.
Game.LoadModule(image.ToArray());

// A vehicle whose memory holds RPM, acceleration, oil level and wheel speed at those offsets.
IntPtr memory = Marshal.AllocHGlobal(0x1000);
// AllocHGlobal leaves the block's contents undefined, so it is zeroed first and every offset not
// written below reads 0.
Marshal.Copy(new byte[0x1000], 0, memory, 0x1000);
// Each value is copied as one 4-byte float; 0x860, 16 bytes past the RPM offset, is where
// acceleration is read, and it has no pattern of its own.
foreach (var (offset, value) in new[] { (0x850, 0.42f), (0x860, 0.8f), (0x100, 5.5f), (0xA10, 23.4f) })
    Marshal.Copy(new[] { value }, 0, memory + offset, 1);
var car = new Vehicle(new Model(0xB779A091), memory);
// Vehicle does not override equality, so this lookup matches only this same car object; any other
// vehicle passed to the handler would throw KeyNotFoundException.
var tankHealth = new Dictionary<Vehicle, float> { [car] = 650f };
var names = new Dictionary<uint, string> { [0xB779A091] = "ADDER" };
// Keys are "0x" followed by the hash as 16 hex digits, which is the name CallByHash records; here
// a[0] arrives as the Vehicle, and at 45 as the model's uint hash.
NativeFunction.Handlers["0x7D5DABE888D2D074"] = a => tankHealth[(Vehicle)a[0]];
NativeFunction.Handlers["0xB215AAC32D25D019"] = a => names[(uint)a[0]];

// Clears the recorded calls, runs the feature while building its line of output, and then lists
// every native the feature called, with pointers shown as &.
void Run(string feature, Func<object> action) {
    NativeFunction.Calls.Clear();
    Console.WriteLine(feature + ": " + action());
    foreach (var call in NativeFunction.Calls) Console.WriteLine("    " + call);
}

Run("minimap", () => {
    Minimap m = MinimapAnchor.GetMinimapAnchor();
    return $"left {m.LeftX} bottom {m.BottomY} width {m.Width} height {m.Height}";
});
Run("rect from the minimap's left and bottom edges", () => { Rect.Draw(0.01f, 0.02f, 0.1f, 0.01f, 0, 0, 0, 180); return "drawn"; });
Run("rectangle: draw, offset draw, disabled draw, static draw", () => {
    var rectangle = new Common.UI.Elements.Rectangle(new PointF(640, 360), new SizeF(128, 72), Color.Red);
    rectangle.Draw();
    // The offset moves this one draw by (64, 36) canvas units and leaves Position unchanged.
    rectangle.Draw(new SizeF(64, 36));
    rectangle.Enabled = false;
    // The rectangle is disabled, so this draw records no native call.
    rectangle.Draw();
    // The static form draws without any element and so without any Enabled check.
    Common.UI.Elements.Rectangle.Draw(new PointF(0, 0), new SizeF(1280, 720), Color.Blue);
    return $"position stays {rectangle.Position}";
});
Run("right-aligned text", () => { Text.Draw(0.5f, 0.03f, 0.4f, "Speed", Color.White, Alignment.Right); return "drawn"; });
Run("text at (2, 10, 1)", () => { Text.Draw3D(new Vector3(2, 10, 1), "Here", 0f); return "drawn"; });
// This vehicle has address zero, and the tests expect its RPM to be 0.
var parked = new Vehicle(new Model(0xB779A091), IntPtr.Zero);
// Expected output: rpm 0.42, acceleration 0.8, oil 5.5 and wheel speed 23.4, each read from the
// offsets written above, and rpm 0 for the parked vehicle.
Run("engine figures", () => $"rpm {car.CurrentRPM()} acceleration {car.Acceleration()} oil {car.OilLevel()} wheel speed {car.WheelSpeed()}; at address zero rpm {parked.CurrentRPM()}");
// The tank health of 650 and the name come from the handlers registered above; the torque
// multiplier is a call by hash with the car and 2.
Run("vehicle natives", () => $"torque multiplier {car.EngineTorqueMultiplier(2f)} petrol tank {car.PetrolTankHealth()} name {car.DisplayName()}");
