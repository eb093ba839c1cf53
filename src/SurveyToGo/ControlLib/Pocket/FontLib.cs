/*
 * Builds and caches System.Drawing fonts whose point sizes are multiplied by a per-library scale
 * factor, and hands out shared library instances for question, answer, topic, instruction and
 * general text on PC and PDA layouts. A factor comes either from an eFontSize value through
 * SetFontSize or from a size ratio through RecalcFontFactor. Whenever the factor changes,
 * KillFonts disposes the cached named fonts, so each property getter rebuilds its font at the new
 * size on its next read. Separately, a library can hold a default font family in eight style
 * combinations, built by SetDefaultFont and read back by GetDefaultFont. The static state (the
 * default size and the default question, answer and topic fonts) is read only when a library is
 * created, so it must be set before the libraries it should affect are first requested.
 */
using System;
using System.Collections.Generic;
using System.Drawing;



namespace SurveyToGo.ControlLib.Pocket
{
    /// <summary>
    /// Holds lazily created fonts scaled by one factor; every cached font is sized as factor times
    /// its base point size, so changing the factor must dispose the cache first.
    /// </summary>
    public sealed class FontLib
    {
        /// <summary>
        /// Label given at construction: the library kind, plus the enum name for size-keyed
        /// libraries, as in PCQuestionFontsLarge.
        /// </summary>
        string mName;

        /// <summary>
        /// Lazily built named fonts: each stays null until its property is first read, then holds a
        /// font sized factor times its base size until KillFonts disposes it; Arial75Regular starts
        /// from 7.5 points and Arial8Regular from 8.
        /// </summary>
        System.Drawing.Font mArial75Regular = null;
        System.Drawing.Font mArial85Regular = null;
        System.Drawing.Font mArial8Regular = null;
        System.Drawing.Font mArial22Bold = null;
        System.Drawing.Font mArial18Bold = null;
        System.Drawing.Font mArial16Bold = null;
        System.Drawing.Font mArial14Bold = null;
        System.Drawing.Font mArial12Bold = null;

        /// <summary>
        /// The Tahoma group follows the same rule, and the digits give the base size, so 975 means
        /// 9.75 points and 925 means 9.25.
        /// </summary>
        System.Drawing.Font mTahoma7Regular = null;
        System.Drawing.Font mTahoma9Regular = null;
        System.Drawing.Font mTahoma9Bold = null;
        System.Drawing.Font mTahoma9Italic = null;
        System.Drawing.Font mTahoma9Underline = null;
        System.Drawing.Font mTahoma9BoldItalic = null;
        System.Drawing.Font mTahoma9BoldUnderline = null;
        System.Drawing.Font mTahoma9BoldItalicUnderline = null;
        System.Drawing.Font mTahoma9ItalicUnderline = null;
        System.Drawing.Font mTahoma7BoldUnderLine = null;
        System.Drawing.Font mTahoma925UnderLine = null;
        System.Drawing.Font mTahoma975Regular = null;
        System.Drawing.Font mTahoma975Bold = null;
        System.Drawing.Font mTahoma975Italic = null;
        System.Drawing.Font mTahoma975Underline = null;
        System.Drawing.Font mTahoma975BoldItalic = null;
        System.Drawing.Font mTahoma975BoldUnderline = null;
        System.Drawing.Font mTahoma975BoldItalicUnderline = null;
        System.Drawing.Font mTahoma975ItalicUnderline = null;
        System.Drawing.Font mTahoma12Bold = null;


        /// <summary>
        /// Each value is tenths added to the scale factor: factor = 1 + value / 10, so XSmall gives
        /// 0.6, Large 1.2 and XLarge 2.4.
        /// </summary>
        public enum eFontSize
        {
            /// <summary>
            /// XSmall gives the smallest factor, 0.6; Smaller gives 0.8 and Regular exactly 1.0.
            /// </summary>
            XSmall = -4,
            Smaller = -2,
            Small = -1,
            Regular = 0,
            Large = 2,
            /// <summary>
            /// The values are not in size order: Largest (8) gives 1.8, which falls between
            /// FontSize15 at 1.5 and FontSize20 at 2.0.
            /// </summary>
            Largest = 8,
            FontSize15 = 5,
            FontSize20 = 10,
            XLarge = 14
        }

