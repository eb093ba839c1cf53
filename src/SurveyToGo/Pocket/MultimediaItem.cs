/*
 * Represents one result attachment, either a file on the device or a link kept in the path, and
 * maps it to and from a DataRow addressed by column index 0–18. The value constructor builds an
 * item directly, while the row constructor reads a row and falls back to defaults for null or
 * unreadable columns. ToRow writes the item back and remembers the row. GetDataPart returns the
 * content in 150 KB chunks from BytesTransfered onward, and GetAsAttachment builds a whole wire
 * object with or without data. Size and Type are derived from the file when not stored.
 */
using System;
using System.Data;
using System.IO;
using SurveyToGo.Logic;
using System.Runtime.InteropServices;
using static SurveyToGo.Logic.SimpleEncryption;
using SurveyToGo.ServerClientEnums;
using SurveyToGo.WebServices.Services.Clients;
using System.Windows.Forms;
using System.Text;

namespace SurveyToGo.Pocket{
  public sealed class MultimediaItem{
    private string mFullPath;
    private int mIdx = -1;
    private int mQuestionId=-1;
    private string mName = string.Empty;
    private int mID=-1;
    private string mDesc = string.Empty;
    /// <summary>
    /// -1 stands for no server ID, both as the default and for a null column.
    /// </summary>
    private int mServerID = -1;
    private int mSubjectID;
    private Guid mSurveyID;
    private bool mSubjectSubmitted;
    private int mIterationIdx=-1;
    private MuMeHolder mColl;
    private DataRow mRow;
    /// <summary>
    /// Offset where the next GetDataPart read starts.
    /// </summary>
    private int mByteTransfered;
    private string mDeviceIndex = string.Empty;
    private string mSurveyName = string.Empty;
    /// <summary>
    /// -1 means not yet computed; Size caches the value on first use.
    /// </summary>
    private int mSize = -1;
    private int mFlags;
    private string mIterationValue;
    /// <summary>
    /// Null means the type is derived from the file extension by Type.
    /// </summary>
    private eAttachmentType? mType;
    private Guid mClientAssignedID;

    public override string ToString() {
      return mFullPath;
    }

    /// <summary>
    /// Leaves mIdx, mServerID, mByteTransfered, mSubjectSubmitted, mColl and mRow at their
    /// defaults.
    /// </summary>
    public MultimediaItem(int inID, string inFullPath, int inSubjectID, Guid inSurveyID, int idx, int inQuestionID,
      string inName, string inDesc, eAttachmentType? inType, int inFlags, int inIterationIdx,
      string inIterationValue, string inDeviceIndex, string inSurveyName, Guid inClientAssignedID){
      mID = inID;
      mFullPath = inFullPath;
      mSubjectID=inSubjectID;
      mSurveyID = inSurveyID;
      mQuestionId = inQuestionID;
      mName = inName;
      mDesc = inDesc;
      mType=inType;
      mFlags = inFlags;
      mIterationIdx =inIterationIdx;
      mIterationValue = inIterationValue;
      mDeviceIndex = inDeviceIndex;
      mSurveyName = inSurveyName;
      mClientAssignedID = inClientAssignedID;
    }

