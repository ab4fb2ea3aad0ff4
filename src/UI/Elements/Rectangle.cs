/*
 * Defines a rectangle element that stores position and size in a 1280×720 pixel reference space.
 * When drawn, these are converted to the 0–1 screen fractions the native rectangle call expects.
 * Instance draws skip disabled elements and add an optional offset before reaching the static
 * conversion.
 */
using System.Drawing;

namespace Common.UI.Elements {
    public class Rectangle : IElement {
        public SizeF SizeF { get; set; }
        public virtual bool Enabled { get; set; }
        public virtual PointF Position { get; set; }
        public virtual Color Color { get; set; }

        public Rectangle() {
            Enabled = true;
            Position = new PointF(0.0f, 0.0f);
            // By default the rectangle covers the whole 1280×720 reference screen and is
            // transparent.
            SizeF = new SizeF(1280f, 720f);
            Color = Color.Transparent;
        }

        public Rectangle(PointF position, SizeF size) {
            Enabled = true;
            Position = position;
            SizeF = size;
            Color = Color.Transparent;
        }

        public Rectangle(PointF position, SizeF size, Color color) {
            Enabled = true;
            Position = position;
            SizeF = size;
            Color = color;
        }
        
        public virtual void Draw() {
            Draw(SizeF.Empty);
        }

        public virtual void Draw(SizeF offset) {
            if (!Enabled) return;
            Draw(new PointF(Position.X + offset.Width, Position.Y + offset.Height), SizeF, Color);
        }
        public static void Draw(PointF position, SizeF size, Color color) {
            float width = size.Width / 1280.0f;
            float height = size.Height / 720.0f;
            // Native rectangles are placed by their centre, so half the size is added: position
            // (640, 360) with size (128, 72) gives width 0.1, height 0.1 and centre (0.55, 0.55).
            float x = position.X / 1280.0f + width * 0.5f;
            float y = position.Y / 720.0f + height * 0.5f;
            Native.N.DrawRect(x, y, width, height, color.R, color.G, color.B, color.A);
        }
    }
}
