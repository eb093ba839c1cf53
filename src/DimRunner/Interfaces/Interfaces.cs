/*
 * Declares the object model an interview script works against: the interview and its info,
 * questions with categories, responses and validation, labels, styles, navigations, save points,
 * properties, sample records, and the host-side running interview and engine. Most collection
 * interfaces pair IEnumerable<T> with a Count and an indexer that takes object, so items can be
 * reached by any key type the implementation accepts. Several members return IBlackHole, whose
 * only member converts to a requested Type under a given culture. Enum types come from DimEnums
 * through the aliases at the top.
 */
using DimRunner.BaseObjects.MDM;
using DimRunner.Interfaces.MDM;
using DimRunner;
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using SurveyToGo.Dimensions.Runner;
using System.ComponentModel;
using AudioControlPositions = SurveyToGo.Dimensions.Runner.DimEnums.AudioControlPositions;
using RecordModes = SurveyToGo.Dimensions.Runner.DimEnums.RecordModes;
using OrderConstants = SurveyToGo.Dimensions.Runner.DimEnums.OrderConstants;
using BorderStyles = SurveyToGo.Dimensions.Runner.DimEnums.BorderStyles;
using ControlTypes = SurveyToGo.Dimensions.Runner.DimEnums.ControlTypes;
using GlobalQuestionPositions = SurveyToGo.Dimensions.Runner.DimEnums.GlobalQuestionPositions;
using InterviewStatus = SurveyToGo.Dimensions.Runner.DimEnums.InterviewStatus;
using LogLevels = SurveyToGo.Dimensions.Runner.DimEnums.LogLevels;
using TerminateStatus = SurveyToGo.Dimensions.Runner.DimEnums.TerminateStatus;
using OffPathDataModes = SurveyToGo.Dimensions.Runner.DimEnums.OffPathDataModes;
using InterviewModes = SurveyToGo.Dimensions.Runner.DimEnums.InterviewModes;
using NavigationTypes = SurveyToGo.Dimensions.Runner.DimEnums.NavigationTypes;
using DataTypeConstants = SurveyToGo.Dimensions.Runner.DimEnums.DataTypeConstants;
using QuestionTypes = SurveyToGo.Dimensions.Runner.DimEnums.QuestionTypes;
using PostReturnTypes = SurveyToGo.Dimensions.Runner.DimEnums.PostReturnTypes;
using Alignments = SurveyToGo.Dimensions.Runner.DimEnums.Alignments;
using CursorTypes = SurveyToGo.Dimensions.Runner.DimEnums.CursorTypes;
using ElementAlignments = SurveyToGo.Dimensions.Runner.DimEnums.ElementAlignments;
using ImagePositions = SurveyToGo.Dimensions.Runner.DimEnums.ImagePositions;
using Orientations = SurveyToGo.Dimensions.Runner.DimEnums.Orientations;
using VerticalAlignments = SurveyToGo.Dimensions.Runner.DimEnums.VerticalAlignments;
using ValidateActions = SurveyToGo.Dimensions.Runner.DimEnums.ValidateActions;

namespace DimRunner.Interfaces
{
    /// <summary>
    /// InputLCID and OutputLCID are optional and take 0 when a caller omits them.
    /// </summary>
    public interface IApplicationIntrinsics
    {
        object ApplicationScriptEngine { get; }
        object GetApplicationIntrinsicVariables(string Project, string ScriptName, [IDispatchConstant] object MDMDocument, int InputLCID = 0, int OutputLCID = 0);
    }

    /// <summary>
    /// Exposes one script's name, source text, and file with its starting line. HasSourceFile and
    /// IsParsed are read-only flags, and Parse and AttachDebugger are the only methods.
    /// </summary>
    public interface IApplicationScriptDebug
    {
        void AttachDebugger(object Debugger);
        bool HasSourceFile { get; }
        bool IsParsed { get; }
        string Name { get; }
        void Parse();
        string Source { get; }
        string SourceFile { get; }
        int SourceFileStartLine { get; }
    }

