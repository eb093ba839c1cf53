namespace SurveyToGo.UserLogic.Interfaces
{
    using System;

    /// <summary>
    /// The user-logic values (UL values) that the survey designer attaches to questions, answers
    /// and topics, as a script reads them and filters by them.
    /// </summary>
    public interface IULValues
    {
        int[] GetQuesByULValueAll(bool inIncludeBlanks, DVar[] inStringFilter, DVar[] inIntFilter, DVar[] inDecFilter);
        int[] GetQuesByULValueAny(bool inIncludeBlanks, DVar[] inStringFilter, DVar[] inIntFilter, DVar[] inDecFilter);
        int[] GetQuesAnsByULValueAll(int inQuestionIdx, bool inIncludeBlanks, DVar[] inStringFilter, DVar[] inIntFilter, DVar[] inDecFilter);
        int[] GetQuesAnsByULValueAny(int inQuestionIdx, bool inIncludeBlanks, DVar[] inStringFilter, DVar[] inIntFilter, DVar[] inDecFilter);
        int[] GetQuesTopByULValueAll(int inQuestionIdx, bool inIncludeBlanks, DVar[] inStringFilter, DVar[] inIntFilter, DVar[] inDecFilter);
        int[] GetQuesTopByULValueAny(int inQuestionIdx, bool inIncludeBlanks, DVar[] inStringFilter, DVar[] inIntFilter, DVar[] inDecFilter);
        String GetQuesULStr(int inQuestionIdx);
        Int32 GetQuesULInt(int inQuestionIdx);
        Decimal GetQuesULDec(int inQuestionIdx);
        String[] GetSelectedAnsULStr(int inQuestionIdx);
        Int32[] GetSelectedAnsULInt(int inQuestionIdx);
        Decimal[] GetSelectedAnsULDec(int inQuestionIdx);
        String GetAnsULStr(int inQuestionIdx, int inAnswerIdx);
        Int32 GetAnsULInt(int inQuestionIdx, int inAnswerIdx);
        Decimal GetAnsULDec(int inQuestionIdx, int inAnswerIdx);
        String[] GetAllAnsULStr(int inQuestionIdx, params int[] inIndices);
        Int32[] GetAllAnsULInt(int inQuestionIdx, params int[] inIndices);
        Decimal[] GetAllAnsULDec(int inQuestionIdx, params int[] inIndices);
        String GetTopicULStr(int inQuestionIdx, int inTopicIdx);
        Int32 GetTopicULInt(int inQuestionIdx, int inTopicIdx);
        Decimal GetTopicULDec(int inQuestionIdx, int inTopicIdx);
        String[] GetAllTopULStr(int inQuestionIdx, params int[] inIndices);
        Int32[] GetAllTopULInt(int inQuestionIdx, params int[] inIndices);
        Decimal[] GetAllTopULDec(int inQuestionIdx, params int[] inIndices);
    }
}
