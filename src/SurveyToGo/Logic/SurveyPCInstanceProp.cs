using System;
using System.Collections.Generic;
using Lorbenix.GenericLib;
using System.Xml.Serialization;
using System.Security;
using System.Security.Cryptography;

namespace SurveyToGo.Logic
{
	/// <summary>
	/// This class represents the instance properties for a PC Client
	/// </summary>
	public class PCInstanceProp : SurveyObject
	{
		#region Constructor(s)

		public PCInstanceProp()
		{
		}

		#endregion

		#region Protected Member variables

		// primary vars
		private decimal mID = decimal.MinusOne;
		/// <summary>
		/// Every numeric field starts at -1, so a value never loaded or set reads as -1 rather than
		/// zero.
		/// </summary>
		private decimal mInstanceID = decimal.MinusOne;

		// controls the number of questions/columns per page

		private int mNumOfQuestions = -1;
		private int mQPanelWidth = -1;
		private int mClientWidth = -1;
		private int mClientHeight = -1;

		private int mBGColor = -1;
		private string mDefaultFont = string.Empty;
		private string mAnswerFont = string.Empty;
		private string mQuestionFont = string.Empty;
		private string mTopicFont = string.Empty;
		private int mFontFactor = -1;

		/// <summary>
		/// Bit set for the boolean options below; it is stored whole as the Flags column, so the
		/// bit values of ePCInstancePropFlags must stay fixed once rows exist.
		/// </summary>
		private int mFlags;

		private string mExitPassword = string.Empty;		

		
		private string mInstructionFont = string.Empty;

		#endregion

		#region Public Member Properties

		public decimal ID
		{
			set { mID = value; }
			get { return mID; }
		}

		public decimal InstanceID
		{
			set { mInstanceID = value; }
			get { return mInstanceID; }
		}

		public int NumOfColumns
		{
			set { mNumOfQuestions = value; }
			get { return mNumOfQuestions; }
		}

		public int QPanelWidth
		{
			set { mQPanelWidth = value; }
			get { return mQPanelWidth; }
		}

		public int ClientWidth
		{
			set { mClientWidth = value; }
			get { return mClientWidth; }
		}

		public int ClientHeight
		{
			set { mClientHeight = value; }
			get { return mClientHeight; }
		}

		public int BGColor
		{
			set { mBGColor = value; }
			get { return mBGColor; }
		}

		public string DefaultFont
		{
			set { mDefaultFont = value; }
			get { return mDefaultFont; }
		}

		public string AnswerFont
		{
			set { mAnswerFont = value; }
			get { return mAnswerFont; }
		}

		public string QuestionFont
		{
			set { mQuestionFont = value; }
			get { return mQuestionFont; }
		}

		public string InstructionFont
		{
			set { mInstructionFont = value; }
			get { return mInstructionFont; }
		}

		public string TopicFont
		{
			set { mTopicFont = value; }
			get { return mTopicFont; }
		}

		public int FontFactor
		{
			set { mFontFactor = value; }
			get { return mFontFactor; }
		}

		/// <summary>
		/// ExitPassword
		/// </summary>
		public string ExitPassword
		{
			set { mExitPassword = value; }
			get { return mExitPassword; }
		}


		/// <summary>
		/// Copies the properties the user has selected.  The relevent properties are 
		/// Fullscreen, HideButtons, ResetButton, RunInLoop and NoPassForReset.  This syncs the properties.
		/// </summary>
		public void CopyFromSurvey(Survey inSurvey)
		{
			// These will override the flag values
			HideButtons = inSurvey.HideButtons;
			// Each assignment rewrites one bit of mFlags, so the stored flags for these five
			// options are replaced by the survey's settings.
			TakeFullScreen = inSurvey.FullScreen;
			ShowResetButton = inSurvey.ShowResetButton;
			RunInLoop = inSurvey.RunInLoop;
			NoPassForReset = inSurvey.DoNotRequirePassForReset;
		}