    /// <summary>
    /// Enumerates the scripts and also indexes them by an object key, so a single indexer serves
    /// whatever key types the implementation supports.
    /// </summary>
    public interface IApplicationScriptsDebug : IEnumerable<IApplicationScriptDebug>
    {
        int Count { get; }
        IApplicationScriptDebug this[object Index] { get; }
    }

    public interface IApplicationScriptSiteDebug
    {
        IApplicationScriptsDebug ApplicationScripts { get; }
        object DebugLogger { get; }
    }

    /// <summary>
    /// IsEmpty is read-only and the other members are settable. Record takes a RecordModes value,
    /// and both control positions take an AudioControlPositions value.
    /// </summary>
    public interface IAudioStyle
    {
        bool IsEmpty { get; }
        string Name { get; set; }
        AudioControlPositions PlayControlPosition { get; set; }
        RecordModes Record { get; set; }
        AudioControlPositions RecordControlPosition { get; set; }
    }

    /// <summary>
    /// The single member takes a target Type and a CultureInfo and returns object, so a caller must
    /// cast the result. IInterview, IResponse and IValidation expose some members only through this
    /// type.
    /// </summary>
    public interface IBlackHole
    {
        object ChangeType(Type type, System.Globalization.CultureInfo culture);
    }

    /// <summary>
    /// Order can be read and set, while OrderAll is read-only. The indexer both reads and replaces
    /// items and is typed object rather than ICategory.
    /// </summary>
    public interface ICategories : IEnumerable<ICategory>
    {
        int Count { get; }
        object Filter { get; set; }
        OrderConstants Order { get; set; }
        OrderConstants OrderAll { get;}
        object this[object Index] { get; set; }
    }


    /// <summary>
    /// A category enumerates its own child categories and also exposes them through Categories and
    /// an indexer, while Parent points back up, so categories form a tree. Value is an array of
    /// objects rather than a single value.
    /// </summary>
    public interface ICategory : IEnumerable<ICategory>
    {
        int Attributes { get; }
        ICategories Categories { get; }
        int CategoryType { get; }
        int Count { get; }
        object Factor { get; }
        object Filter { get; set; }
        string FullName { get; }
        int Index { get; }
        string KeyCode { get; }
        ILabel Label { get; }
        string Name { get; }
        OrderConstants Order { get; set; }
        IQuestion OtherQuestion { get; }
        ICategory Parent { get; }
        object Properties { get; }
        IStyle Style { get; }
        object this[object Index] { get; set; }
        object [] Value { get; }
        string TextForSort { get; }
    }

    /// <summary>
    /// Pairs a Label style with a Style, and both are read-only.
    /// </summary>
    public interface ICategoryStyle
    {
        IStyle Label { get; }
        IStyle Style { get; }
    }

    public interface ICategoryStyles : IEnumerable<ICategoryStyle>
    {
        int Count { get; }
        ICategoryStyle this[object Index] { get; }
    }

    /// <summary>
    /// Borders and padding come as a shorthand property plus one property per side, such as
    /// BorderColor beside BorderTopColor and Padding beside PaddingTop. Height and Width are
    /// strings, while border widths and padding are ints.
    /// </summary>
    public interface ICellStyle
    {
        string BgColor { get; set; }
        string BorderBottomColor { get; set; }
        BorderStyles BorderBottomStyle { get; set; }
        int BorderBottomWidth { get; set; }
        string BorderColor { get; set; }
        string BorderLeftColor { get; set; }
        BorderStyles BorderLeftStyle { get; set; }
        int BorderLeftWidth { get; set; }
        string BorderRightColor { get; set; }
        BorderStyles BorderRightStyle { get; set; }
        int BorderRightWidth { get; set; }
        BorderStyles BorderStyle { get; set; }
        string BorderTopColor { get; set; }
        BorderStyles BorderTopStyle { get; set; }
        int BorderTopWidth { get; set; }
        int BorderWidth { get; set; }
        int ColSpan { get; set; }
        string Height { get; set; }
        bool IsEmpty { get; }
        int Padding { get; set; }
        int PaddingBottom { get; set; }
        int PaddingLeft { get; set; }
        int PaddingRight { get; set; }
        int PaddingTop { get; set; }
        int RepeatHeader { get; set; }
        int RepeatSideHeader { get; set; }
        int RowSpan { get; set; }
        string Width { get; set; }
        bool Wrap { get; set; }
    }

