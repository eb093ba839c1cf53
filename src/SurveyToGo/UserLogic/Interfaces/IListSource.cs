/*
 * Indexed, enumerable list of text and value items, filled by Add with a pair or with an item from
 * CreateItem, and emptied by RemoveAt or Clear.
 */
using System.Collections.Generic;

namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IListSource : System.Collections.IEnumerable
    {
        int Count { get; }
        int Add(string inText, string inValue);
        int Add(IListSourceItem inItem);
        IListSourceItem CreateItem();
        void Clear();
        void RemoveAt(int inIdx);
        IListSourceItem this[int inIdx] { get; }
    }
}