		/// <summary>
		/// This is a special api for getting a flag based off passed in flag type.
		/// It checks if this is a default pc prop, if so, it will call any needed
		/// api on the passed in survey object.
		/// </summary>
		/// <returns>The value of the flag</returns>
		public bool GetPCPropsFlag(ePCInstancePropFlags inFlag, Survey inSurvey)
		{
			// Default
			bool bool_ret = false;
			// For a default prop with a survey given, the flags listed in the switch come from the
			// survey; any other flag reads its own bit in mFlags.
			if (IsDefault && inSurvey != null)
			{
				// This will override the mFlag values
				switch (inFlag)
				{
					case ePCInstancePropFlags.HideButtons:
						bool_ret = inSurvey.HideButtons;
						break;
					case ePCInstancePropFlags.TakeFullScreen:
						bool_ret = inSurvey.FullScreen;
						break;
					case ePCInstancePropFlags.ShowResetButton:
						bool_ret = inSurvey.ShowResetButton;
						break;
					case ePCInstancePropFlags.RunInLoop:
						bool_ret = inSurvey.RunInLoop;
						break;
					case ePCInstancePropFlags.NoPassForReset:
						bool_ret = inSurvey.DoNotRequirePassForReset;
						break;
					case ePCInstancePropFlags.HideStatusPanel:
						bool_ret = inSurvey.HideSurveyTopBanner;
						break;
					default:
						bool_ret = Utils.IsFlagSet(mFlags, (int)inFlag);
						break;
				}
			}
			else // need to get the information from the flag
			{
				// Taken when the prop is not default or no survey is passed, so a default prop
				// with a null survey still reads its own bits.
				bool_ret = Utils.IsFlagSet(mFlags, (int)inFlag);
			}

			return bool_ret;
		}


		[CodeGen]
		public bool PCClientMaximized
		{
			set
			{
				// The bit is named DoNotMaximize yet sets PCClientMaximized; both accessors use
				// the same bit, so a round trip keeps whatever value was set.
				Utils.UpdateFlags(ref mFlags, (int)ePCInstancePropFlags.PCClientMaximized, value);
			}
			get
			{
				return Utils.IsFlagSet(mFlags, (int)ePCInstancePropFlags.PCClientMaximized);
			}
		}

		[CodeGen]
		public bool PCWindowIsFixedSize
		{
			set
			{
				// Same bit layout as SizeWindowToFit; reading and writing stay consistent with
				// each other.
				Utils.UpdateFlags(ref mFlags, (int)ePCInstancePropFlags.PCWindowIsFixedSize, value);
			}
			get
			{
				return Utils.IsFlagSet(mFlags, (int)ePCInstancePropFlags.PCWindowIsFixedSize);
			}
		}

		[CodeGen]
		public bool HorizontalFlowLayout
		{
			set
			{
				Utils.UpdateFlags(ref mFlags, (int)ePCInstancePropFlags.HorizontalFlowLayout, value);
			}
			get
			{
				return Utils.IsFlagSet(mFlags, (int)ePCInstancePropFlags.HorizontalFlowLayout);
			}
		}

		[CodeGen]
		public bool IsTableLayout
		{
			set
			{
				Utils.UpdateFlags(ref mFlags, (int)ePCInstancePropFlags.IsTableLayout, value);
			}
			get
			{
				return Utils.IsFlagSet(mFlags, (int)ePCInstancePropFlags.IsTableLayout);
			}
		}

		[CodeGen]
		public bool HideClock
		{
			set { Utils.UpdateFlags(ref mFlags, (int)ePCInstancePropFlags.HideClock, value); }
			get { return Utils.IsFlagSet(mFlags, (int)ePCInstancePropFlags.HideClock); }
		}

		[CodeGen]
		public bool HideButtons
		{
			set { Utils.UpdateFlags(ref mFlags, (int)ePCInstancePropFlags.HideButtons, value); }
			get { return Utils.IsFlagSet(mFlags, (int)ePCInstancePropFlags.HideButtons); }
		}

		/// <summary>
		/// hide the maximie , minimize and close buttons on the top right corner of window
		/// </summary>
		[CodeGen]
		public bool HideControlBox
		{
			set { Utils.UpdateFlags(ref mFlags, (int)ePCInstancePropFlags.HideControlBox, value); }
			get { return Utils.IsFlagSet(mFlags, (int)ePCInstancePropFlags.HideControlBox); }
		}

		/// <summary>
		/// hide the status panel 
		/// </summary>
		[CodeGen]
		public bool HideStatusPanel
		{
			set { Utils.UpdateFlags(ref mFlags, (int)ePCInstancePropFlags.HideStatusPanel, value); }
			get { return Utils.IsFlagSet(mFlags, (int)ePCInstancePropFlags.HideStatusPanel); }
		}


		/// <summary>
		/// Put the window in full screen
		/// </summary>
		[CodeGen]
		public bool TakeFullScreen
		{
			set { Utils.UpdateFlags(ref mFlags, (int)ePCInstancePropFlags.TakeFullScreen, value); }
			get { return Utils.IsFlagSet(mFlags, (int)ePCInstancePropFlags.TakeFullScreen); }
		}


		/// <summary>
		/// If checked, allow the user to reset the survey
		/// </summary>
		[CodeGen]
		public bool ShowResetButton
		{
			set { Utils.UpdateFlags(ref mFlags, (int)ePCInstancePropFlags.ShowResetButton, value); }
			get { return Utils.IsFlagSet(mFlags, (int)ePCInstancePropFlags.ShowResetButton); }
		}

