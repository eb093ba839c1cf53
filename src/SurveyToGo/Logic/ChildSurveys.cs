/*
 * Maps survey-to-child-survey link rows to and from a table by column index, and loads and orders
 * them for one survey. ChildSurvey exposes seven columns through GetColumnData and SetColumnData,
 * in the order given by sNames and sTypes. It also packs two switches into its Flags column.
 * ChildSurveys selects rows by SurveyID and sorts them by ItemOrder, either in the database when
 * the column exists or in memory with ChildSurveysIdxComparer. IsAllFollowup summarises the
 * follow-up switch across all loaded links.
 */
using System;
using System.Collections;
using System.Data;

namespace SurveyToGo.Logic
{
   public class ChildSurvey : SurveyObject, IChildSurveyRO
   {
      /// <summary>
      /// Kept as a plain integer column.
      /// </summary>
      public Int32 Deleted
      {
         get { return mDeleted; }
         set { mDeleted = value; }
      }

      public Int32 Flags
      {
         get { return mFlags; }
         set { mFlags = value; }
      }

      public String ButtonText
      {
         get { return mButtonText; }
         set { mButtonText = value; }
      }

      public String ButtonStyle
      {
         get { return mButtonStyle; }
         set { mButtonStyle = value; }
      }

      public Guid ChildSurveyID
      {
         get { return mChildSurveyID; }
         set { mChildSurveyID = value; }
      }

      /// <summary>
      /// This switch and IsFollowup live as bits 1 and 2 of mFlags, so they are saved through the
      /// Flags column rather than columns of their own.
      /// </summary>
      [CodeGen]
      public Boolean DontAllowEdit
      {
         get { return Utils.IsFlagSet(mFlags, FLAG_DONT_ALLOW_EDIT); }
         set { Utils.UpdateFlags(ref mFlags, FLAG_DONT_ALLOW_EDIT, value); }
      }

      [CodeGen]
      public Boolean IsFollowup
      {
         get { return Utils.IsFlagSet(mFlags, FLAG_FOLLOWUP); }
         set { Utils.UpdateFlags(ref mFlags, FLAG_FOLLOWUP, value); }
      }

      public Guid SurveyID
      {
         get { return mSurveyID; }
         set { mSurveyID = value; }
      }

      public Int32 ItemOrder
      {
         get { return mItemOrder; }
         set { mItemOrder = value; }
      }

      /// <summary>
      /// Copies the owning survey's ID so every new link row belongs to that survey.
      /// </summary>
      public ChildSurvey (Survey inSurvey)
      {
         mSurvey = inSurvey;
         mSurveyID = inSurvey.ID;
      }

      /// <summary>
      /// The case numbers must match the positions in sNames and sTypes. An index outside 0 to 6
      /// returns null.
      /// </summary>
      internal override object GetColumnData (Int32 inIdx)
      {
         Object lRetVal = null;
         switch ( inIdx )
         {
            case 0:
               lRetVal = mSurveyID;
               break;
            case 1:
               lRetVal = mChildSurveyID;
               break;
            case 2:
               lRetVal = mButtonStyle;
               break;
            case 3:
               lRetVal = mButtonText;
               break;
            case 4:
               lRetVal = mFlags;
               break;
            case 5:
               lRetVal = mDeleted;
               break;
            case 6:
               lRetVal = mItemOrder;
               break;
         }
         return lRetVal;
      }

      /// <summary>
      /// A value of the wrong type, such as a DBNull, leaves the field unchanged but still returns
      /// true. Only an index outside 0 to 6 returns false.
      /// </summary>
      internal override bool SetColumnData (Int32 inIdx, object inData)
      {
         Boolean lRetVal = true;
         switch ( inIdx )
         {
            case 0:
               if ( inData is Guid ) {
                  mSurveyID = (Guid) inData;
               }
               break;
            case 1:
               if ( inData is Guid ) {
                  mChildSurveyID = (Guid) inData;
               }
               break;
            case 2:
               if ( inData is String ) {
                  mButtonStyle = (String) inData;
               }
               break;
            case 3:
               if ( inData is String ) {
                  mButtonText = (String) inData;
               }
               break;
            case 4:
               if ( inData is Int32 ) {
                  mFlags = (Int32) inData;
               }
               break;
            case 5:
               if ( inData is Int32 ) {
                  mDeleted = (Int32) inData;
               }
               break;
            case 6:
               if ( inData is Int32 ) {
                  mItemOrder = (Int32) inData;
               }
               break;
            default:
               lRetVal = false;
               break;
         }
         return lRetVal;
      }

