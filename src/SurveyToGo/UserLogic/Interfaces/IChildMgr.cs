/*
 * Contract for child surveys addressed by name: listing complete or incomplete children as int
 * arrays, counting them, and deleting, editing, starting or moving to one. Two fill calls put
 * child survey names or children into an IListSource, and the overloads taking IVariablesRO pass
 * extra parameters along.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IChildMgr
    {
        int [] GetCompleteChildren(string inChildName);
        int [] GetIncompleteChildren(string inChildName);
        void DeleteChildSurvey(string inChildName, int inChildID);
        int FillChildSurveyNamesList(IListSource ioList);
        int FillChildList(IListSource ioList, string inChildName, bool inIncludeComplete, bool inIncludeIncomplete);
        void EditChildSurvey(string inChildName, int inChildID);
        void EditChildSurvey(string inChildName, int inChildID, IVariablesRO inExternalParams);
        void StartChildSurvey(string inChildName);
        void StartChildSurvey(string inChildName, IVariablesRO inParams);
        void MoveToChildSurvey(string inChildName);
        void MoveToChildSurvey(string inChildName, IVariablesRO inParams);
        int GetChildSurveyCount();
        int GetChildSurveyCount(string inChildName);
    }
}
