/*
 * Loads and describes survey subjects (interview records). Subjects gives its
 * SurveyObjectCollection base a table name, an item factory, a filter built from survey and
 * instance IDs, and a TimeStamp sort. A set of DescriptionAttribute subclasses attach names, value
 * types and defaults to enum members, and CustomField.Get reads them back by reflection.
 * SubjectCustomColumns.GetColumnType maps each column enum member to a CLR type, using a
 * hard-coded switch first and then the CustomField attribute. SubjectHeader is a flat copy of a
 * Subject made by FromSubject. Its boolean properties read and write bits in the Flags and Flags2
 * fields through Utils.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Typed list of Subject objects. The overrides below answer the base class's requests for the
    /// table name, new items, the row filter and the sort order.
    /// </summary>
    public class Subjects : SurveyObjectCollection
    {
        #region Consts

        /// <summary>
        /// Returned by GetTableName. It has the same text as the public sTableNameXML, but the two
        /// are separate fields.
        /// </summary>
        private static string sTableName = "Subjects";

        #endregion

        #region Ctor

        /// <summary>
        /// All other constructors chain here. They pass Guid.Empty and -1 as "not set" markers,
        /// which GetSelectStatment tests before adding a filter clause.
        /// </summary>
        public Subjects(Guid inSurveyID, Guid inSurveyorID, decimal inInstanceID)
        {
            mSurveyID   = inSurveyID;
            mSurveyorID = inSurveyorID;
            mInstanceID = inInstanceID;
        }
        /// <summary>
        /// Instance ID -1 means instances are not filtered.
        /// </summary>
        public Subjects(Guid inSurveyID, Guid inSurveyorID)
            :this(inSurveyID, inSurveyorID, -1)
        {
        }

        /// <summary>
        /// No surveyor and no instance, so the filter can only narrow by survey.
        /// </summary>
        public Subjects(Guid inSurveyID)
            : this(inSurveyID, Guid.Empty, -1)
        {
        }


        /// <summary>
        /// Every marker is unset, so GetSelectStatment returns an empty string.
        /// </summary>
        public Subjects()
			: this (Guid.Empty, Guid.Empty, -1)
        {
        }

        #endregion

        #region SurveyObjectCollection

        protected override string GetTableName()
        {
            return sTableName;
        }

        /// <summary>
        /// Factory the base class uses for each new item, so every element of this list is a
        /// Subject, which the indexer's cast relies on.
        /// </summary>
        protected override SurveyObject CreateNewObject()
        {
            return new Subject();
        }

        /// <summary>
        /// Builds a filter expression from whichever IDs are set. For example, a survey GUID with
        /// instance 5 gives "SurveyID = '&lt;guid&gt;' and InstanceID = 5", instance 5 alone gives
        /// "InstanceID = 5", and neither gives an empty string.
        /// </summary>
        protected override string GetSelectStatment()
        {
            string lResult = string.Empty;
            // Guid.Empty means no survey was given, so no survey clause is added.
            if (mSurveyID != Guid.Empty)
            {
                // Guid.ToString uses the default hyphenated format, and the value is wrapped in
                // single quotes as a string literal.
                lResult = string.Format("SurveyID = '{0}'", mSurveyID.ToString()); 
            }
            // Only the exact value -1 skips the clause; 0 or any other number adds "InstanceID =
            // n".
            if (mInstanceID != -1)
            {
                // "and" is added only when a survey clause already exists, so the expression never
                // starts with a dangling conjunction.
                if (!string.IsNullOrEmpty(lResult))                
                    lResult += " and InstanceID = " + mInstanceID.ToString();
                else
                    lResult = "InstanceID = " + mInstanceID.ToString();
            }

            return lResult;            
        }

        /// <summary>
        /// The sort is always ascending by TimeStamp, and the table argument is not consulted.
        /// </summary>
        protected override string GetSortStatement(DataTable inTable)
        {
            return "TimeStamp ASC";        
        }

        #endregion

        #region Members

        /// <summary>
        /// Decimal instance ID; -1 when no instance was passed.
        /// </summary>
        private decimal mInstanceID;
        private Guid mSurveyID = Guid.Empty;
        private Guid mSurveyorID = Guid.Empty;

        /// <summary>
        /// Public and not readonly, so other code can reassign it.
        /// </summary>
        public static string sTableNameXML = "Subjects";

        #endregion

        #region Public Methods
        /// <summary>
        /// Appends without checking for duplicates or null.
        /// </summary>
        public void Add(Subject inSubj)
        {
            this.List.Add(inSubj);
        }

        /// <summary>
        /// The explicit range check throws IndexOutOfRangeException with a message instead of
        /// letting RemoveAt fail. For example, with Count 3, index 3 or -1 throws.
        /// </summary>
        public void Remove(int inIndex)
        {
            if ((inIndex > this.Count - 1) || (inIndex < 0))
                throw new IndexOutOfRangeException("Subject does not exist");

            this.List.RemoveAt(inIndex);
        }

        #endregion

        /// <summary>
        /// The getter casts, so a non-Subject item would throw InvalidCastException. The setter
        /// replaces an existing slot and cannot append.
        /// </summary>
        public Subject this[int index]
        {
            get { return (Subject)this.List[index]; }
            set { this.List[index] = value; }
        }

    }


    /// <summary>
    /// Attribute describing an extra enum-backed field. FullName is also passed to the
    /// DescriptionAttribute base, so code reading Description sees the display name.
    /// </summary>
    public class CustomField : System.ComponentModel.DescriptionAttribute
    {
        public string DefaultName { get; set; }
        public string FullName { get; set; }
        public Type ValueType { get; set; }
        public object DefaultValue { get; set; }

        /// <summary>
        /// All parameters are optional, so an attribute usage can name only the leading values.
        /// ValueType stays null when it is omitted, and GetColumnType would then get a null type
        /// back.
        /// </summary>
        public CustomField(string inDefaultName = "", string inFullName = "", Type inValueType = null, object inValueDefault = null) : base(inFullName)
        {
            DefaultName = inDefaultName;
            FullName = inFullName;
            ValueType = inValueType;
            DefaultValue = inValueDefault;
        }

        /// <summary>
        /// Finds attribute S on an enum member. It takes the member name from Enum.GetName, gets
        /// the first matching MemberInfo, and reads S without inherited lookup. It returns null
        /// when the member has no S. Because GetCustomAttributes matches derived types,
        /// Get&lt;CustomField&gt;(eInterviewExtraField.CustomData1) returns the SubjectCustomField
        /// instance. Get&lt;CustomField&gt;(eColumns.BatteryLevel) returns null.
        /// </summary>
        public static S Get<S>(Enum inObject) where S : System.ComponentModel.DescriptionAttribute
        {
            // Enum.GetName returns null for a value that is not a declared member, such as a
            // combined number. GetMember(null) then throws ArgumentNullException.
            string valueName = Enum.GetName(inObject.GetType(), inObject);
            object[] objs = inObject.GetType().GetMember(valueName)[0].GetCustomAttributes(typeof(S), false);
            if (objs == null || objs.Length == 0) return null;
            return objs[0] as S;
        }
    }

    /// <summary>
    /// CustomField that also links the field to its reviewer-visibility option and to the UI text
    /// entry for that option.
    /// </summary>
    public class SubjectCustomField : CustomField
    {
        public eCheckedProperties ShowInReviewer { get; set; }
        public eUIPartsSubType ShowInReviewerText { get; set; }
        /// <summary>
        /// Defaults point at the CustomData1 option with no UI text, so usages should pass both
        /// values explicitly, as every usage in eInterviewExtraField does.
        /// </summary>
        public SubjectCustomField(string inDefaultName = "",
            string inFullName = "",
            Type inValueType = null,
            object inValueDefault = null,
            eCheckedProperties inShowInReviewer = eCheckedProperties.ShowInReviewer_CustomData1,
            eUIPartsSubType inShowInReviewerText = eUIPartsSubType.None) : base(inDefaultName, inFullName, inValueType, inValueDefault)
        {
            ShowInReviewer = inShowInReviewer;
            ShowInReviewerText = inShowInReviewerText;
        }
    }

    /// <summary>
    /// Attribute for an on/off option. It records the section the option belongs to, the enum flag
    /// it controls, its default, an optional sub-flag (-1 when absent) and inverted or legacy
    /// markers.
    /// </summary>
    public class CheckedPropertyCustomField : System.ComponentModel.DescriptionAttribute
    {
        public eSections Section;
        public object DefaultValue { get; set; }
        public Enum Flag { get; set; }
        public long SubFlag { get; set; }
        public bool IsInverted { get; set; }
        public bool IsLegacy { get; set; }

        public CheckedPropertyCustomField(eSections inSection, string inDescrption, object inFlag, object inDefaultValue, long inSubFlag = -1, bool inIsInverted = false, bool inIsLegacy = false) : base(inDescrption)
        {
            Section = inSection;
            // "as Enum" leaves Flag null when the argument is not an enum value, with no
            // exception.
            Flag = inFlag as Enum;
            DefaultValue = inDefaultValue;
            SubFlag = inSubFlag;
            IsInverted = inIsInverted;
            IsLegacy = inIsLegacy;
        }

        /// <summary>
        /// For options given without a default value: the option is off by default.
        /// </summary>
        public CheckedPropertyCustomField(eSections inSection, string inDescrption, object inFlag) : this(inSection, inDescrption, inFlag, false)
        {
        }
    }

    /// <summary>
    /// Attribute for a numeric option. Decimal cannot be an attribute argument type, so the default
    /// and minimum arrive as doubles and are converted here.
    /// </summary>
    public class NumericPropertyCustomField : System.ComponentModel.DescriptionAttribute
    {
        public eSections Section;
        public decimal DefaultValue { get; set; }
        public decimal MinValue { get; set; }
        public Enum Flag { get; set; }

        public NumericPropertyCustomField(eSections inSection, string inDescrption, object inFlag, double inDefaultValue, double inMinValue) : base(inDescrption)
        {
            Section = inSection;
            Flag = inFlag as Enum;
            // The double-to-decimal cast throws OverflowException for NaN, infinity or values
            // beyond decimal's range.
            DefaultValue = (decimal)inDefaultValue;
            MinValue = (decimal)inMinValue;
        }
    }

    /// <summary>
    /// Attribute for an option whose value is another enum. HasInherit records whether the option
    /// offers an inherit choice.
    /// </summary>
    public class EnumPropertyCustomField : System.ComponentModel.DescriptionAttribute
    {
        public eSections Section;
        public Enum DefaultValue { get; set; }
        public Enum Flag { get; set; }
        public bool HasInherit { get; set; }
        public EnumPropertyCustomField(eSections inSection, string inDescrption, object inFlag, object inDefaultValue, bool inHasInherit) : base(inDescrption)
        {
            Section = inSection;
            Flag = inFlag as Enum;
            // A default that is not an enum becomes null rather than failing.
            DefaultValue = inDefaultValue as Enum;
            HasInherit = inHasInherit;
        } 
    }

    /// <summary>
    /// Subject-specific column set. The constructors hand the serialized values to the
    /// InternalPropsColumn base, and GetColumnType supplies the type of each known column.
    /// </summary>
    public class SubjectCustomColumns : InternalPropsColumn
    {
        /// <summary>
        /// Members take implicit numbers by position, so inserting one in the middle shifts the
        /// value of every later member. New members are therefore appended at the end, as the
        /// attributed ones are.
        /// </summary>
        public enum eColumns
        {
            BatteryLevel,
            DeviceModel,
            FollowupSurveyID,
            HasSilentRecordingAudio,
            QualityControlFlagNew,
            FlaggedByScriptComment,
            FlaggedByReviewComment,
            FlaggedByFakeGPSComment,
            FlaggedByShortOpenEnededAnswerComment,
            FlaggedByStaightLiningComment,
            OriginalUserID,
            FlaggedByRuntimeScriptErrorComment,
            ClockChangedMidRun,
            FlaggedByClockChangedComment,
            FlaggedByQuestionTakingTooLongComment,
            FlaggedByGPSTimeDifferenceDateComment,
            FlaggedByGPSTimeDifferenceStaleComment,
            CurrentSurveyLanguage,
            FlaggedByDeviceRootedComment,
            FlaggedByBacktrackingComment,
            FlaggedByGPSCapturedAtEndComment,
            FlaggedByPartialRacingComment,
            [CustomField("IdleDuration", "Idle Duration", typeof(int))]
            IdleDuration,
            [CustomField("NumberOfSessions", "Number Of Sessions", typeof(int))]
            NumberOfSessions,
            [CustomField("DeviceType", "Device Type", typeof(int))]
            DeviceType,

            [CustomField("LastUsedLanguage", "Last Used Language", typeof(string))]
            LastUsedLanguage,

            [CustomField("FlaggedByGPSAccuracyComment", "Flagged By GPS Accuracy Comment", typeof(string))]
            FlaggedByGPSAccuracyComment
        }

        /// <summary>
        /// Extra per-interview fields. Some carry only a Description, while the CustomData fields
        /// carry a SubjectCustomField tying them to a reviewer option. GetColumnType resolves
        /// members missing from its switch through that attribute. Position again fixes each
        /// member's number.
        /// </summary>
        public enum eInterviewExtraField
        {
            [System.ComponentModel.Description("Attempts Per Completed Interview")]
            AttemptsPerCompletedInterview,
            [System.ComponentModel.Description("Adherence To Methodology")]
            AdherenceToMethodology,
            [SubjectCustomField("CustomData1", "CustomData 1", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomData1, eUIPartsSubType.ShowInReviewer_CustomData1)]
            CustomData1,
            [SubjectCustomField("CustomData2", "CustomData 2", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomData2, eUIPartsSubType.ShowInReviewer_CustomData2)]
            CustomData2,
            [SubjectCustomField("CustomData3", "CustomData 3", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomData3, eUIPartsSubType.ShowInReviewer_CustomData3)]
            CustomData3,
            [SubjectCustomField("CustomData4", "CustomData 4", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomData4, eUIPartsSubType.ShowInReviewer_CustomData4)]
            CustomData4,
            [SubjectCustomField("CustomData5", "CustomData 5", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomData5, eUIPartsSubType.ShowInReviewer_CustomData5)]
            CustomData5,
            [SubjectCustomField("CustomData6", "CustomData 6", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomData6, eUIPartsSubType.ShowInReviewer_CustomData6)]
            CustomData6,
            [SubjectCustomField("CustomDataInt1", "CustomData Int 1", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataInt1, eUIPartsSubType.ShowInReviewer_CustomDataInt1)]
            CustomDataInt1,
            [SubjectCustomField("CustomDataInt2", "CustomData Int 2", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataInt2, eUIPartsSubType.ShowInReviewer_CustomDataInt2)]
            CustomDataInt2,
            [SubjectCustomField("CustomDataInt3", "CustomData Int 3", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataInt3, eUIPartsSubType.ShowInReviewer_CustomDataInt3)]
            CustomDataInt3,
            [SubjectCustomField("CustomDataInt4", "CustomData Int 4", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataInt4, eUIPartsSubType.ShowInReviewer_CustomDataInt4)]
            CustomDataInt4,
            [SubjectCustomField("CustomDataInt5", "CustomData Int 5", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataInt5, eUIPartsSubType.ShowInReviewer_CustomDataInt5)]
            CustomDataInt5,
            [SubjectCustomField("CustomDataInt6", "CustomData Int 6", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataInt6, eUIPartsSubType.ShowInReviewer_CustomDataInt6)]
            CustomDataInt6,

            [System.ComponentModel.Description("Stop Interview Comment")]
            InterviewStopComment,
            [System.ComponentModel.Description("Number Of Questions Coded With The Tracked Answer Code")]
            TrackedAnswerCodeNum,
            [System.ComponentModel.Description("Percent Of Questions Coded With The Tracked Answer Code Out Of The Relevant Questions")]                
            TrackedAnswerCodePercent,

            /// <summary>
            /// SimID has no attribute, so its type comes only from the explicit string case in
            /// GetColumnType.
            /// </summary>
            SimID,

            [SubjectCustomField("CustomDataPII1", "CustomData PII 1", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataPII1, eUIPartsSubType.ShowInReviewer_CustomDataPII1)]
            CustomDataPII1,
            [SubjectCustomField("CustomDataPII2", "CustomData PII 2", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataPII2, eUIPartsSubType.ShowInReviewer_CustomDataPII2)]
            CustomDataPII2,
            [SubjectCustomField("CustomDataPII3", "CustomData PII 3", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataPII3, eUIPartsSubType.ShowInReviewer_CustomDataPII3)]
            CustomDataPII3,
            [SubjectCustomField("CustomDataPIIInt1", "CustomData PII Int 1", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataPIIInt1, eUIPartsSubType.ShowInReviewer_CustomDataPIIInt1)]
            CustomDataPIIInt1,
            [SubjectCustomField("CustomDataPIIInt2", "CustomData PII Int 2", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataPIIInt2, eUIPartsSubType.ShowInReviewer_CustomDataPIIInt2)]
            CustomDataPIIInt2,
            [SubjectCustomField("CustomDataPIIInt3", "CustomData PII Int 3", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataPIIInt3, eUIPartsSubType.ShowInReviewer_CustomDataPIIInt3)]
            CustomDataPIIInt3,

            [SubjectCustomField("CustomData7", "CustomData 7", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomData7, eUIPartsSubType.ShowInReviewer_CustomData7)]
            CustomData7,                
            [SubjectCustomField("CustomData8", "CustomData 8", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomData8, eUIPartsSubType.ShowInReviewer_CustomData8)]
            CustomData8,                
            [SubjectCustomField("CustomData9", "CustomData 9", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomData9, eUIPartsSubType.ShowInReviewer_CustomData9)]
            CustomData9,                
            [SubjectCustomField("CustomData10", "CustomData 10", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomData10, eUIPartsSubType.ShowInReviewer_CustomData10)]
            CustomData10,                
            [SubjectCustomField("CustomData11", "CustomData 11", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomData11, eUIPartsSubType.ShowInReviewer_CustomData11)]
            CustomData11,                
            [SubjectCustomField("CustomData12", "CustomData 12", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomData12, eUIPartsSubType.ShowInReviewer_CustomData12)]
            CustomData12,
            [SubjectCustomField("CustomDataInt7", "CustomDataInt 7", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataInt7, eUIPartsSubType.ShowInReviewer_CustomDataInt7)]
            CustomDataInt7,                
            [SubjectCustomField("CustomDataInt8", "CustomDataInt 8", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataInt8, eUIPartsSubType.ShowInReviewer_CustomDataInt8)]
            CustomDataInt8,                
            [SubjectCustomField("CustomDataInt9", "CustomDataInt 9", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataInt9, eUIPartsSubType.ShowInReviewer_CustomDataInt9)]
            CustomDataInt9,                
            [SubjectCustomField("CustomDataInt10", "CustomDataInt 10", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataInt10, eUIPartsSubType.ShowInReviewer_CustomDataInt10)]
            CustomDataInt10,                
            [SubjectCustomField("CustomDataInt11", "CustomDataInt 11", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataInt11, eUIPartsSubType.ShowInReviewer_CustomDataInt11)]
            CustomDataInt11,                
            [SubjectCustomField("CustomDataInt12", "CustomDataInt 12", typeof(string), "", eCheckedProperties.ShowInReviewer_CustomDataInt12, eUIPartsSubType.ShowInReviewer_CustomDataInt12)]
            CustomDataInt12,
        }

        /// <summary>
        /// Values whose types are resolved in the ePrivateValues branch of GetColumnType or by the
        /// attribute fallback.
        /// </summary>
        public enum ePrivateValues
        {
            MDDStopSignal,
            MDDEndQuestion,
            [CustomField("MetersFromLastInterview", "Meters From Last Interview", typeof(int))]
            MetersFromLastInterview,
            [CustomField("SecondsFromLastInterview", "Seconds From Last Interview", typeof(int))]
            SecondsFromLastInterview,
        }

        /// <summary>
        /// True only for the six PII members: CustomDataPII1–3 and CustomDataPIIInt1–3. A new PII
        /// member must be added to this switch to be recognised.
        /// </summary>
        public static bool IsGDPRPIIInterviewExtraFields(eInterviewExtraField inField)
        {
            switch (inField)
            {
                case eInterviewExtraField.CustomDataPII1:
                case eInterviewExtraField.CustomDataPII2:
                case eInterviewExtraField.CustomDataPII3:
                case eInterviewExtraField.CustomDataPIIInt1:
                case eInterviewExtraField.CustomDataPIIInt2:
                case eInterviewExtraField.CustomDataPIIInt3:
                    return true;
                default:
                    break;
            }

            return false;
        }
        /// <summary>
        /// Resolves a column's CLR type in two stages. It first tries a switch on the enum's type,
        /// then falls back to the member's CustomField ValueType. Enums of any other type skip
        /// straight to the fallback. It returns null when neither stage matches and throws for
        /// non-enum arguments.
        /// </summary>
        public override Type GetColumnType<TEnum>(TEnum inColumnEnum)
        {
            Type lResult = null;
            if (inColumnEnum.GetType().IsEnum)
            {
                // Boxed as Enum so it can be cast to each concrete enum and passed to
                // CustomField.Get.
                Enum lEnum = inColumnEnum as Enum;
                if (inColumnEnum is eColumns)
                {
                    switch ((eColumns)lEnum)
                    {
                        case eColumns.DeviceModel:
                        case eColumns.FlaggedByScriptComment:
                        case eColumns.FlaggedByReviewComment:
                        case eColumns.FlaggedByFakeGPSComment:
                        case eColumns.FlaggedByShortOpenEnededAnswerComment:
                        case eColumns.FlaggedByStaightLiningComment:
                        case eColumns.OriginalUserID:
                        case eColumns.FlaggedByRuntimeScriptErrorComment:
                        case eColumns.FlaggedByClockChangedComment:
                        case eColumns.FlaggedByQuestionTakingTooLongComment:
                        case eColumns.FlaggedByGPSTimeDifferenceDateComment:
                        case eColumns.FlaggedByGPSTimeDifferenceStaleComment:
                        case eColumns.FlaggedByDeviceRootedComment:
                        case eColumns.FlaggedByBacktrackingComment:
                        case eColumns.FlaggedByGPSCapturedAtEndComment:
                        case eColumns.FlaggedByPartialRacingComment:
                        // Every eColumns member has an explicit case here, so the attribute
                        // fallback is not reached for this enum today. A new member needs a case
                        // or a CustomField attribute.
                        case eColumns.LastUsedLanguage:
                        case eColumns.FlaggedByGPSAccuracyComment:
                            lResult = typeof(string);
                            break;
                        case eColumns.BatteryLevel:
                        case eColumns.CurrentSurveyLanguage:
                        case eColumns.IdleDuration:
                        case eColumns.NumberOfSessions:
                        case eColumns.DeviceType:
                            lResult = typeof(int);
                            break;
                        case eColumns.FollowupSurveyID:
                            lResult = typeof(Guid);
                            break;
                        case eColumns.HasSilentRecordingAudio:
                        case eColumns.ClockChangedMidRun:
                            lResult = typeof(bool);
                            break;
                        case eColumns.QualityControlFlagNew:
                            lResult = typeof(long);
                            break;
                    }
                }
                else if (inColumnEnum is eInterviewExtraField)
                {
                    switch ((eInterviewExtraField)lEnum)
                    {
                        case eInterviewExtraField.AttemptsPerCompletedInterview:
                        case eInterviewExtraField.CustomDataInt1:
                        case eInterviewExtraField.CustomDataInt2:
                        case eInterviewExtraField.CustomDataInt3:
                        case eInterviewExtraField.CustomDataInt4:
                        case eInterviewExtraField.CustomDataInt5:
                        case eInterviewExtraField.CustomDataInt6:
                        case eInterviewExtraField.TrackedAnswerCodeNum:
                        case eInterviewExtraField.CustomDataPIIInt1:
                        case eInterviewExtraField.CustomDataPIIInt2:
                        case eInterviewExtraField.CustomDataPIIInt3:
                            lResult = typeof(int);
                            break;
                        case eInterviewExtraField.AdherenceToMethodology:
                            lResult = typeof(bool);
                            break;
                        case eInterviewExtraField.CustomData1:
                        case eInterviewExtraField.CustomData2:
                        case eInterviewExtraField.CustomData3:
                        case eInterviewExtraField.CustomData4:
                        case eInterviewExtraField.CustomData5:
                        case eInterviewExtraField.CustomData6:
                        case eInterviewExtraField.InterviewStopComment:
                        case eInterviewExtraField.SimID:
                        case eInterviewExtraField.CustomDataPII1:
                        case eInterviewExtraField.CustomDataPII2:
                        case eInterviewExtraField.CustomDataPII3:
                            lResult = typeof(string);
                            break;
                        // A percentage such as 12.5 needs a fractional type, unlike the count in
                        // TrackedAnswerCodeNum.
                        case eInterviewExtraField.TrackedAnswerCodePercent:
                            lResult = typeof(double);
                            break;
                        // Members without a case, such as CustomData7–12 and CustomDataInt7–12,
                        // take the ValueType from their SubjectCustomField attribute. For example,
                        // CustomDataInt7 resolves to string here.
                        default:
                            CustomField lField = CustomField.Get<CustomField>(lEnum);
                            if (lField != null)
                            {
                                lResult = lField.ValueType;
                            }
                            break;
                    }
                }
                else if (inColumnEnum is ePrivateValues)
                {
                    switch ((ePrivateValues)lEnum)
                    {
                        case ePrivateValues.MDDStopSignal:
                            lResult = typeof(int);
                            break;
                        case ePrivateValues.MDDEndQuestion:
                            lResult = typeof(string);
                            break;
                        // MetersFromLastInterview and SecondsFromLastInterview land here with a
                        // null result and are typed int by the fallback below.
                        default:
                            break;
                    }
                }

                // Second chance for any case still unresolved, including enums of other types
                // carrying CustomField. For eInterviewExtraField it repeats the lookup already
                // made in the default branch, so a member with neither a case nor an attribute
                // still ends as null.
                if (lResult == null)
                {
                    CustomField lField = CustomField.Get<CustomField>(lEnum);
                    if (lField != null)
                    {
                        lResult = lField.ValueType;
                    }
                }
            }
            else
            {
                // Reached when TEnum is not an enum, for example a string.
                throw new Exception("Unsupported Type!");
            }

            return lResult;
        }

        /// <summary>
        /// Parses the serialized column values through the base class.
        /// </summary>
        public SubjectCustomColumns(string inValues) : base(inValues) { }
        /// <summary>
        /// Builds from another instance through the base copy constructor.
        /// </summary>
        public SubjectCustomColumns(SubjectCustomColumns inValues) : base(inValues) { }
    }

    /// <summary>
    /// Flat, field-by-field snapshot of a subject's list-level data, filled by FromSubject. Several
    /// bool properties are views over bits in Flags or Flags2.
    /// </summary>
    public class SubjectHeader
    {
        public int ID;
        public string Name;
        public DateTime TimeStamp;
        public Guid SurveyID;
        public Guid SurveyorID;
        public Guid UniqueNum { get; set; }
        public bool Completed;
        public decimal InstanceID;
        public string UserUnique;
        /// <summary>
        /// Read-only view of one bit in Flags, tested through Utils.IsFlagSet with the flag widened
        /// to long.
        /// </summary>
        public bool HasFollowupChild
        {
            get
            {
                return Utils.IsFlagSet(Flags, (long)eSubjectFlags.HasFollowupChild);
            }
        }

        /// <summary>
        /// The getter tests the bit. The setter copies Flags to a local, lets Utils.UpdateFlags
        /// change it by reference using the flag cast to int, and stores the result back into
        /// Flags.
        /// </summary>
        public bool WasManuallyCompletedOnClient
        {
            get
            {
                return Utils.IsFlagSet(Flags, (long)eSubjectFlags.WasManuallyCompletedOnClient);
            }
            set
            {
                int lNewValue = Flags;
                Utils.UpdateFlags(ref lNewValue, (int)eSubjectFlags.WasManuallyCompletedOnClient, value);
                Flags = lNewValue;
            }
        }

        public bool IsReturned
        {
            get
            {
                return Utils.IsFlagSet(Flags, (long)eSubjectFlags.IsReturned);
            }
        }

        /// <summary>
        /// Reads Flags2, the long field, rather than Flags.
        /// </summary>
        public bool IsUploadAfterStopped
        {
            get
            {
                return Utils.IsFlagSet(Flags2, (long)eSubjectFlags2.IsUploadAfterStopped);
            }
        }

        /// <summary>
        /// Same read, update and write-back pattern on Flags as WasManuallyCompletedOnClient.
        /// </summary>
        public bool FirstTimeOpenedAfterReturned
        {
            get
            {
                return Utils.IsFlagSet(Flags, (long)eSubjectFlags.FirstTimeOpenedAfterReturned);
            }
            set
            {
                int lNewValue = Flags;
                Utils.UpdateFlags(ref lNewValue, (int)eSubjectFlags.FirstTimeOpenedAfterReturned, value);
                Flags = lNewValue;
            }
        }

        /// <summary>
        /// Same pattern on the SavedForSurveyor bit of Flags.
        /// </summary>
        public bool SavedForSurveyor
        {
            get
            {
                return Utils.IsFlagSet(Flags, (long)eSubjectFlags.SavedForSurveyor);
            }
            set
            {
                int lNewValue = Flags;
                Utils.UpdateFlags(ref lNewValue, (int)eSubjectFlags.SavedForSurveyor, value);
                Flags = lNewValue;
            }
        }

        /// <summary>
        /// Filtering takes precedence over completion. For example, FilteredOut 0 with Completed
        /// true gives Filtered. FilteredOut -1 with Completed false gives Partial, and -1 with true
        /// gives Completed.
        /// </summary>
        public eSubjectClientUIState UIState
        {
            get
            {
                eSubjectClientUIState lResult = eSubjectClientUIState.Completed;
                if (WasFilteredOut)
                {
                    lResult = eSubjectClientUIState.Filtered;
                }
                else
                {
                    if (!Completed)
                    {
                        lResult = eSubjectClientUIState.Partial;
                    }
                }
                return lResult;
            }
        }

        public bool WasFilteredOut
        {
            get
            {
                // Any non-negative value, including 0, counts as filtered out; only negative
                // values mean the subject was not filtered.
                return FilteredOut >= 0;
            }
        }
        /// <summary>
        /// Plain copies of the matching Subject values made by FromSubject; nothing here keeps them
        /// in sync afterwards.
        /// </summary>
        public string SubSubjStoreID;
        public string SubjStoreID;
        public int FilteredOut;
        public int Flags;
        public string SubjectData;
        public int SID;
        public int ServerID;
        public string IDForClientText
        {
            get
            {
                // -1 means no server ID yet, so "-" is shown in its place.
                if (ServerID != -1)
                {
                    return ServerID.ToString();
                }

                return "-";
            }
        }
        public int DeviceIndex;
        public int SurveyDeviceIndex;
        public int TaskID;
        /// <summary>
        /// A new SubjectCustomColumns parsed from the subject's string, so changing it does not
        /// touch the source Subject.
        /// </summary>
        public SubjectCustomColumns CustomColumns;
        /// <summary>
        /// Second flag set, held as a long while Flags is an int.
        /// </summary>
        public long Flags2;

        /// <summary>
        /// Copies each value from the subject, reading mName and mSurveyorID directly, and
        /// re-parses CustomColumnsAsString into a new column object. A null subject throws
        /// NullReferenceException at the first member access.
        /// </summary>
        public static SubjectHeader FromSubject(Subject inSubject)
        {
            SubjectHeader lResult = new SubjectHeader()
            {
                ID = inSubject.ID,
                Name = inSubject.mName,
                TimeStamp = inSubject.TimeStamp,
                SurveyID = inSubject.SurveyID,
                SurveyorID = inSubject.mSurveyorID,
                Completed = inSubject.Completed,
                InstanceID = inSubject.InstanceID,
                UserUnique = inSubject.UserUnique,
                SubSubjStoreID = inSubject.SubSubjStoreID,
                SubjStoreID = inSubject.SubjStoreID,
                FilteredOut = inSubject.FilteredOut,
                Flags = inSubject.Flags,
                SubjectData = inSubject.SubjectData,
                SID = inSubject.SID,
                ServerID = inSubject.ServerID,
                DeviceIndex = inSubject.DeviceIndex,
                SurveyDeviceIndex = inSubject.SurveyDeviceIndex,
                TaskID = inSubject.TaskID,
                CustomColumns = new SubjectCustomColumns(inSubject.CustomColumnsAsString),
                Flags2 = inSubject.Flags2,
                UniqueNum = inSubject.UniqueNum
            };

            return lResult;
        }

        /// <summary>
        /// Delegates to Subject's static formatter, passing SID together with DeviceIndex.
        /// </summary>
        public string GetDisplayDeviceIndex()
        {
            return Subject.GetDisplayDeviceIndex(SID, DeviceIndex);
        }

        /// <summary>
        /// Same as GetDisplayDeviceIndex but uses SurveyDeviceIndex.
        /// </summary>
        public string GetSurveyDisplayDeviceIndex()
        {
            return Subject.GetSurveyDisplayDeviceIndex(SID, SurveyDeviceIndex);
        }
    }
}
