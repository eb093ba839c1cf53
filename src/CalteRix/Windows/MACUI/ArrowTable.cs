/*
 * Border style choices for the MACUI controls, plus a callback that passes its sender and a new
 * decimal value.
 */
namespace CalteRix.Windows.MACUI
{
    public enum MACBorderStyle
    {
        None,
        Dashed,
        Dotted,
        Inset,
        Outset,
        Solid,
        Adjust,
        Bump,
        Etched,
        Flat,
        Raised,
        RaisedInner,
        RaisedOuter,
        Sunken,
        SunkenInner,
        SunkenOuter,
    }
    public delegate void ValueChangedHandler(object sender, decimal value);
}
