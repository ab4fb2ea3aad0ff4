/*
 * Draws text through the native text-command sequence: styling calls come first, then the begin,
 * string-component and end-at-position calls. The 2D variant places text relative to the minimap
 * anchor. The 3D variant projects a world position to screen coordinates and draws centred white
 * text there.
 */
using static Common.Native.N;
using Rage.Native;

namespace Common.UI.Elements {
    public static class Text {
    public static void Draw(float x, float y, float scale, string text, System.Drawing.Color color, Alignment alignment = Alignment.Left) {
        Minimap minimap = MinimapAnchor.GetMinimapAnchor();
        // x is a fraction of the minimap width measured from its left edge, and y is subtracted so
        // that positive values move the text above the minimap's top.
        x = minimap.X + minimap.Width * x;
        y = minimap.Y - y;
        SetTextFont(4);
        SetTextProportional(false);
        SetTextScale(scale, scale);
        SetTextColour(color.R, color.G, color.B, color.A);
        SetTextDropshadow(0, 0, 0, 0,  255);
        SetTextEdge(2, 0, 0, 0, 255);
        SetTextDropShadow();
        SetTextOutline();
        if (alignment == Alignment.Center) {
            SetTextJustification(0);
        } else if (alignment == Alignment.Right) {
            // Right alignment needs a wrap region, and x is its right limit, so the text ends at x
            // instead of starting there.
            SetTextWrap(0.0f, x);
            SetTextJustification(2);
        }
        BeginTextCommandDisplayText("STRING");
        AddTextComponentSubstringPlayerName(text);
        EndTextCommandDisplayText(x, y);
    }

    public static void Draw3D(Rage.Vector3 pos, string text, float width) {
        Rage.Vector2 screenPosition = World3DToScreen2D(pos.X, pos.Y, pos.Z);

        SetTextScale(0.35f, 0.35f);
        SetTextFont(4);
        SetTextProportional(true);
        SetTextColour(255, 255, 255, 215);
        BeginTextCommandDisplayText("STRING");
        SetTextCentre(true);
        AddTextComponentSubstringPlayerName(text);
        EndTextCommandDisplayText(screenPosition.X, screenPosition.Y);
    }

    private static Rage.Vector2 World3DToScreen2D(float worldX, float worldY, float worldZ) {
        NativePointer screenPosX = new NativePointer();
        NativePointer screenPosY = new NativePointer();
        NativeFunction.Natives.x34E82F05DF2974F5<bool>(worldX, worldY, worldZ, screenPosX, screenPosY);
        return new Rage.Vector2(screenPosX.GetValue<float>(), screenPosY.GetValue<float>());
    }
}
}
