/*
 * Read access to an answer collection: lookups by coding, Dimensions name, ID, index, text or
 * short ID, counts, enumeration, and conversions between answer IDs and indices within a scale.
 */
using System.Collections;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
	#region Public interface
	public interface IAnswersRO
	{
		int ExtendScreenHiddenAnswerCount{ get; }
		int FindByCoding(decimal inCoding);
		/// <summary>
		/// FindByCoding and FindByDimensionsName hand back the concrete Answer through their out
		/// overloads, while the other lookups hand back IAnswerRO.
		/// </summary>
		int FindByCoding(decimal inCoding, out Answer outAnswer);
		int FindByDimensionsName(string inDimName);
		int FindByDimensionsName(string inDimName, out Answer outAnswer);
		IAnswerRO FindByIDRO(int inID);
		int FindByIDRO(int inID, out IAnswerRO outAnswer);
		/// <summary>
		/// This ID-and-scale overload returns only the int, with no out answer; FindByIDRO with the
		/// same inputs also gives the answer.
		/// </summary>
		int FindByID(int inID, int inScaleID);
		int FindByIDRO(int inID, int inScaleID, out IAnswerRO outAnswer);
		int FindByIDWithCacheRO(int inID, int inScaleID, out IAnswerRO outAnswer);
		int FindByIndex(int inIdx);
		int FindByIndexRO(int inIdx, out IAnswerRO outAnswer);
		int FindByText(string inText);
		int FindByTextRO(string inText, out IAnswerRO outAnswer);
		int GetActiveAnswersCount();
		bool GetAnswerROByShortID(string inShortID, out IAnswerRO outAnswer);
		IEnumerator<IAnswerRO> GetEnumeratorRO();
		IAnswerRO[] GetIAnswerROArray();
        List<IAnswerRO> GetIAnswerROList(bool inClone = false);
		bool HasExtendScreenGoodAnswers();
		bool IsSameStructure(Answers inAnswers);
        IAnswerRO GetAnswerRO(int index);
        string[] ToStringArray();
        /// <summary>
        /// The params arrays let callers pass IDs or indices one by one or as an array; the List
        /// forms return Tuple20 pairs of ints instead of a flat array.
        /// </summary>
        int[] TranslateAnswerIDsToAnswerIndices(int inScaleID, params int[] inIDs);
        List<System.Net20.Tuple20<int, int>> TranslateAnswerIDsToAnswerIndicesList(int inScaleID, params int[] inIDs);
        List<System.Net20.Tuple20<int, int>> TranslateAnswerIDsToAnswerIndicesListWithCache(int inScaleID, params int[] inIDs);
        int[] TranslateAnswerIndicesToAnswerIDs(int inScaleID, params int[] inIndices);
        int Count { get;}		

	}
	#endregion
}
