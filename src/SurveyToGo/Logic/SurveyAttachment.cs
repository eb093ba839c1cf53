/*
 * Models survey attachment headers: their stored fields, two flag bits packed into one integer,
 * and the mapping from file extensions to attachment kinds. Each header exposes ten numbered
 * columns through SetColumnData and GetColumnData, and sTypes and sNames give each column's type
 * and name at the same index. SrvAttachHeaderEx adds four more columns, numbered 10 to 13, and
 * hands any other index to the base class. The collection classes search their List by type,
 * external key, name or ID. SrvAttachHeadersEx makes its collection create the extended header.
 * GuessBestExtension picks an extension from the header's own name, then from the survey
 * attachment with the given ID, then from a per-type default.
 */
using System;

using System.IO;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
	public class SrvAttachHeader : SurveyObject
	{
		/// <summary>
		/// Appends the attachment GUID, so the result is the base name followed by "
		/// ID[&lt;guid&gt;]".
		/// </summary>
		protected override string DisplayName
		{
			get
			{
				return base.DisplayName + string.Format(" ID[{0}]", mAttachID);
			}
		}

		public string TempFileName { get; set; }
		/// <summary>
		/// 358400 bytes is 350 × 1024.
		/// </summary>
		public const int kMaxSize = 358400;		//350kb

		protected string mOrgID = string.Empty;					// UniqueID of orginization this attachment below to
		protected System.Guid mAttachID = System.Guid.Empty;
		protected string mName = string.Empty;					// name of the attachement
		protected string mComments = null;						// comments on the attachement
		protected eSurveyAttachmentType mType;					// enum
		protected uint mFlags = 0;								// flags
		/// <summary>
		/// -1 means the header links to nothing.
		/// </summary>
		protected int mExtRefKey = -1;						// unique key who this attachement links to - such as SubjectStore etc
		protected string mMimeType = string.Empty;				// mimetype
		protected int mVersion = -1;							// version number
		/// <summary>
		/// Stays -1 until a length is set or loaded.
		/// </summary>
		protected long mLength = -1;							// the temp stored files length
		
		public SrvAttachHeader() {}

        // inSurvey can be null
        public static string GuessBestExtension(SrvAttachHeader inHeader, Survey inSurvey)
        {
            return GuessBestExtension(inHeader, inSurvey, inHeader.AttachID, inHeader.Type);
        }

		// inSurvey can be null
		public static string GuessBestExtension(SrvAttachHeader inHeader, Survey inSurvey, System.Guid inAttachID, eSurveyAttachmentType inTypeToBe)
		{
			string result = null;
			string ext = string.Empty;

			if (inHeader != null)
			{
                try
                {
                    ext = System.IO.Path.GetExtension(inHeader.Name);
                    if (GuessType(ext) == inTypeToBe)
                        result = ext;
                }
                catch { }
			}
			if (result == null)
			{
				if (inSurvey != null)
				{
                    try
                    {
                        Attachment attach = inSurvey.Attachments.GetAttachment(inAttachID);
                        if (attach != null)
                        {
                            ext = System.IO.Path.GetExtension(attach.Name);
                            if (GuessType(ext) == inTypeToBe)
                                result = ext;
                        }
                    }
                    catch { }
				}
			}
			if (result == null)
				result = GetDefaultAttachment(inTypeToBe);
			return result;
		}

		/// <summary>
		/// True for the subject store and location store types, in both plain and SQLite form;
		/// these are the types whose ExtRefKey names an external record.
		/// </summary>
		public bool TypeHasExtRefNum
		{
			get
			{
				return (mType == eSurveyAttachmentType.SubjectStore || mType == eSurveyAttachmentType.LocationStore || mType == eSurveyAttachmentType.LocationStoreSqlLite || mType == eSurveyAttachmentType.SubjectStoreSqlLite);
			}
		}

		public bool HiddenType
		{
			get
			{
				return IsHiddenType( this.Type );
			}
		}

		public bool LogoType
		{
			get
			{
				return IsLogoType(Type);
			}
		}

		public static bool IsLogoType(eSurveyAttachmentType inType)
		{
			return ((inType == eSurveyAttachmentType.Logo || inType == eSurveyAttachmentType.LogoBG || inType == eSurveyAttachmentType.PCLogo ||
				inType == eSurveyAttachmentType.CAWIHeaderLogo || inType == eSurveyAttachmentType.CAWIFinishLogo ||
				inType == eSurveyAttachmentType.CAWIHeaderLogoSecondary || inType == eSurveyAttachmentType.CAWIThemeLogo ||
				inType == eSurveyAttachmentType.CAWIBackgroundImage || inType == eSurveyAttachmentType.CAWIInnerBackgroundImage));
		}

		/// <summary>
		/// Covers CSS plus every type that IsLogoType accepts, including the CAWI images.
		/// </summary>
		public static bool IsSurveyAttachmentHidden(eSurveyAttachmentType inType)
		{
			return ((IsLogoType(inType) || (inType == eSurveyAttachmentType.CSS)));
		}
		public bool PictureType
		{
			get
			{
				return IsPictureType(Type);
			}
		}
		public static bool IsPictureType(eSurveyAttachmentType inType)
		{
			return ((inType == eSurveyAttachmentType.Logo || inType == eSurveyAttachmentType.LogoBG || inType == eSurveyAttachmentType.Picture || inType == eSurveyAttachmentType.PCLogo));
		}
		/// <summary>
		/// Holds a different set from IsSurveyAttachmentHidden. It includes the four store types
		/// and the three non-CAWI logos, but none of the CAWI images.
		/// </summary>
		public static bool IsHiddenType(eSurveyAttachmentType inType)
		{
			return ((inType == eSurveyAttachmentType.CSS || inType == eSurveyAttachmentType.LocationStore || inType == eSurveyAttachmentType.SubjectStore || inType == eSurveyAttachmentType.LocationStoreSqlLite || inType == eSurveyAttachmentType.SubjectStoreSqlLite || inType == eSurveyAttachmentType.Logo || inType == eSurveyAttachmentType.LogoBG || inType == eSurveyAttachmentType.PCLogo));
		}

		/// <summary>
		/// A type with no case here, such as Picture or Sound's neighbours like FlashFile, returns
		/// an empty string rather than null.
		/// </summary>
		public static string GetDefaultAttachment(eSurveyAttachmentType inType)
		{
			string result = string.Empty;

			switch(inType)
			{
				case eSurveyAttachmentType.ExcelFile:
					result = ".xls";
					break;
				case eSurveyAttachmentType.HTML:
					result = ".html";
					break;
				case eSurveyAttachmentType.Sound:
					result = ".wma";
					break;
				case eSurveyAttachmentType.Video:
					result = ".wmv";
					break;
				case eSurveyAttachmentType.WordDoc:
					result = ".doc";
					break;
				case eSurveyAttachmentType.Font:
					result = ".ttf";
					break;
				case eSurveyAttachmentType.CSS:
					result = ".css";
					break;

			}
			return result;
		}

		/// <summary>
		/// Only HTML, Word and Excel attachments default to being copied; every other type returns
		/// true.
		/// </summary>
		public static bool DefaultDoNotCopy(eSurveyAttachmentType inType)
		{
			bool doNotCopy = true;

			switch(inType)
			{
				case eSurveyAttachmentType.HTML:
				case eSurveyAttachmentType.WordDoc:
				case eSurveyAttachmentType.ExcelFile:
					doNotCopy = false;
					break;
			}
			return doNotCopy;
		}

		/// <summary>
		/// The input is trimmed and upper-cased before comparison, so " .jpg " gives Picture. The
		/// leading dot is required, as Path.GetExtension supplies it. Null, empty or unlisted
		/// extensions give Unknown.
		/// </summary>
		public static eSurveyAttachmentType GuessType(string inExt)
		{
			eSurveyAttachmentType result = eSurveyAttachmentType.Unknown;

			if (inExt != null)
			{
				inExt = inExt.Trim().ToUpper();
				if (inExt != string.Empty)
				{
					if (inExt == ".TTF")
						result = eSurveyAttachmentType.Font;
					else if (inExt == ".JPEG" || inExt == ".JPG" || inExt == ".BMP" || inExt == ".GIF" ||
						inExt == ".PNG" || inExt == ".JPE" || inExt == ".TIF" || inExt == ".TIFF")
						result = eSurveyAttachmentType.Picture;
					else if (inExt == ".FLV" || inExt == ".SWF")
						result = eSurveyAttachmentType.FlashFile;
					else if (inExt == ".AAC" || inExt == ".MP3" || inExt == ".M4A" || inExt == ".WAV" || inExt == ".WMA" || inExt == ".FLAC" || inExt == ".OGG")
						result = eSurveyAttachmentType.Sound;
					else if (inExt == ".WMV" || inExt == ".MPG" || inExt == ".3GP" || inExt == ".MP4" || inExt == ".AVI" || inExt == ".MPEG" || inExt == ".MOV" || inExt == ".MKV")
						result = eSurveyAttachmentType.Video;
					else if (inExt == ".HTM" || inExt == ".HTML")
						result = eSurveyAttachmentType.HTML;
					else if (inExt == ".RTF" || inExt == ".TXT" || inExt == ".WRI" || inExt == ".DOC" || inExt == ".DOCX")
						result = eSurveyAttachmentType.WordDoc;
					else if (inExt == ".XLS" || inExt == ".XLSX" )
						result = eSurveyAttachmentType.ExcelFile;
					else if (inExt == ".DLL")
						result = eSurveyAttachmentType.ExtensionDLL;
					else if (inExt == ".SQLITE")
						result = eSurveyAttachmentType.OfflineMaps;
					else if (inExt == ".CSS")
						result = eSurveyAttachmentType.CSS;
				}
			}
			return result;
		}

		#region CodeGen

		public string OrgID 
		{
			get { return mOrgID; }
			set {	mOrgID = value;	}
		}
		public System.Guid AttachID 
		{
			get { return mAttachID; }
			set {	mAttachID = value;	}
		}
		public string Name 
		{
			get { return mName; }
			set {	mName = value;	}
		}
		public string Comments 
		{
			get { return mComments; }
			set {	mComments = value;	}
		}
		public eSurveyAttachmentType Type 
		{
			get { return mType; }
			set {	mType = value;	}
		}
		public uint Flags 
		{
			get { return mFlags; }
			set {	mFlags = value;	}
		}
		public int ExtRefKey 
		{
			get { return mExtRefKey; }
			set {	mExtRefKey = value;	}
		}
		public int Version 
		{
			get { return mVersion; }
			set {	mVersion = value;	}
		}
		public long Length 
		{
			get { return mLength; }
			set {	mLength = value;	}
		}
		public string MimeType 
		{
			get { return mMimeType; }
			set {	mMimeType = value;	}
		}

		/// <summary>
		/// DoNotCopy and NotVisible are single bits inside mFlags, so assigning Flags directly also
		/// changes both of them.
		/// </summary>
		[CodeGen()]
		public bool DoNotCopy
		{
			get	{ return Utils.IsFlagSet(mFlags, (uint)eSurveyAttachmentFlags.DoNotCopy); }
			set { Utils.UpdateFlags(ref mFlags, (uint)eSurveyAttachmentFlags.DoNotCopy, value);	}
		}

		[CodeGen()]
		public bool NotVisible
		{
			get { return Utils.IsFlagSet(mFlags, (uint)eSurveyAttachmentFlags.NotVisible); }
			set { Utils.UpdateFlags(ref mFlags, (uint)eSurveyAttachmentFlags.NotVisible, value); }
		}

		/// <summary>
		/// Each position is a column index and must stay in step with sNames and with the case
		/// numbers in SetColumnData and GetColumnData. Flags is declared here as int although the
		/// field is a uint.
		/// </summary>
		protected static System.Type[] sTypes = new System.Type[] 
		{	
			typeof(string)			// mOrgID					0
			, typeof(Guid)			// mAttachID				1
			, typeof(string)		// mName					2
			, typeof(string)		// mComments				3
			, typeof(int)			// mType					4
			, typeof(int)			// mFlags					5				
			, typeof(int)			// mExtRefKey				6
			, typeof(string)		// mMimeType				7
			, typeof(int)			// mVersion					8
			, typeof(long)			// mLength					9
		};

		protected static string[] sNames = new string[] 
		{	
			"OrgID"					
			, "AttachmentID"		
			, "Name"				
			, "Comments"				
			, "Type"				
			, "Flags"				
			, "ExtRefKey"			
			, "MimeType"				
			, "Version"				
			, "Length"		
		};

		/// <summary>
		/// A value of the wrong runtime type is ignored but still returns true; only an index
		/// outside 0 to 9 returns false. Flags and ExtRefKey accept either int or uint, and every
		/// other column requires its exact type.
		/// </summary>
		internal override bool SetColumnData(int inIdx, object inData)
		{
			bool bret = true;
			switch (inIdx)
			{
				case 0:
					if (inData is System.String)
						OrgID = (string)inData;
					break;
				case 1:
					if (inData is System.Guid)
						AttachID = (System.Guid)inData;
					break;
				case 2:
					if (inData is System.String)
						Name = (string)inData;
					break;
				case 3:
					if (inData is System.String)
						Comments = (string)inData;
					break;
				case 4:
					if (inData is int)
						Type = (eSurveyAttachmentType)(int)inData;
					break;
				case 5:
					if ((inData is int) || (inData is uint))
						Flags = Convert.ToUInt32(inData);
					break;
				case 6:
					if ((inData is int) || (inData is uint))
						this.mExtRefKey = Convert.ToInt32(inData);
					break;
				case 7:
					if (inData is System.String)
						MimeType = (string)inData;
					break;
				case 8:
					if (inData is int)
						this.mVersion = (int)inData;
					break;
				case 9:
					if (inData is long)
						this.mLength = (long)inData;
					break;
				default:
					bret = false;
					break;
			}
			return bret;
		}
		/// <summary>
		/// An index outside 0 to 9 returns null. Flags is returned as a uint, and Type is returned
		/// as its int value.
		/// </summary>
		internal override object GetColumnData(int inIdx)
		{
			object result = null;
			switch (inIdx)
			{
				case 0:
					result = OrgID;
					break;
				case 1:
					result = AttachID;
					break;
				case 2:
					result = Name;
					break;
				case 3:
					result = Comments;
					break;
				case 4:
					result = (int)Type;
					break;
				case 5:
					result = Flags;
					break;
				case 6:
					result = this.mExtRefKey;
					break;
				case 7:
					// An empty or null MimeType is written as DBNull rather than as an empty
					// string.
					result = (this.MimeType != null && this.MimeType != string.Empty) ? this.MimeType : (object)DBNull.Value;
					break;
				case 8:
					result = this.mVersion;
					break;
				case 9:
					result = this.mLength;
					break;
			}
			return result;
		}

		internal override int GetNumOfCols()
		{
			return SrvAttachHeader.sTypes.Length;
		}

		internal override string GetColumnName(int inIdx)
		{
			// An index outside the array throws IndexOutOfRangeException.
			return sNames[inIdx];
		}

		internal override System.Type GetColumnType(int inIdx)
		{
			return sTypes[inIdx];
		}

		#endregion CodeGen

	}

	public class SrvAttachHeaders : SurveyObjectCollection
	{
		/// <summary>
		/// GetTableName returns this name for the collection.
		/// </summary>
		public static string sTableName = "SrvAttachHeader"; 
		public static string sTableNameXML = "SrvAttachHeaders"; 

		public SrvAttachHeaders() { }

		protected override string GetTableName() { return sTableName; }
		protected override SurveyObject CreateNewObject() { return new SrvAttachHeader(); }

		/// <summary>
		/// Creates an empty header, appends it and returns it for the caller to fill in.
		/// </summary>
		public SrvAttachHeader AddNew()
		{
			SrvAttachHeader li = new SrvAttachHeader();
			Add(li);
			return li;
		}

		public void Add(SrvAttachHeader inAtcHdr)
		{
			List.Add(inAtcHdr);
		}

		/// <summary>
		/// An out-of-range index throws IndexOutOfRangeException with its own message before
		/// RemoveAt is reached.
		/// </summary>
		public void Remove(int index)
		{
			if ((index > Count - 1) || (index < 0))
				throw new IndexOutOfRangeException("SrvAttachmentHeader does not exist");
			List.RemoveAt(index);
		}

		public SrvAttachHeader[] GetAllByType(eSurveyAttachmentType inType)
		{
			List<SrvAttachHeader> result = new List<SrvAttachHeader>();

			for (int i = 0; i < this.List.Count; i++)
			{
				if (((SrvAttachHeader)this.List[i]).Type == inType)
					result.Add(((SrvAttachHeader)this.List[i]));
			}
			return result.ToArray();
		}

		/// <summary>
		/// Returns the ID of the first header that matches both type and ExtRefKey. If none
		/// matches, for example a store type with key 5 that has no header, it returns Guid.Empty.
		/// </summary>
		public Guid FindIDByTypeExtID(eSurveyAttachmentType inType, int inExtID)
		{
			SrvAttachHeader attach = null;

			for (int i = 0; attach == null && i < this.List.Count; i++)
			{
				if ((((SrvAttachHeader)this.List[i]).Type == inType) && (((SrvAttachHeader)this.List[i]).ExtRefKey == inExtID))
					attach = (((SrvAttachHeader)this.List[i]));
			}
			return attach == null ? Guid.Empty : attach.AttachID;
		}

		/// <summary>
		/// Trims the query but not the stored names and compares case-insensitively. It returns the
		/// first matching index, or -1 if none matches. A null query matches only a header whose
		/// Name is null.
		/// </summary>
		public int FindByName(string inName)
		{
			int result = -1;
			
			inName = (inName != null) ? inName.Trim() : null;
			for(int i = 0;result == -1 && i < List.Count;i++)
			{
                if (string.Compare((((SrvAttachHeader)List[i]).Name), inName, true) == 0)
				{
					result = i;
				}
			}
			return result;
		}

		/// <summary>
		/// Matches the same way as FindByName but returns the header itself, or null if none
		/// matches.
		/// </summary>
		public SrvAttachHeader GetByName(string inName)
		{
			SrvAttachHeader result = null;
			
			inName = (inName != null) ? inName.Trim() : null;
			for(int i = 0;result == null && i < List.Count;i++)
			{
				if (string.Compare((((SrvAttachHeader)List[i]).Name), inName, true) == 0)
				{
					result = (((SrvAttachHeader)List[i]));
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the index of the first header with the ID, or -1; the loop stops as soon as
		/// result is set.
		/// </summary>
		public int FindByID(Guid inAttachID)
		{
			int result = -1;
			for(int i = 0;result == -1 && i < List.Count;i++)
			{
				if (((SrvAttachHeader)List[i]).AttachID == inAttachID)
				{
					result = i;
				}
			}
			return result;
		}

		/// <summary>
		/// Removes only the first header with that ID; the break ends the loop right after
		/// RemoveAt, so the shifted indexes are never walked.
		/// </summary>
		public bool Remove(Guid inAttachID)
		{
			bool result = false;

			for(int i = 0;i < List.Count;i++)
			{
				if (((SrvAttachHeader)List[i]).AttachID == inAttachID)
				{
					List.RemoveAt(i);
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Passes the index straight to List, so an absent index throws there instead of returning
		/// null.
		/// </summary>
		public SrvAttachHeader this[int index]
		{
			get 
			{ 
				return (SrvAttachHeader)List[index]; 
			}
		}

		/// <summary>
		/// Does a linear scan and returns null when no header has the ID, unlike the int indexer.
		/// </summary>
		public SrvAttachHeader this[Guid inAttachID]
		{
			get
			{
				SrvAttachHeader result = null;
				foreach (SrvAttachHeader hdr in List)
				{
					if (hdr.AttachID == inAttachID)
					{
						result = hdr;
						break;
					}
				}
				return result;
			}
		}
	}

	/// <summary>
	/// Adds four columns after the base ten, so GetNumOfCols returns 14.
	/// </summary>
	public class SrvAttachHeaderEx : SrvAttachHeader
	{
		public bool Deleted { get; set; }
		public bool Complete { get; set; }
		public string URL { get; set; }
		public int AttachmentFlags { get; set; }

		#region CodeGen

		/// <summary>
		/// Entries continue the base numbering, so sExTypes[0] describes column 10.
		/// </summary>
		private static System.Type[] sExTypes = new System.Type[] 
		{	
			typeof(bool)			// Deleted				10
			, typeof(bool)		// Complete				11
			, typeof(string)		// URL					12
			, typeof(int)			// AttachmentFlags		13
		};

		private static string[] sExNames = new string[] 
		{	
			"Deleted"			
			, "Complete"				
			, "URL"				
			, "AttachmentFlags"				
		};

		/// <summary>
		/// Handles only cases 10 to 13 here. Every other index, including 0 to 9 and any
		/// out-of-range value, behaves exactly as in SrvAttachHeader.
		/// </summary>
		internal override bool SetColumnData(int inIdx, object inData)
		{
			bool bret = true;
			switch (inIdx)
			{
				case 10:
					// Deleted is read from an int, where 1 means true, or from a bool, which is
					// what GetColumnData writes back.
					if ((inData is Int32))
						Deleted = ((int)inData == 1);
					else if (inData is Boolean)
						Deleted = (bool)inData;
					break;
				case 11:
					if (inData is Boolean)
						Complete = (bool)inData;
					break;
				case 12:
					if (inData is System.String)
						URL = (string)inData;
					break;
				case 13:
					if (inData is int)
						this.AttachmentFlags = (int)inData;
					break;
				default:
					bret = base.SetColumnData(inIdx, inData);
					break;
			}
			return bret;
		}
		/// <summary>
		/// Indexes 10 to 13 return the extended properties; every other index uses the base result,
		/// so an unknown index is still null.
		/// </summary>
		internal override object GetColumnData(int inIdx)
		{
			object result = null;
			switch (inIdx)
			{
				case 10:
					result = Deleted;
					break;
				case 11:
					result = Complete;
					break;
				case 12:
					result = URL;
					break;
				case 13:
					result = this.AttachmentFlags;
					break;
				default:
					result = base.GetColumnData(inIdx);
					break;
			}
			return result;
		}

		internal override int GetNumOfCols()
		{
			return (SrvAttachHeader.sTypes.Length + SrvAttachHeaderEx.sExTypes.Length);
		}

		/// <summary>
		/// Indexes past the base names are shifted down. For example, index 12 becomes 12 − 10 = 2,
		/// which gives "URL".
		/// </summary>
		internal override string GetColumnName(int inIdx)
		{
			if (inIdx >= SrvAttachHeader.sNames.Length)
				return sExNames[inIdx - SrvAttachHeader.sNames.Length];
			return sNames[inIdx];
		}

		/// <summary>
		/// Uses the same offset as GetColumnName; for example, index 13 becomes 3, which gives int.
		/// </summary>
		internal override System.Type GetColumnType(int inIdx)
		{
			if (inIdx >= SrvAttachHeader.sTypes.Length)
				return sExTypes[inIdx - SrvAttachHeader.sTypes.Length];
			return sTypes[inIdx];
		}

		#endregion CodeGen
	}

	public class SrvAttachHeadersEx : SrvAttachHeaders
	{
		/// <summary>
		/// Objects made through CreateNewObject are therefore SrvAttachHeaderEx with all fourteen
		/// columns.
		/// </summary>
		protected override SurveyObject CreateNewObject() { return new SrvAttachHeaderEx(); }

		/// <summary>
		/// Hides the base AddNew with new, so a call made through a SrvAttachHeaders reference
		/// still creates a plain SrvAttachHeader.
		/// </summary>
		public new SrvAttachHeaderEx AddNew()
		{
			SrvAttachHeaderEx li = new SrvAttachHeaderEx();
			Add(li);
			return li;
		}
	}

}
