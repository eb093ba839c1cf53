/*
 * Holds one notification message setup for an instance: sender, recipients, subject, body, link
 * text, SMTP settings, flags, a type and a base template, exposed as 23 columns. The subject
 * fields are kept as one string in which every field ends with a comma, such as "A,B,".
 * mNumOfFields counts them and must stay in step; the SubjectFields setter, AddSubjectField,
 * RemoveSubjectField and Reset keep it so. Bool properties such as IsSMS are views over bits in
 * mFlags, and Type is a view over the short mType. Clone copies every field but resets the ID.
 */
namespace SurveyToGo.Logic
{
	using System;
	using System.ComponentModel;

	
	public class NotifyInfo : SurveyObject
	{
		#region enums

		/// <summary>
		/// Each member is a distinct bit in mFlags, read and written through the matching bool
		/// property below.
		/// </summary>
		[Flags]
		public enum eFlags
		{
			HideSTG			= 0x00000001,
			UseNTLM			= 0x00000002,
			NoHiddenImage	= 0x00000004,
			NoUrls			= 0x00000008,
			IsSMS			= 0x00000010
		}

		/// <summary>
		/// Values run 0 to 3 in declaration order and are stored as a short in mType.
		/// </summary>
		public enum eType : short
		{
			Unspecified = 0,
			Regular,
			Reminder,
			[Description("Not Started Reminder")]
			StartedReminder
		}

		#endregion //enums

		#region member variables

		// properties
		protected const char kFieldsDelim = ',';
		/// <summary>
		/// Stays -1 until the object is saved or loaded. Clone sets it back to -1.
		/// </summary>
		protected decimal mNotifyInfoID = -1;
		protected decimal mInstanceID = -1;
		protected string mFrom = "SurveyToGo";
		protected string mCC = string.Empty;
		protected string mBCC = string.Empty;
		protected string mReportTo = string.Empty;
		protected string mSubject = string.Empty;
		protected string mMessage = string.Empty;
		protected string mLinkText = "Click here to conduct the survey";
		protected bool mRTL;
		protected bool mIsHTML = true;
		protected int mBrandID;
		/// <summary>
		/// Every field is followed by kFieldsDelim, so two fields look like "A,B,". The empty
		/// string means no fields.
		/// </summary>
		protected string mSubjectFields = string.Empty;
		/// <summary>
		/// Number of fields in mSubjectFields. Only the SubjectFields setter, AddSubjectField,
		/// RemoveSubjectField and Reset change it.
		/// </summary>
		protected int mNumOfFields;
		protected bool mUseDefaultServer = true;
		protected string mSMTPServer = string.Empty;
		protected string mSMTPUser	 = string.Empty;
		protected string mSMTPPassword = string.Empty;
		protected string mName = string.Empty;
		protected string mExtraText1 = string.Empty;
		/// <summary>
		/// Bitmask of eFlags bits. It starts at 0, so every flag property reads false.
		/// </summary>
		protected uint mFlags;
		/// <summary>
		/// Raw storage behind Type. Column 20 reads and writes this short directly.
		/// </summary>
		protected short mType;
		/// <summary>
		/// Defaults to -1, which it keeps unless the property or column 21 is given a decimal.
		/// </summary>
		protected decimal mBaseTemplate = -1;
		/// <summary>
		/// Has no initializer, so it starts null, unlike the other strings, which start empty.
		/// </summary>
		protected string mLinkParameters;

		#endregion

		#region construction




		public NotifyInfo()
		{
		}




		public NotifyInfo(decimal inInstanceID)
		{
			mInstanceID = inInstanceID;
		}




		#endregion

		#region member functions

		/// <summary>
		/// Clone our self.
		/// </summary>
		/// <returns>the new clone</returns>
		public NotifyInfo Clone()
		{
			NotifyInfo newNotify = new NotifyInfo();
			this.CopyFields( newNotify );
			// The copy gets ID -1 so it does not carry the source's NotifyInfoID, while every
			// other copied field, including InstanceID, is kept.
			newNotify.mNotifyInfoID = -1;

			return newNotify;
		}
		#endregion

