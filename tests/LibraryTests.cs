/*
 * xUnit tests that drive the library against the stubbed game. The constructor gives each test no
 * recorded calls and a 1920x1080 screen with a 0.9 safe zone. Each test then runs one feature and
 * checks the natives recorded in NativeFunction.Calls, mostly the last call of a name through
 * Args, comparing floats to four places. The module initializer loads an image with all three
 * patterns before any test runs, and Car builds vehicle memory at the offsets that image carries.
 * One test loads fresh copies of both assemblies to watch the scan run on a module that lacks a
 * pattern.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using Common;
using Common.UI;
using Common.UI.Elements;
using Rage;
using Rage.Native;
using Xunit;
using Rectangle = Common.UI.Elements.Rectangle;

// The stand-in's state is static and VehicleHelperExtensions scans once per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LibraryTests {
    const int RpmOffset = 0x850, OilOffset = 0x100, WheelSpeedOffset = 0xA10;

    /// <summary>
    /// This runs when the test assembly loads, before any test, so the scan sees all three patterns
    /// whatever order the tests run in.
    /// </summary>
    [ModuleInitializer]
    internal static void LoadModule() => Game.LoadModule(Module(withOil: true));

    /// <summary>
    /// Builds the image the stub searches: 16 zero bytes, then each pattern followed directly by
    /// its offset as four bytes in the machine's byte order; withOil false leaves out the oil
    /// pattern so its lookup fails.
    /// </summary>
    static byte[] Module(bool withOil) {
        var image = new List<byte>(new byte[16]);
        void Add(string pattern, int offset) {
            image.AddRange(Convert.FromHexString(pattern.Replace(" ", "")));
            image.AddRange(BitConverter.GetBytes(offset));
        }
        Add("76 03 0F 28 F0 F3 44 0F 10 93", RpmOffset);
        if (withOil) Add("74 2D 0F 57 C0 0F 2F 83", OilOffset);
        Add("F3 0F 10 8F 10 0A 00 00 F3 0F 59 05", 0);
        return image.ToArray();
    }

    /// <summary>
    /// xUnit creates a new instance for each test, so every test starts from cleared calls and
    /// handlers and a 16:9 screen.
    /// </summary>
    public LibraryTests() => Screen(16f / 9f);

    static void Screen(float aspectRatio) {
        NativeFunction.Reset();
        NativeFunction.Handlers["GET_ACTUAL_SCREEN_RESOLUTION"] = a => { ((NativePointer)a[0]).SetValue(1920); ((NativePointer)a[1]).SetValue(1080); return null; };
        NativeFunction.Handlers["GET_SAFE_ZONE_SIZE"] = a => 0.9f;
        NativeFunction.Handlers["GET_ASPECT_RATIO"] = a => aspectRatio;
    }

    static string[] Names => NativeFunction.Calls.Select(c => c.Name).ToArray();

    /// <summary>
    /// Last throws when there is no call of that name, so a native that was never called fails the
    /// test.
    /// </summary>
    static object[] Args(string name) => NativeFunction.Calls.Last(c => c.Name == name).Arguments;

    /// <summary>
    /// Checks that the counts match, then compares each value as a double to 4 decimal places.
    /// </summary>
    static void AssertFloats(double[] expected, object[] actual) {
        Assert.Equal(expected.Length, actual.Length);
        for (int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], Convert.ToDouble(actual[i]), 4);
    }

    static Vehicle Car() {
        IntPtr memory = Marshal.AllocHGlobal(0x1000);
        Marshal.Copy(new byte[0x1000], 0, memory, 0x1000);
        foreach (var (offset, value) in new[] { (RpmOffset, 0.42f), (RpmOffset + 16, 0.8f), (OilOffset, 5.5f), (WheelSpeedOffset, 23.4f) })
            Marshal.Copy(new[] { value }, 0, memory + offset, 1);
        return new Vehicle(new Model(0xB779A091), memory);
    }

    [Fact]
    public void MinimapBoundsFollowTheScreen() {
        Minimap m = MinimapAnchor.GetMinimapAnchor();
        // The left edge 0.05 and the bottom 0.95 lie (1 − 0.9) / 2 inside the screen edges. Top is
        // bottom minus height, 0.95 − 1/5.674 ≈ 0.7738, and UnitX is one pixel out of 1920.
        AssertFloats(new[] { 0.05, 0.95, 0.140625, 1 / 5.674, 0.95 - 1 / 5.674, 1.0 / 1920 },
            new object[] { m.LeftX, m.BottomY, m.Width, m.Height, m.TopY, m.UnitX });
    }

    [Theory]
    [InlineData(21f / 9f, 0.05 + 0.140625 * 0.845, 0.140625 * 0.76)]
    [InlineData(1.9f, 0.05 + 0.2225 / 7.6, 0.995 / 7.6)]
    public void WideAspectRatiosAdjustTheMinimap(float aspectRatio, double leftX, double width) {
        Screen(aspectRatio);
        Minimap m = MinimapAnchor.GetMinimapAnchor();
        AssertFloats(new[] { leftX, width }, new object[] { m.LeftX, m.Width });
    }

    [Fact]
    public void RectIsPlacedFromTheMinimapsLeftAndBottomEdges() {
        Rect.Draw(0.01f, 0.02f, 0.1f, 0.01f, 0, 0, 0, 180);
        // 0.11 = the left edge 0.05 + x 0.01 + half the width 0.05; width, height and colour pass
        // through unchanged.
        AssertFloats(new[] { 0.11, 0.935, 0.1, 0.01, 0, 0, 0, 180 }, Args("DRAW_RECT"));
    }

    [Fact]
    public void RectangleScalesTheCanvasAndDrawsOnlyWhenEnabled() {
        // On the 1280x720 canvas, 128/1280 and 72/720 both give 0.1, and the centre is 640/1280 +
        // 0.05 = 0.55 and 360/720 + 0.05 = 0.55.
        var rectangle = new Rectangle(new PointF(640, 360), new SizeF(128, 72), Color.Red);
        rectangle.Draw();
        AssertFloats(new[] { 0.55, 0.55, 0.1, 0.1, 255, 0, 0, 255 }, Args("DRAW_RECT"));
        // The offset moves this draw to (704, 396), so the centre is 0.55 + 0.05 = 0.6 on each
        // axis.
        rectangle.Draw(new SizeF(64, 36));
        AssertFloats(new[] { 0.6, 0.6 }, Args("DRAW_RECT").Take(2).ToArray());
        Assert.Equal(new PointF(640, 360), rectangle.Position);

        rectangle.Enabled = false;
        rectangle.Draw();
        // Only the two earlier draws are recorded, because the disabled rectangle made no call;
        // the static Draw below still draws.
        Assert.Equal(2, Names.Length);
        Rectangle.Draw(rectangle.Position, rectangle.SizeF, rectangle.Color);
        Assert.Equal(3, Names.Length);
    }

    [Fact]
    public void TextIsStyledBeforeItIsDrawnFromTheMinimapsTopEdge() {
        Text.Draw(0.5f, 0.03f, 0.4f, "Speed", Color.White);
        string[] style = Names.TakeWhile(n => n != "BEGIN_TEXT_COMMAND_DISPLAY_TEXT").Where(n => n.StartsWith("SET_TEXT")).ToArray();
        Assert.Equal(8, style.Length);
        Assert.DoesNotContain("SET_TEXT_JUSTIFICATION", Names);
        Assert.Equal("Speed", Args("ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME")[0]);
        // x 0.5 puts the text halfway across the minimap, at 0.05 + 0.140625/2, and y 0.03 puts it
        // that far above the minimap's top edge.
        AssertFloats(new[] { 0.05 + 0.140625 / 2, 0.95 - 1 / 5.674 - 0.03 }, Args("END_TEXT_COMMAND_DISPLAY_TEXT"));
    }

    [Fact]
    public void CentreAndRightAlignmentJustifyTheText() {
        Text.Draw(0.5f, 0.03f, 0.4f, "Speed", Color.White, Alignment.Center);
        Assert.Equal(0, Args("SET_TEXT_JUSTIFICATION")[0]);
        Assert.DoesNotContain("SET_TEXT_WRAP", Names);

        NativeFunction.Calls.Clear();
        Text.Draw(0.5f, 0.03f, 0.4f, "Speed", Color.White, Alignment.Right);
        Assert.Equal(2, Args("SET_TEXT_JUSTIFICATION")[0]);
        // The wrap ends at the text's own x, 0.05 + 0.140625/2 ≈ 0.1203.
        AssertFloats(new[] { 0, 0.05 + 0.140625 / 2 }, Args("SET_TEXT_WRAP"));
    }

    [Fact]
    public void Text3DIsDrawnWhereTheWorldPositionProjects() {
        // This handler answers 0.6 and 0.45 whatever it is given, so the test checks that the
        // world position goes in and that this answer comes out as the draw position.
        NativeFunction.Handlers["x34E82F05DF2974F5"] = a => { ((NativePointer)a[3]).SetValue(0.6f); ((NativePointer)a[4]).SetValue(0.45f); return true; };
        Text.Draw3D(new Vector3(2, 10, 1), "Here", 0f);
        AssertFloats(new[] { 2.0, 10, 1 }, Args("x34E82F05DF2974F5").Take(3).ToArray());
        AssertFloats(new[] { 0.6, 0.45 }, Args("END_TEXT_COMMAND_DISPLAY_TEXT"));
    }

    [Fact]
    public void EngineFiguresAreReadFromVehicleMemory() {
        Vehicle car = Car();
        AssertFloats(new[] { 0.42, 0.8, 5.5, 23.4 }, new object[] { car.CurrentRPM(), car.Acceleration(), car.OilLevel(), car.WheelSpeed() });
        var parked = new Vehicle(new Model(0xB779A091), IntPtr.Zero);
        Assert.Equal(0f, parked.CurrentRPM());
    }

    [Fact]
    public void APatternThatIsNotFoundLeavesItsOffsetAndReadingZero() {
        // A fresh copy of the library and the stand-in, so the scan runs again on a module without the oil pattern.
        var game = new AssemblyLoadContext("game without the oil pattern", true);
        // Types from this context are not the ones the test was compiled against, so the model and
        // car are built and used through reflection.
        Assembly rage = game.LoadFromAssemblyPath(typeof(Game).Assembly.Location);
        Type extensions = game.LoadFromAssemblyPath(typeof(VehicleHelperExtensions).Assembly.Location).GetType("Common.VehicleHelperExtensions");
        rage.GetType("Rage.Game").GetMethod("LoadModule").Invoke(null, new object[] { Module(withOil: false) });
        object model = Activator.CreateInstance(rage.GetType("Rage.Model"), 0xB779A091u);
        // Car() is reused only for its memory address, and an IntPtr means the same memory in both
        // contexts.
        object car = Activator.CreateInstance(rage.GetType("Rage.Vehicle"), model, Car().MemoryAddress);
        Assert.Equal(0f, extensions.GetMethod("OilLevel").Invoke(null, new[] { car }));
        // The offset stays 0 when its pattern is missing, while the other patterns still resolve,
        // so wheel speed still reads 23.4.
        Assert.Equal(0, extensions.GetProperty("OilLevelOffset").GetValue(null));
        Assert.Equal(23.4f, extensions.GetMethod("WheelSpeed").Invoke(null, new[] { car }));
    }

    [Fact]
    public void VehicleNativesAreCalledByHash() {
        Vehicle car = Car();
        // Both handlers check their argument, so a wrong vehicle or hash answers 0 or null and
        // fails the assertions below.
        NativeFunction.Handlers["0x7D5DABE888D2D074"] = a => a[0] == car ? 650f : 0f;
        NativeFunction.Handlers["0xB215AAC32D25D019"] = a => (uint)a[0] == 0xB779A091 ? "ADDER" : null;
        car.EngineTorqueMultiplier(2f);
        Assert.Equal(new object[] { car, 2f }, Args("0xB59E4BD37AE292DB"));
        Assert.Equal(650f, car.PetrolTankHealth());
        Assert.Equal("ADDER", car.DisplayName());
    }
}
