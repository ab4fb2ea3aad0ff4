/*
 * Computes the minimap's screen rectangle in 0–1 screen fractions from the safe zone size, aspect
 * ratio and actual resolution. It is rebuilt on every call, so each draw uses the current
 * settings.
 */
using System;
using static Common.Native.N;

namespace Common.UI {
    public static class MinimapAnchor {
        public static Minimap GetMinimapAnchor() {
            float safeZoneSize = GetSafeZoneSize();
            float leftOffset = 0.05f;
            float bottomOffset = 0.05f;
            float aspectRatio = GetAspectRatio(false);
            float screenAspectRatio = aspectRatio;
            // Aspect ratios above 2 are sized as 16:9, then corrected below for the ultrawide screen.
            if (aspectRatio > 2f) {
                aspectRatio = 16f / 9f;
            }
            GetActualScreenResolution(out int screenWidth, out int screenHeight);
            float unitX = 1f / screenWidth;
            float unitY = 1f / screenHeight;
            // Safe-zone margin: at a size of 0.9, |0.9-1|*10 = 1, so the full 0.05 offset applies,
            // while at 1.0 there is no margin.
            Minimap minimap = new Minimap() {
                Width = unitX * (screenWidth / (4f * aspectRatio)),
                Height = unitY * (screenHeight / 5.674f),
                LeftX = unitX * (screenWidth * (leftOffset * (Math.Abs(safeZoneSize - 1f) * 10f)))
            };

            // This uses the unclamped ratio because aspectRatio was clamped; otherwise, ratios
            // above 1.8, such as 16:9, get a smaller shift.
            if (screenAspectRatio > 2f) {
                minimap.LeftX += minimap.Width * 0.845f;
                minimap.Width *= 0.76f;
            } else if (aspectRatio > 1.8f) {
                minimap.LeftX += minimap.Width * 0.2225f;
                minimap.Width *= 0.995f;
            }

            // BottomY is measured up from 1, the bottom of the screen, by the same safe-zone
            // margin.
            minimap.BottomY = 1f - unitY * (screenHeight * (bottomOffset * (Math.Abs(safeZoneSize - 1f) * 10f)));
            minimap.RightX = minimap.LeftX + minimap.Width;
            minimap.TopY = minimap.BottomY - minimap.Height;
            minimap.X = minimap.LeftX;
            minimap.Y = minimap.TopY;
            minimap.UnitX = unitX;
            minimap.UnitY = unitY;
            return minimap;
        }
    }
}
