/*
 * Holds the minimap bounds as screen fractions; X and Y repeat LeftX and TopY, and UnitX/UnitY are
 * one-pixel sizes.
 */
namespace Common.UI {
    public class Minimap {
        public float Width { get; set; }
        public float Height { get; set; }
        public float LeftX { get; set; }
        public float BottomY { get; set; }
        public float RightX { get; set; }
        public float TopY { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float UnitX { get; set; }
        public float UnitY { get; set; }
    }
}