        /// <summary>
        /// Records the last size passed to SetFontSize; RecalcFontFactor changes the factor without
        /// updating it, so the two can disagree.
        /// </summary>
        eFontSize mFontSize;
        /// <summary>
        /// Applies only to libraries built afterwards through the single-argument constructor;
        /// existing instances keep their size.
        /// </summary>
        static eFontSize sDefaultFontSize = eFontSize.Regular;
        /// <summary>
        /// Starts at 1.0, so a Regular library built by a constructor skips the KillFonts call in
        /// SetFontFactor.
        /// </summary>
        float mFontFactor = 1.0F;

        /// <summary>
        /// True only after a SetDefaultFont call with a non-null font, until a later call passes
        /// null.
        /// </summary>
        bool mHasDefaultFont = false;
        /// <summary>
        /// Set when mDefaultFontRegular was created here rather than handed in by the caller, and
        /// decides whether the next SetDefaultFont may dispose it; the seven styled variants are
        /// always built here, so they are always disposed.
        /// </summary>
        bool mOwnsDefaultFontRegular = false;
        /// <summary>
        /// The eight default variants read by GetDefaultFont; all are null while no default is set,
        /// and all are non-null after a SetDefaultFont call with a non-null font.
        /// </summary>
        System.Drawing.Font mDefaultFontRegular = null;
        System.Drawing.Font mDefaultFontBold = null;
        System.Drawing.Font mDefaultFontItalic = null;
        System.Drawing.Font mDefaultFontUnderline = null;
        System.Drawing.Font mDefaultFontBoldItalic = null;
        System.Drawing.Font mDefaultFontBoldUnderline = null;
        System.Drawing.Font mDefaultFontBoldItalicUnderline = null;
        System.Drawing.Font mDefaultFontItalicUnderline = null;

        /// <summary>
        /// Takes the process-wide default size at construction time.
        /// </summary>
        private FontLib(string inName)
        {
            mName = inName;

            SetFontSize(sDefaultFontSize);
        }

        /// <summary>
        /// Private like the other constructor, so every library comes from a static member of this
        /// class and is stored there; this form ignores sDefaultFontSize and is used only by the
        /// size-keyed Get*FontLib methods.
        /// </summary>
        private FontLib(string inName, eFontSize inFontSize)
        {
            mName = inName;

            SetFontSize(inFontSize);
        }

        public static void SetDefaultFontSize(eFontSize inFontSize)
        {
            sDefaultFontSize = inFontSize;
        }

        /// <summary>
        /// Kept only for size-keyed question libraries created later; the property has a setter and
        /// no getter, so GetPCQuestionFontLib is the only reader. Null means new libraries start
        /// with no default font.
        /// </summary>
        static System.Drawing.Font sDefaultQuestionFont = null;
        public static System.Drawing.Font DefaultQuestionFont
        {
            set { sDefaultQuestionFont = value; }
        }

        /// <summary>
        /// Same role for size-keyed answer libraries, read only by GetPCAnswerFontLib.
        /// </summary>
        static System.Drawing.Font sDefaultAnswerFont = null;
        public static System.Drawing.Font DefaultAnswerFont
        {
            set { sDefaultAnswerFont = value; }
        }

        /// <summary>
        /// Same role for size-keyed topic libraries, read only by GetPCTopicFontLib.
        /// </summary>
        static System.Drawing.Font sDefaultTopicFont = null;
        public static System.Drawing.Font DefaultTopicFont
        {
            set { sDefaultTopicFont = value; }
        }

        /// <summary>
        /// Updates the shared question library now and stores the font so size-specific libraries
        /// created later pick it up too; those already cached are not updated.
        /// </summary>
        public static void SetDefaultQuestionFont(System.Drawing.Font inFont, bool inUseFactor)
        {
            // Reading PCQuestionFonts creates the shared question library, at the current default
            // size, if it does not exist yet, before the font is applied to it.
            PCQuestionFonts.SetDefaultFont(inFont, inUseFactor);
            DefaultQuestionFont = inFont;
        }

        public static void SetDefaultAnswerFont(System.Drawing.Font inFont, bool inUseFactor)
        {
            // Same two steps as the question setter, applied to the shared answer library and to
            // answer libraries created later.
            PCAnswerFonts.SetDefaultFont(inFont, inUseFactor);
            DefaultAnswerFont = inFont;
        }

        public static void SetDefaultTopicFont(System.Drawing.Font inFont, bool inUseFactor)
        {
            PCTopicFonts.SetDefaultFont(inFont, inUseFactor);
            DefaultTopicFont = inFont;
        }

