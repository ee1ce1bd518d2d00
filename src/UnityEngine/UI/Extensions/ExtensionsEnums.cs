/*
 * Option enums for UI extension components: autocomplete search strategy, gradient direction and
 * space, navigation mode, and line resolution mode.
 */
namespace UnityEngine.UI.Extensions
{
    public enum AutoCompleteSearchType
    {
        ArraySort,
        Linq,
    }

    public enum GradientDir
    {
        Vertical,
        Horizontal,
        DiagonalLeftToRight,
        DiagonalRightToLeft,
    }

    public enum GradientMode
    {
        Global,
        Local,
    }

    public enum NavigationMode
    {
        Auto,
        Manual,
    }

    public enum ResolutionMode
    {
        None,
        PerSegment,
        PerLine,
    }
}

namespace UnityEngine.UI.Extensions.ColorPicker
{
    /// <summary>
    /// Covers both RGBA channels and HSV components, so one picker value can name a channel in
    /// either model.
    /// </summary>
    public enum ColorValues
    {
        R,
        G,
        B,
        A,
        Hue,
        Saturation,
        Value,
    }
}
