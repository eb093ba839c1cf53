using System;
using System.Linq;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    /// <summary>
    /// Script wrapper that forwards child-survey calls to the runner's engine without checking
    /// arguments.
    /// </summary>
    public class DimChildMgr :DimWrapper
    {
        public DimChildMgr(DimScriptRunner inRunner):base(inRunner)
	    {
	    }
        /// <summary>
        ///  Returns an array of child survey IDs of completed child surveys from the current parent survey.
        /// </summary>
        /// <param name="inChildName"></param>
        /// <returns></returns>
        public int[] GetCompleteChildren(string inChildName)
        {
            // The two flags select complete-only; GetIncompleteChildren passes them the other way
            // round.
            return Runner.Engine.GetChildSurveys(inChildName, true, false);
        }

        /// <summary>
        ///  Returns an array of child survey IDs of incomplete child surveys from the current parent survey
        /// </summary>
        /// <param name="inChildName"></param>
        /// <returns></returns>
        public int[] GetIncompleteChildren(string inChildName)
        {
            return Runner.Engine.GetChildSurveys(inChildName, false, true);
        }

        /// <summary>
        ///  Deletes the unsent child survey specified by the child ID.
        /// </summary>
        /// <param name="inChildName"></param>
        /// <param name="inChildID"></param>
        public void DeleteChildSurvey(string inChildName, int inChildID)
        {
            Runner.Engine.DeleteChildSurvey(inChildName, inChildID);
        }
        public int FillChildSurveyNamesList(IListSource ioList)
        {
            return Runner.Engine.FillListFromChildSurveysNames(ioList);
        }
        public int FillChildList(IListSource ioList, string inChildName, bool inIncludeComplete, bool inIncludeIncomplete)
        {
            return Runner.Engine.FillListFromChildSurveys(ioList, inChildName, inIncludeComplete, inIncludeIncomplete);
        }
        /// <summary>
        /// Overloads exist so scripts can omit the parameter object; a missing one is passed to the
        /// engine as null.
        /// </summary>
        public void EditChildSurvey(string inChildName, int inChildID)
        {
            EditChildSurvey(inChildName, inChildID, null);
        }

        public void EditChildSurvey(string inChildName, int inChildID, DimSTGVariablesRO inExternalParams)
        {
            Runner.Engine.EditChildSurvey(inChildName, inChildID, inExternalParams != null ? inExternalParams.InnerObject : null);
        }
        public void StartChildSurvey(string inChildName)
        {
            StartChildSurvey(inChildName, null);
        }
        public void StartChildSurvey(string inChildName, DimSTGVariablesRO inParams)
        {
            Runner.Engine.StartChildSurvey(inChildName, inParams != null ? inParams.InnerObject : null);
        }
        public void MoveToChildSurvey(string inChildName)
        {
            // -1 is passed as the last engine argument by both overloads; scripts cannot set it.
            Runner.Engine.MoveToChildSurvey(inChildName, null, -1);
        }
        public void MoveToChildSurvey(string inChildName, DimSTGVariablesRO inParams)
        {
            Runner.Engine.MoveToChildSurvey(inChildName, inParams != null ? inParams.InnerObject : null, -1);
        }

        /// <summary>
        /// Passes a null name to the engine; the other overload passes the script's name.
        /// </summary>
        public int GetChildSurveyCount()
        {
            return Runner.Engine.GetChildSurveyCount(null);
        }
        public int GetChildSurveyCount(string inChildName)
        {
            return Runner.Engine.GetChildSurveyCount(inChildName);
        }
        /// <summary>
        /// Null from the engine stays null, not an empty wrapper.
        /// </summary>
        public DimChildSurveyResult GetChildSurvey(int inChildID)
        {
            IChildSurveyResult lResult = Runner.Engine.GetChildSurvey(inChildID);
            return lResult == null ? null : new DimChildSurveyResult(Runner, lResult);
        }
    }
    /// <summary>
    /// This class represents a child survey result. 
    /// Instances are returned by the GetChildSurvey() method of the child survey manager. 
    /// You can query the specific properties of the class to retrieve information about a specific child survey result.
    /// </summary>
    public class DimChildSurveyResult : DimWrapper
    {
        private IChildSurveyResult mResult;
        /// <summary>
        /// Leaves the result unset, so every property below throws NullReferenceException on an
        /// instance built this way.
        /// </summary>
        public DimChildSurveyResult(DimScriptRunner inRunner)
            : base(inRunner)
        {
        }
        public DimChildSurveyResult(DimScriptRunner inRunner, IChildSurveyResult inResult)
            : base(inRunner)
        {
            mResult = inResult;
        }

        /// <summary>
        /// Returns the GUID of the child survey.
        /// </summary>
        public Guid SurveyID { get { return mResult.SurveyID; } }
        /// <summary>
        /// Retrieves the name of the child survey.
        /// </summary>
        public string SurveyName { get { return mResult.SurveyName; } }
        /// <summary>
        /// Returns the date and time that the survey values were saved by the operator.
        /// </summary>
        public DateTime TimeStamp { get { return mResult.TimeStamp; } }
        /// <summary>
        /// Reads the Subject Data that the child survey was sent with.
        /// </summary>
        public string SubjectData { get { return mResult.SubjectData; } }
        /// <summary>
        /// Retrieves the ID of the child survey record.
        /// </summary>
        public int SubjectID { get { return mResult.SubjectID; } }
        /// <summary>
        /// Reads the Completed state of the child survey.
        /// </summary>
        public bool Completed { get { return mResult.Completed; } }
        /// <summary>
        /// Reads the Extra Key Data from the parent survey that the child record belongs to.
        /// </summary>
        public string SurveyDeviceIndex { get { return mResult.SurveyDeviceIndex; } }
        /// <summary>
        /// Reads the Extra Key Data from the child survey.
        /// </summary>
        public string DeviceIndex { get { return mResult.DeviceIndex; } }
    }

}
