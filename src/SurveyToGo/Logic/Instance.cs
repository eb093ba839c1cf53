/*
 * Holds one instance's settings and exposes them as 13 numbered columns. GetColumnData and
 * SetColumnData switch on the column index, and sNames and sTypes give the name and type at that
 * same index, so all four must keep the same order. Deployment is a bitmask of eClientTypes
 * values, edited through IsActiveOn, SetActiveOn and ResetDeployment. mFlags is a bitmask of
 * eInstanceFlags bits, read through the flag properties. NewInstanceHeader and NewFromHeader copy
 * the shared fields to and from an InstanceHeader, and ToInstanceProp copies the IDs, flags and
 * quota fields into an InstanceProp.
 */
namespace SurveyToGo.Logic
{
	using System;
	using System.Data;
	
	public class Instance : SurveyObject
	{
		#region member variables
		/// <summary>
		/// Default text for Description until a real description is set or loaded from a column.
		/// </summary>
		protected const string kStrNoDescription = "[no description]";

		// properties
		protected decimal					mInstanceID = -1;
		protected string					mInstanceName = "Instance1";
		protected Guid						mSurveyID = Guid.Empty;
		/// <summary>
		/// Kept as an int because column 3 stores and returns it raw. It is internal so that
		/// Instance(Survey) can copy a survey's value; the Deleted property turns it into a bool.
		/// </summary>
		internal  int						mDeleted; 
		/// <summary>
		/// Bitmask with one or more bits per eClientTypes value. It starts at 0, which means the
		/// instance is active on no client.
		/// </summary>
		protected uint						mDeployment;
		protected bool						mSealed;				
		protected string					mDescription = kStrNoDescription;
		protected DateTime					mTimeCreated = DateTime.Now;
		protected bool						mActive = true;
		/// <summary>
		/// Bitmask of eInstanceFlags bits. It starts at 0, so every flag property reads false until
		/// SetNewSurveyDefaults or a load sets bits.
		/// </summary>
		protected uint						mFlags;
		/// <summary>
		/// Defaults to -1. It can only change through SetColumnData column 10, and only when it is
		/// given a boxed int.
		/// </summary>
		protected int						mMaxQuota = -1;
		protected int						mMinTimeQuotaRecheck;
		protected int						mMaxTimeReturnSubject;

		// others
		private bool						mLoaded = false;
		private DataSet						mDataSet;

		#endregion
		#region properties
		#endregion
		#region construction




		public Instance()
		{
		}




		/// <summary>
		/// Takes the survey's ID and copies its raw mDeleted value, so the instance starts with the
		/// same deleted state as its survey.
		/// </summary>
		public Instance( Survey inSurvey )
		{
			mSurveyID = inSurvey.ID;
			mDeleted = inSurvey.mDeleted;
		}




		/// <summary>
		/// Restamps the creation time to now and passes the UseQuotas bit with true to
		/// Utils.UpdateFlags on mFlags.
		/// </summary>
		public void SetNewSurveyDefaults()
		{
			mTimeCreated = DateTime.Now;
			Utils.UpdateFlags( ref mFlags, (uint)eInstanceFlags.UseQuotas, true );
		}

		#endregion
		#region get/set

		public decimal InstanceID
		{
			get
			{
				return mInstanceID;
			}
			set
			{
				if ( mInstanceID != value )
				{
					mInstanceID = value;
				}
			}
		}

		public string InstanceName
		{
			get
			{
				return mInstanceName;
			}
			set
			{
				mInstanceName = value;
			}
		}




		public Guid SurveyID
		{
			get
			{
				return mSurveyID;
			}
			set
			{
				mSurveyID = value;
			}
		}




		/// <summary>
		/// The getter treats any nonzero mDeleted as true. The setter stores 1 for true and 0 for
		/// false.
		/// </summary>
		public bool Deleted
		{
			get
			{
				return Convert.ToBoolean( mDeleted );
			}
			set
			{
				mDeleted = Convert.ToInt16( value );
			}
		}




		public uint Deployment
		{
			get
			{
				return mDeployment;
			}
			set
			{
				mDeployment = value;
			}
		}




		public bool Sealed
		{
			get
			{
				return mSealed;
			}
			set
			{
				mSealed = value;
			}
		}




		public string Description
		{
			get
			{
				return mDescription;
			}
			set
			{
				mDescription = value;
			}
		}




		/// <summary>
		/// Read-only here. The creation time changes only through the field initializer,
		/// SetNewSurveyDefaults, NewFromHeader and SetColumnData column 7.
		/// </summary>
		public DateTime TimeCreated
		{
			get
			{
				return mTimeCreated;
			}
		}




		public bool Active
		{
			get
			{
				return mActive;
			}
			set
			{
				mActive = value;
			}
		}



		/// <summary>
		/// Read-only. mFlags changes only through SetNewSurveyDefaults, NewFromHeader and
		/// SetColumnData column 9.
		/// </summary>
		public uint Flags
		{
			get
			{
				return mFlags;
			}
		}