    public interface IControlStyle
    {
        string Accelerator { get; set; }
        bool IsEmpty { get; }
        bool ReadOnly { get; set; }
        ControlTypes Type { get; set; }
    }

    /// <summary>
    /// GetDefaultStylesXML returns object, and its overload takes UseCascadedStyles.
    /// </summary>
    public interface IDefaultStyles
    {
        ICategoryStyles Categories { get; }
        IStyle Default { get; }
        IStyles Grids { get; }
        IStyles Labels { get; }
        IStyle Navigation { get; }
        IQuestionStyles Questions { get; }
        object GetDefaultStylesXML();
        object GetDefaultStylesXML(bool UseCascadedStyles);
    }

    public interface IFontStyle
    {
        int Effects { get; set; }
        string Family { get; set; }
        bool IsEmpty { get; }
        int Size { get; set; }
    }

    /// <summary>
    /// Add takes an optional Index that defaults to -1 when omitted and returns an IQuestion.
    /// Remove and the indexer take an object key.
    /// </summary>
    public interface IGlobalQuestions : IEnumerable<IQuestion>
    {
        int Count { get; }
        IQuestion Add(IQuestion Question, int Index = -1);
        void Clear();
        IQuestion this[object Index] { get; }
        void Remove(object Index);
    }

    /// <summary>
    /// GlobalQuestions, NextPage, Objects, Texts and Title are typed as IBlackHole, so a caller
    /// converts them through ChangeType to reach a concrete type. GlobalQuestionPos and
    /// GlobalQuestionPosition are separate members of the same enum type.
    /// </summary>
    public interface IInterview
    {
        bool AutoSelectOther { get; set; }
        ILabels Banners { get; }
        string BannerTemplate { get; set; }
        string Context { get; set; }
        IDefaultStyles DefaultStyles { get; }
        ILabels Errors { get; }
        string ErrorTemplate { get; set; }
        GlobalQuestionPositions GlobalQuestionPos { get; set; }
        GlobalQuestionPositions GlobalQuestionPosition { get; set; }
        IBlackHole GlobalQuestions { get; }
        string GridTemplate { get; set; }
        IInterviewInfo Info { get; }
        InterviewStatus InterviewStatus { get; }
        string LabelType { get; set; }
        string Language { get; set; }
        string LayoutTemplate { get; set; }
        int Locale { get; set; }
        IDocument MDM { get; }
        object MessagesDocument { get; }
        bool MustAnswer { get; set; }
        string NavBarTemplate { get; set; }
        INavigations Navigations { get; }
        IBlackHole NextPage { get; }
        IBlackHole Objects { get; }
        OffPathDataModes OffPathDataMode { get; set; }
        IQuestions Pages { get; }
        string ProjectName { get; }
        IProperties Properties { get; }
        IQuestions Questions { get; }
        string QuestionTemplate { get; set; }
        object QuotaEngine { get; }
        string RoutingContext { get; }
        IInterviewSampleRecord SampleRecord { get; }
        ISavePoints SavePoints { get; }
        string SessionToken { get; }
        IBlackHole Texts { get; }
        IBlackHole Title { get; }
        string Version { get; }
        void Log(string Message);
        void Log(string Message, LogLevels Level);
        void SnapForward();
        void Suspend();
        /// <summary>
        /// The Terminate overloads add Signal, then WriteData, then Status, so Status can only be
        /// given together with the two arguments before it.
        /// </summary>
        void Terminate();
        void Terminate(int Signal);
        void Terminate(int Signal, bool WriteData);
        void Terminate(int Signal, bool WriteData, TerminateStatus Status);
    }