		#region property accessors

		public decimal NotifyInfoID
		{
			get
			{
				return mNotifyInfoID;
			}
			set
			{
				mNotifyInfoID = value;
			}
		}




		public decimal InstanceID
		{
			get
			{
				return mInstanceID;
			}
			set
			{
				mInstanceID = value;
			}
		}




		public string From
		{
			get
			{
				return mFrom;
			}
			set
			{
				mFrom = value;
			}
		}




		public string CC
		{
			get
			{
				return mCC;
			}
			set
			{
				mCC = value;
			}
		}




		public string BCC
		{
			get
			{
				return mBCC;
			}
			set
			{
				mBCC = value;
			}
		}




		public string ReportTo
		{
			get
			{
				return mReportTo;
			}
			set
			{
				mReportTo = value;
			}
		}




		public string Subject
		{
			get
			{
				return mSubject;
			}
			set
			{
				mSubject = value;
			}
		}




		public string Message
		{
			get
			{
				return mMessage;
			}
			set
			{
				mMessage = value;
			}
		}




		public string LinkText
		{
			get
			{
				return mLinkText;
			}
			set
			{
				mLinkText = value;
			}
		}




		public bool RTL
		{
			get
			{
				return mRTL;
			}
			set
			{
				mRTL = value;
			}
		}




		public bool IsHTML
		{
			get
			{
				return mIsHTML;
			}
			set
			{
				mIsHTML = value;
			}
		}




		public int BrandID
		{
			get
			{
				return mBrandID;
			}
			set
			{
				mBrandID = value;
			}
		}




		/// <summary>
		/// The setter recounts from the string: the split length minus one. For example, "A,B,"
		/// splits into A, B and an empty part, giving 2; "" gives 0; "A,B" without the trailing
		/// comma gives 1. A null value throws NullReferenceException.
		/// </summary>
		public string SubjectFields
		{
			get
			{
				return mSubjectFields;
			}
			set
			{
				mSubjectFields = value;
				mNumOfFields = value.Split( kFieldsDelim ).Length - 1;
			}
		}




		public bool UseDefaultServer
		{
			get
			{
				return mUseDefaultServer;
			}
			set
			{
				mUseDefaultServer = value;
			}
		}




		public string SMTPServer
		{
			get
			{
				return mSMTPServer;
			}
			set
			{
				mSMTPServer = value;
			}
		}




		public string SMTPUser
		{
			get
			{
				return mSMTPUser;
			}
			set
			{
				mSMTPUser = value;
			}
		}




		public string SMTPPassword
		{
			get
			{
				return mSMTPPassword;
			}
			set
			{
				mSMTPPassword = value;
			}
		}




		public string Name
		{
			get
			{
				return mName;
			}
			set
			{
				mName = value;
			}
		}




		public string ExtraText1
		{
			get
			{
				return mExtraText1;
			}
			set
			{
				mExtraText1 = value;
			}
		}




		public uint Flags
		{
			get
			{
				return mFlags;
			}
			set
			{
				mFlags = value;
			}
		}




		/// <summary>
		/// Casts mType as it is, so a stored number outside 0 to 3 yields an unnamed eType value
		/// without error.
		/// </summary>
		public eType Type
		{
			get
			{
				return (eType)mType;
			}

			set
			{
				mType = (short) value;
			}
		}




		public decimal BaseTemplate
		{
			get
			{
				return mBaseTemplate;
			}
			set
			{
				mBaseTemplate = value;
			}
		}




		public string LinkParameters
		{
			get
			{
				return mLinkParameters;
			}
			set
			{
				mLinkParameters = value;
			}
		}




		#region computed properties

		[CodeGenAttribute]
		public bool IsSMS
		{
			get
			{
				// Reads bit 0x10 of mFlags. The setter and the four properties below follow the
				// same pattern with their own eFlags bits.
				return Utils.IsFlagSet( mFlags, (uint)eFlags.IsSMS );
			}
			set
			{
				Utils.UpdateFlags( ref mFlags, (uint)eFlags.IsSMS, value );
			}
		}