		[CodeGen]
		public bool NoPassForReset
		{
			set { Utils.UpdateFlags(ref mFlags, (int)ePCInstancePropFlags.NoPassForReset, value); }
			get { return Utils.IsFlagSet(mFlags, (int)ePCInstancePropFlags.NoPassForReset); }
		}

		/// <summary>
		/// If checked, this survey will restart once complete
		/// </summary>
		[CodeGen]
		public bool RunInLoop
		{
			set { Utils.UpdateFlags(ref mFlags, (int)ePCInstancePropFlags.RunInLoop, value); }
			get { return Utils.IsFlagSet(mFlags, (int)ePCInstancePropFlags.RunInLoop); }
		}


		[CodeGen]
		public bool HideVirtualKeyboard
		{
			set { Utils.UpdateFlags(ref mFlags, (int)ePCInstancePropFlags.HideVirtualKeyboard, value); }
			get { return Utils.IsFlagSet(mFlags, (int)ePCInstancePropFlags.HideVirtualKeyboard); }
		}

		#endregion

		#region Public Methods

		public PCInstanceProp Clone()
		{
			PCInstanceProp ret_val = new PCInstanceProp();
			// mDefault is private and not a column, so CopyFields cannot carry it; it is copied by
			// hand first.
			ret_val.mDefault= this.mDefault;
			CopyFields(ret_val);

			return ret_val;
		}
		
		#endregion

		#region Colors

		/// <summary>
		/// Created on first read of Colors, so an instance never asked for colours stores an empty
		/// ColorInfo string.
		/// </summary>
		private PCInstancePropsColors mColors = null;

		/// <summary>
		/// Use this to get the color object used for visual changes
		/// </summary>
		public PCInstancePropsColors Colors
		{
			get
			{
				if (mColors == null)
				{
					mColors = new PCInstancePropsColors();
				}
				return mColors;
			}
		}
		
		internal string ColorString
		{
			get
			{
				string ret_val = string.Empty;
				if (mColors != null)
				{
					ret_val = mColors.GetXML();
				}
				return ret_val;
			}

			set
			{
				// Any existing colour object is dropped before loading; null or empty input leaves
				// none, and Colors will then hand out fresh defaults.
				mColors = null;
				if (!string.IsNullOrEmpty(value))
				{
					mColors = PCInstancePropsColors.LoadFromString(value);
				}
			}
		}
		#endregion
		#region Default stuff

		private bool mDefault = false;

		/// <summary>
		/// Pass on the default change
		/// </summary>
		public void SetIsDefault()
		{
			// One-way: nothing shown clears the default mark again.
			mDefault = true;
		}

		[CodeGen]
		public bool IsDefault
		{
			get
			{
				return mDefault;
			}
		}

		#endregion

		#region Override Methods

		/// <summary>
		/// Override method
		/// </summary>
		internal override object GetColumnData(int inIdx)
		{
			object ret_obj = null;
			switch (inIdx)
			{
				// Index order must match sNames and sTypes; column i is named sNames[i] and typed
				// sTypes[i].
				case 0: ret_obj = this.ID; break;
				case 1: ret_obj = this.InstanceID; break;
				case 2: ret_obj = this.NumOfColumns; break;				
				// The raw flag bits are stored, not the survey overrides that GetPCPropsFlag may
				// apply.
				case 3: ret_obj = mFlags; break;
				case 4: ret_obj = this.QPanelWidth; break;
				case 5: ret_obj = this.ClientWidth; break;
				case 6: ret_obj = this.BGColor; break;
				case 7: ret_obj = this.DefaultFont; break;
				case 8: ret_obj = this.AnswerFont; break;
				case 9: ret_obj = this.QuestionFont; break;
				case 10: ret_obj = this.TopicFont; break;
				case 11: ret_obj = this.FontFactor; break;				
				case 12: ret_obj = this.ClientHeight; break;
				case 13: ret_obj = this.ColorString; break;
				case 14: ret_obj = this.ExitPassword; break;
				case 15: ret_obj = this.InstructionFont; break;
			}
			return ret_obj;
		}


		private static string[] sNames = new string[] 
		{ "PCInstanceID", "InstanceID", "NumOfQuestions", 
		  "Flags", "QPanelWidth", "ClientWidth", 
		  "BGColor", "DefaultFont", "AnswerFont",
		  "QuestionFont", "TopicFont", "FontFactor",		  
		  "ClientHeight", "ColorInfo", "ExitPassword",
		  "InstructionFont"
		};

