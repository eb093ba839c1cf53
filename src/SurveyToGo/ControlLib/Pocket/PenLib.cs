/*
 * Keeps a lazily created, shared cache of pens keyed by ARGB value and width; e.g. opaque black at
 * width 2 is stored under "-16777216_2". Each colour and width pair gets one pen that every caller
 * shares, and the finalizer disposes them all.
 */
using System.Drawing;
using System.Collections;


namespace SurveyToGo.ControlLib.Pocket
{
    public sealed class PenLib
    {
        // properties
        Hashtable mTable = new Hashtable();

        // methods
        PenLib()
        {
        }

        // statics
        static PenLib sLib = null;
        static PenLib Lib
        {
            get
            {
                if (sLib == null) { sLib = new PenLib(); }
                return sLib;
            }
        }

        /// <summary>
        /// Because the key is the ARGB value, a named colour and an unnamed colour with the same
        /// ARGB share one pen.
        /// </summary>
        public static Pen ColorPen(Color inColor, int inWidth)
        {
            Pen colorPen = Lib.mTable[inColor.ToArgb().ToString()+"_"+inWidth.ToString()] as Pen;
            if (colorPen == null)
            {
                colorPen = new Pen(inColor, inWidth);
                sLib.mTable.Add(inColor.ToArgb().ToString() + "_" + inWidth.ToString(), colorPen);
            }
            return colorPen;
        }

        // destructors
        ~PenLib()
        {
            foreach (Pen p in mTable.Values)
                p.Dispose();
            mTable.Clear();
        }
    }
}