		[CodeGenAttribute]
		public bool HideSTG 
		{
			get 
			{
				return Utils.IsFlagSet( mFlags, (uint)eFlags.HideSTG );
			}
			set 
			{
				Utils.UpdateFlags( ref mFlags, (uint)eFlags.HideSTG, value );
			}
		}




		[CodeGenAttribute]
		public bool UseNTLM 
		{
			get 
			{
				return Utils.IsFlagSet( mFlags, (uint)eFlags.UseNTLM );
			}
			set 
			{
				Utils.UpdateFlags( ref mFlags, (uint)eFlags.UseNTLM, value );
			}
		}




		[CodeGenAttribute]
		public bool NoHiddenImage 
		{
			get 
			{
				return Utils.IsFlagSet( mFlags, (uint)eFlags.NoHiddenImage );
			}
			set 
			{
				Utils.UpdateFlags( ref mFlags, (uint)eFlags.NoHiddenImage, value );
			}
		}




		[CodeGenAttribute]
		public bool NoUrls
		{
			get 
			{
				return Utils.IsFlagSet( mFlags, (uint)eFlags.NoUrls );
			}
			set 
			{
				Utils.UpdateFlags( ref mFlags, (uint)eFlags.NoUrls, value );
			}
		}




		/// <summary>
		/// Read-only, and only as accurate as the methods that keep it in step with mSubjectFields.
		/// </summary>
		public int NumOfFields
		{
			get
			{
				return mNumOfFields;
			}
		}




		public void Reset()
		{
			mNumOfFields = 0;
			mSubjectFields = string.Empty;
		}




		/// <summary>
		/// Prefixes a comma so every stored field, the first included, is wrapped as ",name,". For
		/// example, "AB,B," becomes ",AB,B,"; "B" matches ",B," and gives true, while "A" looks for
		/// ",A," and gives false.
		/// </summary>
		public bool ExistSubjectField( string inField )
		{
			return ( ( kFieldsDelim + mSubjectFields ).IndexOf( string.Format( "{0}{1}{0}", kFieldsDelim, inField ) ) == -1 ) ? false : true;
		}




		public string[] Fields
		{
			// The trailing delimiter leaves an empty last element, so "A,B," gives A, B and an
			// empty string, and an empty list gives one empty string.
			get
			{
				char[] delimeter = new char[] { NotifyInfo.kFieldsDelim };
				return mSubjectFields.Split( delimeter );
			}
			set
			{
				// Clears the list first, then adds each value with its own delimiter and counts
				// it. The resulting string is built from scratch.
				Reset();
				foreach ( string @field in value )
					AddSubjectField( @field );
			}
		}




		/// <summary>
		/// Removes the first whole "field," and lowers the count by one; a field that only ends
		/// another field's name is not matched.
		/// </summary>
		public void RemoveSubjectField( string inField )
		{
			string field = string.Format( "{0}{1}", inField, kFieldsDelim );
			// Matching ",name," on the comma-prefixed string places the index on the field's first
			// character in the unprefixed string. For example, removing "B" from "A,B," finds
			// ",B," at 2 in ",A,B,", and Remove(2, 2) leaves "A,". Removing "A" finds it at 0 and
			// leaves "B,".
			int index = ( kFieldsDelim + mSubjectFields ).IndexOf( kFieldsDelim + field );
			if ( index != -1 )
			{
				string newVal = mSubjectFields.Remove( index, field.Length );
				mSubjectFields = newVal;
				mNumOfFields--;
			}
		}




		/// <summary>
		/// Appends without checking for duplicates, so adding "A" twice gives "A,A," and a count of
		/// 2.
		/// </summary>
		public void AddSubjectField( string inField )
		{
			mSubjectFields += string.Format( "{0}{1}", inField, kFieldsDelim );
			mNumOfFields++;
		}


		#endregion //computed properties
		#endregion //property accessors

		#region SurveyObject Abstract methods