    /// <summary>
    /// Columns: 0 id, 1 path, 2 subject, 3 survey, 4 submitted, 5 idx, 6 question, 7 name, 8 desc,
    /// 9 bytes, 10 flags, 11 server id, 12 type, 14 iteration idx, 15 device index, 16 survey name,
    /// 17 client id, 18 iteration value. Columns 0–5 are cast without a guard, so a null there
    /// throws to the caller.
    /// </summary>
    internal MultimediaItem(MuMeHolder inHolder, DataRow inRow){
      mColl = inHolder;
      mFullPath = (string)inRow[1];
      mSubjectID = (int)inRow[2];
      mSurveyID = (Guid)inRow[3];
      mSubjectSubmitted = (bool)inRow[4];
      mIdx = (int)inRow[5];
      try{
        // A DBNull or missing column fails the cast and falls back to -1.
        mQuestionId=(int)inRow[6];
      }
      catch{
        mQuestionId = -1;
      }
      try{
        if (inRow.IsNull(7))
          mName = String.Empty;
        else
          mName = (string)inRow[7];
      }
      catch{
        mName = String.Empty;
      }
      mID = (int)inRow[0];
      mRow = inRow;
      try{
        if (inRow.IsNull(8))
          mDesc = String.Empty;
        else
          mDesc = (string)inRow[8];
      }
      catch{
        mDesc = string.Empty;
      }
      try{
        if (inRow.IsNull(9))
          mByteTransfered = 0;
        else
          mByteTransfered = (int)inRow[9];
      }
      catch{
        mByteTransfered = 0;
      }
      try{
        if (inRow.IsNull(10))
          mFlags = 0;
        else
          mFlags = (int)inRow[10];
      }
      catch{
        mFlags = 0;
      }
      try{
        if (inRow.IsNull(11))
          mServerID = -1;
        else
          mServerID = (int)inRow[11];
      }
      catch{
        mServerID = -1;
      }
      try{
        if (inRow.IsNull(12))
          mType = null;
        else{
          // A stored -1 means no explicit type, which ToRow writes for a null mType.
          int storedType = (int)inRow[12];
          if (storedType != -1)
            mType = (eAttachmentType)storedType;
          else
            mType = null;
        }
      }
      catch{
        mType = null;
      }
      try{
        // Columns 14–18 have no null check; a DBNull fails the cast and the catch supplies the
        // default.
        mIterationIdx = (int)inRow[14];
      }
      catch{
        mIterationIdx = -1;
      }
      try{
        mDeviceIndex = (string)inRow[15];
      }
      catch{
        mDeviceIndex = String.Empty;
      }
      try{
        mSurveyName = (string)inRow[16];
      }
      catch{
        mSurveyName = String.Empty;
      }
      try{
        mClientAssignedID = (Guid)inRow[17];
      }
      catch{
        mClientAssignedID = Guid.Empty;
      }
      try{
        mIterationValue = (string)inRow[18];
      }
      catch{
        mIterationValue = String.Empty;
      }
    }

    /// <summary>
    /// Column 0 is written only when inWithID is true; otherwise the row keeps its existing ID
    /// value.
    /// </summary>
    internal void ToRow(DataRow ioRow, bool inWithID){
      ioRow[1] = mFullPath;
      ioRow[2] = mSubjectID;
      ioRow[3] = mSurveyID;
      ioRow[4] = mSubjectSubmitted;
      ioRow[5] = mIdx;
      ioRow[6] = mQuestionId;
      ioRow[7] = mName == null ? string.Empty : mName;
      ioRow[8] = mDesc == null ? String.Empty : mDesc;
      ioRow[9] = mByteTransfered;
      ioRow[10] = mFlags;
      ioRow[11] = mServerID;
      // A null type is written as -1 so the row constructor can map it back to null.
      if (mType.HasValue)
        ioRow[12] =mType.Value;
      else
        ioRow[12] = -1;
      if (inWithID)
        ioRow[0] = mID;
      // Column 13 comes from the current surveyor, not from this item, and the row constructor
      // never reads it.
      ioRow[13] = UILogic.Instance.Surveyor.ID;
      ioRow[14] = mIterationIdx;
      ioRow[15] = mDeviceIndex;
      ioRow[16] = ResultsDAL.GetSafeSurveyName(mSurveyName);
      ioRow[17] = mClientAssignedID;
      ioRow[18] = mIterationValue;
      mRow = ioRow;
    }

    public int Flags { get { return mFlags; } }
    public int IterationIdx { get { return mIterationIdx; } }
    public string IterationValue { get { return mIterationValue; } }
    public int QuestionID { get { return mQuestionId; } }
    public string Description { get { return mDesc; } }
    public string Name { get { return mName; } }
    public eAttachmentType Type {
      get {
        // With no stored type, the type is derived from the file extension.
        if (mType == null)
          return AttachmentTypeHandler.GetAttachemntType(Path.GetExtension(mFullPath));
        else
          return (eAttachmentType)mType;
      }
    }
    internal DataRow Row { get { return mRow; } }
    public int ID { get { return mID; } }
    public int SubjectID { get { return mSubjectID; } set { mSubjectID = value; } }
    public int ServerID { get { return mServerID; } set { mServerID = value; } }
    public int BytesTransfered { get { return mByteTransfered; } set { mByteTransfered = value; } }
    public Guid SurveyID { get { return mSurveyID; } set { mSurveyID = value; } }
    public string DeviceIndex { get { return mDeviceIndex; } set { mDeviceIndex = value; } }
    public string SurveyName { get { return mSurveyName; } set { mSurveyName = value; } }
    public Guid ClientAssignedID { get { return mClientAssignedID; } set { mClientAssignedID = value; } }
    public string FullPath { get { return mFullPath; } set { mFullPath = value; } }
    public int Size{
      get{
        // Computed once; a link counts as size 0, and otherwise the file length is read.
        if (mSize == -1){
          if (IsLink)
            mSize = 0;
          else{
            FileInfo info = new FileInfo(mFullPath);
            mSize = (int)info.Length;
          }
        }
        return mSize;
      }
    }
    private bool IsLink { get { return ((mFlags & (int)eResultAttachmentFlags.IsLink) != 0); } }
    public bool IsLorbenixRandom { get { return ((mFlags & ((int)eResultAttachmentFlags.LorbenixRandom)) != 0); } }
    public bool IsLorbenixEncrypted { get { return ((mFlags & ((int)eResultAttachmentFlags.LorbenixEncrypted)) != 0); } }