      internal override Int32 GetNumOfCols ()
      {
         // Gives 7. sTypes, sNames and both switches must grow together when a column is added.
         return sTypes.Length;
      }

      internal override String GetColumnName (Int32 inIdx)
      {
         // An index outside the array throws IndexOutOfRangeException.
         return sNames[inIdx];
      }

      internal override Type GetColumnType (Int32 inIdx)
      {
         return sTypes[inIdx];
      }

      private const Int32 FLAG_DONT_ALLOW_EDIT = 1;
      private const Int32 FLAG_FOLLOWUP = 2;

      private Guid mSurveyID = Guid.Empty;
      private Guid mChildSurveyID = Guid.Empty;
      private String mButtonStyle = String.Empty;
      private String mButtonText = String.Empty;
      private Int32 mFlags = 0;
      private Int32 mDeleted = 0;
      /// <summary>
      /// Defaults to 0 until a loaded row sets it.
      /// </summary>
      private Int32 mItemOrder;
      protected Survey mSurvey;

      private static Type[] sTypes = new Type [] {
            typeof(Guid), typeof(Guid), typeof(String), typeof(String),
            typeof(Int32), typeof(Int32), typeof(Int32)
         };
      private static String[] sNames = new String [] {
            "SurveyID", "ChildSurveyID", "ButtonStyle", "ButtonText",
            "Flags", "Deleted", "ItemOrder"
         };
   }

   /// <summary>
   /// Orders links by ItemOrder ascending and shares one lazily created instance.
   /// </summary>
   public class ChildSurveysIdxComparer : IComparer
   {
      private ChildSurveysIdxComparer ()
      {
      }

      public static ChildSurveysIdxComparer Instance
      {
         get
         {
            if ( sThis == null ) {
               sThis = new ChildSurveysIdxComparer();
            }
            return sThis;
         }
      }

      public Int32 Compare (Object x, Object y)
      {
         // The result is negative when x comes first. For example, ItemOrder 1 against 4 gives -3.
         return ((ChildSurvey) x).ItemOrder - ((ChildSurvey) y).ItemOrder;
      }

      private static ChildSurveysIdxComparer sThis;
   }

   public class ChildSurveys : SurveyObjectCollection, IChildSurveysRO
   {
      public ChildSurveys (Survey inSurvey)
      {
         mSurvey = inSurvey;
      }

      protected override String GetTableName ()
      {
         return sTableName;
      }

      protected override SurveyObject CreateNewObject ()
      {
         return new ChildSurvey(mSurvey);
      }

      protected override String GetSelectStatment ()
      {
         // Filters only by the survey ID, so rows marked as deleted are loaded too.
         return String.Format("SurveyID = '{0}'", mSurvey.ID);
      }

      internal protected override IComparer GetComparer ()
      {
         return ChildSurveysIdxComparer.Instance;
      }

      /// <summary>
      /// Returns null when the table lacks an ItemOrder column, which leaves the row order unsorted
      /// at this step.
      /// </summary>
      protected override String GetSortStatement (DataTable inTable)
      {
         String lRetVal = null;
         if ( inTable != null && inTable.Columns.Contains("ItemOrder") ) {
            lRetVal = "ItemOrder asc";
         }
         return lRetVal;
      }

      public ChildSurvey this[Int32 index]
      {
         get
         {
            return (ChildSurvey) List[index];
         }
      }

      public IChildSurveyRO GetChildSurvey (Int32 index)
      {
         return this[index];
      }

      public void Add(ChildSurvey inReportGroup)
      {
         List.Add(inReportGroup);
      }

      [CodeGen]
      public Boolean IsAllFollowup
      {
         get
         {
            Boolean lRetVal = true;
            foreach ( ChildSurvey iSS in List ) {
               if (!iSS.IsFollowup) {
                  lRetVal = false;
                  break;
               }
            }
            return lRetVal;
         }
      }

      private Survey mSurvey;

      public static String sTableName = "ChildSurveys";
   }
}
