/*
 * Keeps a lazily created, process-wide cache of solid brushes: a black one, a white one, and one
 * per colour passed to ColorBrush. The single private instance is created on first access through
 * Lib. Each brush is created once and then handed to every caller, so disposing one would affect
 * all of them. The finalizer disposes every cached brush.
 */
using System.Drawing;
using System.Collections;


namespace SurveyToGo.ControlLib.Pocket
{
    public sealed class BrushLib
    {
        // properties
        Brush mBlackBrush = null;
        Brush mWhiteBrush = null;

        Hashtable mTable = new Hashtable();

        // methods
        BrushLib()
        {
        }

        // statics
        static BrushLib sLib = null;
        /// <summary>
        /// Each static member reads Lib first, which guarantees sLib is set by the time it is used
        /// directly on the following lines.
        /// </summary>
        static BrushLib Lib { get 
                            { if (sLib == null) { sLib = new BrushLib(); }
                              return sLib;
                            } }

        public static Brush BlackBrush 
                            { get 
                              { if (Lib.mBlackBrush == null)
                                    sLib.mBlackBrush = new SolidBrush(Color.Black);
                                return sLib.mBlackBrush;
                            } }

        public static Brush WhiteBrush 
                            { get 
                              { if (Lib.mWhiteBrush == null)
                                    sLib.mWhiteBrush = new SolidBrush(Color.White);
                                return sLib.mWhiteBrush;
                            } }

        /// <summary>
        /// Keyed by the Color value itself, so a named colour and an unnamed colour with the same
        /// ARGB compare unequal and get separate brushes.
        /// </summary>
        public static Brush ColorBrush(Color inColor)
        {
            Brush colorBrush = Lib.mTable[inColor] as Brush;
            if (colorBrush == null)
            {
                colorBrush = new SolidBrush(inColor);
                sLib.mTable.Add(inColor, colorBrush);
            }
            return colorBrush;
        }

        // destructors
        ~BrushLib()
        {
            if (mBlackBrush != null)
            {
                mBlackBrush.Dispose();
                mBlackBrush = null;
            }
            if (mWhiteBrush != null)
            {
                mWhiteBrush.Dispose();
                mWhiteBrush = null;
            }
            foreach (Brush b in mTable.Values)
                b.Dispose();
            mTable.Clear();
        }
    }
}