		/// <summary>
		/// Indexes follow sNames. Columns 20 to 22 return the raw fields, so Type comes back as a
		/// boxed short. An index outside 0 to 22 returns null.
		/// </summary>
		internal override object GetColumnData( int inIdx )
		{
			object result = null;

			switch ( inIdx )
			{
				case 0x0000 : // NotifyInfoID,
					result = this.NotifyInfoID;
					break;
				case 0x0001 : // InstanceID,
					result = this.InstanceID;
					break;
				case 0x0002 : // From,
					result = this.From;
					break;
				case 0x0003 : // CC,
					result = this.CC;
					break;
				case 0x0004 : // BCC,	
					result = this.BCC;
					break;
				case 0x0005 : // ReportTo,
					result = this.ReportTo;
					break;
				case 0x0006 : // Subject,
					result = this.Subject;
					break;
				case 0x0007 : // Message,
					result = this.Message;
					break;
				case 0x0008 : // LinkText,
					result = this.LinkText;
					break;
				case 0x0009 : // RTL,
					result = this.RTL;
					break;
				case 0x000A : // IsHTML,
					result = this.IsHTML;
					break;
				case 0x000B : // BrandID,
					result = this.BrandID;
					break;
				case 0x000C : // SubjectFields,
					result = this.SubjectFields;
					break;
				case 0x000D : // UseDefaultServer,
					result = this.UseDefaultServer;
					break;
				case 0x000E : // SMTPServer,	
					result = this.SMTPServer;
					break;
				case 0x000F : // SMTPUser,		
					result = this.SMTPUser;
					break;
				case 0x0010 : // SMTPPassword,	
					result = this.SMTPPassword;
					break;
				case 0x0011 : // Name,	
					result = this.Name;
					break;
				case 0x0012 : // ExtraText1,
					result = this.ExtraText1;
					break;
				case 0x0013: //Flags
					result = this.Flags;
					break;
				case 0x0014 : //Type
					result = this.mType;
					break;
				case 0x0015 : //BaseTemplate
					result = this.mBaseTemplate;
					break;
				case 0x0016: //LinkParameters 
					result = this.mLinkParameters;
					break;
			}	
			return result;
		}

		/// <summary>
		/// Every case checks the boxed type first, so a value of another type leaves the field
		/// unchanged and still returns true. Column 12 goes through the SubjectFields setter and so
		/// recounts the fields. Column 20 accepts an int or a short; an int outside the short range
		/// makes Convert.ToInt16 throw OverflowException. An unknown index returns false.
		/// </summary>
		internal override bool SetColumnData( int inIdx, object inData )
		{
			bool result = true;

			try
			{
				switch ( inIdx )
				{
					case 0x0000 : // NotifyInfoID,
						if (inData is decimal)
							this.NotifyInfoID = (decimal)inData;
						break;
					case 0x0001 : // InstanceID,
						if (inData is decimal)
							this.InstanceID = (decimal)inData;
						break;
					case 0x0002 : // From,
						if (inData is string)
							this.From = (string)inData;
						break;
					case 0x0003 : // CC,
						if (inData is string)
							this.CC = (string)inData;
						break;
					case 0x0004 : // BCC,	
						if (inData is string)
							this.BCC = (string)inData;
						break;
					case 0x0005 : // ReportTo,
						if (inData is string)
							this.ReportTo = (string)inData;
						break;
					case 0x0006 : // Subject,
						if (inData is string)
							this.Subject = (string)inData;
						break;
					case 0x0007 : // Message,
						if (inData is string)
							this.Message = (string)inData;
						break;
					case 0x0008 : // LinkText,
						if (inData is string)
							this.LinkText = (string)inData;
						break;
					case 0x0009 : // RTL,
						if (inData is bool)
							this.RTL = (bool)inData;
						break;
					case 0x000A : // IsHTML,
						if (inData is bool)
							this.IsHTML = (bool)inData;
						break;
					case 0x000B : // BrandID,
						if (inData is int)
							this.BrandID = (int)inData;
						break;
					case 0x000C : // SubjectFields,
						if (inData is string)
							this.SubjectFields = (string)inData;
						break;
					case 0x000D : // UseDefaultServer,
						if (inData is bool)
							this.UseDefaultServer = (bool)inData;
						break;
					case 0x000E : // SMTPServer,	
						if (inData is string)
							this.SMTPServer = (string)inData;
						break;
					case 0x000F : // SMTPUser,		
						if (inData is string)
							this.SMTPUser = (string)inData;
						break;
					case 0x0010 : // SMTPPassword,	
						if (inData is string)
							this.SMTPPassword = (string)inData;
						break;
					case 0x0011 : // Name,	
						if (inData is string)
							this.Name = (string)inData;
						break;
					case 0x0012 : // ExtraText1,
						if (inData is string)
							this.ExtraText1 = (string)inData;
						break;
					case 0x0013 : //Flags
						if ( inData is int || inData is uint )
							this.Flags = Convert.ToUInt32( inData );
						break;
					case 0x0014 : //Type
						if (inData is int || inData is short)
							this.mType = Convert.ToInt16(inData);
						break;
					case 0x0015 : //Base Template
						if (inData is decimal)
							this.mBaseTemplate = (decimal)inData;
						break;
					case 0x0016 : //Link Parameters
						if (inData is string)
							this.mLinkParameters = (string)inData;
						break;
					default :
						result = false;
						break;
				}	
			}
			catch ( Exception e )
			{
                // The exception is turned into a string and discarded. The method then returns
                // whatever result holds, which is true for every known index.
                e.ToString();
			}

			return result;
		}




