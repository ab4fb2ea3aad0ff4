/*
 * Thin wrappers that call game natives by name through RagePluginHook's dynamic
 * NativeFunction.Natives, passing their arguments through unchanged. The type argument on the
 * getters sets what the call returns. The text functions are used in order: style setters such as
 * font, scale and colour first, then BEGIN_TEXT_COMMAND_DISPLAY_TEXT, a text component, and last
 * END_TEXT_COMMAND_DISPLAY_TEXT, which draws the text at the position it is given.
 */
using Rage.Native;

namespace Common.Native {
    /// <summary>
    /// The game's natives used by the library, each called by its own name.
    /// </summary>
    public static class N {
        public static void DrawRect(float x, float y, float width, float height, int r, int g, int b, int a) {
            NativeFunction.Natives.DRAW_RECT(x, y, width, height, r, g, b, a);
        }

        public static float GetSafeZoneSize() {
            return NativeFunction.Natives.GET_SAFE_ZONE_SIZE<float>();
        }

        public static float GetAspectRatio(bool physicalAspect) {
            return NativeFunction.Natives.GET_ASPECT_RATIO<float>(physicalAspect);
        }

        /// <summary>
        /// The native writes the width and height behind the two pointers, so they are read as int
        /// only after it returns.
        /// </summary>
        public static void GetActualScreenResolution(out int x, out int y) {
            NativePointer width = new NativePointer();
            NativePointer height = new NativePointer();
            NativeFunction.Natives.GET_ACTUAL_SCREEN_RESOLUTION(width, height);
            x = width.GetValue<int>();
            y = height.GetValue<int>();
        }

        public static void SetTextFont(int font) {
            NativeFunction.Natives.SET_TEXT_FONT(font);
        }

        public static void SetTextProportional(bool proportional) {
            NativeFunction.Natives.SET_TEXT_PROPORTIONAL(proportional);
        }

        public static void SetTextScale(float scaleX, float scaleY) {
            NativeFunction.Natives.SET_TEXT_SCALE(scaleX, scaleY);
        }

        public static void SetTextColour(int r, int g, int b, int a) {
            NativeFunction.Natives.SET_TEXT_COLOUR(r, g, b, a);
        }

        public static void SetTextDropshadow(int distance, int r, int g, int b, int a) {
            NativeFunction.Natives.SET_TEXT_DROPSHADOW(distance, r, g, b, a);
        }

        public static void SetTextEdge(int p0, int r, int g, int b, int a) {
            NativeFunction.Natives.SET_TEXT_EDGE(p0, r, g, b, a);
        }

        /// <summary>
        /// This is not SetTextDropshadow above: this one calls SET_TEXT_DROP_SHADOW with no
        /// arguments, while that one passes a distance and a colour to SET_TEXT_DROPSHADOW.
        /// </summary>
        public static void SetTextDropShadow() {
            NativeFunction.Natives.SET_TEXT_DROP_SHADOW();
        }

        public static void SetTextOutline() {
            NativeFunction.Natives.SET_TEXT_OUTLINE();
        }

        /// <summary>
        /// The tests expect Text to pass 0 for centred text and 2 for right-aligned text, and to
        /// make no justification call for left-aligned text.
        /// </summary>
        public static void SetTextJustification(int justifyType) {
            NativeFunction.Natives.SET_TEXT_JUSTIFICATION(justifyType);
        }

        /// <summary>
        /// For right-aligned text the tests expect a wrap from 0 to the text's x position.
        /// </summary>
        public static void SetTextWrap(float start, float end) {
            NativeFunction.Natives.SET_TEXT_WRAP(start, end);
        }

        public static void SetTextCentre(bool align) {
            NativeFunction.Natives.SET_TEXT_CENTRE(align);
        }

        /// <summary>
        /// This call has to come after every style setter above, and before the component and
        /// END_TEXT_COMMAND_DISPLAY_TEXT.
        /// </summary>
        public static void BeginTextCommandDisplayText(string text) {
            NativeFunction.Natives.BEGIN_TEXT_COMMAND_DISPLAY_TEXT(text);
        }

        public static void AddTextComponentSubstringPlayerName(string text) {
            NativeFunction.Natives.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME(text);
        }

        public static void EndTextCommandDisplayText(float x, float y) {
            NativeFunction.Natives.END_TEXT_COMMAND_DISPLAY_TEXT(x, y);
        }
    }
}
