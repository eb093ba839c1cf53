/*
 * Holds an instance's per-instance options, keyed by SurveyID and InstanceID: a flag bitmask plus
 * three quota values, exposed as six columns. Instance.ToInstanceProp fills one. Each bool flag
 * property reads or writes one eInstanceFlags bit of the shared mFlags through Utils. Clone copies
 * fields through the inherited CopyFields. Compare walks the columns through GetColumnData, so the
 * column switch also defines equality.
 */
using System;

namespace SurveyToGo.Logic
{
	public class InstanceProp : SurveyObject
	{
		#region properties

		/// <summary>
		/// Stays -1 until set by the constructor, the property or column 0.
		/// </summary>
		private decimal mInstanceID = -1;
		private Guid mSurveyID = Guid.Empty;
		/// <summary>
		/// Bitmask shared by CATIMode, CantStopContinue, UseQuotas and MustFillOneOfQuotas. Each of
		/// them touches only its own bit.
		/// </summary>
		protected uint mFlags;
		protected int mMaxQuota = -1;
		protected int mMinTimeQuotaRecheck;
		protected int mMaxTimeReturnSubject;

		#endregion
		#region construction




		public InstanceProp()
		{
		}




		public InstanceProp( Guid inSurveyID, decimal inInstanceID )
		{
			mSurveyID = inSurveyID;
			mInstanceID = inInstanceID;
		}




		#endregion
		#region virtual copying




		/// <summary>
		/// Starts from a blank InstanceProp and lets CopyFields fill it. Because the method is
		/// virtual, derived types can return their own kind.
		/// </summary>
		public virtual InstanceProp Clone()
		{
			InstanceProp newProp = new InstanceProp();
			CopyFields( newProp );

			return newProp;
		}




		/// <summary>
		/// Compares the values of each field with the other survey.
		/// </summary>
		/// <param name="inOther">The other instance.</param>
		/// <returns>true if the properties are identical.</returns>
		public bool Compare( InstanceProp inOther )
		{
			bool result = true;
			for ( int i = 0 ; i < this.GetNumOfCols() ; i++ )
			{
				object thisData = this.GetColumnData( i );
				object thatData = inOther.GetColumnData( i );

				// Non-null values are compared with Equals on the boxed values, so both the type
				// and the value must match. For example, MaxQuota 5 against -1 stops the loop at
				// column 3 and returns false.
				if ( ( thatData == null && thisData != null ) ||
					  ( inOther != null && thisData == null ) ||
					  ( ( thatData != null && thisData != null ) && ( !thatData.Equals( thisData ) ) ) )
				{
					result = false;
					break;
				}
			}
			return result;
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
				mInstanceID = value;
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




		public int MaxQuota
		{
			get
			{
				return mMaxQuota;
			}
			set
			{
				mMaxQuota = value;
			}
		}




		/// <summary>
		/// The setter passes this bit and the new value to Utils.UpdateFlags by reference, so
		/// mFlags is updated in place. The three properties below work the same way with their own
		/// bits.
		/// </summary>
		public bool CATIMode
		{
			get
			{
				return Utils.IsFlagSet( mFlags, (uint)eInstanceFlags.CATIMode );
			}
			set
			{
				Utils.UpdateFlags( ref mFlags, (uint)eInstanceFlags.CATIMode, value );
			}
		}




		public bool CantStopContinue
		{
			get
			{
				return Utils.IsFlagSet( mFlags, (uint)eInstanceFlags.CantStopContinue );
			}
			set
			{
				Utils.UpdateFlags( ref mFlags, (uint)eInstanceFlags.CantStopContinue, value );
			}
		}




		public bool UseQuotas
		{
			get
			{
				return Utils.IsFlagSet( mFlags, (uint)eInstanceFlags.UseQuotas );
			}
			set
			{
				Utils.UpdateFlags( ref mFlags, (uint)eInstanceFlags.UseQuotas, value );
			}
		}




		public bool MustFillOneOfQuotas
		{
			get
			{
				return Utils.IsFlagSet( mFlags, (uint)eInstanceFlags.MustFillOneOfQuotas );
			}
			set
			{
				Utils.UpdateFlags( ref mFlags, (uint)eInstanceFlags.MustFillOneOfQuotas, value );
			}
		}




		public int MinTimeQuotaRecheck
		{
			get
			{
				return mMinTimeQuotaRecheck;
			}
			set
			{
				mMinTimeQuotaRecheck = value;
			}
		}




		public int MaxTimeReturnSubject
		{
			get
			{
				return mMaxTimeReturnSubject;
			}
			set
			{
				mMaxTimeReturnSubject = value;
			}
		}


		#endregion
		#region IColumnable

		/// <summary>
		/// Indexes follow sNames. Column 2 returns the uint field, and an index outside 0 to 5
		/// returns null.
		/// </summary>
		internal override object GetColumnData( int inIdx )
		{
			object result = null;

			switch ( inIdx )
			{
				case 0x0000 : // InstanceID
					result = this.InstanceID;
					break;
				case 0x0001 : // SurveyID
					result = this.SurveyID;
					break;
				case 0x0002 : // flags
					result = this.mFlags;
					break;
				case 0x0003 : // maxquota
					result = this.MaxQuota;
					break;
				case 0x0004 : // minTimeQuotaRecheck
					result = this.MinTimeQuotaRecheck;
					break;
				case 0x0005 : // maxTimeReturnSubject
					result = this.MaxTimeReturnSubject;
					break;
			}	
			return result;
		}




		/// <summary>
		/// Columns 0 and 1 are cast directly and throw InvalidCastException on any other boxed
		/// type. Columns 3 to 5 ignore values that are not boxed ints, and column 2 ignores values
		/// that are not an int or a uint. An unknown index returns false.
		/// </summary>
		internal override bool SetColumnData( int inIdx, object inData )
		{
			bool result = true;
			switch ( inIdx )
			{
				case 0x0000 : // InstanceID
					this.InstanceID = (decimal)inData;
					break;
				case 0x0001 : // SurveyID
					this.SurveyID = (Guid)inData;
					break;
				case 0x0002 : // flags
					if ( inData is int || inData is uint )
						this.Flags = Convert.ToUInt32( inData );
					break;
				case 0x0003 : // maxquota
					if ( inData is int )
						this.MaxQuota = Convert.ToInt32( inData );
					break;
				case 0x0004 : // MinTimeQuotaRecheck
					if ( inData is int )
						this.MinTimeQuotaRecheck = Convert.ToInt32( inData );
					break;
				case 0x0005 : // MaxTimeReturnSubject
					if ( inData is int )
						this.MaxTimeReturnSubject = Convert.ToInt32( inData );
					break;
				default :
					result = false;
					break;
			}	
			return result;
		}




		#region column types and names

		/// <summary>
		/// Flags is listed as int although the field is uint, which is why column 2 accepts both.
		/// </summary>
		private static Type[] sTypes = new Type[] 
		{typeof(decimal), // InstanceID
		 typeof(Guid), // SurveyID
		 typeof(int), // flags
		 typeof(int), // maxquota
		 typeof(int), // MinTimeQuotaRecheck
		 typeof(int) // MaxTimeReturnSubject
		};


		private static string[] sNames = new string[]
		{"InstanceID",// InstanceID
		 "SurveyID",// SurveyID
		 "Flags", // flags
		 "MaxQuota", // maxquota
		 "MinTimeQuotaRecheck", // MinTimeQuotaRecheck
		 "MaxTimeReturnSubject" // MaxTimeRetrunSubject
		};


		/// <summary>
		/// Derived from sNames, so it gives 6.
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
