/*
 * Horizontal text alignment; Text justifies only Center and Right.
 */
namespace Common.UI {
    public enum Alignment {
        Left,
        Center,
        Right
    }
}
