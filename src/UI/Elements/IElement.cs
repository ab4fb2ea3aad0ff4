/*
 * A drawable element with an enabled flag, position and colour, drawn plainly or offset.
 */
using System.Drawing;

namespace Common.UI.Elements {
    public interface IElement {
        bool Enabled { get; set; }
        PointF Position { get; set; }
        Color Color { get; set; }
        void Draw();
        void Draw(SizeF offset);
    }
}