		public int MaxQuota
		{
			get
			{
				return mMaxQuota;
			}
		}




		/// <summary>
		/// The flag properties from here on are read-only views of single eInstanceFlags bits in
		/// mFlags. InstanceProp has the writable versions.
		/// </summary>
		public bool CATIMode
		{
			get
			{
				return Utils.IsFlagSet( mFlags, (uint)eInstanceFlags.CATIMode );
			}
		}




		public bool CantStopContinue
		{
			get
			{
				return Utils.IsFlagSet( mFlags, (uint)eInstanceFlags.CantStopContinue );
			}
		}




		public bool UseQuotas
		{
			get
			{
				return Utils.IsFlagSet( mFlags, (uint)eInstanceFlags.UseQuotas );
			}
		}




		public bool MustFillOneOfQuotas
		{
			get
			{
				return Utils.IsFlagSet( mFlags, (uint)eInstanceFlags.MustFillOneOfQuotas );
			}
		}




		public int MinTimeQuotaRecheck
		{
			get
			{
				return mMinTimeQuotaRecheck;
			}
		}




		public int MaxTimeReturnSubject
		{
			get
			{
				return mMaxTimeReturnSubject;
			}
		}


		#endregion


		#region member functions




		/// <summary>
		/// True when any bit of inClientType is set in Deployment. For example, Deployment 0b101
		/// with a client value of 0b100 gives 0b100, which is nonzero, so the result is true.
		/// </summary>
		public bool IsActiveOn( eClientTypes inClientType )
		{
			return ( ( Deployment & (uint)inClientType ) != 0 );
		}




		/// <summary>
		/// Changes Deployment only when the current state differs from the request. It ORs the bits
		/// in to activate and ANDs with their complement to deactivate. For example, 0b101 with
		/// 0b100 turned off becomes 0b001.
		/// </summary>
		public void SetActiveOn( eClientTypes inClientType, bool inActive )
		{
			if ( IsActiveOn( inClientType ) != inActive )
			{
				if ( inActive )
				{
					mDeployment |= (uint)inClientType;
				}
				else
				{
					mDeployment &= ~(uint)inClientType;
				}
			}
		}




		public void ResetDeployment()
		{
			mDeployment = 0;
		}




		/// <summary>
		/// Copies only the fields that a header holds. SurveyID, the deleted state and the quota
		/// values are not carried over.
		/// </summary>
		public InstanceHeader NewInstanceHeader()
		{
			return new InstanceHeader( InstanceID, InstanceName, Deployment, Sealed, Description, TimeCreated, Active, Flags );
		}




		/// <summary>
		/// Builds an Instance from header fields. mTimeCreated and mFlags are written directly
		/// because their properties have no setters. SurveyID stays Guid.Empty, mDeleted stays 0
		/// and the quota fields keep their defaults, because a header does not carry them. The base
		/// mChanged value is copied across as well.
		/// </summary>
		public static Instance NewFromHeader( InstanceHeader inHeader )
		{
			Instance result = new Instance();
			result.Deployment = inHeader.Deployement;
			result.Description = inHeader.Description;
			result.InstanceID = inHeader.InstanceID;
			result.InstanceName = inHeader.InstanceName;
			result.mChanged = inHeader.mChanged;
			result.Sealed = inHeader.Sealed;
			result.mTimeCreated = inHeader.TimeCreated;
			result.Active = inHeader.Active;
			result.mFlags = inHeader.Flags;
			return result;
		}




		/// <summary>
		/// The InstanceProp is keyed by this instance's SurveyID and InstanceID, and it gets copies
		/// of the flags and the three quota values.
		/// </summary>
		public InstanceProp ToInstanceProp()
		{
			InstanceProp result = new InstanceProp( mSurveyID, mInstanceID );
			result.Flags = Flags;
			result.MaxQuota = MaxQuota;
			result.MinTimeQuotaRecheck = MinTimeQuotaRecheck;
			result.MaxTimeReturnSubject = MaxTimeReturnSubject;
			return result;
		}




		public bool InitInstanceSpecs()
		{
			return false;
		}




		protected void Load()
		{
			Load( false );
		}




		/// <summary>
		/// Sets mLoaded and then drops the stored data set reference on every call.
		/// </summary>
		protected void Load( bool inFullLoad )
		{
			if ( !mLoaded )
			{
				mLoaded = true;
			}
			mDataSet = null;
		}




		/// <summary>
		/// Stores inSet first. A full load then calls Load(true), which clears mDataSet again, so
		/// the reference survives only a partial load. The method returns true in both cases.
		/// </summary>
		public override bool LoadNestedCollections( DataSet inSet, bool inFullLoad, bool inIgnoreInactives )
		{
		
			mDataSet = inSet;

			if ( inFullLoad )
			{
				Load( true );
			}

			return true;
		}




		/// <summary>
		/// Returns true without reading or changing ioSet.
		/// </summary>
		public override bool SaveNestedCollections( ref DataSet ioSet )
		{
			return true;
		}