    /// <summary>
    /// ApplicationIntrinsics and ScriptEngine are typed object, and ParseOptions is the only
    /// settable member.
    /// </summary>
    public interface IInterviewEngine
    {
        object ApplicationIntrinsics { get; }
        bool IsLicensed { get; }
        string Name { get; }
        int ParseOptions { get; set; }
        object ScriptEngine { get; }
    }

    /// <summary>
    /// ElapsedTime is a DateTime rather than a span. The seeds, counters, start time and server
    /// time are read-only, while User1 to User9 are nine settable string slots.
    /// </summary>
    public interface IInterviewInfo
    {
        string BatchID { get; set; }
        string BatchName { get; set; }
        string Browser { get; }
        IProperties BrowserCapabilities { get; }
        object[] DataEntryMode { get; }
        DateTime ElapsedTime { get; }
        int EstimatedPages { get; set; }
        int EstimatedProgress { get; set; }
        string InterviewerID { get; }
        int InterviewerTimeZone { get; set; }
        InterviewModes InterviewMode { get; }
        bool IsAutoAnswer { get; }
        bool IsDebug { get; }
        bool IsRemoved { get; set; }
        bool IsRestart { get; }
        bool IsReview { get; }
        bool IsTest { get; set; }
        string LastAsked { get; }
        DateTime LastAskedTime { get; }
        int MaxOpcodesExecuted { get; set; }
        int MaxQuestionsOnReplay { get; set; }
        int MaxTestErrors { get; set; }
        object[] Origin { get; }
        string OriginName { get; }
        int PagesAnswered { get; }
        int PagesAsked { get; }
        int RandomSeed { get; }
        string Renderer { get; set; }
        string RespondentID { get; }
        int RespondentTimeZone { get; set; }
        int ReversalSeed { get; }
        int RotationSeed { get; }
        int Serial { get; set; }
        DateTime ServerTime { get; }
        int ServerTimeZone { get; }
        DateTime StartTime { get; }
        int Timeouts { get; }
        bool UseKeyCodes { get; set; }
        bool UsePlayerNavigation { get; set; }
        string User1 { get; set; }
        string User2 { get; set; }
        string User3 { get; set; }
        string User4 { get; set; }
        string User5 { get; set; }
        string User6 { get; set; }
        string User7 { get; set; }
        string User8 { get; set; }
        string User9 { get; set; }
    }

    /// <summary>
    /// Log defaults Levels and Id to 1, and LogEvent defaults Level to 1. LogThis and LogThisEx
    /// take the Id first, and LogThisEx adds Levels.
    /// </summary>
    public interface IInterviewLog
    {
        string InterviewID { get; set; }
        bool IsActive { get; }
        bool IsTraceEnabled { get; }
        void Log(string Entry, int Levels = 1, int Id = 1);
        void LogEvent(string Entry, int Level = 1);
        void LogThis(int Id, string Entry);
        void LogThisEx(int Id, string Entry, int Levels);
        void Trace(string Entry, int Id = 1);
        string Project { get; set; }
        string RespondentID { get; set; }
    }

    /// <summary>
    /// A field's Value can be set, while its Name is read-only.
    /// </summary>
    public interface IInterviewSampleField
    {
        string Name { get; }
        object Value { get; set; }
    }

    public interface IInterviewSampleRecord : IEnumerable<IInterviewSampleField>
    {
        int Count { get; }
        IInterviewSampleField this[object Index] { get; }
    }

    /// <summary>
    /// Text is settable, while Name, Style and Inserts are read-only.
    /// </summary>
    public interface ILabel
    {
        ILabelInserts Inserts { get; }
        string Name { get; }
        IStyle Style { get; }
        string Text { get; set; }
    }

    public interface ILabelInsert
    {
        string Name { get; }
        string Text { get; set; }
    }

    /// <summary>
    /// Extends only the non-generic IEnumerable, so foreach over it yields object and each item
    /// needs a cast to ILabelInsert, unlike the typed indexer.
    /// </summary>
    public interface ILabelInserts : IEnumerable
    {
        int Count { get; }
        ILabelInsert this[object Index] { get; }
    }

