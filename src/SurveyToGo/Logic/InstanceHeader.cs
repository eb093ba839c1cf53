/*
 * Holds an eight-column subset of an Instance's fields: the IDs, name, deployment, state,
 * description, creation time and flags. Instance.NewInstanceHeader creates headers, and
 * Instance.NewFromHeader turns one back into an Instance. InstanceHeaders collects them.
 * GetColumnData, SetColumnData, sNames and sTypes share one column order. The property named
 * Deployement maps to the column named "Deployment". Unlike the other column classes, the column
 * count comes from a constant rather than from the name table.
 */
using System;

namespace SurveyToGo.Logic
{
	public class InstanceHeader : SurveyObject
	{
		#region properties

		/// <summary>
		/// Stays -1 until an ID is assigned.
		/// </summary>
		protected decimal					mInstanceID = -1;
		protected string					mInstanceName = "Instance1";
		protected uint						mDeployment;
		protected bool						mSealed;				
		protected string					mDescription = kStrNoDescription;
		protected DateTime					mTimeCreated = DateTime.Now;
		protected bool						mActive = true;
		protected uint						mFlags;


		protected const string kStrNoDescription = "[no description]";
		/// <summary>
		/// Must equal the length of sNames and sTypes. It is not derived from them, so adding a
		/// column means updating it by hand.
		/// </summary>
		private const int sNumOfCols = 8;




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




		/// <summary>
		/// The property keeps this spelling, and Instance.NewFromHeader reads it under that name.
		/// Its column name is still "Deployment".
		/// </summary>
		public uint Deployement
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




		public DateTime TimeCreated
		{
			get
			{
				return mTimeCreated;
			}
			set
			{
				mTimeCreated = value;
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


		#endregion

		#region construction




		public InstanceHeader()
		{
		}




		/// <summary>
		/// Assigns every field through its property setter, in column order.
		/// </summary>
		public InstanceHeader( decimal inInstanceID, string inInstanceName, uint inDeployment, bool inSealed, string inDesc, DateTime inTimeCreated, bool inActive, uint inFlags )
		{
			InstanceID = inInstanceID;
			InstanceName = inInstanceName;
			Deployement = inDeployment;
			Sealed = inSealed;
			Description = inDesc;
			TimeCreated = inTimeCreated;
			Active = inActive;
			Flags = inFlags;
		}




		#endregion
		#region IColumnable Members




		/// <summary>
		/// Indexes follow sNames. Column 7 returns the uint field even though sTypes lists it as
		/// int, and an index outside 0 to 7 returns null.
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
					result = this.Deployement;
					break;
				case 0x0003 :
					result = this.Sealed;
					break;
				case 0x0004 :
					result = this.Description;
					break;
				case 0x0005 :
					result = this.TimeCreated;
					break;
				case 0x0006 :
					result = this.Active;
					break;
				case 0x0007 :
					result = this.mFlags;
					break;
			}	
			return result;
		}




		/// <summary>
		/// Every case but Flags unboxes directly. Deployment needs a boxed uint, and an int there
		/// throws InvalidCastException. Flags is typed int in the table, so any numeric boxed type
		/// is converted. The catch rethrows the exception to the caller.
		/// </summary>
		internal override bool SetColumnData( int inIdx, object inData )
		{
			bool result = true;

			try
			{
				switch ( inIdx )
				{
					case 0x0000 :
						this.InstanceID = (decimal)inData;
						break;
					case 0x0001 :
						this.InstanceName = (string)inData;
						break;
					case 0x0002 :
						this.Deployement = (uint)inData;
						break;
					case 0x0003 :
						this.Sealed = (bool)inData;
						break;
					case 0x0004 :
						this.Description = (string)inData;
						break;
					case 0x0005 :
						this.TimeCreated = (DateTime)inData;
						break;
					case 0x0006 :
						this.Active = (bool)inData;
						break;
					case 0x0007 :
						this.Flags = Convert.ToUInt32( inData );
						break;
					default :
						// An unknown index does not throw; it only makes the method return false.
						result = false;
						break;
				}	
			}
			catch ( Exception e )
			{
				throw e;
			}

			return result;
		}




		#region column types and names

		/// <summary>
		/// Order must match both switches and sNames. Deployment is uint, so column 2 needs a boxed
		/// uint.
		/// </summary>
		private static Type[] sTypes = new Type[] 
		{typeof(decimal), // InstanceID
		 typeof(string), // InstanceName
		 typeof(uint), // Deployment
		 typeof(bool), // Sealed
		 typeof(string), // Description
		 typeof(DateTime), // TimeCreated
		 typeof(bool), // Active
         typeof(int)// flags
		};


		private static string[] sNames = new string[]
		{"InstanceID",// InstanceID
		 "InstanceName",// InstanceName
		 "Deployment",// Deployment
		 "Sealed",// Sealed
		 "Description",// Description
		 "TimeCreated",// TimeCreated
		 "Active", // Active
		 "Flags" // flags
		};


		internal override int GetNumOfCols()
		{
			return sNumOfCols;
		}




		/// <summary>
		/// An index outside 0 to 7 throws IndexOutOfRangeException from the array.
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
		#endregion
	}
}
