using System.Data;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Tests
{
    /// <summary>An engine over a survey and one subject, for the QC rules and the script runner.</summary>
    internal class TestEngine : ExecuteEngine
    {
        public TestEngine(Survey inSurvey, Subject inSubject)
        {
            mSurvey = inSurvey;
            mCurrSubject = inSubject;
        }

        public override string DimensionsPlatform { get { return string.Empty; } }
        protected override bool HandleSurveyorMeasurements(Subject inCurrSubject, ILocation inLocation, bool inLocationUpdate) { return false; }
        protected override bool ShouldUseHTML() { return false; }
        protected override void DoNavigate(IdxChangeEventArgs inNavParams) { }
        protected internal override string GetEEString(eExecuteEngineStrings inString) { return inString.ToString(); }
        protected override int GetBucketCount(int inBucketID, int inIgnoreSubjectID) { return 0; }
        protected override DataTable GetDataTable(string inPath, string inPassword, string inQuery, out string outError) { outError = null; return null; }
        public override string GetSurveyText(eUIPartsSubType inText) { return string.Empty; }
        public override IVariables Globals { get { return null; } }
        public override IVariables SurveyGlobals { get { return null; } }
        public override IVariables UserGlobals { get { return null; } }
        public override IVariables SurveyUserGlobals { get { return null; } }
        public override IDownloadMgr GetDownLoadMgr() { return null; }
        public override string FixLocalPath(string inPath) { return inPath; }
        public override object ParseJson(string inJson) { return null; }
        public override object ParseXml(string inXml) { return null; }
        public override void ShowInterviewSummary() { }
        public override DisplayInfo GetDisplayInfo() { return null; }
        public override bool DisableAutomaticGPSUpdates { get; set; }
        public override string[] GetAttachedFiles(int inQuesIndex, string inIterID) { return new string[0]; }
        public override string[] GetAttachedFilesNames(int inQuesIndex, string inIterID) { return new string[0]; }
        public override int GetAttachedFilesCount() { return 0; }
        public override int GetAttachedFilesCount(int inQuesIndex, string inIterID) { return 0; }
        public override int GetAttachmentSizeInKB(string inAttachName) { return 0; }
        public override int GetRecordingLengthInSeconds(string inAttachName) { return 0; }
        public override int ISubjectAdditionalData_GetAttachedFilesCount(int inSubjectID, int inQuesID, string inIterationValue) { return 0; }
        public override void ViewAttachment(string inAttachmentName) { }
    }
}
