/*
 * Keeps the attachments of one question as a list tied to that owning question, so items added or
 * created here are bound to it. The overrides below give the base collection its table name, row
 * filter, sort order, comparer and factory for new items. Callers can then search by name,
 * description or ID, check whether any item is non-private, and renumber Idx after reordering.
 */
using System;
using System.Collections;
using System.Data;

using SurveyToGo;
namespace SurveyToGo.Logic
{
    public class QuestionAttachments : SurveyObjectCollection, IQuestionAttachmentsRO
    {
        private Question mQuestion;
        public static string sTableName = "QuestionAttachment";

		#region Constructor
		public QuestionAttachments(Question inQuestion)
        {
            mQuestion = inQuestion;
        }
		#endregion

        /// <summary>
        /// Adds an existing attachment and rebinds it to this collection's question, so an item
        /// taken from another question ends up owned here.
        /// </summary>
        public void Add(QuestionAttachment inQuestionAttachment)
        {
            List.Add(inQuestionAttachment);
            inQuestionAttachment.Question = mQuestion;
        }

        /// <summary>
        /// Creates the attachment already bound to the question and returns it for the caller to
        /// fill in.
        /// </summary>
        public QuestionAttachment AddNew()
        {
            QuestionAttachment newQuestionAttachment = new QuestionAttachment(mQuestion);
            List.Add(newQuestionAttachment);
            return newQuestionAttachment;
        }

        /// <summary>
        /// True as soon as one attachment is not marked private; an empty collection yields false.
        /// </summary>
        public bool HasVisible
        {
            get
            {
                bool retval = false;
                for (int i = 0; i < this.List.Count; ++i )
                {
                    if (!((QuestionAttachment)this.List[i]).PrivateQuestonAttachment)
                    {
                        retval = true;
                        break;
                    }
                }
                return retval;
            }
        }

        /// <summary>
        /// Returns the index of the first attachment whose Name equals the argument under
        /// string.Compare's case-sensitive comparison, or -1; the loop condition stops at the first
        /// hit.
        /// </summary>
        public int FindByName(string inAttachID)
        {
            int retval = -1;
            for (int i = 0; retval == -1 && i < this.List.Count; i++)
            {
                if (string.Compare(((QuestionAttachment)this.List[i]).Name, inAttachID) == 0)
                {
                    retval = i;
                }
            }
            return retval;
        }

		 /// <summary>
		 /// Same search as FindByName, but matched against Description.
		 /// </summary>
		 public int FindByDesc(string inAttachID)
        {
            int retval = -1;
            for (int i = 0; retval == -1 && i < this.List.Count; i++)
            {
                if (string.Compare(((QuestionAttachment)this.List[i]).Description, inAttachID) == 0)
                {
                    retval = i;
                }
            }
            return retval;
        }

		public int FindByID(Guid inAttachID)
		{
			int retval = -1;
			for (int i = 0; retval == -1 && i < this.List.Count; i++)
			{
				if (((QuestionAttachment)this.List[i]).AttachmentID == inAttachID)
				{
					retval = i;
				}
			}
			return retval;
		}

        /// <summary>
        /// Rewrites Idx as 0,1,2... in current list order, e.g. after a removal leaves 0,2,3 it
        /// becomes 0,1,2, which the Idx comparer and the "Idx ASC" sort rely on.
        /// </summary>
        public void ReIndex()
        {
            int newIdx = 0;
            foreach (QuestionAttachment QuestAttachment in this.List)
            {
                QuestAttachment.Idx = newIdx++;
            }
        }

		#region Generated code

        protected override string GetTableName()
        {
            return sTableName;
        }

        protected override SurveyObject CreateNewObject()
        {
            return new QuestionAttachment(mQuestion);
        }

        /// <summary>
        /// Filter limited to this question within its survey: the survey ID is quoted and the
        /// question ID is not, e.g. question 7 gives "... AND QuestionID = 7".
        /// </summary>
        protected override string GetSelectStatment()
        {
            return "SurveyID = '" + mQuestion.SurveyID.ToString() + "' AND QuestionID = " + mQuestion.ID.ToString();
        }

        protected internal override IComparer GetComparer()
        {
            return QuestionAttachmentIdxComparer.Instance;
        }

        /// <summary>
        /// The table argument is not used; rows are always ordered by Idx.
        /// </summary>
        protected override string GetSortStatement(DataTable inTable)
        {
            return "Idx ASC";
        }

		public QuestionAttachment this[int index]
		{
			get
			{
				return ((QuestionAttachment)(List[index]));
			}
		}

		#endregion

        #region IQuestionAttachmentsRO Members

        /// <summary>
        /// Exposes an item through the read-only interface, with the same index rules as the
        /// indexer.
        /// </summary>
        public IQuestionAttachmentRO GetQuestionAttachment(int index)
        {
            return this[index];
        }

        #endregion
    }
}
