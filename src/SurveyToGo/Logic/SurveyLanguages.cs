/*
 * Holds the languages of one survey as a SurveyObjectCollection. The Survey passed to the
 * constructor supplies the ID used in the row filter and is handed to every new SurveyLanguage,
 * and it also provides the startup language ID and the RTL flag. Every lookup walks the list in
 * order and returns the first match or null, so any duplicate after the first is never returned.
 * The RO methods return the same lookups typed as ISurveyLanguageRO.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SurveyToGo.Logic
{
    #region SurveyLanguages Class

    /// <summary>
    /// The three protected overrides give the base collection its table name, its row factory and
    /// its row filter.
    /// </summary>
    public class SurveyLanguages : SurveyObjectCollection, ISurveyLanguagesRO
    {
        #region Consts and Fields

        public static string sTableName = "SurveyLanguages";

        private Survey mSurvey;

        #endregion

        #region Public Methods

		/// <summary>
		/// Returns the language flagged IsDefault if there is one. Otherwise it appends a new
		/// language with LangID -1, the survey's RTL setting and the name "Default".
		/// </summary>
		public SurveyLanguage CreateDefaultLanguage()
		{
			SurveyLanguage lGuide = GetDefaultLanguage();
			if(lGuide == null)
			{
				lGuide = AddNew();
				lGuide.LangID = -1;
				lGuide.IsRTL = mSurvey.IsRTL;
				lGuide.Name = "Default"; 
			}
			return lGuide;
		}

        #endregion

        #region Construction

        public SurveyLanguages(Survey inSurvey)
        {
            mSurvey = inSurvey;
        }

        #endregion

        #region Abstract Overrides

        protected override string GetTableName()
        {
            return sTableName;
        }

        protected override SurveyObject CreateNewObject()
        {
            return new SurveyLanguage(mSurvey);
        }

        protected override string GetSelectStatment()
        {
            // Filter expression that matches rows whose SurveyID equals this survey's ID; for ID
            // 42 it yields SurveyID = '42', with the ID placed as text inside single quotes.
            return String.Format("SurveyID = '{0}'", this.mSurvey.ID);
        }

        #endregion

        #region General Methods

        /// <summary>
        /// Attaches an existing language and stamps it with this survey's ID, overwriting any
        /// SurveyID it already carried.
        /// </summary>
        public void Add(SurveyLanguage inLanguage)
        {
            this.List.Add(inLanguage);

            inLanguage.SurveyID = this.mSurvey.ID;
        }

        /// <summary>
        /// Unlike Add, this sets no SurveyID here; the new language receives the survey through its
        /// constructor instead.
        /// </summary>
        public SurveyLanguage AddNew()
        {
            SurveyLanguage lLanguage = new SurveyLanguage(this.mSurvey);
        
            this.List.Add(lLanguage);

            return lLanguage;
        }

        public SurveyLanguage this[int index]
        {
            get
            {
                return (SurveyLanguage)this.List[index];
            }
        }

        /// <summary>
        /// Matches LangID against the survey's StartWithLangID and returns null when no language
        /// has that ID.
        /// </summary>
        public SurveyLanguage GetStartupLanguage()
        {
            SurveyLanguage lGuide = null;
            foreach (SurveyLanguage lLanguage in this.List)
            {
                if (lLanguage.LangID == mSurvey.StartWithLangID)
                {
                    lGuide = lLanguage;
                    break;
                }
            }

            return lGuide;
        }

        public SurveyLanguage GetDefaultLanguage()
        {
            SurveyLanguage lGuide = null;
            foreach (SurveyLanguage lLanguage in this.List)
            {
                if (lLanguage.IsDefault)
                {
                    lGuide = lLanguage;
                    break;
                }
            }

            return lGuide;
        }

        public SurveyLanguage GetByID(int inID)
        {
            SurveyLanguage lGuide = null;
            foreach (SurveyLanguage lLanguage in this.List)
            {
                if (inID == lLanguage.LangID)
                {
                    lGuide = lLanguage;
                    break;
                }
            }

            return lGuide;
        }

        public SurveyLanguage GetByNetCode(string inNetCode)
        {
            SurveyLanguage lGuide = null;
            foreach (SurveyLanguage lLanguage in this.List)
            {
                // The comparison ignores case, so a request for "en-us" matches a stored "en-US".
                if (String.Compare(inNetCode,lLanguage.LangNetCode, true) == 0)
                {
                    lGuide = lLanguage;
                    break;
                }
            }

            return lGuide;
        }

        public SurveyLanguage GetByPartialNetCode(string inNetCode)
        {
            SurveyLanguage lGuide = null;
            foreach (SurveyLanguage lLanguage in this.List)
            {
                // Only stored codes of exactly two letters take part. A request for "fr-CA"
                // matches a stored "fr", but a stored "fr-FR" is skipped. The StartsWith test is
                // case-sensitive, unlike GetByNetCode.
                if (lLanguage.LangNetCode.Length == 2 && inNetCode.StartsWith(lLanguage.LangNetCode))
                {
                    lGuide = lLanguage;
                    break;
                }
            }

            return lGuide;
        }

        /// <summary>
        /// Removes only the first language with the given ID and then stops enumerating the list it
        /// just changed. An unknown ID leaves the list as it was.
        /// </summary>
        public void RemoveByID(int inLangID)
        {
            foreach (SurveyLanguage lLanguage in this.List)
            {
                if (lLanguage.LangID == inLangID)
                {
                    this.List.Remove(lLanguage);
                    break;
                }
            }
        }

        #endregion

        #region Read Only

        public ISurveyLanguageRO GetLanguage(int index)
        {
            return this[index];
        }

        public ISurveyLanguageRO GetStartupLanguageRO()
        {
            return GetStartupLanguage();
        }

        public ISurveyLanguageRO GetDefaultLanguageRO()
        {
            return GetDefaultLanguage();
        }

        public ISurveyLanguageRO GetByIDRO(int inID)
        {
            return GetByID(inID);
        }

        public ISurveyLanguageRO GetByNetCodeRO(string inNetCode)
        {
            return GetByNetCode(inNetCode);
        }

        public ISurveyLanguageRO GetByPartialNetCodeRO(string inNetCode)
        {
            return GetByPartialNetCode(inNetCode);
        }

		#endregion

    }


    #endregion
}