    ///<summary>Checks that a file for the object exists</summary>
    public bool Exists{
      get{
        bool retVal = false;
        // Checks up to five times, stopping at the first hit; a link always counts as existing.
        for (int i = 0; i < 5; ++i){
          bool e = IsLink || File.Exists(mFullPath);
          retVal = e;
          if (e)
            break;
        }
        return retVal;
      }
    }

    /// <summary>Gets a data part of an object</summary>
    ///<param name="outLast">true if this is the last part of the file</param>
    ///<param name="outIsTooBig">true if the transferred offset lies past the end of the file</param>
    public byte[] GetDataPart(out bool outLast, out bool outIsTooBig) {
      byte[] retVal = null;
      outLast = false;
      outIsTooBig = false;
      // A link sends its path as UTF-8 in a single part that is also the last.
      if (IsLink) {
        outLast = true;
        retVal = Encoding.UTF8.GetBytes(mFullPath);
      } else {
        Stream fs;
        if (!IsLorbenixEncrypted)
          fs = new FileStream(mFullPath,FileMode.Open,FileAccess.Read);
        else {
          // Encrypted files are read through SeekableEncryptedFileStream keyed with DeviceIndex.
          fs = new SeekableEncryptedFileStream(mFullPath,true,DeviceIndex,1000,128);
        }
        using (fs) {
          const int kPart = 150 * 1024;
          fs.Seek(mByteTransfered,SeekOrigin.Begin);
          // Example with a 409,600-byte file: at offset 0, remain 409,600 exceeds kPart, so
          // 153,600 bytes are read and the part is not last. At offset 307,200, remain is 102,400
          // and the part is last. An offset past the end gives a negative remain, so outLast and
          // outIsTooBig are both true and null is returned.
          int remain = (int)(fs.Length - mByteTransfered);
          if (remain <= kPart)
            outLast = true;
          else
            remain = kPart;
          if (remain >= 0) {
            retVal = new byte[remain];
            fs.Read(retVal,0,remain);
          } else
            outIsTooBig = true;
        }
      }
      return retVal;
    }
    
    public ResultAttachmentWire GetAsAttachment(bool inWithData){
      ResultAttachmentWire retVal = null;
      FileStream fs = null;
      try{
        // Returns null when no file exists.
        if(this.Exists){
          retVal = new ResultAttachmentWire();

          retVal.Size = this.Size;
          if(inWithData) {
            if (IsLink)
              retVal.Data = Encoding.UTF8.GetBytes(this.FullPath);
            else{
              fs = File.Open(mFullPath,FileMode.Open,FileAccess.Read);
              retVal.Data=new byte[fs.Length];
              fs.Read(retVal.Data,0,(int)fs.Length);
              fs.Close();
              fs = null;
            }
          }
          else {
            // Without data, Data is an empty array and IsComplete is false.
            retVal.Data = new byte[0];
          }
          retVal.Type = (int)this.Type;
          // An empty name falls back to the file name taken from the path.
          if (mName == String.Empty){
            try {
              retVal.Name=Path.GetFileName(this.FullPath);
            } catch(Exception ex) {
              Logger.AddExceptionTraceHard("expection in pictures.GetAsAttachment: after retVal.Name = Path.GetFileName(FullPath);",ex);
            }
          }
          else
            retVal.Name = mName;
          retVal.SubjectID = mSubjectID;
          retVal.SurveyID = mSurveyID;
          retVal.QuestionID = mQuestionId;
          // Bits 0x70000000 are cleared from the flags before sending.
          retVal.Flags =mFlags&~0x70000000;
          retVal.Description = mDesc;
          retVal.IsComplete = inWithData;
          retVal.IterationIdx = mIterationIdx;
          retVal.IterationValue = mIterationValue;
          retVal.ClientAssignedID = mClientAssignedID;
        }
      } catch(Exception ex) {
        Logger.AddExceptionTraceHard("expection in pictures.GetAsAttachment: ",ex);
        if(fs != null)
          fs.Close();
        retVal = null;
      }
      return retVal;
    }
    
  }
}