    /// <summary>
    /// Add stores an existing ILabel under Name, while AddNew takes Name and Text and returns an
    /// ILabel.
    /// </summary>
    public interface ILabels : IEnumerable<ILabel>
    {
        int Count { get; }
        void Add(string Name, ILabel pLabel);
        ILabel AddNew(string Name, string Text);
        void Clear();
        ILabel this[object Index] { get; }
        void Remove(object Index);
    }

    /// <summary>
    /// Parent is write-only, so a navigation can be given its owning collection but does not expose
    /// it.
    /// </summary>
    public interface INavigation
    {
        ILabel Label { get; set; }
        INavigations Parent { set; }
        IStyle Style { get; }
        ISavePoints Targets { get; }
        NavigationTypes Type { get; }
    }

    /// <summary>
    /// Add takes an object key and returns an INavigation. Default and LastSelected each hold a
    /// NavigationTypes value.
    /// </summary>
    public interface INavigations : IEnumerable<INavigation>
    {
        INavigation Add(object Index);
        int Count { get; }
        NavigationTypes Default { get; set; }
        NavigationTypes LastSelected { get; set; }
        void Remove(object Index);
        INavigation this[object Index] { get; }
    }

    /// <summary>
    /// Label can be replaced, but Title is read-only. Banners and Errors are ILabels collections,
    /// as on IInterview.
    /// </summary>
    public interface INextPage
    {
        ILabels Banners { get; }
        ILabels Errors { get; }
        ILabel Label { get; set; }
        string Language { get; set; }
        string LayoutTemplate { get; set; }
        bool MustAnswer { get; set; }
        INavigations Navigations { get; }
        string RoutingContext { get; }
        IStyles Styles { get; }
        ILabel Title { get; }
    }

    public interface IObject
    {
        string Name { get; }
        object Value { get; }
    }

    /// <summary>
    /// Items are added by name with AddNew and reached through the object indexer, and Name(Index)
    /// returns the name for a given key.
    /// </summary>
    public interface IObjects : IEnumerable<IObject>
    {
        void AddNew(string bstrName, object Object);
        void Clear();
        int Count { get; }
        string Name(object Index);
        void Remove(object Index);
        object this[object Index] { get; }
    }

    /// <summary>
    /// Load and Save both take the XML element as object, so the element type is left to the
    /// implementation.
    /// </summary>
    public interface IPersistXMLDOM
    {
        void Load(object Element);
        void Save(object Element);
    }

    /// <summary>
    /// Items are read through the Item method rather than an indexer. Copy is a property that
    /// returns an IProperties, and CopyTo writes into a collection the caller supplies.
    /// </summary>
    public interface IProperties : IEnumerable<IProperty>
    {
        void Add(IProperty Property);
        void CopyTo(IProperties Properties);
        IProperty CreateProperty();
        int Count { get; }
        IProperties Copy { get; }
        IProperty Item(object Index);
        void Remove(IProperty Property);
    }


    public interface IProperty
    {
        void CopyTo(IProperty Property);
        IProperty Copy { get; }
        string Name { get; set; }
        object Value { get; set; }
    }

