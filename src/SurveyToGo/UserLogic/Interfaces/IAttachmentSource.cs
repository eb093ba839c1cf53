/*
 * Contract for an indexed, enumerable list of attachment items that are added as ready items, as
 * text and value pairs, or by attachment name, each optionally with a content alignment.
 */
using System.Collections.Generic;

namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IAttachmentSource : System.Collections.IEnumerable
    {
        int Count { get; }
        int Add(IAttachmentSourceItem inItem);
        int Add(string inText, string inValue);
        int AddFromAttachment(string inName);
        int Add(string inText, string inValue, int inContentAlignment);
        int AddFromAttachment(string inName, int inContentAlignment);
        IAttachmentSourceItem CreateItem();
        void Clear();
        void RemoveAt(int inIdx);
        IAttachmentSourceItem this[int inIdx] { get; }
    }
}