		internal override bool SetColumnData(int inIdx, object inData)
		{
			bool bool_ret = true;
			switch (inIdx)
			{
				// Values of an unexpected type, including DBNull, are skipped and the field keeps
				// its previous value, yet true is still returned.
				case 0: if (inData is decimal) this.ID = (decimal)inData; break;
				case 1: if (inData is decimal) this.InstanceID = (decimal)inData; break;
				case 2: if (inData is int) this.NumOfColumns = (int)inData;  break;			
				case 3: if (inData is int) mFlags = (int)inData; break;
				case 4: if (inData is int) this.QPanelWidth = (int)inData;	 break;
				case 5: if (inData is int) this.ClientWidth = (int)inData;	break;
				case 6: if (inData is int) this.BGColor = (int)inData;  break;
				case 7: if (inData is string) this.DefaultFont = (string)inData;	break;
				case 8: if (inData is string) this.AnswerFont = (string)inData;  break;
				case 9: if (inData is string) this.QuestionFont = (string)inData;	break;
				case 10: if (inData is string) this.TopicFont = (string)inData; break;
				case 11: if (inData is int) this.FontFactor = (int)inData;  break;			
				case 12: if (inData is int) this.ClientHeight = (int)inData;  break;
				case 13: if (inData is string) this.ColorString = (string)inData; break;
				case 14: if (inData is string) this.ExitPassword = (string)inData; break;
				case 15: if (inData is string) this.InstructionFont = (string)inData; break;
				default: 
					bool_ret = false;
					break;
			}
			return bool_ret;
		}

		internal override int GetNumOfCols()
		{
			return sNames.Length;
		}

		internal override string GetColumnName(int inIdx)
		{
			// No range check; an index outside 0..15 throws IndexOutOfRangeException.
			return sNames[inIdx];
		}

		private static Type[] sTypes = new Type[] 
		{ typeof(decimal), typeof(decimal), typeof(int), typeof(int), typeof(int), typeof(int),
          typeof(int), typeof(string), typeof(string), typeof(string), typeof(string), typeof(int),
            typeof(int), typeof(string), typeof(string), typeof(string)
		};

		internal override Type GetColumnType(int inIdx)
		{
			return sTypes[inIdx];
		}

		#endregion

	}


	public class PCInstanceProps : SurveyObjectCollection
	{
		private decimal mInstanceID = decimal.MinusOne;

		#region constructor(s)

		public PCInstanceProps(decimal inInstanceID)
		{

			mInstanceID = inInstanceID;
		}

		public PCInstanceProps()
		{
		}

		#endregion

		#region Overrides
		protected override string GetTableName()
		{
			return sTableName;
		}
		#endregion
		#region Public Member Methods

		/// <summary>
		/// Find the loaded item by instanceID.
		/// NOTE:  This could return a null object if match is not found.
		///        The return object is not cloned, so do not modify the object unless
		///        your application is ready for data changes to be saved.
		/// </summary>
		public PCInstanceProp FindByInstanceID(decimal inID)
		{
			PCInstanceProp ret_obj = null;
			foreach (PCInstanceProp pcp in List)
			{
				if (pcp.InstanceID == inID)
				{
					ret_obj = pcp;
					break;
				}
			}
			return ret_obj;
		}


		public PCInstanceProp this[int index]
		{
			get
			{
				return (PCInstanceProp)List[index];
			}
		}

		public void Add(PCInstanceProp inPCProp)
		{
			List.Add(inPCProp);
		}

		/// <summary>
		/// create new PCInstanceProp and add to collection
		/// </summary>
		public PCInstanceProp AddNew()
		{
			PCInstanceProp pcp = new PCInstanceProp();
			// The new item takes the collection's instance ID, which is -1 if the parameterless
			// constructor was used.
			pcp.InstanceID = this.mInstanceID;
			this.Add(pcp);
			return pcp;
		}

		public void Remove(int inIndex)
		{
			// Check to see if there is an item at the specified index.
			if (inIndex > Count - 1 || inIndex < 0)
				throw new IndexOutOfRangeException("PCInstanceProp does not exist");
			else
				List.RemoveAt(inIndex);
		}
		
		#endregion

		#region Protected Methods
		protected override SurveyObject CreateNewObject()
		{
			return new PCInstanceProp();
		}

		static string sTableName = "PCInstanceProps";

		protected override string GetSelectStatment()
		{
			// Without an instance ID there is no filter and null is returned.
			if (mInstanceID == decimal.MinusOne)
				return null;

			// Builds the filter straight from the decimal, e.g. 42 gives "InstanceID = 42".
			return string.Format("InstanceID = {0}", mInstanceID);
		}

		#endregion
	}


}
