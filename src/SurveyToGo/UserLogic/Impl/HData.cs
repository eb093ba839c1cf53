/*
 * Plain data record for one handler entry: its kinds, key, names, skip behavior and dependency and
 * jump arrays; UserLogicContents holds an array of them.
 */
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.UserLogic.Impl
{
    public class HData
    {
        public eHandlerType HTp;
        public eSnippetType STp;
        public eChapterHandlerType CTp;
        public eQuestionHandlerType QTp;
        public string Key;
        public string Name;
        public eULSkipBehavior Behv;
        public int[] QDep;
        public int[] CDep;
        public int[] QJmp;
        public int[] CJmp;
        public eJumpQuestionResult[] OJmp;
        public string DispName;


        /// <summary>
        /// Replaces each null array with the shared empty instance and keeps arrays already set;
        /// string and enum fields are left untouched.
        /// </summary>
        public void Fix()
        {
            QDep = EmptyArray<int>.Init(QDep);
            CDep = EmptyArray<int>.Init(CDep);
            QJmp = EmptyArray<int>.Init(QJmp);
            CJmp = EmptyArray<int>.Init(CJmp);
            OJmp = EmptyArray<eJumpQuestionResult>.Init(OJmp);
        }
    }
}
