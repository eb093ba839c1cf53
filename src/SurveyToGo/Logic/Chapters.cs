/*
 * Models a survey's chapter tree as database-backed collections and encodes which loop pass of
 * nested chapters a value belongs to. Chapters holds the children of one parent chapter, filtered
 * by SurveyID, deleted state and ParentID and kept in Idx order by ChapterIdxComparer. RootChapter
 * loads the top-level chapter, whose ParentID is -1, and returns it through GetRoot.
 * ChapterIterationValueBase parses and builds iteration strings made of "chapterID:iteration;"
 * segments. Its static helpers append, strip, enumerate, generate and format these segments
 * without keeping any state between calls.
 */
namespace SurveyToGo.Logic
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Collections.Specialized;
   using System.Data;

   /// <summary>
   /// Orders chapters by Idx, the same key that Chapters.GetSortStatement uses for database rows,
   /// so sorting in memory and sorting in the database agree.
   /// </summary>
   public class ChapterIdxComparer : IComparer, IComparer<Chapter>
   {
      private ChapterIdxComparer ()
      {
      }

      /// <summary>
      /// One shared instance is created on first use and reused after that, because the comparer
      /// has no fields.
      /// </summary>
      public static ChapterIdxComparer Instance
      {
         get
         {
            if ( sThis == null ) {
               sThis = new ChapterIdxComparer();
            }
            return sThis;
         }
      }
      
      public Int32 Compare (Object x, Object y)
      {
         // The result is negative when x has the smaller Idx, so an ascending sort puts Idx 2
         // before Idx 5 (2 - 5 = -3).
         return ((Chapter) x).Idx - ((Chapter) y).Idx;
      }

      public Int32 Compare (Chapter x, Chapter y)
      {
         return x.Idx - y.Idx;
      }

      private static ChapterIdxComparer sThis;
   }

   /// <summary>
   /// Holds the direct child chapters of mParent, and every chapter it creates or adds gets that
   /// parent.
   /// </summary>
   public class Chapters : SurveyObjectCollection, IChaptersRO
   {
      public Chapters (Chapter inParent)
      {
         mParent = inParent;
      }

      protected override String GetTableName ()
      {
         return sTableName;
      }

      protected override SurveyObject CreateNewObject ()
      {
         return new Chapter(mParent);
      }

      /// <summary>
      /// Builds a row filter that matches the survey and parent ID and the parent's deleted state,
      /// writing 1 or 0. For example, a live parent with ID 7 gives "... AND Deleted = 0 AND
      /// ParentID = 7".
      /// </summary>
      protected override String GetSelectStatment ()
      {
         String lStr = String.Empty;
         // With no parent the filter stays empty.
         if ( mParent != null ) {
            lStr = String.Format("SurveyID = '{0}' AND Deleted = {1} AND " +
               "ParentID = {2}", mParent.SurveyID.ToString(),
               (mParent.Deleted) ? (1).ToString() : (0).ToString(),
               mParent.ID.ToString());
         }
         return lStr;
      }

      internal protected override IComparer GetComparer ()
      {
         return ChapterIdxComparer.Instance;
      }

      /// <summary>
      /// Uses the same key as ChapterIdxComparer, so loaded rows arrive in the order the comparer
      /// would give.
      /// </summary>
      protected override String GetSortStatement (DataTable inTable)
      {
         return "Idx ASC";
      }

      /// <summary>
      /// Links the chapter to this collection's parent and to that parent's survey after it joins
      /// the list. mParent must be non-null here because its Survey is read.
      /// </summary>
      public void Add(Chapter inChapter)
      {
         this.List.Add(inChapter);
         inChapter.mParent = this.mParent;
         inChapter.mSurvey = this.mParent.Survey;
      }

      /// <summary>
      /// Places the chapter at the given position and leaves its parent and survey fields as they
      /// are.
      /// </summary>
      public void Insert(Chapter inChapter, Int32 inIdx)
      {
         this.List.Insert(inIdx, inChapter);
      }

      public Chapter AddNew ()
      {
         Chapter lNew = new Chapter(mParent);
         this.Add(lNew);
         return lNew;
      }
      
      public void Remove(Int32 inIndex)
      {
         // Accepts only 0 to Count - 1 and throws IndexOutOfRangeException otherwise.
         if ( inIndex > Count - 1 || inIndex < 0 ) {
            throw new IndexOutOfRangeException("Chapter does not exist");
         }
         List.RemoveAt(inIndex);
      }

      public Chapter this[Int32 index] {
         get {
            return (Chapter) List[index];
         }
      }

      public IChapterRO GetChapter (Int32 index)
      {
         return this[index];
      }

      /// <summary>
      /// Counts the chapters whose Idx is strictly below the given absolute index, so list order
      /// does not matter. For example, Idx values 2, 5 and 9 with an input of 6 give 2.
      /// </summary>
      public Int32 GetRelativeIdx (Int32 inAbsoluteIdx)
      {
         Int32 lRelativeIdx = 0;
         foreach ( Chapter iChapter in List ) {
            if ( inAbsoluteIdx > iChapter.Idx ) {
               lRelativeIdx++;
            }
         }
         return lRelativeIdx;
      }

      protected Chapter mParent;

      private static String sTableName = "Chapters";
   }

   /*
    * Wrapper class for when there a chapter that needs to be a collection like.
    * in surveys and in compiledchapter.
    */
   internal class RootChapter : SurveyObjectCollection
   {
      /// <summary>
      /// The list starts empty here and is filled when the base collection loads rows for mSurvey.
      /// </summary>
      public RootChapter (Survey inSurvey)
      {
         mSurvey = inSurvey;
      }

      /// <summary>
      /// Wraps a chapter that already exists as the only item, taking the survey from it.
      /// </summary>
      public RootChapter (Chapter inRoot)
      {
         mSurvey = inRoot.mSurvey;
         List.Add(inRoot);
      }

      protected override String GetTableName ()
      {
         return sTableName;
      }

      protected override SurveyObject CreateNewObject ()
      {
         return new Chapter(mSurvey);
      }

      /// <summary>
      /// Selects only chapters whose ParentID is -1, meaning top-level ones, matching the survey's
      /// deleted state as 1 or 0.
      /// </summary>
      protected override String GetSelectStatment ()
      {
         return String.Format("SurveyID = '{0}' AND Deleted = {1} AND " +
            "ParentID = -1", mSurvey.ID.ToString(),
            (mSurvey.Deleted) ? (1).ToString() : (0).ToString());
      }

      /// <summary>
      /// Returns the first item if any is present. Otherwise it returns a fresh Chapter for the
      /// survey that is not added to the list, so repeated calls on an empty wrapper give different
      /// objects.
      /// </summary>
      public Chapter GetRoot ()
      {
         Chapter lChapter = null;
         if ( Count > 0 ) {
            lChapter = (Chapter) List[0];
         } else {
            lChapter = new Chapter(mSurvey);
         }
         return lChapter;
      }

      private Survey mSurvey;

      private static String sTableName = "Chapters";
   }

   /// <summary>
   /// Parses an iteration value into the innermost chapter and pass, plus an ordered map from
   /// chapter ID to pass for every segment.
   /// </summary>
   public class ChapterIterationValueBase
   {
      public OrderedDictionary ChapterIDToChapterIteration;

      public String IterationValue
      {
         get { return mIterationValue; }
         set { mIterationValue = value; }
      }

      /// <summary>
      /// Both stay -1 when the value is empty or no iterating chapter is found.
      /// </summary>
      public Int32 CurrentIteration = -1;
      public Int32 CurrentIterationChapterID = -1;

      private String mIterationValue = String.Empty;

      /// <summary>
      /// A value with no ':' is treated as a bare pass number and gets the ID of the nearest
      /// iterating chapter, starting with inChapter itself. For example, "3" on a chapter under
      /// iterating chapter 4 becomes "4:3;".
      /// </summary>
      public ChapterIterationValueBase (Chapter inChapter, String inValue)
      {
         //If passed a pure number, it is a single level non-compiled iterationvalue.
         //So it should have ChapterID:Value format
         if ( !String.IsNullOrEmpty(inValue) &&
            inValue.IndexOf(ITERATION_DELIM[0]) == -1) {
            Chapter lIterationChapter = inChapter;
            //Find the iteration chapter
            while ( lIterationChapter != null && !lIterationChapter.HasIteration ) {
               if ( lIterationChapter.Parent == null ) {
                  break;
               }
               lIterationChapter = lIterationChapter.Parent;
            }
            // If no chapter up the chain iterates, mIterationValue stays empty and nothing is
            // parsed.
            if ( lIterationChapter != null && lIterationChapter.HasIteration ) {
               mIterationValue = String.Format("{0}{1}{2}{3}", lIterationChapter.ID,
                  ITERATION_DELIM[0], inValue, CHAPTERS_DELIM[0]);
            }
         } else {
            mIterationValue = inValue;
         }

         if ( !String.IsNullOrEmpty(mIterationValue) ) {
            // Empty entries are dropped, so the trailing ';' adds no segment. A string made only
            // of ';' yields no segments and skips parsing.
            var lIterations = MyStringSplit(mIterationValue, CHAPTERS_DELIM);
            if ( lIterations.Length > 0 ) {
               var lIteration = MyStringSplit(lIterations[lIterations.Length - 1], ITERATION_DELIM);
               // The last segment is the innermost one. For example, "12:0;15:2;" gives a
               // CurrentIterationChapterID of 15 and a CurrentIteration of 2.
               CurrentIterationChapterID = int.Parse(lIteration[0]);
               CurrentIteration = int.Parse(lIteration[1]);

               // Keys keep the segment order, outermost first. The example gives {12:0, 15:2}, and
               // a chapter ID that repeats makes OrderedDictionary.Add throw.
               ChapterIDToChapterIteration = new OrderedDictionary(lIterations.Length);
               for (Int32 ii = 0; ii < lIterations.Length - 1; ii++) {
                  lIteration = MyStringSplit(lIterations[ii], ITERATION_DELIM);
                  ChapterIDToChapterIteration.Add(int.Parse(lIteration[0]), int.Parse(lIteration[1]));
               }
               // The last segment is added after the loop because the loop stops one short of it.
               ChapterIDToChapterIteration.Add(CurrentIterationChapterID, CurrentIteration);
            }
         }
      }

      /// <summary>
      /// Returns only the pass numbers in segment order, so "12:0;15:2;" gives [0, 2]. An empty
      /// input gives an empty array.
      /// </summary>
      public static Int32[] GetAllIterationsFromIterationValue(String inIterationValue)
      {
         var lRetVal = new List<Int32>();
         if ( !String.IsNullOrEmpty(inIterationValue) ) {
            var lArray = MyStringSplit(inIterationValue, CHAPTERS_DELIM);
            if ( lArray.Length > 0 ) {
               for (Int32 ii = 0; ii < lArray.Length; ii++) {
                  lRetVal.Add(int.Parse(MyStringSplit(lArray[ii], ITERATION_DELIM)[1]));
               }
            }
         }
         return lRetVal.ToArray();
      }

      /// <summary>
      /// Builds one segment with its trailing separator. For example, chapter 15 and pass 2 give
      /// "15:2;".
      /// </summary>
      public static String GetIterationValueFromIteration(Int32 inChapterID, Int32 inIterationID)
      {
         return String.Format("{0}{1}{2}{3}", inChapterID, ITERATION_DELIM[0], inIterationID, CHAPTERS_DELIM[0]);
      }

      /// <summary>
      /// Appends a segment, which relies on the existing value ending in ';'. For example, "12:0;"
      /// plus chapter 15 and pass 2 gives "12:0;15:2;".
      /// </summary>
      public static String AddIterationToIterationValue(String inIterationValue, Int32 inChapterID, Int32 inIterationID)
      {
         return inIterationValue + GetIterationValueFromIteration(inChapterID, inIterationID);
      }

      /*
       * Remove the last iteration section and return the resulting iterationvalue.
       */
      public static String RemoveIterationFromIterationValue(String inIterationValue)
      {
         String lRetVal = String.Empty;
         if ( !String.IsNullOrEmpty(inIterationValue) ) {
            // The search starts before the trailing ';' so it finds the separator of the previous
            // segment. A single-segment value returns empty. The kept part keeps its trailing ';'.
            // Example: "12:0;15:2;" gives "12:0;".
            var lLast = inIterationValue.LastIndexOf(CHAPTERS_DELIM[0], inIterationValue.Length - 2);
            // If no earlier separator is found, or it is at position 0, the result stays empty.
            if ( lLast > 0 ) {
               lRetVal = inIterationValue.Substring(0, lLast + 1);
            }
         }
         return lRetVal;
      }

      /*
       * Gets the last iteration number, regardless of the chapter.
       */
      public static Int32 GetLastIterationIDFromIterationValue(String inIterationValue)
      {
         Int32 lRetVal = -1;
         // An empty or null value means there is no pass.
         if ( String.IsNullOrEmpty(inIterationValue) ) {
            lRetVal = -1;
         } else if ( inIterationValue.LastIndexOf(ITERATION_DELIM[0]) == -1 ) {
            // With no ':' the whole string is read as a bare pass number.
            lRetVal = Int32.Parse(inIterationValue);
         } else {
            // Reads the digits after the last ':' and drops the one final character, the ';'. For
            // example, "12:0;15:2;" gives 2.
            var lIdx = inIterationValue.LastIndexOf(ITERATION_DELIM[0]) + 1;
            lRetVal = int.Parse(inIterationValue.Substring(lIdx, inIterationValue.Length - lIdx - 1));
         }
         return lRetVal;
      }

      /// <summary>
      /// Lists every iteration value that rows of inChapter can carry. A chapter with no iterating
      /// ancestor gives a single empty string, meaning one row with no pass.
      /// </summary>
      public static List<String> GenerateAllPossibleIterations(Chapter inChapter, Boolean inExportAll, Boolean inIncludeCurrentChapterIterations)
      {
         var lRetVal = new List<String>();
         // inIncludeCurrentChapterIterations decides whether the chapter's own passes count or
         // only those of the iterating chapters above it.
         if ( inIncludeCurrentChapterIterations && inChapter.HasIteration ) {
            GenerateAllPossibleIterations(lRetVal, inChapter, String.Empty, inExportAll);
         } else if ( inChapter.Parent == null || inChapter.Parent.GetIterationChapter() == null ) {
            lRetVal.Add(string.Empty);
         } else {
            var lIterationChapter = inChapter.Parent.GetIterationChapter();
            GenerateAllPossibleIterations(lRetVal, lIterationChapter, String.Empty, inExportAll);
         }
         return lRetVal;
      }

      /// <summary>
      /// Works from the inner chapter outward, putting each chapter's segment in front of the value
      /// built so far. At a null chapter it stores the finished value. For example, passes 0 and 1
      /// of chapter 9 inside passes 0 and 1 of chapter 4 give "4:0;9:0;", "4:1;9:0;", "4:0;9:1;"
      /// and "4:1;9:1;".
      /// </summary>
      private static void GenerateAllPossibleIterations (List<String> ioIterationValues, Chapter inChapter, String inCurrentVal, Boolean inExportAll)
      {
         if ( inChapter == null ) {
            ioIterationValues.Add(inCurrentVal);
            return;
         }
         foreach ( var lIter in inChapter.GetIterations() ) {
            // Skipped passes cut off their whole branch, so the list can end up empty.
            if (inChapter.IsIterationExportable(lIter, inExportAll)) {
               var lNewVal = GetIterationValueFromIteration(inChapter.ID, lIter) + inCurrentVal;
               GenerateAllPossibleIterations(ioIterationValues, inChapter.Parent.GetIterationChapter(), lNewVal, inExportAll);
            }
         }
      }

      /// <summary>
      /// Turns each segment into a chapter ID, name and 1-based pass for display. For example,
      /// "15:2;" shows Iter[3].
      /// </summary>
      public static String ConvertToHumanReadableString(String inIterationValue, Chapter inRootChapter, Chapter inCurrentChapter)
      {
         String lRetVal = inIterationValue;
         try {
            if ( !String.IsNullOrEmpty(inIterationValue) ) {
               var lSB = new System.Text.StringBuilder();
               var lArray = MyStringSplit(inIterationValue, CHAPTERS_DELIM);
               if ( lArray.Length > 0 ) {
                  for (Int32 ii = 0; ii < lArray.Length; ii++) {
                     var lItem = MyStringSplit(lArray[ii], ITERATION_DELIM);
                     // A bare number has no chapter ID, so the current chapter's ID and name are
                     // used.
                     if ( lItem.Length == 1 ) {
                        lSB.Append(string.Format("ChapterID[{0}] ChapterName[{1}] Iter[{2}]",
                           inCurrentChapter.ID, inCurrentChapter.Name,
                           int.Parse(lItem[0]) + 1));
                     } else {
                        var lNestedChapter = inRootChapter.FindChapterByID(int.Parse(lItem[0]));
                        if ( lNestedChapter != null ) {
                           lSB.Append(string.Format("ChapterID[{0}] ChapterName[{1}] Iter[{2}]", lItem[0],
                              lNestedChapter.Name,
                              int.Parse(lItem[1]) + 1));
                        } else {
                           lSB.Append(string.Format("ChapterID[{0}] Iter[{1}]", lItem[0],
                              int.Parse(lItem[1]) + 1));
                        }
                        // Only chapter-qualified segments get a ", " separator, and the last
                        // segment gets none.
                        if ( ii < lArray.Length - 1 ) {
                           lSB.Append(", ");
                        }
                     }
                  }
               }
               lRetVal = lSB.ToString();
            }
         } catch ( Exception ) {
            // Any parse or lookup failure falls back to the raw input, so callers always get a
            // string back.
            lRetVal = inIterationValue;
         }
         return lRetVal;
      }

      /// <summary>
      /// Drops empty entries, so the trailing ';' and doubled separators never produce blank
      /// segments.
      /// </summary>
      private static String[] MyStringSplit (String inA, Char[] inC)
      {
         return inA.Split(inC, StringSplitOptions.RemoveEmptyEntries);
      }

      /// <summary>
      /// ';' separates chapter segments and ':' separates a chapter ID from its pass.
      /// </summary>
      private static readonly Char[] CHAPTERS_DELIM = new Char[] { ';' };
      private static readonly Char[] ITERATION_DELIM = new Char[] { ':' };
   }
}
