using System;

namespace SurveyToGo.ControlLib.Pocket
{
    public enum CustomButtonState
    {
        /// <summary>
        /// Values start at 1, so a zero value is not a defined state.
        /// </summary>
        Normal = 1, // The normal state of a button.
        Hot = 2, // The hot state of a button (i.e. the mouse is over it).
        Pressed = 3, // The button has been pressed and is in its pressed state.
        Disabled = 4, // The button is disabled and cannot take user input.
        Focused = 5, // The button has the input focus. (i.e. a dotted box around the text label).
    }

    public enum BarHighlightMode
    {
        RangeAndTicks, // Display ticks and shading within min-max
        RangeOnly, // Only display shading between min-max
        None, // Disable min-max
    }

    /// <summary>
    /// Corners combine with bitwise OR; All equals 1 + 2 + 4 + 8 = 15.
    /// </summary>
    [Flags]
    public enum Corners
    {
        None = 0,
        TopLeft = 1,
        TopRight = 2,
        BottomLeft = 4,
        BottomRight = 8,
        All = 15
    }
}
