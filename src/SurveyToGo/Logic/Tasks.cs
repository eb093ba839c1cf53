using System;
using System.Xml;
using System.Data;
using System.IO;
using System.Xml.Schema;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{    
  #region Task

  public class Task : SurveyObject
  {        
    //----------------------------------------------------------------------
    // Private members - DO NOT EDIT!
      public const string kTaskElemName = "Task";

      protected override string DisplayName
      { get { return base.DisplayName + string.Format(" ID[{0}]", mTaskID); } }

      #region Fields
    private int mTaskID = -1;
    private int mSubjectID;
    public int SubjectID { get { return mSubjectID; } set { mSubjectID = value; } }
    public int TaskID { get { return mTaskID; } set { mTaskID = value; } }
    private int mBatchID;
    public int BatchID { get { return mBatchID; } set { mBatchID = value; } }
    
    private string mUserID = string.Empty;
    public string UserID { get { return mUserID; } set { mUserID = (value == null) ? string.Empty : value; } }
    
    private string mOrgID = string.Empty;
    public string OrgID { get { return mOrgID; } set { mOrgID = value; } }
    
    private DateTime mCompleteDate = DateTime.MaxValue;
    public DateTime CompleteDate { get { return mCompleteDate; } set { mCompleteDate = value; } }
    private int mStatus;
    public eTaskStatus Status { get { return (eTaskStatus) mStatus; } set { mStatus = (int) value; } }
    private string mName = string.Empty;
    public string Name { get { return mName; } set { mName = value; } }
    
    private string mLocationText = string.Empty;
    public string LocationText { get { return mLocationText; }  set { mLocationText = value; } }
    private int mLocationStoreID;
    public int LocationStoreID { get { return mLocationStoreID; } set { mLocationStoreID = value; } }
    private string mLocationUnique;
    public string LocationUnique { get { return mLocationUnique; } set { mLocationUnique = value; } }
    private int mInstanceID;
    public int InstanceID { get { return mInstanceID; } set { mInstanceID = value; } }
    private int mCancelInstanceID;
    public int CancelInstanceID { get { return mCancelInstanceID; } set { mCancelInstanceID = value; } }
    private int mCancelCode;
    public int CancelCode { get { return mCancelCode; } set { mCancelCode = value; } }
                    
    private string mCancelText = string.Empty;
    public string CancelText { get { return mCancelText; } set { mCancelText = value; } }
    
    private DateTime mDueDate = DateTime.MaxValue;
    public DateTime DueDate { get { return mDueDate; } set { mDueDate = value; } }
    private int mDayOrder;
    public int DayOrder { get { return mDayOrder; } set { mDayOrder = value; } }
    private int mLinkedTaskID;
    public int LinkedTaskID { get { return mLinkedTaskID; } set { mLinkedTaskID = value; } }
    private int mType;
    public eTaskType Type { get { return (eTaskType) mType; } set { mType = (int) value; } }
    
    private int mSearchPatternCollectionID;
    public int SearchPatternCollectionID { get { return mSearchPatternCollectionID; } set { mSearchPatternCollectionID = value; } }
    
    private int mFlags = 0;
    [CodeGen()]
    public bool DoNotAssignFilterSubjects
    {
        get { return Utils.IsFlagSet(mFlags, 1); }
        set { Utils.UpdateFlags(ref mFlags, 1, value); }
    }
    [CodeGen()]
    public bool CancelIfSubjectIsCanceled
    {
        get { return Utils.IsFlagSet(mFlags, 2); }
        set { Utils.UpdateFlags(ref mFlags, 2, value); }
    }
    [CodeGen()]
    public bool WasSetAsComplete
    {
        get { return Utils.IsFlagSet(mFlags, 4); }
        set { Utils.UpdateFlags(ref mFlags, 4, value); }
    }

    [CodeGenDefaultValueAttribute(0)]
    public int Flags { get { return mFlags; } set { mFlags = value == -1 ? 0 : value ; } }

    public DateTime RecordUpdateDate { get { return mRecordUpdateDate; } set { mRecordUpdateDate = value; } }

    private DateTime mRecordUpdateDate = DateTime.MinValue;

    public int LocationID { get { return mLocationID; } set { mLocationID = value; } }

    private int mLocationID = -1;

    public int ScenarioID { get { return mScenarioID; } set { mScenarioID = value; } }

    private int mScenarioID = -1;

    public string ExtRefNum { get { return mExtRefNum; } set { mExtRefNum = value; } }

    private string mExtRefNum = string.Empty;

    public string FreeScenarioName { get { return mFreeScenarioName; } set { mFreeScenarioName = value; } }

    private string mFreeScenarioName = string.Empty;

    public DateTime StartDate { get { return mStartDate; } set { mStartDate = value; } }

    private DateTime mStartDate = DateTime.MinValue;

    public int RoundID { get { return mRoundID; } set { mRoundID = value; } }

    private int mRoundID = -1;

    public Guid SurveyID { get { return mSurveyID; } set { mSurveyID = value; } }

    private Guid mSurveyID = Guid.Empty;

    public string CommentText { get { return mCommentText; } set { mCommentText = value; } }

    private string mCommentText = string.Empty;

    protected string mTaskData;

    public string TaskData
    {
        get { return mTaskData; }
        set
        {
            if (value != null && value.Length > 256)
            {
                value = value.Substring(0, 256);
            }

            mTaskData = value;
        }
    }

    public int ExtRefID { get { return mExtRefID; } set { mExtRefID = value; } }

    private int mExtRefID = -1;

    protected string mSettings;

    public string Settings { get { return mSettings; } set { mSettings = value; } }

    public string AppendCommentText { get { return mAppendCommentText; } set { mAppendCommentText = value; } }

    private string mAppendCommentText = string.Empty;

    public Guid SyncKey { get { return mSyncKey; } set { mSyncKey = value; } }

    private Guid mSyncKey = Guid.Empty;
    
      #endregion Fields

          //---------------------------------------------------------------------

      private static Type[] sTypes = new Type[]
       {  
        typeof(int), // TaskID=0,
        typeof(int), // BatchID=1,
        typeof(string), // UserID=2,
        typeof(string), // OrgID=3,
        typeof(DateTime), // CompleteDate=4,
        typeof(int), // Status=5,
        typeof(string), // Name=6,              
        typeof(string), // LocationText=7,
        typeof(int), // LocationStoreID=8,
        typeof(string), // LocationUnique=9,
        typeof(int), // InstanceID=10,
        typeof(int), // CancelInstanceID=11,
        typeof(int), // CancelCode=12,
        typeof(string), // CancelText=13,
        typeof(DateTime), // DueDate=14,
        typeof(int), // DayOrder=15,
        typeof(int), // LinkedTaskID=16,
        typeof(int), // Type=17,
        typeof(int), // SearchPatternCollectionID=18,
        typeof(int), // Flags=19,
        typeof(int), // SubjectID=20,
          typeof(DateTime),// RecordUpdateDate=21 
          typeof(int), // LocationID=22
          typeof(int),  // ScenarioID=23
          typeof(string), // ExtRefNum=24
          typeof(string),//FreeScenarioName =25
          typeof(DateTime),// StartDate=26
          typeof(int), // RoundID=27
          typeof(Guid), // SurveyID=28
          typeof(string), // CommentText=29
          typeof(string), // AppendCommentText=30
            typeof(int), // ExtRefID=31
          typeof(Guid), // SyncKey = 32
          typeof(string), // TaskData = 33
          typeof(string), // Settings=34       
        };

      private static string[] sNames = new string[]
      {
        "TaskID",
        "BatchID", 
        "UserID", 
        "OrgID", 
        "CompleteDate", 
        "Status", 
        "Name", 
        "LocationText", 
        "LocationStoreID", 
        "LocationUnique", 
        "InstanceID", 
        "CancelInstanceID", 
        "CancelCode", 
        "CancelText", 
        "DueDate", 
        "DayOrder", 
        "LinkedTaskID", 
        "Type", 
        "SearchPatternCollectionID", 
        "Flags",
        "SubjectID",
        "RecordUpdateDate",
        "LocationID",
        "ScenarioID",
        "ExtRefNum",
        "FreeScenarioName",
        "StartDate",
        "RoundID",
        "SurveyID",
        "CommentText",
        "AppendCommentText",
        "ExtRefID",
        "SyncKey",
        "TaskData",
        "Props"
      };

    //----------------------------------------------------------------------
    // Ctor and factory methods
    
    #region Ctor and factory methods
    
    public Task()
    {
    }
    
    public Task Clone()
    {
      Task task = new Task();

      this.CopyFields(task);

      return task;
    }

    public void LoadFromXml(string inXML, bool inUseNames)
    {
        using (StringReader reader = new StringReader(inXML))
        {
            using (XmlTextReader xreader = new XmlTextReader(reader))
            {
                xreader.XmlResolver = null;
                LoadFromXmlElement(xreader, inUseNames);
            }
        }
    }

    public string ToXmlString()
    {
        string result = string.Empty;

        MemoryStream memStrm = new MemoryStream();
        XmlWriter xmlOut = XmlWriter.Create(memStrm);

        xmlOut.WriteStartDocument();
        xmlOut.WriteStartElement("Root");
        xmlOut.WriteStartElement(kTaskElemName);

        SaveToXmlWriter(xmlOut, null, null, false, true /*Use names instead ids*/, false);

        xmlOut.WriteEndElement();
        xmlOut.WriteEndElement();
        xmlOut.WriteEndDocument();

        xmlOut.Flush();
        xmlOut.Close();

        byte[] byteArray = memStrm.ToArray();
        result = System.Text.Encoding.UTF8.GetString(byteArray, 0, byteArray.Length).Trim();

        return result;
    }
    private void LoadFromXmlElement(XmlReader inXmlReader, bool inUseNames)
    {
        inXmlReader.ReadToFollowing(kTaskElemName);
        XmlReader xmlSubReader = inXmlReader.ReadSubtree();

        base.LoadFromXmlReader(xmlSubReader, kTaskElemName, inUseNames);
    }
    
    #endregion
    
    //----------------------------------------------------------------------
    // DB Methods
    
    #region

    internal override object GetColumnData(int inIdx)
    {
      object ret = null;

      switch (inIdx)
      {
        case 0: ret = mTaskID; break;
        case 1: ret = mBatchID; break;
        case 2: ret = mUserID; break;
        case 3: ret = mOrgID; break;
        case 4: ret = mCompleteDate; break;
        case 5: ret = mStatus; break;
        case 6: ret = mName; break;
        case 7: ret = mLocationText; break;
        case 8: ret = mLocationStoreID; break;
        case 9: ret = mLocationUnique; break;
        case 10: ret = mInstanceID; break;
        case 11: ret = mCancelInstanceID; break;
        case 12: ret = mCancelCode; break;
        case 13: ret = mCancelText; break;
        case 14: ret = mDueDate; break;
        case 15: ret = mDayOrder; break;
        case 16: ret = mLinkedTaskID; break;
        case 17: ret = mType; break;
        case 18: ret = mSearchPatternCollectionID; break;
        case 19: ret = mFlags; break;
        case 20: ret = mSubjectID; break;
          case 21: ret = mRecordUpdateDate; break;
          case 22: ret = this.LocationID; break;
          case 23: ret = this.ScenarioID; break;
          case 24: ret = this.ExtRefNum; break;
          case 25: ret = this.FreeScenarioName; break;
          case 26: ret = (this.StartDate <= Utils.MinSQLTime) ? null : (object) this.StartDate; break;
          case 27: ret = this.RoundID; break;
          case 28: ret = this.SurveyID; break;
          case 29: ret = this.CommentText; break;
          case 30: ret = this.AppendCommentText; break;
          case 31: ret = this.ExtRefID; break;
          case 32: ret = this.SyncKey; break;
          case 33: ret = this.TaskData; break;
          case 34: ret = this.Settings; break;
      }

      return ret;
    }

    internal override bool SetColumnData(int inIdx, object inData)
    {
      bool ret = true;
      switch (inIdx)
      {
        case 0: mTaskID = (int)inData; break;
        case 1: mBatchID = (int)inData; break;
        case 2: mUserID = (string)inData; break;
        case 3: mOrgID = (string)inData; break;
        case 4: mCompleteDate = (DateTime)inData; break;
        case 5: mStatus = (int)inData; break;
        case 6: mName = (string)inData;break;
        case 7: mLocationText = (string)inData; break;
        case 8: mLocationStoreID = (int)inData; break;
        case 9: mLocationUnique = (string)inData; break;
        case 10: mInstanceID = (int)inData; break;
        case 11: mCancelInstanceID = (int)inData; break;
        case 12: mCancelCode = (int)inData; break;
        case 13: mCancelText = (string)inData; break;
        case 14: mDueDate = (DateTime)inData; break;
        case 15: mDayOrder = (int)inData; break;
        case 16: mLinkedTaskID = (int)inData; break;
        case 17: mType = (int)inData; break;
        case 18: mSearchPatternCollectionID = (int)inData; break;
        case 19: mFlags = (int)inData; break;
        case 20: mSubjectID = (int)inData; break;
          case 21: mRecordUpdateDate = (DateTime)inData; break;
          case 22: if(inData is int)
                  { this.LocationID = (int)inData; }
               break;
          case 23: if(inData is int)
                  { this.ScenarioID = (int)inData; }
              break;
          case 24: if(inData is string)
                  { this.ExtRefNum = (string)inData; }
              break;
          case 25: if (inData is string)
                  { this.FreeScenarioName = (string)inData; }
              break;
          case 26: if (inData is DateTime)
                  { this.StartDate = (DateTime)inData; }
              break;
          case 27: if (inData is int)
                  { this.RoundID = (int)inData; }
              break;
          case 28: if (inData is Guid)
                  { this.SurveyID = (Guid)inData; }
              break;
          case 29: if (inData is string)
                  { this.CommentText = (string)inData; }
              break;
          case 30: if (inData is string)
                  { this.AppendCommentText = (string)inData; }
               break;
          case 31: if (inData is int)
                  { this.ExtRefID = (int)inData; }
               break;
          case 32: if (inData is Guid)
                  { this.SyncKey = (Guid)inData; }
              break;
          case 33: if (inData is string)
                  { this.TaskData = (string)inData; }
              break;
          case 34: if (inData is string)
                  { this.mSettings = (string)inData; }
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
    
    //---------------------------------------------------------------------
    // Task Status Text Methods
    
    #region Task Methods
    
      public static string[] TaskStatusTextEng = new string[] { "New", 
                                                                "InProgress",
                                                                "Assigned", 
                                                                "Cancel Request", 
                                                                "Completed", 
                                                                "Canceled",
                                                                "Returned To Surveyor", 
                                                                "Canceled By Subject",
                                                                "Subject Detached"
                                                              };

      public static string[] TaskStatusTextHeb = new string[] { "חדשה", 
                                                                "בתהליך",
                                                                "שובצה",
                                                                "בקשה לביטול",
                                                                "בוצעה",
                                                                "בוטלה",
                                                                "הוחזרה לבקר",
                                                                "בוטלה ע\"י ראיון",
                                                                "ראיון הוסר"
                                                              };

      public static string GetTaskStatusText(bool inHebrew, eTaskStatus inStatus)
    {
      string statusText = string.Empty;

        try
        {
            statusText = (inHebrew == true) ? TaskStatusTextHeb[(int)inStatus] : TaskStatusTextEng[(int)inStatus];
        }
        catch
        {
        }

      return statusText;
    }

    public string GetTaskCommentsText()
    {
        TaskCommentElemt[] oldCommentsItems = this.GetCommentItems();
        TaskCommentElemt[] newCommentsItems = this.GetAppendCommentItems();

        StringBuilder combinedComments = new StringBuilder();
        if (newCommentsItems != null)
        {
            foreach (TaskCommentElemt comment in newCommentsItems)
            {
                combinedComments.AppendFormat("[{0}][{1}]: {2}\r\n", comment.DateUTC.ToLocalTime().ToString(),
                                                                     comment.UserName, comment.CommentText);
            }
        }

        if (oldCommentsItems != null)
        {
            foreach (TaskCommentElemt comment in oldCommentsItems)
            {
                combinedComments.AppendFormat("[{0}][{1}]: {2}\r\n", comment.DateUTC.ToLocalTime().ToString(),
                                                                     comment.UserName, comment.CommentText);
            }
        }

        return combinedComments.ToString();
    }

    public TaskCommentElemt[] GetCommentItems()
    {
        List<TaskCommentElemt> commentElemntList = new List<TaskCommentElemt>();

        try
        {
            if (string.IsNullOrEmpty(mCommentText) == false)
            {
                XmlDocument templateDoc = new XmlDocument();
                XmlElement rootElemt = templateDoc.CreateElement("Root");
                rootElemt.InnerXml = mCommentText;

                TaskCommentElemt newElemnt;
                XmlNodeList nodeList = rootElemt.ChildNodes;
                for (int i = 0; i < nodeList.Count; ++i)
                {
                    newElemnt = new TaskCommentElemt();
                    newElemnt.FromXmlElement(nodeList[i] as XmlElement);
                    commentElemntList.Add(newElemnt);
                }
            }
        }
        catch
        {
            commentElemntList.Clear();
        }

        return commentElemntList.ToArray();
    }

    public TaskCommentElemt[] GetAppendCommentItems()
    {
        List<TaskCommentElemt> commentElemntList = new List<TaskCommentElemt>();

        try
        {
            if (string.IsNullOrEmpty(mAppendCommentText) == false)
            {
                XmlDocument templateDoc = new XmlDocument();
                XmlElement rootElemt = templateDoc.CreateElement("Root");
                rootElemt.InnerXml = mAppendCommentText;

                TaskCommentElemt newElemnt;
                XmlNodeList nodeList = rootElemt.ChildNodes;
                for (int i = 0; i < nodeList.Count; ++i)
                {
                    newElemnt = new TaskCommentElemt();
                    newElemnt.FromXmlElement(nodeList[i] as XmlElement);
                    commentElemntList.Add(newElemnt);
                }
            }
        }
        catch
        {
            commentElemntList.Clear();
        }

        return commentElemntList.ToArray();
    }

    public bool AddNewUserComment(TaskCommentElemt inCommentElemet)
    {
        bool ret = false;
        try
        {
            XmlDocument doc = new XmlDocument();
            XmlElement elemnt = doc.CreateElement("Root");
            inCommentElemet.ToXmlElement(doc, elemnt);

            mAppendCommentText = elemnt.InnerXml + mAppendCommentText;
            ret = true;
        }
        catch
        {
        }

        return ret;
    }
    #endregion Task Methods
  }
      #endregion Task

  #region Tasks

  public class Tasks : SurveyObjectCollection
  {
    //----------------------------------------------------------------------
    // Private members - DO NOT EDIT!
    
    private static string sTableName = "Tasks";        
    public static string sTableNameXML = "Tasks";    
    

    //----------------------------------------------------------------------
    // Overrides
    protected override string GetTableName()
    {
      return sTableName;
    }    
    
    protected override SurveyObject CreateNewObject()
    {
      return new Task();
    }
        
    protected override string GetSortStatement(DataTable inTable)
    {
      return "DueDate asc";
    }
    
    //----------------------------------------------------------------------
    // Task Collection Methods
    
    public void Add(Task inTask)
    {
      List.Add(inTask);
    }
    
    public void Add(Tasks inTasks)
    {
      foreach (Task rec in inTasks)
      {
        List.Add(rec);
      }
    }
    
    public void Remove(int inIndex)
    {
      // Check to see if there is a task at the supplied inIndex.
      if (inIndex > Count - 1 || inIndex < 0)
        throw new IndexOutOfRangeException("Task does not exist");
      else
        List.RemoveAt(inIndex);
    }
    
    public Task this[int index]
    {
      get
      {
        return ((Task)List[index]);
      }
    }
    //---------------------------------------------------------------------
    // Ctor
    public Tasks()
    {
    }
  }
  #endregion Tasks
}