    /// <summary>
    /// Ask and Show take params object[] LabelArgs, so they accept any number of arguments,
    /// including none. A question also enumerates as object, and its indexer, Exists and Delete
    /// take object keys.
    /// </summary>
    public interface IQuestion : IEnumerable<object>
    {
        void Ask(params object[] LabelArgs);
        string BuildDBFilter();
        string BuildDBFilter(string bstrFieldName);
        ILabels Banners { get; }
        string BannerTemplate { get; set; }
        ICategories Categories { get; }
        ICategories Codes { get; }
        void ClearOffPathResponse();
        int Count { get; }
        void Delete(object vtIndex);
        string DBFilter { get; set; }
        ILabels Errors { get; }
        string ErrorTemplate { get; set; }
        bool Exists(object vtIndex);
        IQuestionInfo Info { get; }
        bool IsDBQuestion { get; }
        ILabel Label { get; }
        string LayoutTemplate { get; set; }
        bool MustAnswer { get; set; }
        string NavBarTemplate { get; set; }
        ICategories OtherCategories { get; }
        IQuestion ParentQuestion { get; }
        object Properties { get; }
        void Preserve();
        DataTypeConstants QuestionDataType { get; }
        object QuestionFilter { get; set; }
        string QuestionFullName { get; }
        string QuestionName { get; }
        OrderConstants QuestionOrder { get; set; }
        string QuestionTemplate { get; set; }
        QuestionTypes QuestionType { get; }
        IResponse Response { get; }
        void Show(params object[] LabelArgs);
        IStyle Style { get; }
        object this[object Index] { get; }
        IValidation Validation { get; }
    }

    /// <summary>
    /// OffPathResponse can be set, while OffPathCodedResponse and all the counts are read-only.
    /// </summary>
    public interface IQuestionInfo
    {
        int AnswerCount { get; }
        int AskCount { get; }
        int ErrorCount { get; }
        bool IsOnPath { get; }
        object OffPathCodedResponse { get; }
        object OffPathResponse { get; set; }
        int OnPathAnswerCount { get; }
    }

    public interface IQuestionStyle
    {
        ICategoryStyles Categories { get; }
        IStyles Labels { get; }
        IStyle Style { get; }
    }

    public interface IQuestionStyles : IEnumerable<IQuestionStyle>
    {
        int Count { get; }
        IQuestionStyle this[object Index] { get; }
    }

    public interface IQuestions : IEnumerable<IQuestion>
    {
        int Count { get; }
        IQuestion this[object Index] { get; }
    }

    /// <summary>
    /// ValueAsCatchProp is write-only. ValueObj is typed IBlackHole, while Value, RawValue, Coded,
    /// Default and Initial are plain object.
    /// </summary>
    public interface IResponse
    {
        object Coded { get; set; }
        DataTypeConstants DataType { get; set; }
        object Default { get; set; }
        object Initial { get; set; }
        bool IsDirty { get; set; }
        string Label { get; }
        string Name { get; }
        IResponses Other { get; }
        object RawValue { get; set; }
        object Value { get; set; }
        IBlackHole ValueObj { get; set; }
        object ValueAsCatchProp {  set; }

    }

    /// <summary>
    /// Unlike most collections here, the indexer has a setter, and it is typed object.
    /// </summary>
    public interface IResponses : IEnumerable<IResponse>
    {
        int Count { get; }
        object this[object Index] { get; set; }
    }

    /// <summary>
    /// InterviewStatus is written here with its full name and is the same type as the
    /// InterviewStatus alias above.
    /// </summary>
    public interface IRunningInterview
    {
        void BindQuestionToIdentifier(object Identifier);
        void Close();
        void FireOnInterviewEnd();
        object GenerateEndOfInterviewText(PostReturnTypes ReturnType);
        object Post(object Event, PostReturnTypes ReturnType);
        void Replay();
        void Stop();
        object ApplicationScriptSiteDebug { get; }
        object CacheSubscription { get; }
        IQuestion CurrentQuestion { get; }
        bool HasSampleRecord { get;} 
        int InputLocaleId { get; }
        string InterviewerSessionToken { get; set; }
        IProperties InterviewProperties { get; }
        IInterview InterviewScriptingObject { get; }
        object InterviewScriptProgram { get; }
        SurveyToGo.Dimensions.Runner.DimEnums.InterviewStatus InterviewStatus { get; }
        int LicenseHandle { get; set; }
        object MDMDocument { get; }
        object MessagesDocument { get; }
        int OutputLocaleId { get; }
        string ProjectName { get; }
        object QuotaEngine { get; set; }
        string SampleRecordXML { get; set; }
        object SampleRecordXMLDocument { get; set; }
        string SessionToken { get; }
        int TerminateSignal { get; }
        bool ValidateResponses { get; set; }
    }

