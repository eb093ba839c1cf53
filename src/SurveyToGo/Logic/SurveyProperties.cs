/*
 * Holds a survey's per-property overrides in three serializable stores (checked, numeric and enum)
 * and copies them onto a Survey object. Each entry pairs a property id with a state and, for
 * numeric and enum entries, a value. Deserialized builds an instance from XML, and Init then
 * raises HasValues if any loaded state is not Default; the SetProperty overloads raise the same
 * flag as entries are added. SetSurveyProps walks the stores and skips Default entries, plus
 * checked entries that do not fit the dimensions mode, then routes each entry through
 * SetCheckedProperty, SetNumericProperty or SetEnumProperty. Properties without a dedicated Survey
 * member fall to a custom-field lookup that writes a bit in SurveyFlags4, SurveyFlags5 or an
 * InternalProps column, and GetPropValueFromSurvey reads the same places back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using Lorbenix.GenericLib;

namespace SurveyToGo.Logic
{
	/// <summary>
	/// The public fields are what XmlSerializer writes and reads. CheckedProperties is excluded by
	/// XmlIgnore and is rebuilt from mCheckedProperties when it is read.
	/// </summary>
	public class SurveyProperties
	{
		/// <summary>
		/// Stored as its int value in the Value half of each mCheckedProperties pair. Init and
		/// SetSurveyProps both ignore Default (0) entries, so only Checked and Unchecked change a
		/// survey.
		/// </summary>
		public enum eCheckedPropertyState
		{
			Default = 0,
			Checked,
			Unchecked
		}

		/// <summary>
		/// Stored as the int Key of each numeric and enum pair. SetSurveyProps skips Default,
		/// passes true to the setter for NotDefault and passes false for NotDefaultOff.
		/// NotDefaultOff therefore clears the property's custom flag bit while the value is still
		/// applied.
		/// </summary>
		public enum eNumericPropertyState
		{
			Default = 0,
			NotDefault,
			NotDefaultOff,			/* In case props default = ON and needed to extract an OFF */
		}

		/// <summary>
		/// Serialized form of the checked overrides: Key is the eCheckedProperties value and Value
		/// is the eCheckedPropertyState value, both as int. Because this is a list, the same
		/// property can be added more than once; SetSurveyProps then applies the entries in list
		/// order and the last one wins.
		/// </summary>
		[XmlArray("CheckedPropertiesList")]
		[XmlArrayItem(typeof(SerKeyValuePair<int, int>), ElementName = "CheckedProperties")]
		public List<SerKeyValuePair<int, int>> mCheckedProperties = new List<SerKeyValuePair<int, int>>();

		/// <summary>
		/// Lazily built typed view of mCheckedProperties; it stays null until CheckedProperties is
		/// first read.
		/// </summary>
		private Dictionary<eCheckedProperties, eCheckedPropertyState> mCheckedPropertiesDic;

		/// <summary>
		/// Keyed by eNumericProperties as int. Each value pairs the eNumericPropertyState as int
		/// (Key) with the decimal setting (Value).
		/// </summary>
		public SerializableDictionary<int, SerKeyValuePair<int, decimal>> NumericProperties = new SerializableDictionary<int, SerKeyValuePair<int, decimal>>();

		/// <summary>
		/// Same layout as NumericProperties, but keyed by eEnumProperties and holding the setting
		/// as a boxed Enum.
		/// </summary>
		public SerializableDictionary<int, SerKeyValuePair<int, Enum>> EnumProperties = new SerializableDictionary<int, SerKeyValuePair<int, Enum>>();

		/// <summary>
		/// De-serialize.
		/// </summary>
		static public SurveyProperties Deserialized(string inXML)
		{
			// Null or empty XML yields this fresh instance with empty stores and HasValues false.
			// Otherwise the instance built by XmlSerializer replaces it.
			SurveyProperties aProps = new SurveyProperties();

			if (!string.IsNullOrEmpty(inXML))
			{
				using (StringReader reader = new StringReader(inXML))
				{
					// A malformed document makes Deserialize throw InvalidOperationException, and
					// nothing here catches it.
					XmlSerializer xs = new XmlSerializer(typeof(SurveyProperties));
					aProps = (SurveyProperties)xs.Deserialize(reader);
					// Runs after deserialization so that HasValues reflects the loaded entries.
					Init(aProps);
				}
			}

			return aProps;
		}

		/// <summary>
		/// Sets HasValues to true when any entry in the three stores has a non-Default state. It
		/// never sets the flag back to false, so a flag that is already true stays true. Example: a
		/// checked pair whose Value is 2 (Unchecked), or a numeric pair whose Key is 1
		/// (NotDefault), makes HasValues true; stores holding only state 0 leave it unchanged.
		/// </summary>
		static private void Init(SurveyProperties inProps)
		{
			//
			// Calc flag that set if non-default settings exist.
			//
			foreach (SerKeyValuePair<int, int> aKeyPair in inProps.mCheckedProperties)
			{
				if (aKeyPair.Value != (int)eCheckedPropertyState.Default)
				{
					inProps.HasValues = true;
				}
			}

			foreach (SerKeyValuePair<int, decimal> aKeyPair in inProps.NumericProperties.Values)
			{
				if (aKeyPair.Key != (int)eNumericPropertyState.Default)
				{
					inProps.HasValues = true;
				}
			}

			foreach (SerKeyValuePair<int, Enum> aKeyPair in inProps.EnumProperties.Values)
			{
				// Enum entries use the eNumericPropertyState numbering for their state, so Default
				// is 0 here as well.
				if (aKeyPair.Key != (int)eNumericPropertyState.Default)
				{
					inProps.HasValues = true;
				}
			}
		}

		/// <summary>
		/// Typed view of mCheckedProperties. It is built once on first read and the same dictionary
		/// is returned afterwards, so later SetProperty calls and Reset change only the list, not
		/// this view. If the list holds the same property twice, Dictionary.Add throws
		/// ArgumentException while the view is being built.
		/// </summary>
		[XmlIgnore]
		public Dictionary<eCheckedProperties, eCheckedPropertyState> CheckedProperties
		{
			get
			{
				if (mCheckedPropertiesDic == null)
				{
					mCheckedPropertiesDic = new Dictionary<eCheckedProperties, eCheckedPropertyState>();
					foreach (SerKeyValuePair<int, int> aKeyPair in mCheckedProperties)
					{
						mCheckedPropertiesDic.Add((eCheckedProperties)aKeyPair.Key, (eCheckedPropertyState)aKeyPair.Value);
					}
				}

				return mCheckedPropertiesDic;
			}
		}

		/// <summary>
		/// Backing field for HasValues. Init sets it, and so does each SetProperty overload when
		/// the given state is not Default.
		/// </summary>
		private bool mHasNonDefaultValues = false;

		/// <summary>
		/// Appends without looking for an earlier entry for the same property, so repeated calls
		/// leave several pairs in the list. A Default state is stored but leaves HasValues
		/// untouched.
		/// </summary>
		public void SetProperty(eCheckedProperties inProp, eCheckedPropertyState inState)
		{
			if (inState != eCheckedPropertyState.Default)
			{
				mHasNonDefaultValues = true;
			}

			mCheckedProperties.Add(new SerKeyValuePair<int, int>((int)inProp, (int)inState));
		}

		/// <summary>
		/// Adds under the property's int key, so a second call for the same property calls Add with
		/// a key that already exists. The decimal is kept as given; SetSurveyProps later truncates
		/// it to int.
		/// </summary>
		public void SetProperty(eNumericProperties inProp, eNumericPropertyState inState, decimal inValue)
		{
			if (inState != eNumericPropertyState.Default)
			{
				mHasNonDefaultValues = true;
			}

			NumericProperties.Add((int)inProp, new SerKeyValuePair<int, decimal>((int)inState, inValue));
		}

		/// <summary>
		/// Enum counterpart of the numeric overload. The value is stored as a boxed Enum, and the
		/// state uses the eNumericPropertyState numbering.
		/// </summary>
		public void SetProperty(eEnumProperties inProp,eNumericPropertyState inState,Enum inValue)
		{
			if (inState != eNumericPropertyState.Default)
			{
				mHasNonDefaultValues = true;
			}

			EnumProperties.Add((int)inProp, new SerKeyValuePair<int, Enum>((int)inState, inValue));
		}

		/// <summary>
		/// Listed properties default to true. Any other property takes the bool DefaultValue of its
		/// CheckedPropertyCustomField when one exists. Otherwise false is passed through
		/// FlippValueIfNeeded, which gives true for DisableQuestionSymbols and false for the rest.
		/// AutoApproval and ShowQuestionInstructions are also inverted, but they are already in the
		/// true list.
		/// </summary>
		static public bool GetPropertyDefault(eCheckedProperties inProp)
		{
			switch (inProp)
			{
				case eCheckedProperties.Donotallowearlycompletion:
				case eCheckedProperties.AutoApproval:
				case eCheckedProperties.AcceptMultimedia:
				case eCheckedProperties.DoNotAllowSurveyorSave:
				case eCheckedProperties.HideFast:
				case eCheckedProperties.DisallowDeleteResults:
				case eCheckedProperties.ShowQuestionInstructions:
				case eCheckedProperties.MultiSelectQuestionsExportNullAsMissingDefault:
				case eCheckedProperties.UseAdvancedRenderingMode:
				case eCheckedProperties.LockAnswerAutomaticCoding:
				case eCheckedProperties.UseAdvancedImageLoading:
				case eCheckedProperties.UseAdvancedAnswerTopicAlignment:
				case eCheckedProperties.EnforceHtmlForMixedAnswersAndTopics:
				case eCheckedProperties.TreatIsNullAnswersAsNull:
				case eCheckedProperties.ExpressionsInTheirOwnPage:
				case eCheckedProperties.DoNotStartInterviewIfQuotasAreFull:
				case eCheckedProperties.AnswerAndTopicShortIDUseCoding:
				case eCheckedProperties.ReviewFlaggedSubjects:
				case eCheckedProperties.ULInvariantLocaleNewMode:
				case eCheckedProperties.UseAdvancedQuotasHandling:
				case eCheckedProperties.UseSheetNameInFirstSheetQuotas:
				case eCheckedProperties.UseLastVisitedQuesID:
				case eCheckedProperties.UseLastVisitedQuesAsLastVisible:
					return true;

				default:
					CheckedPropertyCustomField aField = CustomField.Get<CheckedPropertyCustomField>(inProp);

					if (aField != null)
					{
						// The cast assumes the custom field's DefaultValue holds a bool.
						return (bool)aField.DefaultValue;
					}

					return SurveyProperties.FlippValueIfNeeded(inProp, false);
			}
		}

		/// <summary>
		/// The two extended-screen column counts default to 2. Other properties take their
		/// NumericPropertyCustomField DefaultValue if one exists, else 0.
		/// </summary>
		static public decimal GetPropertyDefault(eNumericProperties inProp)
		{
			switch (inProp)
			{
				case eNumericProperties.ExtendScreenAnswerColumnCount:
				case eNumericProperties.ExtendScreenTopicColumnCount:
					return 2;

				default:
					NumericPropertyCustomField aField = CustomField.Get<NumericPropertyCustomField>(inProp);

					if(aField != null)
					{
						return aField.DefaultValue;
					}
					break;
			}
			return 0;
		}

		/// <summary>
		/// Only custom fields carry enum defaults; without one the result is null, so callers
		/// receive a null Enum.
		/// </summary>
		static public Enum GetPropertyDefault(eEnumProperties inProp)
		{

			EnumPropertyCustomField aField = CustomField.Get<EnumPropertyCustomField>(inProp);

			if(aField != null)
			{
				return aField.DefaultValue;
			}
			return null;
		}

		/// <summary>
		/// Mirrors GetPropertyDefault: the column counts have a minimum of 1, custom fields supply
		/// MinValue and anything else gets 0. No maximum is defined here.
		/// </summary>
		static public decimal GetPropertyMinValue(eNumericProperties inProp)
		{
			switch (inProp)
			{
				case eNumericProperties.ExtendScreenAnswerColumnCount:
				case eNumericProperties.ExtendScreenTopicColumnCount:
					return 1;

				default:
					NumericPropertyCustomField aField = CustomField.Get<NumericPropertyCustomField>(inProp);

					if (aField != null)
					{
						return aField.MinValue;
					}
					break;
			}
			return 0;
		}

		/// <summary>
		/// Empties all three stores. HasValues and the cached CheckedProperties dictionary are left
		/// as they were.
		/// </summary>
		public void Reset()
		{
			mCheckedProperties.Clear();
			NumericProperties.Clear();
			EnumProperties.Clear();
		}

		/// <summary>
		/// Has values (usually loaded from mobile db)
		/// </summary>
		public bool HasValues
		{
			// True once any non-Default state has been added or loaded. Reading it does not rescan
			// the stores.
			get { return mHasNonDefaultValues; }
			// Stores the assigned value as given.
			set { mHasNonDefaultValues = value; }
		}

		/// <summary>
		/// Converts a stored state into the bool written to the Survey. Checked gives true and any
		/// other state, Unchecked included, gives false; the inverted properties then flip that
		/// result. Example: AutoApproval with Checked gives !true = false, so SetCheckedProperty
		/// sets Survey.Review to false.
		/// </summary>
		static public bool GetCheckedValueFromStateAndProp(eCheckedPropertyState inState,eCheckedProperties inProp)
		{
			if (inState == eCheckedPropertyState.Checked)
			{
				return SurveyProperties.FlippValueIfNeeded(inProp, true);
			}
			else
			{
				return SurveyProperties.FlippValueIfNeeded(inProp, false);
			}
		}

		/// <summary>
		/// Lists the three properties whose checkbox meaning is the opposite of the Survey member
		/// they drive. AutoApproval writes Review, ShowQuestionInstructions writes
		/// HideQuestionInstructions and DisableQuestionSymbols writes EnableQuestionSymbols.
		/// GetPropValueFromSurvey negates those same members, so a value that is written and then
		/// read back comes out unchanged.
		/// </summary>
		static public bool IsFlipValue(eCheckedProperties inProp)
		{
			switch (inProp)
			{
				case eCheckedProperties.AutoApproval:
				case eCheckedProperties.ShowQuestionInstructions:
				case eCheckedProperties.DisableQuestionSymbols:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Negates inValue only for properties that IsFlipValue lists. For example,
		/// (ShowQuestionInstructions, true) returns false, while (HideBack, true) returns true.
		/// </summary>
		static public bool FlippValueIfNeeded(eCheckedProperties inProp,bool inValue)
		{
			if (IsFlipValue(inProp))
			{
				return !inValue;
			}
			return inValue;
		}

		/// <summary>
		/// Apply to survey.
		/// </summary>
		public void SetSurveyProps(Survey inSurvey, bool inDimensions)
		{
			//
			// Checked props.
			//
			foreach (SerKeyValuePair<int, int> aKeyProp in this.mCheckedProperties)
			{
				// Keys and values are cast back to enums without range checks. An unknown number
				// from the XML therefore reaches the default branch of SetCheckedProperty.
				eCheckedProperties aProp = (eCheckedProperties)aKeyProp.Key;
				eCheckedPropertyState aState = (eCheckedPropertyState)aKeyProp.Value;
				// Default means the survey keeps whatever it already has, so nothing is written.
				if (aState == eCheckedPropertyState.Default)
				{
					continue;
				}

				// Filter mdd not relevant props.
				// If the configuration does not match the survey's dimension property we skip this state.
				if ((inDimensions && !IsMDDProp(aProp)) ||
					(!inDimensions && IsOnlyMDDProp(aProp)))
				{
					// Example: with inDimensions true, HideFast is skipped because IsMDDProp
					// returns false for it. With inDimensions false, only MDDShowNamesInTestMode
					// and MDDShowNamesInProductionMode are skipped, so the other entries in
					// IsMDDProp's MDD-only group are still applied.
					continue;
				}

				// The state becomes a bool, with inversion already applied, before
				// SetCheckedProperty writes it as given.
				bool aValue = SurveyProperties.GetCheckedValueFromStateAndProp(aState, aProp);
				SetCheckedProperty(inSurvey, aProp, aValue);
			}

			//
			// Numeric props
			//
			foreach (int aProp in this.NumericProperties.Keys)
			{
				// The loop only reads entries, so the dictionary is not modified while its keys
				// are enumerated.
				eNumericProperties aNumericProp = (eNumericProperties)aProp;

				if (this.NumericProperties[(int)aNumericProp].Key == (int)eNumericPropertyState.Default)
				{
					continue;
				}


				// The third argument is true only for NotDefault, so NotDefaultOff sends false.
				// The stored decimal is cast to int, truncating toward zero (3.9 becomes 3), and
				// is then passed back as a decimal.
				SetNumericProperty(inSurvey, aNumericProp, this.NumericProperties[(int)aNumericProp].Key == (int)eNumericPropertyState.NotDefault, (int)this.NumericProperties[(int)aNumericProp].Value);
			}

			//
			// Enum
			//
			foreach (int aProp in this.EnumProperties.Keys)
			{
				eEnumProperties aEnumProp = (eEnumProperties)aProp;

				if (this.EnumProperties[(int)aEnumProp].Key == (int)eNumericPropertyState.Default)
				{
					continue;
				}

				// Follows the same state rule as numeric entries; the boxed Enum is passed on as
				// stored.
				SetEnumProperty(inSurvey,aEnumProp,this.EnumProperties[(int)aEnumProp].Key == (int)eNumericPropertyState.NotDefault,this.EnumProperties[(int)aEnumProp].Value);
			}
		}

		/// <summary>
		/// Writes one numeric setting. The three built-in counts are copied into Survey members.
		/// Then, for every property including those three, any NumericPropertyCustomField has its
		/// on/off bit set from inIsChecked in SurveyFlags4 or SurveyFlags5. For custom fields only
		/// that bit is written here; this method does not store inValue itself.
		/// </summary>
		static public void SetNumericProperty(Survey inSurvey, eNumericProperties prop, bool inIsChecked, decimal inValue)
		{

			//
			// Build in
			//
			switch(prop)
			{
				// The built-in counts are cast to int, which drops any fractional part.
				case eNumericProperties.ExtendScreenAnswerColumnCount:
					inSurvey.ExtendScreenAnswerColumnCount = (int)inValue;
					break;

				case eNumericProperties.ExtendScreenTopicColumnCount:
					inSurvey.ExtendScreenTopicColumnCount = (int)inValue;
					break;

				case eNumericProperties.LimitConcurrentInterviewsCount:
					inSurvey.LimitConcurrentInterviewsCount = (int)inValue;
					break;
			}

			NumericPropertyCustomField aField = CustomField.Get<NumericPropertyCustomField>(prop);

			if (aField != null)
			{
				// The runtime enum type of Flag selects which 64-bit flag word holds the bit. A
				// Flag of any other type is ignored.
				if (aField.Flag is eSurveyFlags4)
				{
					// The flag word is copied to a local, updated through the ref parameter and
					// assigned back, because a property cannot be passed by ref.
					Int64 flags = inSurvey.SurveyFlags4;
					Utils.UpdateFlags(ref flags, (Int64)((eSurveyFlags4)aField.Flag), inIsChecked);
					inSurvey.SurveyFlags4 = flags;
				}
				else if (aField.Flag is eSurveyFlags5)
				{
					Int64 flags = inSurvey.SurveyFlags5;
					Utils.UpdateFlags(ref flags, (Int64)((eSurveyFlags5)aField.Flag), inIsChecked);
					inSurvey.SurveyFlags5 = flags;
				}
			}
		}

		/// <summary>
		/// Only CAWIFlipyFlip has a Survey member here.
		/// </summary>
		static public void SetEnumProperty(Survey inSurvey, eEnumProperties prop, bool inIsChecked, Enum inValue)
		{
			if(prop == eEnumProperties.CAWIFlipyFlip)
			{
				// For this property inValue must be a boxed eCAWIFlipyFlip. Unboxing a different
				// enum type throws InvalidCastException, and unboxing null throws
				// NullReferenceException.
				inSurvey.CAWIFlipyFlip = (eCAWIFlipyFlip)inValue;
			}

			// As with numeric properties, a custom field only has its bit updated from
			// inIsChecked, and only SurveyFlags5 is considered here.
			EnumPropertyCustomField aField = CustomField.Get<EnumPropertyCustomField>(prop);

			if (aField != null)
			{
				if (aField.Flag is eSurveyFlags5)
				{
					Int64 flags = inSurvey.SurveyFlags5;
					Utils.UpdateFlags(ref flags, (Int64)((eSurveyFlags5)aField.Flag), inIsChecked);
					inSurvey.SurveyFlags5 = flags;
				}
			}
		}

		/// <summary>
		/// Set survey property.
		/// </summary>
		static public void SetCheckedProperty(Survey inSurvey, eCheckedProperties prop, bool value)
		{
			// Writes an already-final bool to the Survey. Callers pass the value after
			// FlippValueIfNeeded, so the named cases apply no inversion of their own. Each case
			// maps one property to one Survey member, some under a different name, such as
			// ShowTopPanel to ShowHeaderPanel or ShowNumbers to ShowQuestionIndices.
			switch (prop)
			{
				case eCheckedProperties.ShowTopPanel:
					inSurvey.ShowHeaderPanel = value;
					break;
				case eCheckedProperties.Donotallowearlycompletion:
					inSurvey.DontAllowEarlyCompletion = value;
					break;
				// AutoApproval is an inverted property, so value already means the opposite of the
				// checkbox here: a Checked state arrives as false.
				case eCheckedProperties.AutoApproval:
					inSurvey.Review = value;
					break;
				case eCheckedProperties.ReviewFlaggedSubjects:
					inSurvey.ReviewFlaggedSubjects = value;
					break;
				case eCheckedProperties.DescriptioninTitle:
					inSurvey.UseDescriptionInTitle = value;
					break;
				case eCheckedProperties.InvisibleinList:
					inSurvey.NotVisibleInList = value;
					break;
				case eCheckedProperties.Donotallowtomodify:
					inSurvey.DontAllowEdit = value;
					break;
				case eCheckedProperties.DisallowViewingIncompleteInterviews:
					inSurvey.DisallowViewingIncompleteInterviews = value;
					break;
				case eCheckedProperties.DisallowViewingOfSubjects:
					inSurvey.DisallowViewingInterviews = value;
					break;
				case eCheckedProperties.DisallowPreviewOfSurvey:
					inSurvey.DisallowViewingSurveys = value;
					break;
				case eCheckedProperties.AcceptMultimedia:
					inSurvey.AcceptMultimedia = value;
					break;
				case eCheckedProperties.ShowSoundRecBar:
					inSurvey.ShowSoundRec = value;
					break;
				case eCheckedProperties.ShowPicButton:
					inSurvey.ShowPicButton = value;
					break;
				case eCheckedProperties.TakeMultiplePics:
					inSurvey.TakeMultiplePics = value;
					break;
				case eCheckedProperties.DoNotAllowSurveyorSave:
					inSurvey.DoNotAllowSurveyorSave = value;
					break;
				case eCheckedProperties.HideYellowNote:
					inSurvey.HideYellowNote = value;
					break;
				case eCheckedProperties.DoNotStretchLogo:
					inSurvey.DoNotStretchLogo = value;
					break;
				case eCheckedProperties.PromptForCommentWhenSavingSurvey:
					inSurvey.PromptForComment = value;
					break;
				case eCheckedProperties.DoNotUseHtml:
					inSurvey.DoNotUseHtml = value;
					break;
				case eCheckedProperties.DoNotUseHtmlInAnswersAndTopics:
					inSurvey.DoNotUseHtmlInAnswersAndTopics = value;
					break;
				case eCheckedProperties.DoNotScaleAndroidImages:
					inSurvey.DoNotScaleAndroidImages = value;
					break;				
				case eCheckedProperties.AcceptNFC:
					inSurvey.AcceptNFC = value;
					break;
				case eCheckedProperties.AllowDuplicateCodingsForAnswers:
					inSurvey.AllowDuplicateCodingsForAnswers = value;
					break;
				case eCheckedProperties.UseAdvancedRenderingMode:
					inSurvey.UseAdvancedRenderingMode = value;
					break;
				case eCheckedProperties.UseAdvancedAnswerTopicAlignment:
					inSurvey.UseAdvancedAnswerTopicAlignment = value;
					break;
				case eCheckedProperties.EnforceHtmlForMixedAnswersAndTopics:
					inSurvey.EnforceHtmlForMixedAnswersAndTopics = value;
					break;
				case eCheckedProperties.AllowDeleteOfIncompleteInterviewsOnly:
					inSurvey.AllowDeleteOfIncompleteInterviewsOnly = value;
					break;
				case eCheckedProperties.DoNotPrintQuestionNumbers:
					inSurvey.DoNotPrintQuestionNumbers = value;
					break;
				case eCheckedProperties.DoNotShowCollectMultiMedia:
					inSurvey.DoNotShowCollectMultiMedia = value;
					break;
				case eCheckedProperties.AllowFastSwitching:
					inSurvey.AllowFastSwitch = value;
					break;
				case eCheckedProperties.DisallowDeleteResults:
					inSurvey.DisallowDeleteSubjects = value;
					break;
				case eCheckedProperties.DoNotModifyFiltered:
					inSurvey.DoNotModifyFiltered = value;
					break;
				case eCheckedProperties.KeepPreviousGpsCitySearch:
					inSurvey.KeepPreviousGpsCitySearch = value;
					break;
				case eCheckedProperties.DontAcceptResultsAfterClosed:
					inSurvey.DontAcceptResultsAfterClosed = value;
					break;
				case eCheckedProperties.UseAdvancedImageLoading:
					inSurvey.UseAdvancedImageLoading = value;
					break;
				case eCheckedProperties.WatermarkPicturesWithDateAndTime:
					inSurvey.WatermarkPicturesWithDateAndTime = value;
					break;
				case eCheckedProperties.WatermarkPicturesWithSubjectDetails:
					inSurvey.WatermarkPicturesWithSubjectDetails = value;
					break;
				case eCheckedProperties.WatermarkPicturesWithOrganizationName:
					inSurvey.WatermarkPicturesWithOrganizationName = value;
					break;
				case eCheckedProperties.DontAcceptResultsSupervisorRejected:
					inSurvey.DontAcceptResultsSupervisorRejected = value;
					break;
				case eCheckedProperties.ExtendScreenEnable:
					inSurvey.ExtendScreenEnable = value;
					break;
				case eCheckedProperties.ExtendScreenFullDuplication:
					inSurvey.ExtendScreenFullDuplication = value;
					break;
				case eCheckedProperties.ExtendScreenShowQuestionText:
					inSurvey.ExtendScreenShowQuestionText = value;
					break;
				case eCheckedProperties.ExtendScreenShowAnswerImages:
					inSurvey.ExtendScreenShowAnswerImages = value;
					break;
				case eCheckedProperties.ExtendScreenShowTopicImages:
					inSurvey.ExtendScreenShowTopicImages = value;
					break;
				case eCheckedProperties.ExtendScreenShowTopics:
					inSurvey.ExtendScreenShowTopics = value;
					break;
				case eCheckedProperties.ExtendScreenShowAnswers:
					inSurvey.ExtendScreenShowAnswers = value;
					break;
				case eCheckedProperties.ExtendScreenShowAttachments:
					inSurvey.ExtendScreenShowAttachments = value;
					break;
				case eCheckedProperties.ExtendScreenShowAnswersSummary:
					inSurvey.ExtendScreenShowAnswersSummary = value;
					break;
				case eCheckedProperties.ExtendScreenShowAnswersAboveTopics:
					inSurvey.ExtendScreenAnswersAboveTopics = value;
					break;
				case eCheckedProperties.ExtendScreenShowInstructions:
					inSurvey.ExtendScreenShowInstructions = value;
					break;
				case eCheckedProperties.DoNotShowQuotaTabOnDevice:
					inSurvey.DoNotShowQuotaTabOnDevice = value;
					break;
				case eCheckedProperties.MDDShowNamesInTestMode:
					inSurvey.MDDShowNamesInTestMode = value;
					break;
				case eCheckedProperties.MDDShowNamesInProductionMode:
					inSurvey.MDDShowNamesInProductionMode = value;
					break;
				case eCheckedProperties.RequestStopComment:
					inSurvey.RequestStopComment = value;
					break;
				case eCheckedProperties.ShowStopCommentInInterviewList:
					inSurvey.ShowStopCommentInInterviewList = value;
					break;
				case eCheckedProperties.QuotasRemainWithOriginalSurveyor:
					inSurvey.QuotasRemainWithOriginalSurveyor = value;
					break;
				case eCheckedProperties.ShowQAChaptersWithRestricted:
					inSurvey.ShowQAChaptersWithRestricted = value;
					break;
				case eCheckedProperties.AllowUploadOfStoppedInterviews:
					inSurvey.AllowUploadOfStoppedInterviews = value;
					break;
				case eCheckedProperties.DoNotStartInterviewIfQuotasAreFull:
					inSurvey.DoNotStartInterviewIfQuotasAreFull = value;
					break;
				case eCheckedProperties.ReplaceMultiTopicVarsWithDimensionsVarsInExport:
					inSurvey.ReplaceMultiTopicVarsWithDimensionsVarsInExport = value;
					break;
				case eCheckedProperties.AnswerAndTopicShortIDUseCoding:
					inSurvey.AnswerAndTopicShortIDUseCoding = value;
					break;				
				case eCheckedProperties.Chapternavigatefreely:
					inSurvey.ChpaterJumpsAreWild = value;
					break;
				case eCheckedProperties.ShortIDasIndex:
					inSurvey.UseShortIDAsIdx = value;
					break;
				case eCheckedProperties.Donotautogeneratereportindex:
					inSurvey.NoAutomaticReportIndexGen = value;
					break;
				case eCheckedProperties.HideBack:
					inSurvey.HideBack = value;
					break;
				case eCheckedProperties.AddShortcut:
					inSurvey.AddShortcut = value;
					break;
				case eCheckedProperties.ChapterLocator:
					inSurvey.ShowChapterLocation = value;
					break;
				case eCheckedProperties.ShowNumbers:
					inSurvey.ShowQuestionIndices = value;
					break;
				case eCheckedProperties.ShowSerialIndicator:
					inSurvey.ShowSerialIndicator = value;
					break;
				case eCheckedProperties.PrompOnSubmit:
					inSurvey.PromptOnSubmit = value;
					break;
				case eCheckedProperties.PromptOnCancel:
					inSurvey.PromptOnCancel = value;
					break;
				case eCheckedProperties.PromptOnFilter:
					inSurvey.PromptOnFilter = value;
					break;
				case eCheckedProperties.DoNotPromptAnyMsgOnCancel:
					inSurvey.DoNotPromptAnyMsgOnCancel = value;
					break;
				case eCheckedProperties.DoNotPromptAnyMsgOnFilter:
					inSurvey.DoNotPromptAnyMsgOnFilter = value;
					break;
				case eCheckedProperties.DoNotUseGlobalLib:
					inSurvey.DoNotUseGlobalScript = value;
					break;
				case eCheckedProperties.DoNotUseOrgLib:
					inSurvey.DoNotUseOrgScript = value;
					break;
				case eCheckedProperties.HideFast:
					inSurvey.HideFast = value;
					break;
				case eCheckedProperties.ShowAndroidFFFB:
					inSurvey.ShowAndroidFFFB = value;
					break;
				case eCheckedProperties.MultiSelectQuestionsExportNullAsMissingDefault:
					inSurvey.ExportNullAsMissingDefault = value;
					break;
				case eCheckedProperties.UseCodingFormatForIterationExport:
					inSurvey.UseCodingFormatForIterationExport = value;
					break;
				case eCheckedProperties.ShowSurveyorInstructionsAboveQuestion:
					inSurvey.ShowSurveyorInstructionsAboveQuestion = value;
					break;
				case eCheckedProperties.HideEnd:
					inSurvey.HideEnd = value;
					break;
				case eCheckedProperties.PrintRules:
					inSurvey.PrintRules = value;
					break;
				case eCheckedProperties.PrintScripts:
					inSurvey.PrintScripts = value;
					break;
				case eCheckedProperties.PrintCodings:
					inSurvey.PrintCodings = value;
					break;
				case eCheckedProperties.DoNotExportHeaders:
					inSurvey.DoNotExportHeaders = value;
					break;
				case eCheckedProperties.UseSheetNameInFirstSheetQuotas:
					inSurvey.UseSheetNameInFirstSheetQuotas = value;
					break;
				case eCheckedProperties.UseCAWIClientSideScripts:
					inSurvey.UseCAWIClientSideScripts = value;
					break;
				case eCheckedProperties.DoNotShowNumOfQuestions:
					inSurvey.DoNotShowNumOfQuestions = value;
					break;
				// Also inverted: a Checked state arrives as false and sets
				// HideQuestionInstructions to false.
				case eCheckedProperties.ShowQuestionInstructions:
					inSurvey.HideQuestionInstructions = value;
					break;
				case eCheckedProperties.HideChildSurveyMenu:
					inSurvey.HideChildSurveyMenu = value;
					break;
				case eCheckedProperties.ResultAttachmentStartAsDoNotReport:
					inSurvey.ResultAttachmentStartAsDoNotReport = value;
					break;
				case eCheckedProperties.LockAnswerAutomaticCoding:
					inSurvey.LockAnswerAutomaticCoding = value;
					break;
				// Inverted as well: a Checked state arrives as false, which turns
				// EnableQuestionSymbols off.
				case eCheckedProperties.DisableQuestionSymbols:
					inSurvey.EnableQuestionSymbols = value;
					break;
				case eCheckedProperties.TreatIsNullAnswersAsNull:
					inSurvey.TreatIsNullAnswersAsNull = value;
					break;
				case eCheckedProperties.ExpressionsInTheirOwnPage:
					inSurvey.ExpressionsInTheirOwnPage = value;
					break;
				case eCheckedProperties.ULInvariantLocaleNewMode:
					inSurvey.ULInvariantLocaleNewMode = value;
					break;
				case eCheckedProperties.AllowCodingToBeSetAsMinusOne:
					inSurvey.AllowCodingToBeSetAsMinusOne = value;
					break;
				case eCheckedProperties.AllowDurationForEmptyQuestions:
					inSurvey.AllowDurationForEmptyQuestions = value;
					break;
				case eCheckedProperties.UseAdvancedQuotasHandling:
					inSurvey.UseAdvancedQuotasHandling = value;
					break;
				case eCheckedProperties.UseLastVisitedQuesID:
					inSurvey.UseLastVisitedQuesID = value;
					break;
				case eCheckedProperties.UseLastVisitedQuesAsLastVisible:
					inSurvey.UseLastVisitedQuesAsLastVisible = value;
					break;
				case eCheckedProperties.CapturedQuotasIgnoredForIncompleteInterviews:
					inSurvey.CapturedQuotasIgnoredForIncompleteInterviews = value;
					break;
				case eCheckedProperties.HideLanguageMenu:
					inSurvey.HideLanguageMenu = value;
					break;
				case eCheckedProperties.UseExtendedAnswerTopicTexts:
					inSurvey.UseExtendedAnswerTopicTexts = value;
					break;
				case eCheckedProperties.DontCaptureIP:
					inSurvey.DontCaptureIP = value;
					break;
				case eCheckedProperties.SilentRecordingIncludeSystemAudio:
					inSurvey.SilentRecordingIncludeSystemAudio = value;
					break;
				case eCheckedProperties.ReduceScreenTimeoutFromNetDuration:
					inSurvey.ReduceScreenTimeoutFromNetDuration = value;
					break;

				// Properties without a named member are handled through their
				// CheckedPropertyCustomField. When there is no custom field, nothing is written.
				default:
					CheckedPropertyCustomField aField = CustomField.Get<CheckedPropertyCustomField>(prop);

					if (aField != null)
					{
						// This is a second inversion, separate from FlippValueIfNeeded;
						// GetPropValueFromSurvey undoes it on read.
						if (aField.IsInverted)
						{
							value = !value;
						}

						if (aField.Flag is Survey.SurveyInternalProps.eColumns)
						{
							// A SubFlag of -1 means the column holds a plain bool; any other value
							// selects a bit inside a long column.
							if (aField.SubFlag != -1)
							{
								CustomField aDefaultField = CustomField.Get<CustomField>(aField.Flag);

								// The column's fallback comes from the custom field registered for
								// the column enum itself, or is 0 when there is none; that field's
								// DefaultValue is cast to long.
								long aDefaultValue = aDefaultField != null ? (long)aDefaultField.DefaultValue : 0;
								// Read-modify-write: the current long, or the fallback when none
								// is stored, has its SubFlag bit updated from value and is then
								// saved.
								long aValue = inSurvey.InternalProps.GetLong((Survey.SurveyInternalProps.eColumns)aField.Flag, aDefaultValue);
								Utils.UpdateFlags(ref aValue, aField.SubFlag, value);
								// The same fallback is passed to SetLongOrClear, so reading and
								// writing use one default.
								inSurvey.InternalProps.SetLongOrClear((Survey.SurveyInternalProps.eColumns)aField.Flag, aValue, aDefaultValue);
							}
							else
							{
								// A plain bool column, written with the field's own DefaultValue
								// as the default.
								inSurvey.InternalProps.SetBoolOrClear((Survey.SurveyInternalProps.eColumns)aField.Flag, value, (bool)aField.DefaultValue);
							}
						}
						else if (aField.Flag is eSurveyFlags4)
						{
							// Same copy, update-through-ref and assign-back steps as in
							// SetNumericProperty.
							Int64 flags = inSurvey.SurveyFlags4;
							Utils.UpdateFlags(ref flags, (Int64)((eSurveyFlags4)aField.Flag), value);
							inSurvey.SurveyFlags4 = flags;
						}
						else if (aField.Flag is eSurveyFlags5)
						{
							Int64 flags = inSurvey.SurveyFlags5;
							Utils.UpdateFlags(ref flags, (Int64)((eSurveyFlags5)aField.Flag), value);
							inSurvey.SurveyFlags5 = flags;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Get survey property value.
		/// </summary>
		static public bool GetPropValueFromSurvey(Survey inSurvey, eCheckedProperties inProp)
		{
			// Reads the current effective value of a checked property and is the inverse of
			// SetCheckedProperty. Most cases return the Survey member as is; AutoApproval,
			// ShowQuestionInstructions and DisableQuestionSymbols return its negation. Example:
			// Review false reads as AutoApproval true, which matches a Checked state written
			// earlier.
			switch (inProp)
			{
				case eCheckedProperties.ShowTopPanel:
					return inSurvey.ShowHeaderPanel;

				case eCheckedProperties.Donotallowearlycompletion:
					return inSurvey.DontAllowEarlyCompletion;

				case eCheckedProperties.Chapternavigatefreely:
					return inSurvey.ChpaterJumpsAreWild;

				case eCheckedProperties.ShortIDasIndex:
					return inSurvey.UseShortIDAsIdx;

				case eCheckedProperties.Donotautogeneratereportindex:
					return inSurvey.NoAutomaticReportIndexGen;

				case eCheckedProperties.HideBack:
					return inSurvey.HideBack;

				case eCheckedProperties.AutoApproval:
					return !inSurvey.Review;

				case eCheckedProperties.DescriptioninTitle:
					return inSurvey.UseDescriptionInTitle;

				case eCheckedProperties.InvisibleinList:
					return inSurvey.NotVisibleInList;

				case eCheckedProperties.Donotallowtomodify:
					return inSurvey.DontAllowEdit;

				case eCheckedProperties.AcceptMultimedia:
					return inSurvey.AcceptMultimedia;

				case eCheckedProperties.AddShortcut:
					return inSurvey.AddShortcut;

				case eCheckedProperties.ChapterLocator:
					return inSurvey.ShowChapterLocation;

				case eCheckedProperties.ShowNumbers:
					return inSurvey.ShowQuestionIndices;

				case eCheckedProperties.ShowSerialIndicator:
					return inSurvey.ShowSerialIndicator;

				case eCheckedProperties.PrompOnSubmit:
					return inSurvey.PromptOnSubmit;

				case eCheckedProperties.PromptOnCancel:
					return inSurvey.PromptOnCancel;

				case eCheckedProperties.PromptOnFilter:
					return inSurvey.PromptOnFilter;

				case eCheckedProperties.DoNotAllowSurveyorSave:
					return inSurvey.DoNotAllowSurveyorSave;

				case eCheckedProperties.HideYellowNote:
					return inSurvey.HideYellowNote;

				case eCheckedProperties.HideFast:
					return inSurvey.HideFast;

				case eCheckedProperties.HideEnd:
					return inSurvey.HideEnd;

				case eCheckedProperties.PrintRules:
					return inSurvey.PrintRules;

				case eCheckedProperties.DoNotPrintQuestionNumbers:
					return inSurvey.DoNotPrintQuestionNumbers;

				case eCheckedProperties.DoNotShowCollectMultiMedia:
					return inSurvey.DoNotShowCollectMultiMedia;

				case eCheckedProperties.DoNotShowNumOfQuestions:
					return inSurvey.DoNotShowNumOfQuestions;

				case eCheckedProperties.AllowFastSwitching:
					return inSurvey.AllowFastSwitch;

				case eCheckedProperties.DisallowDeleteResults:
					return inSurvey.DisallowDeleteSubjects;

				case eCheckedProperties.ShowQuestionInstructions:
					return !inSurvey.HideQuestionInstructions;

				case eCheckedProperties.HideChildSurveyMenu:
					return inSurvey.HideChildSurveyMenu;

				case eCheckedProperties.ResultAttachmentStartAsDoNotReport:
					return inSurvey.ResultAttachmentStartAsDoNotReport;

				case eCheckedProperties.DoNotModifyFiltered:
					return inSurvey.DoNotModifyFiltered;

				case eCheckedProperties.DoNotPromptAnyMsgOnCancel:
					return inSurvey.DoNotPromptAnyMsgOnCancel;

				case eCheckedProperties.DoNotPromptAnyMsgOnFilter:
					return inSurvey.DoNotPromptAnyMsgOnFilter;

				case eCheckedProperties.DoNotUseGlobalLib:
					return inSurvey.DoNotUseGlobalScript;

				case eCheckedProperties.DoNotUseOrgLib:
					return inSurvey.DoNotUseOrgScript;

				case eCheckedProperties.ShowSoundRecBar:
					return inSurvey.ShowSoundRec;

				case eCheckedProperties.ShowAndroidFFFB:
					return inSurvey.ShowAndroidFFFB;

				case eCheckedProperties.ShowPicButton:
					return inSurvey.ShowPicButton;

				case eCheckedProperties.TakeMultiplePics:
					return inSurvey.TakeMultiplePics;

				case eCheckedProperties.DoNotStretchLogo:
					return inSurvey.DoNotStretchLogo;

				case eCheckedProperties.PromptForCommentWhenSavingSurvey:
					return inSurvey.PromptForComment;

				case eCheckedProperties.MultiSelectQuestionsExportNullAsMissingDefault:
					return inSurvey.ExportNullAsMissingDefault;

				case eCheckedProperties.DoNotUseHtml:
					return inSurvey.DoNotUseHtml;

				case eCheckedProperties.AllowDeleteOfIncompleteInterviewsOnly:
					return inSurvey.AllowDeleteOfIncompleteInterviewsOnly;

				case eCheckedProperties.ShowSurveyorInstructionsAboveQuestion:
					return inSurvey.ShowSurveyorInstructionsAboveQuestion;

				case eCheckedProperties.UseCodingFormatForIterationExport:
					return inSurvey.UseCodingFormatForIterationExport;

				case eCheckedProperties.DoNotUseHtmlInAnswersAndTopics:
					return inSurvey.DoNotUseHtmlInAnswersAndTopics;

				case eCheckedProperties.AllowDuplicateCodingsForAnswers:
					return inSurvey.AllowDuplicateCodingsForAnswers;

				case eCheckedProperties.AcceptNFC:
					return inSurvey.AcceptNFC;

				case eCheckedProperties.UseAdvancedRenderingMode:
					return inSurvey.UseAdvancedRenderingMode;

				case eCheckedProperties.DoNotScaleAndroidImages:
					return inSurvey.DoNotScaleAndroidImages;

				case eCheckedProperties.KeepPreviousGpsCitySearch:
					return inSurvey.KeepPreviousGpsCitySearch;

				case eCheckedProperties.DisallowViewingIncompleteInterviews:
					return inSurvey.DisallowViewingIncompleteInterviews;

				case eCheckedProperties.LockAnswerAutomaticCoding:
					return inSurvey.LockAnswerAutomaticCoding;

				case eCheckedProperties.DontAcceptResultsAfterClosed:
					return inSurvey.DontAcceptResultsAfterClosed;

				case eCheckedProperties.UseAdvancedImageLoading:
					return inSurvey.UseAdvancedImageLoading;

				case eCheckedProperties.DisableQuestionSymbols:
					return !inSurvey.EnableQuestionSymbols;

				case eCheckedProperties.WatermarkPicturesWithOrganizationName:
					return inSurvey.WatermarkPicturesWithOrganizationName;

				case eCheckedProperties.WatermarkPicturesWithSubjectDetails:
					return inSurvey.WatermarkPicturesWithSubjectDetails;

				case eCheckedProperties.WatermarkPicturesWithDateAndTime:
					return inSurvey.WatermarkPicturesWithDateAndTime;

				case eCheckedProperties.DontAcceptResultsSupervisorRejected:
					return inSurvey.DontAcceptResultsSupervisorRejected;

				case eCheckedProperties.UseAdvancedAnswerTopicAlignment:
					return inSurvey.UseAdvancedAnswerTopicAlignment;

				case eCheckedProperties.EnforceHtmlForMixedAnswersAndTopics:
					return inSurvey.EnforceHtmlForMixedAnswersAndTopics;

				case eCheckedProperties.ExtendScreenEnable:
					return inSurvey.ExtendScreenEnable;

				case eCheckedProperties.ExtendScreenFullDuplication:
					return inSurvey.ExtendScreenFullDuplication;

				case eCheckedProperties.ExtendScreenShowQuestionText:
					return inSurvey.ExtendScreenShowQuestionText;

				case eCheckedProperties.ExtendScreenShowAnswerImages:
					return inSurvey.ExtendScreenShowAnswerImages;

				case eCheckedProperties.ExtendScreenShowTopicImages:
					return inSurvey.ExtendScreenShowTopicImages;

				case eCheckedProperties.ExtendScreenShowTopics:
					return inSurvey.ExtendScreenShowTopics;

				case eCheckedProperties.ExtendScreenShowAnswers:
					return inSurvey.ExtendScreenShowAnswers;

				case eCheckedProperties.ExtendScreenShowAttachments:
					return inSurvey.ExtendScreenShowAttachments;

				case eCheckedProperties.ExtendScreenShowAnswersSummary:
					return inSurvey.ExtendScreenShowAnswersSummary;

				case eCheckedProperties.ExtendScreenShowInstructions:
					return inSurvey.ExtendScreenShowInstructions;

				case eCheckedProperties.DoNotShowQuotaTabOnDevice:
					return inSurvey.DoNotShowQuotaTabOnDevice;

				case eCheckedProperties.TreatIsNullAnswersAsNull:
					return inSurvey.TreatIsNullAnswersAsNull;

				case eCheckedProperties.MDDShowNamesInTestMode:
					return inSurvey.MDDShowNamesInTestMode;

				case eCheckedProperties.MDDShowNamesInProductionMode:
					return inSurvey.MDDShowNamesInProductionMode;

				case eCheckedProperties.DisallowPreviewOfSurvey:
					return inSurvey.DisallowViewingSurveys;

				case eCheckedProperties.DisallowViewingOfSubjects:
					return inSurvey.DisallowViewingInterviews;

				case eCheckedProperties.RequestStopComment:
					return inSurvey.RequestStopComment;

				case eCheckedProperties.ShowStopCommentInInterviewList:
					return inSurvey.ShowStopCommentInInterviewList;

				case eCheckedProperties.ExtendScreenShowAnswersAboveTopics:
					return inSurvey.ExtendScreenAnswersAboveTopics;

				case eCheckedProperties.QuotasRemainWithOriginalSurveyor:
					return inSurvey.QuotasRemainWithOriginalSurveyor;

				case eCheckedProperties.ShowQAChaptersWithRestricted:
					return inSurvey.ShowQAChaptersWithRestricted;

				case eCheckedProperties.ExpressionsInTheirOwnPage:
					return inSurvey.ExpressionsInTheirOwnPage;

				case eCheckedProperties.ReplaceMultiTopicVarsWithDimensionsVarsInExport:
					return inSurvey.ReplaceMultiTopicVarsWithDimensionsVarsInExport;

				case eCheckedProperties.DoNotStartInterviewIfQuotasAreFull:
					return inSurvey.DoNotStartInterviewIfQuotasAreFull;

				case eCheckedProperties.AnswerAndTopicShortIDUseCoding:
					return inSurvey.AnswerAndTopicShortIDUseCoding;
				
				case eCheckedProperties.ReviewFlaggedSubjects:
					return inSurvey.ReviewFlaggedSubjects;

				case eCheckedProperties.AllowUploadOfStoppedInterviews:
					return inSurvey.AllowUploadOfStoppedInterviews;

				case eCheckedProperties.ULInvariantLocaleNewMode:
					return inSurvey.ULInvariantLocaleNewMode;

				case eCheckedProperties.AllowCodingToBeSetAsMinusOne:
					return inSurvey.AllowCodingToBeSetAsMinusOne;

				case eCheckedProperties.AllowDurationForEmptyQuestions:
					return inSurvey.AllowDurationForEmptyQuestions;

				case eCheckedProperties.UseAdvancedQuotasHandling:
					return inSurvey.UseAdvancedQuotasHandling;

				case eCheckedProperties.UseLastVisitedQuesID:
					return inSurvey.UseLastVisitedQuesID;

				case eCheckedProperties.UseLastVisitedQuesAsLastVisible:
					return inSurvey.UseLastVisitedQuesAsLastVisible;

				case eCheckedProperties.CapturedQuotasIgnoredForIncompleteInterviews:
					return inSurvey.CapturedQuotasIgnoredForIncompleteInterviews;

				case eCheckedProperties.HideLanguageMenu:
					return inSurvey.HideLanguageMenu;

				case eCheckedProperties.UseExtendedAnswerTopicTexts:
					return inSurvey.UseExtendedAnswerTopicTexts;

				case eCheckedProperties.PrintScripts:
					return inSurvey.PrintScripts;

				case eCheckedProperties.PrintCodings:
					return inSurvey.PrintCodings;

				case eCheckedProperties.DoNotExportHeaders:
					return inSurvey.DoNotExportHeaders;

				case eCheckedProperties.UseCAWIClientSideScripts:
					return inSurvey.UseCAWIClientSideScripts;

				case eCheckedProperties.UseSheetNameInFirstSheetQuotas:
					return inSurvey.UseSheetNameInFirstSheetQuotas;

				case eCheckedProperties.DontCaptureIP:
					return inSurvey.DontCaptureIP;

				case eCheckedProperties.SilentRecordingIncludeSystemAudio:
					return inSurvey.SilentRecordingIncludeSystemAudio;

				case eCheckedProperties.ReduceScreenTimeoutFromNetDuration:
					return inSurvey.ReduceScreenTimeoutFromNetDuration;

				// Custom properties are read from the same store that SetCheckedProperty writes
				// and are then un-inverted. A property with no custom field falls through to
				// false.
				default:
					CheckedPropertyCustomField aField = CustomField.Get<CheckedPropertyCustomField>(inProp);

					if (aField != null)
					{
						// Stays false when the flag is none of the handled types; an inverted
						// field then reports it as true.
						bool aValue = false;
						if (aField.Flag is Survey.SurveyInternalProps.eColumns)
						{
							if (aField.SubFlag != -1)
							{
								long? aLongValue = inSurvey.InternalProps.GetLong((Survey.SurveyInternalProps.eColumns)aField.Flag);
								// A missing long column falls back to this field's own bool
								// DefaultValue, whereas the write path builds its fallback from
								// the column's registered field.
								aValue = aLongValue.HasValue ? Utils.IsFlagSet(aLongValue.Value, aField.SubFlag) : (bool)aField.DefaultValue;
							}
							else
							{
								// GetBool receives the field's default to use when the column
								// holds no value.
								aValue = inSurvey.InternalProps.GetBool((Survey.SurveyInternalProps.eColumns)aField.Flag, (bool)aField.DefaultValue);
							}
						}
						else if (aField.Flag is eSurveyFlags4)
						{
							aValue = Utils.IsFlagSet(inSurvey.SurveyFlags4, (Int64)((eSurveyFlags4)aField.Flag));
						}
						else if (aField.Flag is eSurveyFlags5)
						{
							aValue = Utils.IsFlagSet(inSurvey.SurveyFlags5, (Int64)((eSurveyFlags5)aField.Flag));
						}

						if (aField.IsInverted)
						{
							return !aValue;
						}

						return aValue;
					}
					break;
			}
			return false;
		}

		/// <summary>
		/// Only the three built-in numeric properties are read. Any other numeric property returns
		/// 0, even when SetNumericProperty has set its flag bit.
		/// </summary>
		static public decimal GetPropValueFromSurvey(Survey inSurvey, eNumericProperties inProp)
		{
			switch (inProp)
			{
				case eNumericProperties.ExtendScreenAnswerColumnCount:
					return inSurvey.ExtendScreenAnswerColumnCount;
				case eNumericProperties.ExtendScreenTopicColumnCount:
					return inSurvey.ExtendScreenTopicColumnCount;
				case eNumericProperties.LimitConcurrentInterviewsCount:
					return inSurvey.LimitConcurrentInterviewsCount;
			}
			return 0;
		}

		/// <summary>
		/// Returns the boxed CAWIFlipyFlip for that property and null for any other property.
		/// </summary>
		static public Enum GetPropValueFromSurvey(Survey inSurvey, eEnumProperties inProp)
		{
			if(inProp == eEnumProperties.CAWIFlipyFlip)
			{
				return inSurvey.CAWIFlipyFlip;
			}
			return null;
		}
	
		/// <summary>
		/// Only Mdd Field
		/// </summary>
		/// <param name="inProp"></param>
		/// <returns></returns>
		static public bool IsOnlyMDDProp(eCheckedProperties inProp)
		{
			// These are the only two properties that SetSurveyProps skips when inDimensions is
			// false.
			return ((inProp == eCheckedProperties.MDDShowNamesInTestMode) ||
				(inProp == eCheckedProperties.MDDShowNamesInProductionMode));
		}

		/// <summary>
		/// Is MDD applicable.
		/// </summary>
		static public bool IsMDDProp(eCheckedProperties inProp)
		{
			// Decides whether a checked property is applied when inDimensions is true. The first
			// two groups both return true and the third returns false. Any property not listed,
			// custom ones included, falls through to true. The "Only MDD" group is not what
			// IsOnlyMDDProp tests; that method covers only the two MDDShowNames entries.
			switch (inProp)
			{
				/* Show always */
				case eCheckedProperties.ShowTopPanel:
				case eCheckedProperties.Donotallowearlycompletion:
				case eCheckedProperties.AutoApproval:
				case eCheckedProperties.DescriptioninTitle:
				case eCheckedProperties.InvisibleinList:
				case eCheckedProperties.Donotallowtomodify:
				case eCheckedProperties.DisallowViewingIncompleteInterviews:
				case eCheckedProperties.DisallowViewingOfSubjects:
				case eCheckedProperties.DisallowPreviewOfSurvey:
				case eCheckedProperties.HideBack:
				case eCheckedProperties.ShowSoundRecBar:
				case eCheckedProperties.DoNotAllowSurveyorSave:
				case eCheckedProperties.ShowPicButton:
				case eCheckedProperties.TakeMultiplePics:
				case eCheckedProperties.HideYellowNote:
				case eCheckedProperties.DoNotStretchLogo:
				case eCheckedProperties.RequestStopComment:
				case eCheckedProperties.ShowStopCommentInInterviewList:
				case eCheckedProperties.DoNotUseHtml:
				case eCheckedProperties.DoNotUseHtmlInAnswersAndTopics:
				case eCheckedProperties.DoNotScaleAndroidImages:
				case eCheckedProperties.AcceptNFC:
				case eCheckedProperties.AllowDuplicateCodingsForAnswers:
				case eCheckedProperties.UseAdvancedRenderingMode:
				case eCheckedProperties.AllowDeleteOfIncompleteInterviewsOnly:
				case eCheckedProperties.DoNotPrintQuestionNumbers:
				case eCheckedProperties.DoNotShowCollectMultiMedia:
				case eCheckedProperties.AllowFastSwitching:
				case eCheckedProperties.DisallowDeleteResults:
				case eCheckedProperties.DoNotModifyFiltered:
				case eCheckedProperties.KeepPreviousGpsCitySearch:
				case eCheckedProperties.DontAcceptResultsAfterClosed:
				case eCheckedProperties.UseAdvancedImageLoading:
				case eCheckedProperties.WatermarkPicturesWithDateAndTime:
				case eCheckedProperties.WatermarkPicturesWithSubjectDetails:
				case eCheckedProperties.WatermarkPicturesWithOrganizationName:
				case eCheckedProperties.DontAcceptResultsSupervisorRejected:
				case eCheckedProperties.UseAdvancedAnswerTopicAlignment:
				case eCheckedProperties.EnforceHtmlForMixedAnswersAndTopics:
				case eCheckedProperties.ExtendScreenEnable:
				case eCheckedProperties.ExtendScreenFullDuplication:
				case eCheckedProperties.ExtendScreenShowQuestionText:
				case eCheckedProperties.ExtendScreenShowAnswerImages:
				case eCheckedProperties.ExtendScreenShowTopicImages:
				case eCheckedProperties.ExtendScreenShowTopics:
				case eCheckedProperties.ExtendScreenShowAnswers:
				case eCheckedProperties.ExtendScreenShowAttachments:
				case eCheckedProperties.ExtendScreenShowAnswersSummary:
				case eCheckedProperties.DoNotShowQuotaTabOnDevice:
				case eCheckedProperties.QuotasRemainWithOriginalSurveyor:
				case eCheckedProperties.ShowQAChaptersWithRestricted:
				case eCheckedProperties.AllowUploadOfStoppedInterviews:
				case eCheckedProperties.ReviewFlaggedSubjects:
				case eCheckedProperties.ULInvariantLocaleNewMode:
				case eCheckedProperties.AllowCodingToBeSetAsMinusOne:
				case eCheckedProperties.AllowDurationForEmptyQuestions:
				case eCheckedProperties.UseAdvancedQuotasHandling:
				case eCheckedProperties.UseLastVisitedQuesID:
				case eCheckedProperties.UseLastVisitedQuesAsLastVisible:
				case eCheckedProperties.CapturedQuotasIgnoredForIncompleteInterviews:
				case eCheckedProperties.HideLanguageMenu:
				case eCheckedProperties.UseExtendedAnswerTopicTexts:
				case eCheckedProperties.DontCaptureIP:
				case eCheckedProperties.SilentRecordingIncludeSystemAudio:
				case eCheckedProperties.ReduceScreenTimeoutFromNetDuration:
					return true;

				/* Only MDD */
				case eCheckedProperties.ExtendScreenShowInstructions:
				case eCheckedProperties.ExtendScreenShowAnswersAboveTopics:
				case eCheckedProperties.MDDShowNamesInTestMode:
				case eCheckedProperties.MDDShowNamesInProductionMode:
				case eCheckedProperties.DoNotStartInterviewIfQuotasAreFull:
				case eCheckedProperties.ReplaceMultiTopicVarsWithDimensionsVarsInExport:
					return true;

				/* Not mdd dims only */
				case eCheckedProperties.Chapternavigatefreely:
				// Returning false here makes SetSurveyProps skip these entries for dimensions
				// surveys.
				case eCheckedProperties.ShortIDasIndex:
				case eCheckedProperties.Donotautogeneratereportindex:
				case eCheckedProperties.AcceptMultimedia:
				case eCheckedProperties.AddShortcut:
				case eCheckedProperties.ChapterLocator:
				case eCheckedProperties.ShowNumbers:
				case eCheckedProperties.ShowSerialIndicator:
				case eCheckedProperties.PrompOnSubmit:
				case eCheckedProperties.PromptOnCancel:
				case eCheckedProperties.PromptOnFilter:
				case eCheckedProperties.HideFast:
				case eCheckedProperties.HideEnd:
				case eCheckedProperties.PrintRules:
				case eCheckedProperties.DoNotShowNumOfQuestions:
				case eCheckedProperties.ShowQuestionInstructions:
				case eCheckedProperties.HideChildSurveyMenu:
				case eCheckedProperties.ResultAttachmentStartAsDoNotReport:
				case eCheckedProperties.DoNotPromptAnyMsgOnCancel:
				case eCheckedProperties.DoNotPromptAnyMsgOnFilter:
				case eCheckedProperties.DoNotUseGlobalLib:
				case eCheckedProperties.DoNotUseOrgLib:
				case eCheckedProperties.ShowAndroidFFFB:
				case eCheckedProperties.MultiSelectQuestionsExportNullAsMissingDefault:
				case eCheckedProperties.ShowSurveyorInstructionsAboveQuestion:
				case eCheckedProperties.UseCodingFormatForIterationExport:
				case eCheckedProperties.LockAnswerAutomaticCoding:
				case eCheckedProperties.DisableQuestionSymbols:
				case eCheckedProperties.TreatIsNullAnswersAsNull:
				case eCheckedProperties.ExpressionsInTheirOwnPage:
				case eCheckedProperties.AnswerAndTopicShortIDUseCoding:
				case eCheckedProperties.PrintScripts:
				case eCheckedProperties.UseCAWIClientSideScripts:
				case eCheckedProperties.PrintCodings:
				case eCheckedProperties.DoNotExportHeaders:
					return false;
			}
			// Unlisted properties count as applicable, so a new property is applied in both modes
			// unless it is added to the false group.
			return true;
		}
	}
}