        /// <summary>
        /// One library per size, created on first request and kept for the life of the process.
        /// </summary>
        static Dictionary<eFontSize, FontLib> QuesFontLibs = new Dictionary<eFontSize, FontLib>();
        /// <summary>
        /// These dictionaries are separate from the PC singletons: GetPCAnswerFontLib(Regular)
        /// returns a different object from PCAnswerFonts, even though both run at factor 1.0.
        /// </summary>
        static Dictionary<eFontSize, FontLib> AnswerFontLibs = new Dictionary<eFontSize, FontLib>();
        static Dictionary<eFontSize, FontLib> TopicFontLibs = new Dictionary<eFontSize, FontLib>();

        /// <summary>
        /// Example: the first call with Large builds a library at factor 1.2 and gives it the
        /// stored default question font scaled by 1.2, so a 10pt default becomes 12pt; every later
        /// Large call returns that same object.
        /// </summary>
        public static FontLib GetPCQuestionFontLib(eFontSize inSize)
        {
            FontLib wLib;

            if (!QuesFontLibs.TryGetValue(inSize, out wLib))
            {
                wLib = new FontLib("PCQuestionFonts" + inSize.ToString(), inSize);
                // Size-specific libraries always scale the default font by their own factor,
                // whatever the caller passed to the setter.
                wLib.SetDefaultFont(sDefaultQuestionFont, true);
                QuesFontLibs.Add(inSize, wLib);
            }

            return wLib;
        }

        public static FontLib GetPCAnswerFontLib(eFontSize inSize)
        {
            FontLib wLib;

            if (!AnswerFontLibs.TryGetValue(inSize, out wLib))
            {
                // Same create-once path as the question method, using the stored default answer
                // font.
                wLib = new FontLib("PCAnswerFonts" + inSize.ToString(), inSize);
                wLib.SetDefaultFont(sDefaultAnswerFont, true);
                AnswerFontLibs.Add(inSize, wLib);
            }

            return wLib;
        }

        public static FontLib GetPCTopicFontLib(eFontSize inSize)
        {
            FontLib wLib;

            if (!TopicFontLibs.TryGetValue(inSize, out wLib))
            {
                // Same create-once path, using the stored default topic font.
                wLib = new FontLib("PCTopicFonts" + inSize.ToString(), inSize);
                wLib.SetDefaultFont(sDefaultTopicFont, true);
                TopicFontLibs.Add(inSize, wLib);
            }

            return wLib;
        }

        /// <summary>
        /// This singleton is a different object from any size-keyed question library, and it is the
        /// one SetDefaultQuestionFont updates, creating it if needed.
        /// </summary>
        static FontLib sPCQuestionLib = null;
        /// <summary>
        /// Lazily created on first access with no locking, so it assumes use from the UI thread.
        /// </summary>
        public static FontLib PCQuestionFonts
        {
            get
            {
                if (sPCQuestionLib == null)
                    sPCQuestionLib = new FontLib("PCQuestionFonts");

                return sPCQuestionLib;
            }
        }

        static FontLib sPCAnswerLib = null;
        public static FontLib PCAnswerFonts
        {
            get
            {
                if (sPCAnswerLib == null)
                    sPCAnswerLib = new FontLib("PCAnswerFonts");

                return sPCAnswerLib;
            }
        }

        static FontLib sPCTopicLib = null;
        public static FontLib PCTopicFonts
        {
            get
            {
                if (sPCTopicLib == null)
                    sPCTopicLib = new FontLib("PCTopicFonts");

                return sPCTopicLib;
            }
        }

        /// <summary>
        /// The static default-font setters never touch the instruction, general or PDA libraries;
        /// these get a default font only through their own SetDefaultFont.
        /// </summary>
        static FontLib sPCInstructionLib = null;
        public static FontLib PCInstructionFonts
        {
            get
            {
                if (sPCInstructionLib == null)
                    sPCInstructionLib = new FontLib("PCInstructionFonts");

                return sPCInstructionLib;
            }
        }

        static FontLib sPCGeneralLib = null;
        public static FontLib PCGeneralFonts
        {
            get
            {
                if (sPCGeneralLib == null)
                    sPCGeneralLib = new FontLib("PCGeneralFonts");

                return sPCGeneralLib;
            }
        }

        static FontLib sPDAQuestionLib = null;
        public static FontLib PDAQuestionFonts
        {
            get
            {
                if (sPDAQuestionLib == null)
                    sPDAQuestionLib = new FontLib("PDAQuestionFonts");

                return sPDAQuestionLib;
            }
        }

        static FontLib sPDAAnswerLib = null;
        public static FontLib PDAAnswerFonts
        {
            get
            {
                if (sPDAAnswerLib == null)
                    sPDAAnswerLib = new FontLib("PDAAnswerFonts");

                return sPDAAnswerLib;
            }
        }

