using System;
using System.Data;
using System.Xml.Schema;
using System.ComponentModel;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{    
  #region TaskBatch

  public class TaskBatch : SurveyObject
  {        
    //----------------------------------------------------------------------
    // Private members - DO NOT EDIT!
        protected override string DisplayName
        { get { return base.DisplayName + string.Format(" ID[{0}]", mBatchID); } }

      #region Fields
    private int mBatchID = -1;
    public int BatchID { get { return mBatchID; } set { mBatchID = value; } }

    private string mAssigner = string.Empty;
    public string Assigner { get { return mAssigner; } set { mAssigner = value; } }

    private string mOrgID = string.Empty;
    public string OrgID { get { return mOrgID; } set { mOrgID = value; } }

    private DateTime mCreationDate;
    public DateTime CreationDate { get { return mCreationDate; } set { mCreationDate = value; } }
    private int mStatus;
    public eTaskBatchStatus Status { get { return (eTaskBatchStatus) mStatus; } set { mStatus = (int) value; } }
    private int mBehavior;
    public int Behavior { get { return mBehavior; } set { mBehavior = value; } }
    private int mVersion;
    public int Version { get { return mVersion; } set { mVersion = value; } }

    private int mRegionID;
    public int RegionID { get { return mRegionID; } set { mRegionID = value; } }

    private string mName = string.Empty;
    public string Name { get { return mName; } set { mName = value; } }
    
    private string mDescription = string.Empty;
    public string Description { get { return mDescription; } set { mDescription = value; } }    
    
    private DateTime mUpdateDate;
    public DateTime UpdateDate { get { return mUpdateDate; } set { mUpdateDate = value; } }
    public DateTime CompleteDate { get { return mCompleteDate; } set { mCompleteDate = value; } }
    private DateTime mCompleteDate = DateTime.MaxValue;

    private int mFlags;
    public int Flags { get { return mFlags; } set { mFlags = value; } }
    
    public string ExtRefID { get { return mExtRefID; } set { mExtRefID = value; } }
    private string mExtRefID = string.Empty;

    public int LocationStoreID { get { return mLocationStoreID; } set { mLocationStoreID = value; } }
    private int mLocationStoreID = -1;

    private string mSettings;
    public string settings { get { return mSettings;} }

      #endregion Fields

          //---------------------------------------------------------------------

      private static Type[] sTypes = new Type[]
       {  
        typeof(int), // BatchID=0,
        typeof(string), // Assigner=1,
        typeof(string), // OrgID=2,
        typeof(DateTime), // CreationDate=3,
        typeof(int), // Status=4,
        typeof(int), // Behavior=5 
        typeof(int), // Version=6,
        typeof(string), // Name=7
        typeof(string), // Description =8
        typeof(DateTime), // UpdateDate=9
        typeof(DateTime), // CompleteDate = 10
        typeof(int), // Flags = 11
        typeof(string), // ExtRefID = 12
        typeof(int), // LocationStoreID = 13,
        typeof(string),// Settings =14
        typeof(int), // RegionID=15
       };

      private static string[] sNames = new string[]
      {
        "BatchID",
        "Assigner", 
        "OrgID", 
        "CreationDate", 
        "Status", 
        "Behavior",
        "Version",
        "Name",
        "Description",
        "UpdateDate",
        "CompleteDate",
        "Flags",
        "ExtRefID",
        "LocationStoreID",
        "Props",
        "RegionID"
      };

    
    //----------------------------------------------------------------------
    // Ctor and factory methods
    
    #region Ctor and factory methods
    
    public TaskBatch()
    {
    }
    
    public TaskBatch Clone()
    {
      TaskBatch taskBatch = new TaskBatch();

      this.CopyFields(taskBatch);

      return taskBatch;
    }
    #endregion
    
    //----------------------------------------------------------------------
    // DB Methods
    
    #region DB Methods

    internal override object GetColumnData(int inIdx)
    {
      object ret = null;

      switch (inIdx)
      {
        case 0: ret = mBatchID; break;
        case 1: ret = mAssigner; break;
        case 2: ret = mOrgID; break;
        case 3: ret = mCreationDate; break;
        case 4: ret = mStatus; break;
        case 5: ret = mBehavior; break;
        case 6: ret = mVersion; break;
        case 7: ret = mName; break;
        case 8: ret = mDescription; break;
        case 9: ret = mUpdateDate; break;
        case 10: ret = mCompleteDate; break;
        case 11: ret = mFlags; break;
        case 12: ret = mExtRefID; break;
        case 13: ret = mLocationStoreID; break;
        case 14: ret = mSettings; break;
        case 15: ret = (mRegionID == 0) ? null : (object)mRegionID; break;
      }

      return ret;
    }

    internal override bool SetColumnData(int inIdx, object inData)
    {
      bool ret = true;
      switch (inIdx)
      {
        case 0: mBatchID = (int)inData; break;
        case 1: mAssigner = (string)inData; break;
        case 2: mOrgID = (string)inData; break;
        case 3: mCreationDate = (DateTime)inData; break;
        case 4: mStatus = (int)inData; break;
        case 5: mBehavior = (int)inData; break;
        case 6: mVersion = (int)inData; break;
        case 7: mName = (string)inData; break;
        case 8: mDescription = (string)inData; break;
        case 9: mUpdateDate = (DateTime)inData; break;
        case 10: mCompleteDate = (DateTime)inData; break;
        case 11: mFlags = (int)inData; break;
        case 12: if (inData is string)
                 {
                    mExtRefID = (string)inData;
                 }
                 break;
        case 13: if (inData is int)
                 {
                     mLocationStoreID = (int)inData;
                 }
                 break;
        case 14: if (inData is string)
                 {
                     mSettings = (string)inData;
                 }
                 break;
          case 15: if (inData is int)
                  {
                      mRegionID = (int)inData;
                  }
                  break;
      }

      return ret;      
    }

    internal override int GetNumOfCols()
    {
      return sNames.Length;
    }

    internal override string GetColumnName(int inIdx)
    {
      return sNames[inIdx];
    }

    internal override Type GetColumnType(int inIdx)
    {
      return sTypes[inIdx];
    }

    #endregion DB Methods        
  }
      #endregion TaskBatch

  #region TaskBatches

  public class TaskBatches : SurveyObjectCollection
  {
    #region definitions    
    public static string sTableName = "TaskBatches";
    public static string sXMLTableName = "TaskBatchs";
    
    #endregion definitions

    //----------------------------------------------------------------------
    // Overrides
    protected override string GetTableName()
    {
      return sTableName;
    }    
    
    protected override SurveyObject CreateNewObject()
    {
      return new TaskBatch();
    }
        
    protected override string GetSortStatement(DataTable inTable)
    {
      return "OrgID";
    }
    
    //----------------------------------------------------------------------
    // Task Collection Methods

    public void Add(TaskBatch inTask)
    {
      List.Add(inTask);
    }

    public void Remove(int inIndex)
    {
      // Check to see if there is a task at the supplied inIndex.
      if (inIndex > Count - 1 || inIndex < 0)
        throw new IndexOutOfRangeException("TaskBatch does not exist");
      else
        List.RemoveAt(inIndex);
    }

    public TaskBatch this[int index]
    {
      get
      {
        return ((TaskBatch)List[index]);
      }
    }
    //---------------------------------------------------------------------
    // Ctor
    public TaskBatches()
    {
    }
  }
  #endregion TaskBatches
}