    /// <summary>
    /// Remove, GetTimedOutInterview and RemoveTimedOutInterview each return an IRunningInterview,
    /// while Add takes one and returns nothing.
    /// </summary>
    public interface IRunningInterviews : IEnumerable<IRunningInterview>
    {
        void Add(IRunningInterview Interview);
        IRunningInterview GetTimedOutInterview();
        IRunningInterview Remove(object Index);
        IRunningInterview RemoveTimedOutInterview();
        int Count { get; }
        IRunningInterview this[object Index] { get; }
    }

    public interface ISavePoint
    {
        void Go();
        string Label { get; }
        string Name { get; }
    }

    /// <summary>
    /// UseQuestionLabels is the only settable member, and items are read through Count, the object
    /// indexer or enumeration.
    /// </summary>
    public interface ISavePoints : IEnumerable<ISavePoint>
    {
        int Count { get; }
        ISavePoint this[object Index] { get; }
        bool UseQuestionLabels { get; set; }
    }

    public interface IStandardTexts
    {
        string EndOfInterview { get; set; }
        string InterviewStopped { get; set; }
    }

    /// <summary>
    /// CopyTo has an overload that takes AllCascadedStyles, and Parent is read-only. Audio, Cell,
    /// Control and Font are read-only sub-style objects whose own members are settable.
    /// </summary>
    public interface IStyle
    {
        void CopyTo(IStyle Destination);
        void CopyTo(IStyle Destination, bool AllCascadedStyles);
        Alignments Align { get; set; }
        IAudioStyle Audio { get; }
        string BgColor { get; set; }
        ICellStyle Cell { get; }
        string Color { get; set; }
        int Columns { get; set; }
        IControlStyle Control { get; }
        CursorTypes Cursor { get; set; }
        ElementAlignments ElementAlign { get; set; }
        IFontStyle Font { get; }
        string Height { get; set; }
        bool Hidden { get; set; }
        string Image { get; set; }
        ImagePositions ImagePosition { get; set; }
        int Indent { get; set; }
        bool IsEmpty { get; }
        Orientations Orientation { get; set; }
        IStyle Parent { get; }
        int Rows { get; set; }
        bool UseCascadedStyles { get; set; }
        VerticalAlignments VerticalAlign { get; set; }
        string Width { get; set; }
        int ZIndex { get; set; }
    }

    public interface IStyles : IEnumerable<IStyle>
    {
        int Count { get; }
        IStyle this[object Index] { get; }
    }

    /// <summary>
    /// Validate has a no-argument overload and one that takes a ValidateActions value, and both
    /// return bool. Options is typed IBlackHole.
    /// </summary>
    public interface IValidation
    {
        string Function { get; set; }
        object MaxValue { get; set; }
        object MinValue { get; set; }
        IBlackHole Options { get; }
        int Precision { get; set; }
        int Scale { get; set; }
        string ValidateExpression { get; set; }

        bool Validate();
        bool Validate(ValidateActions Action);
    }

    public interface IValidationOption
    {
        string Name { get; }
        object Value { get; set; }
    }

    public interface IValidationOptions : IEnumerable<IValidationOption>
    {
        int Count { get; }
        IValidationOption this[object Index] { get; }
    }

    /// <summary>
    /// The indexer is keyed by a bool named IsDirty rather than by a position. AppendChunk and
    /// GetChunk move data in parts, and GetChunk takes a size.
    /// </summary>
    public interface IValue
    {
        void AppendChunk(object Data);
        void Clear();
        object GetChunk(int lSize);
        IValueAttributes Attributes { get; }
        bool IsDirty { get; set; }
        object this[bool IsDirty] { get; set; }
        DataTypeConstants Type { get; set; }
    }

    public interface IValueAttribute
    {
        string Name { get;}
        object Value { get; }
    }

    public interface IValueAttributes : IEnumerable<IValueAttribute>
    {
        int Count { get; }
        IValueAttribute this[object Index] { get; }
    }
}