        static FontLib sPDATopicLib = null;
        public static FontLib PDATopicFonts
        {
            get
            {
                if (sPDATopicLib == null)
                    sPDATopicLib = new FontLib("PDATopicFonts");

                return sPDATopicLib;
            }
        }

        static FontLib sPDAGeneralLib = null;
        public static FontLib PDAGeneralFonts
        {
            get
            {
                if (sPDAGeneralLib == null)
                    sPDAGeneralLib = new FontLib("PDAGeneralFonts");

                return sPDAGeneralLib;
            }
        }

        public void SetFontSize(eFontSize inSize)
        {
            mFontSize = inSize;
            // Example: Small (-1) gives 1 + -1/10 = 0.9.
            SetFontFactor(1.0F + (int)inSize / 10.0F);
        }


        /// <summary>
        /// Fonts are disposed only when the factor really changes, so repeated calls with the same
        /// size keep the cache.
        /// </summary>
        private void SetFontFactor(float inFactor)
        {
            // Exact float comparison. The default font set is not rebuilt here, so after a change
            // GetDefaultFont still returns fonts at the old factor until SetDefaultFont is called
            // again.
            if (mFontFactor != inFactor)
            {
                KillFonts();
                mFontFactor = inFactor;
            }
        }

        /// <summary>
        /// Same as the three-argument form with no limit, so the factor is capped only at 1500.
        /// </summary>
        public void RecalcFontFactor(float inNewFontSize, float inCompareFontSize)
        {
            RecalcFontFactor(inNewFontSize, inCompareFontSize, null);
        }

        /// <summary>
        /// Scales the current factor by the ratio of the two sizes and caps it at the factor of the
        /// given limit, or at 1500 when none is given. Example: 12 over 8 at factor 1.0 gives 1.5;
        /// with a Large limit it is cut to 1.2.
        /// </summary>
        public void RecalcFontFactor(float inNewFontSize, float inCompareFontSize, eFontSize? inLimit)
        {
            try
            {
                // A zero compare size gives infinity or NaN rather than an exception, so the cap
                // below is what bounds the result.
                var wNewFontSize = inNewFontSize / inCompareFontSize * mFontFactor;
                // The limit uses the same formula as SetFontSize, so it can also lower a factor:
                // at factor 1.0, 8 over 8 with an XSmall limit ends at 0.6.
                float wMax = (inLimit != null && inLimit.HasValue) ? 1.0F + (int)inLimit.Value / 10.0F : 1500.0f;
                wNewFontSize = Math.Min(wNewFontSize, wMax);
                // The factor compounds with the current one: calling twice with 12 and 8 and no
                // limit gives 1.5 and then 2.25, and each change disposes the cached fonts while
                // mFontSize stays as it was.
                SetFontFactor(wNewFontSize);
            }
            catch { } // just in case
        }

        /// <summary>
        /// Returns 0 when the font is null or the division throws.
        /// </summary>
        private static float GetFontFactor(System.Drawing.Font inFont, System.Drawing.Font inCompareFont)
        {
            var wFactor = 0.0f;

            try
            {
                if (inFont != null)
                {
                    // Example: a 12pt font against a 9pt compare font gives about 1.333; a null
                    // compare font throws inside the try, so the result stays 0.
                    wFactor = inFont.Size / inCompareFont.Size;
                }
            }
            catch { } // just in case

            return wFactor;
        }


        /// <summary>
        /// Mirrors whether the last SetDefaultFont received a non-null font; size-keyed libraries
        /// created while the matching static default was null report false.
        /// </summary>
        public bool HasDefaultFont
        {
            get
            {
                return mHasDefaultFont;
            }
        }

        /// <summary>
        /// Index bits: bold 4, italic 2, underline 1. Returns null while no default font is set.
        /// </summary>
        public System.Drawing.Font GetDefaultFont(bool inBold, bool inItalic, bool inUnderline)
        {
            
            System.Drawing.Font wFont = null;
            // Example: bold and underline give 4 + 1 = 5, the bold-underline font; all three false
            // give 0, the regular one.
            int wIndex = (inBold ? 4 : 0) + (inItalic ? 2 : 0) + (inUnderline ? 1 : 0);

            // Every index from 0 to 7 has a case, so the result is null only when the chosen field
            // is null.
            switch (wIndex)
            {
                case 0: 
                    wFont = mDefaultFontRegular;
                    break;
                    
                case 1: 
                    wFont = mDefaultFontUnderline;
                    break;
                
                case 2:
                    wFont = mDefaultFontItalic;
                    break;
                
                case 3:
                    wFont = mDefaultFontItalicUnderline;
                    break;
                
                case 4:
                    wFont = mDefaultFontBold;
                    break;
                
                case 5:
                    wFont = mDefaultFontBoldUnderline;
                    break;
                
                case 6:
                    wFont = mDefaultFontBoldItalic;
                    break;
                
                case 7:
                    wFont = mDefaultFontBoldItalicUnderline;
                    break;
            
            }
            // The returned font stays referenced here, and the next SetDefaultFont call disposes
            // the styled variants and, when owned, the regular one, so callers must not keep it
            // past that call.
            return wFont;
        }
        
