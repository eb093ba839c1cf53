/*
 * Contract for the current, default and startup languages, switching by ID or net code, filling an
 * IListSource with languages, and showing the language menu.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface ILanguageMgr
    {
        bool IsDefaultLanguage { get; }
        /// <summary>
        /// CurrLanguageID is a string while DefaultLanguageID and StartupLanguageID are ints, so
        /// comparing them takes a conversion.
        /// </summary>
        string CurrLanguageID { get; }
        string CurrLanguageNetCode { get; }
        string CurrLanguageName { get; }
        int DefaultLanguageID { get; }
        int StartupLanguageID { get; }
        int FillLanguageList(IListSource ioList);
        bool SetLanguageByID(string inLangID);
        bool SetLanguageByNetCode(string inLangCode);
        bool TryToSetLangByCurrentSetting();
        string CurrentUINetCode { get; }
        string CurrentNetCode { get; }
        bool LanguageMenuVisible { get; set; }
    }
}
