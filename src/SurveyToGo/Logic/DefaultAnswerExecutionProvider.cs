/*
 * Wraps an answer with run-time overrides. The color, bold, italic and underline values are
 * nullable, and while one is unset its getter falls through to the wrapped answer. Setting one
 * pins it, and ResetTextProps returns all four to following the answer. The other-spec limits and
 * the before and after text are always read straight from the answer. Programmatic text is held
 * only here, and Clear empties it along with the style overrides. The copy constructor carries
 * over the overrides and text and keeps the same answer reference.
 */
using System;

namespace SurveyToGo.Logic
{
   public class DefaultAnswerExecutionProvider : IAnswerExecutionProviderWritable
   {
      public DefaultAnswerExecutionProvider (DefaultAnswerExecutionProvider inProvider)
      {
         mAnswer = inProvider.mAnswer;
         mDisplayColor = inProvider.mDisplayColor;
         mUseBold = inProvider.mUseBold;
         mUseItalic = inProvider.mUseItalic;
         mUseUnderline = inProvider.mUseUnderline;
         mProgrammaticText = inProvider.mProgrammaticText;
      }

      /// <summary>
      /// Removes every override, so later reads match the wrapped answer again.
      /// </summary>
      public void Clear ()
      {
         ResetTextProps();
         mProgrammaticText = String.Empty;
      }

      public DefaultAnswerExecutionProvider (IAnswer inAnswer)
      {
         mAnswer = inAnswer;
      }

      /// <summary>
      /// Leaves the programmatic text untouched.
      /// </summary>
      public void ResetTextProps ()
      {
         mDisplayColor = null;
         mUseBold = null;
         mUseItalic = null;
         mUseUnderline = null;
      }

      public Int32 DisplayColor
      {
         get
         {
            // While unset, this follows any later change in the answer. For example, an answer
            // color of 5 reads as 5 until a value is assigned here.
            if ( mDisplayColor.HasValue == false ) {
               return mAnswer.DisplayColor;
            }
            return mDisplayColor.Value;
         }
         set
         {
            mDisplayColor = value;
         }
      }

      public Boolean UseBold
      {
         get
         {
            if ( mUseBold.HasValue == false ) {
               return mAnswer.UseBold;
            }
            return mUseBold.Value;
         }
         set
         {
            mUseBold = value;
         }
      }

      public Boolean UseItalic
      {
         get
         {
            if ( mUseItalic.HasValue == false ) {
               return mAnswer.UseItalic;
            }
            return mUseItalic.Value;
         }
         set
         {
            mUseItalic = value;
         }
      }

      public Boolean UseUnderline
      {
         get
         {
            if ( mUseUnderline.HasValue == false ) {
               return mAnswer.UseUnderline;
            }
            return mUseUnderline.Value;
         }
         set
         {
            mUseUnderline = value;
         }
      }
      
      /// <summary>
      /// Read-only pass-throughs with no override layer.
      /// </summary>
      public Boolean OtherSpecAllowNull
      {
         get { return mAnswer.OtherSpecAllowNull; }
      }

      public Decimal OtherSpecRangeMin
      {
         get { return mAnswer.OtherSpecRangeMin; }
      }

      public Decimal OtherSpecRangeMax
      {
         get { return mAnswer.OtherSpecRangeMax; }
      }

      public Boolean OtherSpecRangeMinEnable
      {
         get { return mAnswer.OtherSpecRangeMinEnable; }
      }

      public Boolean OtherSpecRangeMaxEnable
      {
         get { return mAnswer.OtherSpecRangeMaxEnable; }
      }

      public Int32 OtherSpecNumericPrecision
      {
         get { return mAnswer.OtherSpecNumericPrecision; }
      }

      public Int32 OtherSpecNumericScale
      {
         get { return mAnswer.OtherSpecNumericScale; }
      }

      public String BeforeText
      {
         get { return mAnswer.BeforeText; }
      }

      public String AfterText
      {
         get { return mAnswer.AfterText; }
      }

      /// <summary>
      /// Starts empty and never falls back to the answer.
      /// </summary>
      public String ProgramatticText
      {
         get { return mProgrammaticText; }
         set { mProgrammaticText = value; }
      }

      private String mProgrammaticText = String.Empty;
      private IAnswer mAnswer;
      private Nullable<Int32> mDisplayColor = null;
      private Nullable<Boolean> mUseBold = null;
      private Nullable<Boolean> mUseItalic = null;
      private Nullable<Boolean> mUseUnderline = null;
   }
}