		#region column types and names

		/// <summary>
		/// Order must match both switches and sNames. Flags is uint here and Type is short,
		/// matching the types that GetColumnData returns.
		/// </summary>
		private static Type[] sTypes = new Type[] 
		{typeof(decimal), // NotifyInfoID,
		 typeof(decimal), // InstanceID,
		 typeof(string), // From,
		 typeof(string), // CC,
		 typeof(string), // BCC,	
		 typeof(string), // ReportTo,
		 typeof(string), // Subject,
		 typeof(string), // Message,
		 typeof(string), // LinkText,
		 typeof(bool), // RTL,
		 typeof(bool), // IsHTML,
		 typeof(int), // BrandID,
		 typeof(string), // SubjectFields,
		 typeof(bool), // UseDefaultServer,
		 typeof(string), // SMTPServer,	
		 typeof(string), // SMTPUser,		
		 typeof(string), // SMTPPassword,	
		 typeof(string), // Name,	
		 typeof(string), // ExtraText1,
		 typeof(uint), // Flags,
		 typeof(short), // Type,
		 typeof(decimal), // BaseTemplate
		 typeof(string) //Link parameters
		};

		private static string[] sNames = new string[]
		{"NotifyInfoID",// NotifyInfoID,
		 "InstanceID",// InstanceID,
		 "From",// From,
		 "CC",// CC,
		 "BCC",// BCC,	
		 "ReportTo",// ReportTo,
		 "Subject",// Subject,
		 "Message",// Message,
		 "LinkText",// LinkText,
		 "RTL",// RTL,
		 "IsHTML",// IsHTML,
		 "BrandID",// BrandID,
		 "SubjectFields",// SubjectFields,
		 "UseDefaultServer",// UseDefaultServer,
		 "SMTPServer", // SMTPServer,	
		 "SMTPUser",// SMTPUser,		
		 "SMTPPassword",// SMTPPassword,	
		 "Name",// Name,	
		 "ExtraText1", // ExtraText1 
		 "Flags", //Flags
		 "Type",//Type
		 "BaseTemplate",//BaseTemplate
		 "LinkParameters"//LinkParameters
		};


		/// <summary>
		/// Derived from sNames, so it gives 23.
		/// </summary>
		internal override int GetNumOfCols()
		{
			return sNames.Length;
		}




		internal override string GetColumnName( int inIdx )
		{
			return sNames[inIdx];
		}




		internal override Type GetColumnType( int inIdx )
		{
			return sTypes[inIdx];
		}


		#endregion
		#endregion
	}

}