		/// <summary>
		/// Indexes follow sNames. Column 3 returns the raw int mDeleted rather than the Deleted
		/// bool, and an index outside 0 to 12 returns null.
		/// </summary>
		internal override object GetColumnData( int inIdx )
		{
			object result = null;

			switch ( inIdx )
			{
				case 0x0000 :
					result = this.InstanceID;
					break;
				case 0x0001 :
					result = this.InstanceName;
					break;
				case 0x0002 :
					result = this.SurveyID;
					break;
				case 0x0003 :
					result = this.mDeleted;
					break;
				case 0x0004 :
					result = this.Deployment;
					break;
				case 0x0005 :
					result = this.Sealed;
					break;
				case 0x0006 :
					result = this.Description;
					break;
				case 0x0007 :
					result = this.TimeCreated;
					break;
				case 0x0008 :
					result = this.Active;
					break;
				case 0x0009 :
					result = this.Flags;
					break;
				case 0x000A :
					result = this.MaxQuota;
					break;
				case 0x000B :
					result = this.MinTimeQuotaRecheck;
					break;
				case 0x000C :
					result = this.MaxTimeReturnSubject;
					break;
			}	
			return result;
		}




		/// <summary>
		/// Columns 0 to 8, except 4, are cast directly, so a value of any other boxed type throws
		/// InvalidCastException. Column 4 goes through Convert.ToUInt32. Columns 10 to 12 silently
		/// ignore anything that is not a boxed int, and column 9 ignores anything that is not an
		/// int or a uint. Any other index returns false.
		/// </summary>
		internal override bool SetColumnData( int inIdx, object inData )
		{
			bool result = true;
			switch ( inIdx )
			{
				case 0x0000 :
					this.InstanceID = (decimal)inData;
					break;
				case 0x0001 :
					this.InstanceName = (string)inData;
					break;
				case 0x0002 :
					this.SurveyID = (Guid)inData;
					break;
				case 0x0003 :
					mDeleted = (int)inData;
					break;
				case 0x0004 :
					this.Deployment = Convert.ToUInt32( inData );
					break;
				case 0x0005 :
					this.Sealed = (bool)inData;
					break;
				case 0x0006 :
					this.Description = (string)inData;
					break;
				case 0x0007 :
					this.mTimeCreated = (DateTime)inData;
					break;
				case 0x0008 :
					this.Active = (bool)inData;
					break;
				case 0x0009 :
					if ( inData is int || inData is uint )
						mFlags = Convert.ToUInt32( inData );
					break;
				case 0x000A :
					if ( inData is int )
						mMaxQuota = Convert.ToInt32( inData );
					break;
				case 0x000B :
					if ( inData is int )
						mMinTimeQuotaRecheck = Convert.ToInt32( inData );
					break;
				case 0x000C :
					if ( inData is int )
						mMaxTimeReturnSubject = Convert.ToInt32( inData );
					break;
				default :
					result = false;
					break;
			}	
			return result;
		}




		#region column types and names

		/// <summary>
		/// Flags is listed as int even though mFlags is uint. SetColumnData therefore accepts
		/// either type for column 9.
		/// </summary>
		private static Type[] sTypes = new Type[] 
		{typeof(decimal), // InstanceID
		 typeof(string), // InstanceName
		 typeof(Guid), // SurveyID
		 typeof(int), // Deleted
		 typeof(uint), // Deployment
		 typeof(bool), // Sealed
		 typeof(string), // Description
		 typeof(DateTime), // TimeCreated
		 typeof(bool), // Active
		 typeof(int),// Flags
		 typeof(int),// MaxQuota
		 typeof(int),// MinTimeQuotaRecheck
		 typeof(int) // MaxTimeReturnSubject
		};


		private static string[] sNames = new string[]
		{"InstanceID",// InstanceID
		 "InstanceName",// InstanceName
		 "SurveyID",// SurveyID
		 "Deleted",// Deleted
		 "Deployment",// Deployment
		 "Sealed",// Sealed
		 "Description",// Description
		 "TimeCreated",// TimeCreated
		 "Active", // Active
		 "Flags", // flags
		 "MaxQuota", // maxquota
		 "MinTimeQuotaRecheck", // MinTimeQuotaRecheck
		 "MaxTimeReturnSubject" // MaxTimeRetrunSubject
		};


		/// <summary>
		/// Derived from sNames, so it gives 13. sTypes and both switches must have the same number
		/// of entries.
		/// </summary>
		internal override int GetNumOfCols()
		{
			return sNames.Length;
		}




		/// <summary>
		/// An index outside 0 to 12 throws IndexOutOfRangeException from the array.
		/// </summary>
		internal override string GetColumnName( int inIdx )
		{
			return sNames[inIdx];
		}




		internal override Type GetColumnType( int inIdx )
		{
			return sTypes[inIdx];
		}


		#endregion
		#region construction


		#endregion
		#endregion
	}
}