        /// <summary>
        /// The regular default is disposed only when this library built it, because it may be the
        /// caller's own font when scaling is off.
        /// </summary>
        public void SetDefaultFont(System.Drawing.Font inFont, bool inUseFontFactor)
        {
            // Captured before anything changes, so that at the end the old regular font is
            // disposed only if it was built here and is not reused as the new one.
            System.Drawing.Font wOldRegular = mOwnsDefaultFontRegular ? mDefaultFontRegular : null;
            // The regular font is left alone at this point because the new font may be that same
            // object.
            KillFont(ref mDefaultFontBold);
            KillFont(ref mDefaultFontItalic);
            KillFont(ref mDefaultFontUnderline);
            KillFont(ref mDefaultFontBoldItalic);
            KillFont(ref mDefaultFontBoldUnderline);
            KillFont(ref mDefaultFontBoldItalicUnderline);
            KillFont(ref mDefaultFontItalicUnderline);
            
            // A null font clears the default; the styled variants were already disposed above.
            if (inFont != null)
            {
                mHasDefaultFont = true;
                // The source style is OR-ed into every variant, so a bold source makes even the
                // italic and regular entries bold; with a Bold source, GetDefaultFont(false, true,
                // false) returns a bold italic font.
                System.Drawing.FontStyle wStyle = inFont.Style;


                // Only the name, size and style are copied, so the built variants do not depend on
                // the source font staying alive; the one exception is the unscaled regular font,
                // which is the source itself.
                string wName = inFont.Name;
                float wSize = inFont.Size;

                // Without scaling the caller's font is used as is, so its lifetime stays with the
                // caller.
                mDefaultFontRegular = inUseFontFactor ? new System.Drawing.Font(wName, mFontFactor * wSize, wStyle) : inFont;
                // Example: if the caller passes back the very font this library built and scaling
                // is off, that font becomes the new regular font, ownership carries over, and the
                // check at the end keeps it from being disposed.
                mOwnsDefaultFontRegular = inUseFontFactor || (wOldRegular != null && mDefaultFontRegular == wOldRegular);
                // The styled variants are always new objects: at factor 1.2 with scaling, a 10pt
                // source gives 12pt variants, and without scaling they stay at 10pt whatever the
                // factor.
                mDefaultFontBold = new System.Drawing.Font(wName, inUseFontFactor ? mFontFactor * wSize : wSize, wStyle | System.Drawing.FontStyle.Bold);
                mDefaultFontItalic = new System.Drawing.Font(wName, inUseFontFactor ? mFontFactor * wSize : wSize, wStyle | System.Drawing.FontStyle.Italic);
                mDefaultFontUnderline = new System.Drawing.Font(wName, inUseFontFactor ? mFontFactor * wSize : wSize, wStyle | System.Drawing.FontStyle.Underline);
                mDefaultFontBoldItalic = new System.Drawing.Font(wName, inUseFontFactor ? mFontFactor * wSize : wSize, wStyle | System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
                mDefaultFontBoldUnderline = new System.Drawing.Font(wName, inUseFontFactor ? mFontFactor * wSize : wSize, wStyle | System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
                mDefaultFontBoldItalicUnderline = new System.Drawing.Font(wName, inUseFontFactor ? mFontFactor * wSize : wSize, wStyle | System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline);
                mDefaultFontItalicUnderline = new System.Drawing.Font(wName, inUseFontFactor ? mFontFactor * wSize : wSize, wStyle | System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline);
            }
            else
            {
                // The reference is dropped before the old owned font is disposed below, so
                // GetDefaultFont does not hand out the disposed object.
                mHasDefaultFont = false;
                mDefaultFontRegular = null;
                mOwnsDefaultFontRegular = false;
            }

            // Disposal comes last so that the old font could still be read as inFont above when
            // the caller passes it back.
            if (wOldRegular != null && wOldRegular != mDefaultFontRegular)
                wOldRegular.Dispose();

        }


        /// <summary>
        /// Examples at factor 1.0: RTF text uses 1.2 and panels 1.33333, so ScaleByPanel(30) gives
        /// 39 after truncation.
        /// </summary>
        public float RTFFactor
        {
            // Derived on every read from the current factor, so it follows SetFontSize and
            // RecalcFontFactor: under Large it is 1.44.
            get { return mFontFactor * 1.2f; }
        }

        public float PanelFactor
        {
            // Under Large, 1.2 times 1.33333 gives about 1.6.
            get { return mFontFactor * 1.33333f; }
        }

        public int ScaleByPanel(int inSize)
        {
            // The cast truncates toward zero: 10 at factor 1.0 gives 13.3333, returned as 13.
            return (int)(inSize * PanelFactor);
        }

        public int ScaleByFont(int inSize)
        {
            // Example: under Small, 25 times 0.9 is about 22.5, returned as 22.
            return (int)(inSize * FontFactor);
        }

        /// <summary>
        /// The current multiplier; after RecalcFontFactor it need not equal the factor of any
        /// eFontSize value.
        /// </summary>
        public float FontFactor
        {
            get { return mFontFactor; }
        }

        public System.Drawing.Font Arial75Regular
        {
            get
            {
                // Built on first read at the factor in force then; a later factor change nulls the
                // field through KillFonts, so the following read rebuilds it at the new size.
                if (mArial75Regular == null)
                {
                    // Example: under Large, 7.5 times 1.2 gives a 9pt Arial.
                    mArial75Regular = new System.Drawing.Font("Arial", mFontFactor * 7.5F, System.Drawing.FontStyle.Regular);
                }

                return mArial75Regular;
            }
        }

        public System.Drawing.Font Arial85Regular
        {
            get
            {
                if (mArial85Regular == null)
                {
                    mArial85Regular = new System.Drawing.Font("Arial", mFontFactor * 8.5F, System.Drawing.FontStyle.Regular);
                }

                return mArial85Regular;
            }
        }

        public System.Drawing.Font Arial8Regular
        {
            get
            {
                if (mArial8Regular == null)
                {
                    mArial8Regular = new System.Drawing.Font("Arial", mFontFactor * 8.0F, System.Drawing.FontStyle.Regular);
                }

                return mArial8Regular;
            }
        }

        public System.Drawing.Font Arial22Bold
        {
            get
            {
                if (mArial22Bold == null)
                {
                    mArial22Bold = new System.Drawing.Font("Arial", mFontFactor * 22.0F, System.Drawing.FontStyle.Bold);
                }

                return mArial22Bold;
            }
        }

        public System.Drawing.Font Arial18Bold
        {
            get
            {
                if (mArial18Bold == null)
                {
                    mArial18Bold = new System.Drawing.Font("Arial", mFontFactor * 18.0F, System.Drawing.FontStyle.Bold);
                }

                return mArial18Bold;
            }
        }

        public System.Drawing.Font Arial16Bold
        {
            get
            {
                if (mArial16Bold == null)
                {
                    mArial16Bold = new System.Drawing.Font("Arial", mFontFactor * 16.0F, System.Drawing.FontStyle.Bold);
                }

                return mArial16Bold;
            }
        }

        public System.Drawing.Font Arial14Bold
        {
            get
            {
                if (mArial14Bold == null)
                {
                    mArial14Bold = new System.Drawing.Font("Arial", mFontFactor * 14.0F, System.Drawing.FontStyle.Bold);
                }

                return mArial14Bold;
            }
        }

        public System.Drawing.Font Arial12Bold
        {
            get
            {
                if (mArial12Bold == null)
                {
                    mArial12Bold = new System.Drawing.Font("Arial", mFontFactor * 12.0F, System.Drawing.FontStyle.Bold);
                }

                return mArial12Bold;
            }
        }

        /// <summary>
        /// Under XSmall, 7 times 0.6 gives a 4.2pt Tahoma.
        /// </summary>
        public System.Drawing.Font Tahoma7Regular
        {
            get
            {
                if (mTahoma7Regular == null)
                {
                    mTahoma7Regular = new System.Drawing.Font("Tahoma", mFontFactor * 7.0F, System.Drawing.FontStyle.Regular);
                }

                return mTahoma7Regular;
            }
        }

        public System.Drawing.Font Tahoma9Regular
        {
            get
            {
                if (mTahoma9Regular == null)
                {
                    mTahoma9Regular = new System.Drawing.Font("Tahoma", mFontFactor * 9.0F, System.Drawing.FontStyle.Regular);
                }

                return mTahoma9Regular;
            }
        }

        public System.Drawing.Font Tahoma9Bold
        {
            get
            {
                if (mTahoma9Bold == null)
                {
                    mTahoma9Bold = new System.Drawing.Font("Tahoma", mFontFactor * 9.0F, System.Drawing.FontStyle.Bold);
                }

                return mTahoma9Bold;
            }
        }

        public System.Drawing.Font Tahoma9Underline
        {
            get
            {
                if (mTahoma9Underline == null)
                {
                    mTahoma9Underline = new System.Drawing.Font("Tahoma", mFontFactor * 9.0F, System.Drawing.FontStyle.Underline);
                }

                return mTahoma9Underline;
            }
        }

        public System.Drawing.Font Tahoma9Italic
        {
            get
            {
                if (mTahoma9Italic == null)
                {
                    mTahoma9Italic = new System.Drawing.Font("Tahoma", mFontFactor * 9.0F, System.Drawing.FontStyle.Italic);
                }

                return mTahoma9Italic;
            }
        }

        public System.Drawing.Font Tahoma9BoldItalic
        {
            get
            {
                if (mTahoma9BoldItalic == null)
                {
                    mTahoma9BoldItalic = new System.Drawing.Font("Tahoma", mFontFactor * 9.0F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
                }

                return mTahoma9BoldItalic;
            }
        }

        public System.Drawing.Font Tahoma9BoldUnderline
        {
            get
            {
                if (mTahoma9BoldUnderline == null)
                {
                    mTahoma9BoldUnderline = new System.Drawing.Font("Tahoma", mFontFactor * 9.0F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
                }

                return mTahoma9BoldUnderline;
            }
        }

        public System.Drawing.Font Tahoma9BoldItalicUnderline
        {
            get
            {
                if (mTahoma9BoldItalicUnderline == null)
                {
                    mTahoma9BoldItalicUnderline = new System.Drawing.Font("Tahoma", mFontFactor * 9.0F, 
                        System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline);
                }

                return mTahoma9BoldItalicUnderline;
            }
        }

        public System.Drawing.Font Tahoma9ItalicUnderline
        {
            get
            {
                if (mTahoma9ItalicUnderline == null)
                {
                    mTahoma9ItalicUnderline = new System.Drawing.Font("Tahoma", mFontFactor * 9.0F,
                        System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline);
                }

                return mTahoma9ItalicUnderline;
            }
        }

        /// <summary>
        /// At factor 1.0 the 9.75 base is used unchanged; under Large it becomes 11.7pt.
        /// </summary>
        public System.Drawing.Font Tahoma975Regular
        {
            get
            {
                if (mTahoma975Regular == null)
                {
                    mTahoma975Regular = new System.Drawing.Font("Tahoma", mFontFactor * 9.75F, System.Drawing.FontStyle.Regular);
                }

                return mTahoma975Regular;
            }
        }

        public System.Drawing.Font Tahoma975Bold
        {
            get
            {
                if (mTahoma975Bold == null)
                {
                    mTahoma975Bold = new System.Drawing.Font("Tahoma", mFontFactor * 9.75F, System.Drawing.FontStyle.Bold);
                }

                return mTahoma975Bold;
            }
        }

        /// <summary>
        /// Under XLarge, 12 times 2.4 gives a 28.8pt bold Tahoma.
        /// </summary>
        public System.Drawing.Font Tahoma12Bold
        {
            get
            {
                if (mTahoma12Bold == null)
                {
                    mTahoma12Bold = new System.Drawing.Font("Tahoma", mFontFactor * 12.0F, System.Drawing.FontStyle.Bold);
                }

                return mTahoma12Bold;
            }
        }

        public System.Drawing.Font Tahoma975Underline
        {
            get
            {
                if (mTahoma975Underline == null)
                {
                    mTahoma975Underline = new System.Drawing.Font("Tahoma", mFontFactor * 9.75F, System.Drawing.FontStyle.Underline);
                }

                return mTahoma975Underline;
            }
        }

        public System.Drawing.Font Tahoma975Italic
        {
            get
            {
                if (mTahoma975Italic == null)
                {
                    mTahoma975Italic = new System.Drawing.Font("Tahoma", mFontFactor * 9.75F, System.Drawing.FontStyle.Italic);
                }

                return mTahoma975Italic;
            }
        }

        public System.Drawing.Font Tahoma975BoldItalic
        {
            get
            {
                if (mTahoma975BoldItalic == null)
                {
                    mTahoma975BoldItalic = new System.Drawing.Font("Tahoma", mFontFactor * 9.75F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
                }

                return mTahoma975BoldItalic;
            }
        }

        public System.Drawing.Font Tahoma975BoldUnderline
        {
            get
            {
                if (mTahoma975BoldUnderline == null)
                {
                    mTahoma975BoldUnderline = new System.Drawing.Font("Tahoma", mFontFactor * 9.75F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
                }

                return mTahoma975BoldUnderline;
            }
        }

        public System.Drawing.Font Tahoma975BoldItalicUnderline
        {
            get
            {
                if (mTahoma975BoldItalicUnderline == null)
                {
                    mTahoma975BoldItalicUnderline = new System.Drawing.Font("Tahoma", mFontFactor * 9.75F,
                        System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline);
                }

                return mTahoma975BoldItalicUnderline;
            }
        }

        public System.Drawing.Font Tahoma975ItalicUnderline
        {
            get
            {
                if (mTahoma975ItalicUnderline == null)
                {
                    mTahoma975ItalicUnderline = new System.Drawing.Font("Tahoma", mFontFactor * 9.75F,
                        System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline);
                }

                return mTahoma975ItalicUnderline;
            }
        }

        

        /// <summary>
        /// Bold and underline are combined as flags in one style value; under Smaller, 7 times 0.8
        /// gives 5.6pt.
        /// </summary>
        public System.Drawing.Font Tahoma7BoldUnderLine
        {
            get
            {
                if (mTahoma7BoldUnderLine == null)
                    mTahoma7BoldUnderLine = new System.Drawing.Font("Tahoma", mFontFactor * 7.0F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
                return mTahoma7BoldUnderLine;
            }
        }

        /// <summary>
        /// Under Large, 9.25 times 1.2 gives 11.1pt.
        /// </summary>
        public System.Drawing.Font Tahoma925UnderLine
        {
            get
            {
                if (mTahoma925UnderLine == null)
                    mTahoma925UnderLine = new System.Drawing.Font("Tahoma", mFontFactor * 9.25F, System.Drawing.FontStyle.Underline);
                return mTahoma925UnderLine;
            }
        }

        /// <summary>
        /// Disposes and nulls the field so the matching property rebuilds it at the current factor
        /// on next access.
        /// </summary>
        void KillFont(ref System.Drawing.Font ioFont)
        {
            // Null fields are skipped, so a font that was never built, or a field already cleared,
            // is left as it is.
            if (ioFont != null)
            {
                ioFont.Dispose();
                ioFont = null;
            }
        }

        /// <summary>
        /// Only the lazily built named fonts are cleared; the default font set keeps the size it
        /// was built with.
        /// </summary>
        void KillFonts()
        {
            // Every named font field is passed here, so after a factor change no font built at the
            // old factor remains in the cache; the order of the calls does not matter.
            KillFont(ref mArial75Regular);
            KillFont(ref mArial75Regular);
            KillFont(ref mArial85Regular);
            KillFont(ref mArial8Regular);
            KillFont(ref mArial22Bold);
            KillFont(ref mArial18Bold);
            KillFont(ref mArial16Bold);

            KillFont(ref mTahoma9Regular);
            KillFont(ref mTahoma9Bold);
            KillFont(ref mTahoma9Italic);
            KillFont(ref mTahoma9Underline);
            KillFont(ref mTahoma9BoldItalic);
            KillFont(ref mTahoma9BoldUnderline);
            KillFont(ref mTahoma9BoldItalicUnderline);
            KillFont(ref mTahoma9ItalicUnderline);
            KillFont(ref mArial14Bold);
            KillFont(ref mArial12Bold);
            KillFont(ref mTahoma7Regular);
            KillFont(ref mTahoma7BoldUnderLine);
            KillFont(ref mTahoma925UnderLine);
            KillFont(ref mTahoma975Regular);
            KillFont(ref mTahoma975Bold);
            KillFont(ref mTahoma975Italic);
            KillFont(ref mTahoma975Underline);
            KillFont(ref mTahoma975BoldItalic);
            KillFont(ref mTahoma975BoldUnderline);
            KillFont(ref mTahoma975BoldItalicUnderline);
            KillFont(ref mTahoma975ItalicUnderline);
            KillFont(ref mTahoma12Bold);
        }

        /// <summary>
        /// Runs on the finalizer thread, where the fonts may already have been finalized
        /// themselves.
        /// </summary>
        ~FontLib()
        {
            KillFonts();
        }
    }
}
