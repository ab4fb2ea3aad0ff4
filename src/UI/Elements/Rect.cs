/*
 * Draws a rectangle whose top-left corner sits x right of the minimap's left edge and y above its
 * bottom.
 */
using Common.Native;

namespace Common.UI.Elements {
    public static class Rect {
        public static void Draw(float x, float y, float width, float height, int r, int g, int b, int a) {
            Minimap m = MinimapAnchor.GetMinimapAnchor();
            N.DrawRect(m.LeftX + x + width / 2, m.BottomY - y + height / 2, width, height, r, g, b, a);
        }
    }
}
