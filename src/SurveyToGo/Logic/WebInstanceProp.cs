using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

#if _PocketPC_ || _Smartphone_
using String = System.String;
#else
#endif

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Represents the web execution options associated with an Instance.
    /// </summary>
    public class WebInstanceProp : SurveyObject
    {
        public class CustomButton
        {
            private enum eCustomButtonPart
            {
                ForeColor = 0,
                BackColor,
                Caption,
                Last
            }

            private Color mForeColor;
            private Color mBackColor;
            private string mCaption;
            private bool mIsEmpty;

            /// <summary>
            /// Determines if the CustomButton holds empty data.
            /// </summary>
            public bool IsEmpty { get { return mIsEmpty; } }


            private static CustomButton sEmpty = new CustomButton();

            /// <summary>
            /// Returns the empty CustomButton instance.
            /// </summary>
            public static CustomButton Empty { get { return sEmpty; } }

            /// <summary>
            /// Private to be used only for the shared empty instance.
            /// </summary>
            private CustomButton()
            {
                mIsEmpty = true;
                mForeColor = mBackColor = Color.Empty;
                mCaption = null;
            }

            /// <summary>
            /// Constructs the CustomButton using the translation of the supplied string.
            /// </summary>
            /// <param name="inString">The value to be converted.</param>
            public CustomButton(string inString)
            {
                ReadFromString(inString);
            }

            /// <summary>
            /// Gets or sets the ForeColor of this CustomButton.
            /// </summary>
            /// <exception cref="InvalidOperationException">Thrown when this is the shared Empty instance.</exception>
            public Color ForeColor
            {
                get
                {
                    return mForeColor;
                }
                set
                {
                    if (mIsEmpty)
                    {
                        throw new InvalidOperationException("This is the empty CustomButton");
                    }
                    mForeColor = value;
                }
            }

            /// <summary>
            /// Gets or sets the BackColor of this CustomButton.
            /// </summary>
            /// <exception cref="InvalidOperationException">Thrown when this is the shared Empty instance.</exception>
            public Color BackColor
            {
                get
                {
                    return mBackColor;
                }
                set
                {
                    if (mIsEmpty)
                    {
                        throw new InvalidOperationException("This is the empty CustomButton");
                    }
                    mBackColor = value;
                }
            }

            /// <summary>
            /// Gets or sets the Caption of this CustomButton.
            /// </summary>
            /// <exception cref="InvalidOperationException">Thrown when this is the shared Empty instance.</exception>
            public string Caption
            {
                get
                {
                    return mCaption;
                }
                set
                {
                    if (mIsEmpty)
                    {
                        throw new InvalidOperationException("This is the empty CustomButton");
                    }
                    mCaption = value;
                }
            }

            /// <summary>
            /// Read the CustomButton data from the supplied string value.
            /// </summary>
            /// <param name="inString">The value to be converted.</param>
            /// <exception cref="InvalidOperationException">Thrown when this is the shared Empty instance.</exception>
            public void ReadFromString(string inString)
            {
                if (mIsEmpty)
                {
                    throw new InvalidOperationException("This is the empty CustomButton");
                }
                if (inString != null && inString != string.Empty)
                {
                    string[] parts = inString.Split(new char[] { ';' });
                    mForeColor = ConvPartColor(parts, eCustomButtonPart.ForeColor);
                    mBackColor = ConvPartColor(parts, eCustomButtonPart.BackColor);
                    mCaption = ConvPartString(parts, eCustomButtonPart.Caption);
                }
                else
                {
                    mForeColor = mBackColor = Color.Empty;
                    mCaption = null;
                }
            }

            private Color ConvPartColor(string[] inStrings, eCustomButtonPart inPart)
            {
                Color aResult = Color.Empty;
                string part = ConvPartString(inStrings, inPart);
                if (part != null)
                {
                    aResult = ConvColor(part);
                }
                return aResult;
            }

            private string ConvPartString(string[] inStrings, eCustomButtonPart inPart)
            {
                string aResult = null;
                if (inStrings.Length > (int)inPart)
                {
                    aResult = inStrings[(int)inPart];
                }
                return aResult;
            }

            private Color ConvColor(string inString)
            {
                Color aResult = Color.Empty;
                try
                {
                    ColorConverter cc = new ColorConverter();
                    aResult = (Color)cc.ConvertFromString(inString);
                }
                catch
                {
                }
                return aResult;
            }

            private string ConvColor(Color inColor, ref bool ioIsEmpty)
            {
                string aResult = string.Empty;
                try
                {
                    if (inColor != Color.Empty)
                    {
                        ioIsEmpty = false;
                        ColorConverter cc = new ColorConverter();
                        aResult = cc.ConvertToString(inColor);
                    }
                }
                catch
                {
                }
                return aResult;
            }

            /// <summary>
            /// Writes the CustomButton data into a string.
            /// </summary>
            /// <returns></returns>
            public string WriteToString()
            {
                string aResult = string.Empty;
                if (!mIsEmpty)
                {
                    string[] parts = new string[(int)eCustomButtonPart.Last];
                    bool isEmpty = (mCaption == null || mCaption == string.Empty);
                    parts[(int)eCustomButtonPart.ForeColor] = ConvColor(mForeColor, ref isEmpty);
                    parts[(int)eCustomButtonPart.BackColor] = ConvColor(mBackColor, ref isEmpty);
                    parts[(int)eCustomButtonPart.Caption] = mCaption;
                    if (!isEmpty)
                    {
                        aResult = string.Join(";", parts);
                    }
                }
                return aResult;
            }

        }

        public class PropsCustomColumns : InternalPropsColumn
        {
            public enum eColumns
            {
                ThemeColor = 0,
                FinishPageText,
                FinishPageURL,
                FinishPageEmail,
                HeaderLogo,
                FinishPageLogo,
                HeaderTitle,
                FinishPageEmailText,
                FinishPageURLText,
                QuotaCaptureModeMinutes,
                LogoAlign,
                TitleAlign,
                ProgressAlign,
                ProgressFormat,
                HeaderLogoSecondary
            }
            public override Type GetColumnType<TEnum>(TEnum inColumnEnum)
            {
                Type aResult = null;
                if (inColumnEnum.GetType().IsEnum)
                {
                    Enum enumValue = inColumnEnum as Enum;
                    if (inColumnEnum is eColumns)
                    {
                        switch ((eColumns)enumValue)
                        {
                            case eColumns.ThemeColor:
                            case eColumns.QuotaCaptureModeMinutes:
                            case eColumns.LogoAlign:
                            case eColumns.TitleAlign:
                            case eColumns.ProgressAlign:
                            case eColumns.ProgressFormat:
                                aResult = typeof(int);
                                break;
                            case eColumns.FinishPageText:
                            case eColumns.FinishPageURL:
                            case eColumns.FinishPageEmail:
                            case eColumns.HeaderTitle:
                            case eColumns.FinishPageEmailText:
                            case eColumns.FinishPageURLText:
                                aResult = typeof(string);
                                break;
                            case eColumns.HeaderLogo:
                            case eColumns.FinishPageLogo:
                            case eColumns.HeaderLogoSecondary:
                                aResult = typeof(Guid);
                                break;
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    throw new Exception("Unsupported Type!");
                }
                return aResult;
            }

            public PropsCustomColumns(string inValues) : base(inValues) { }

            public int QuotaCaptureModeMinutes
            {
                get { return GetInt(eColumns.QuotaCaptureModeMinutes, 1440); }
                set { SetIntOrClear(eColumns.QuotaCaptureModeMinutes, value, 1440); }
            }
        }


        public enum eEndPageValidationError
        {
            None,
            EmptyPage,
            ParameterNotAllowed
        }

        #region Variables Declaration
        // Variables that are part of ADO.NET table
        protected decimal mID = decimal.MinusOne;
        protected decimal mInstanceID = decimal.MinusOne;
        protected string mFullUrl = string.Empty;
        protected ushort mExecuteFlags = (ushort)eExecuteFlags.OneRun | (ushort)eExecuteFlags.AutoConduct | (ushort)eExecuteFlags.AllowPackageAuthoring;// 1 | 2 | 512
        protected int mHelpOptions;
        protected ushort mNavFlags = (ushort)eNavFlags.ShowProgressBar;
        protected ePositionFormat mPositionFormat = ePositionFormat.Small;
        protected string mFinishPage = string.Empty;
        protected string mErrorPage = string.Empty;
        protected int mBrandID = 1;
        protected string mNonActivePage = string.Empty;
        protected string mAlreadyConductedPage = string.Empty;
        protected int mProgressBackColor = Color.LightGray.ToArgb();
        protected int mProgressForeColor = Color.Blue.ToArgb();
        protected int mQuestionsInPage = -1;//infinity
        protected int mFlags = (int)(eWebInstanceFlags.UseDefaultPages);

        // Text properties with default values
        protected string mHelpLink = string.Empty;
        protected string mFilterPage = string.Empty;
        protected string mCancelPage = string.Empty;
        protected string mFullQuotaPage;
        protected string mExpiredPage;
        protected string mStopPage;
        protected string mCAPIPage;
        protected string mDefaultFont = "Verdana;10;False;False;False;False;3";
        protected string mQuestionFont = "Verdana;10;False;False;False;False;3";
        protected string mAnswerFont = "Verdana;10;False;False;False;False;3";
        protected string mTopicFont = "Verdana;10;False;False;False;False;3";


        protected WebInstanceProp.CustomButton[] mCustomButtons;
        protected string mNextBtnCustom = string.Empty;
        protected string mPrevBtnCustom = string.Empty;
        protected string mDoneBtnCustom = string.Empty;
        protected string mStopBtnCustom = string.Empty;
        protected string mFinishHtmlText = string.Empty;
        protected string mCancelHtmlText = string.Empty;
        protected string mFilterHtmlText = string.Empty;
        protected string mNonActiveHtmlText = string.Empty;
        protected string mFullQuotaHtmlText;
        protected string mExpiredHtmlText;
        protected string mStopPageHtmlText;
        protected string mCAPIPageHtmlText;
        protected string mErrorHtmlText = string.Empty;
        protected string mAlreadyConductedHtmlText = string.Empty;
        private Theme mThemeOverride = new Theme("");
        private int mThemeID = -1;
        private PropsCustomColumns mCustomColumns = new PropsCustomColumns("");
        protected int mEmailProviderID;
        protected int mSMSProviderID;


        protected FontSerializer mFontSerializer;

        static protected System.Type[] sTypes ={typeof(decimal),//WebInstanceID
                                       typeof(decimal),//InstanceID
                                       typeof(string),//FullURL
                                       typeof(ushort),//ExecuteFlags
                                       typeof(int), //NavFlags
                                       typeof(int), //PositionFormat
                                       typeof(string),//FinishPage
                                       typeof(string),//ErrorPage
                                       typeof(int),//BrandID
                                       typeof(string),//NonActivePage
                                       typeof(int),//ProgressBackColor
                                       typeof(int),//ProgressForeColor
                                       typeof(int),//QuestionsInPage
                                       typeof(int),//Flags
                                       typeof(string),//HelpLink
                                       typeof(int),//HelpOptions
                                       typeof(string),//FilterPage
                                       typeof(string),//CancelPage
                                       typeof(string),//DefaultFont
                                       typeof(string),//AlreadyConductedPage
                                       typeof(string),//NextBtnCustom
                                       typeof(string),//PrevBtnCustom
                                       typeof(string),//DoneBtnCustom
                                       typeof(string),//StopBtnCustom
                                       typeof(string),//FinishHtmlText
                                       typeof(string),//CancelHtmlText
                                       typeof(string),//FilterHtmlText
                                       typeof(string),//NonActiveHtmlText
                                       typeof(string),//ErrorHtmlText
                                       typeof(string),//AlreadyConductedHtmlText
                                       typeof(string),//QuestionFont
                                       typeof(string),//AnswerFont
                                       typeof(string),//TopicFont
                                       typeof(int),//EmailProviderID
                                       typeof(string),//FullQuotaPage
                                       typeof(string),//FullQuotaHtmlText
                                       typeof(string),//CustomColumns
                                       typeof(string),//ExpiredPage
                                       typeof(string),//ExpiredHtmlText
                                       typeof(string),//StopPage
                                       typeof(string),//StopPageHtmlText
                                       typeof(string),//ThemeOverride
                                       typeof(int),//ThemeID
                                       typeof(string),//CAPIPage
                                       typeof(string),//CAPIPageHtmlText
                                       typeof(int)//SMSProviderID
        };
        static protected string[] sNames ={"WebInstanceID","InstanceID","FullUrl","ExecuteFlags",
                                         "NavFlags","PositionFormat","FinishPage","ErrorPage",
                                         "BrandID","NonActivePage","ProgressBackColor",
                                         "ProgressForeColor","QuestionsInPage","Flags","HelpLink",
                                         "HelpOptions","FilterPage","CancelPage","DefaultFont",
                                         "AlreadyConductedPage","NextBtnCustom","PrevBtnCustom",
                                         "DoneBtnCustom","StopBtnCustom","HtmlFinishPage",
                                         "HtmlCancelPage","HtmlFilterPage","HtmlNonActivePagePage",
                                         "HtmlErrorPage","HtmlAlreadyConductedPage","QuestionFont",
                                         "AnswerFont","TopicFont","EmailProvider",
                                         "FullQuotaPage","HtmlFullQuotaPage","CustomColumns",
                                         "ExpiredPage", "HtmlExpiredPage", "StopPage", "HtmlStopPage",
                                         "ThemeOverride", "ThemeID", "CAPIPage", "HtmlCAPIPage",
                                         "SMSProvider"
        };
        #endregion Variables declaration

        #region Ctor and misc

        public WebInstanceProp()
        {
        }

        /// <summary>
        /// Overloaded constructor recieving a Instance entity.
        /// </summary>
        /// <param name="inInstance">The Instance to construct the WebInstance from.</param>
        public WebInstanceProp(Instance inInstance)
        {
            mInstanceID = inInstance.InstanceID;
        }

        /// <summary>
        /// Resets the WebInstance to its default values.
        /// </summary>
        public void Reset()
        {
            mDefaultFont = "Verdana;10;False;False;False;False;3";
            mQuestionFont = "Verdana;10;False;False;False;False;3";
            mAnswerFont = "Verdana;10;False;False;False;False;3";
            ThemeID = -1;
            mBrandID = 1;
            mTopicFont = "Verdana;10;False;False;False;False;3";
            UseCustomCss = false;
            UseCustomJS = false;
            NextBtnCustom = null;
            PrevBtnCustom = null;
            DoneBtnCustom = null;
            StopBtnCustom = null;
            ProgressBackColor = Color.LightGray.ToArgb();
            ProgressForeColor = Color.Blue.ToArgb();
            NavFlags = (ushort)eNavFlags.ShowProgressBar;
            PositionFormat = ePositionFormat.Small;

            BorderlessNavBar = false;
            BorderlessQuestions = false;
            BorderlessSurvey = false;

            HidePoweredBy = false;
            HideSurveyorInstuctions = false;
            UseMyStopHtml = UseMyCAPIPageHtml = UseMyExpiredHtml = UseMyFullQuotaHtml = UseMyAlreadyConductedHtml =
                       UseMyErrorHtml = UseMyNonActiveHtml = UseMyFilterHtml = UseMyCancelHtml = UseMyFinishHtml = false;

            ThemeOverride = new Theme(string.Empty);

            mCustomColumns.Clear(PropsCustomColumns.eColumns.ThemeColor);
            mCustomColumns.Clear(PropsCustomColumns.eColumns.FinishPageText);
            mCustomColumns.Clear(PropsCustomColumns.eColumns.FinishPageURL);
            mCustomColumns.Clear(PropsCustomColumns.eColumns.FinishPageEmail);
            mCustomColumns.Clear(PropsCustomColumns.eColumns.HeaderLogo);
            mCustomColumns.Clear(PropsCustomColumns.eColumns.FinishPageLogo);
            mCustomColumns.Clear(PropsCustomColumns.eColumns.HeaderTitle);
            mCustomColumns.Clear(PropsCustomColumns.eColumns.FinishPageEmailText);
            mCustomColumns.Clear(PropsCustomColumns.eColumns.FinishPageURLText);
            mCustomColumns.Clear(PropsCustomColumns.eColumns.QuotaCaptureModeMinutes);
            mCustomColumns.Clear(PropsCustomColumns.eColumns.LogoAlign);
            mCustomColumns.Clear(PropsCustomColumns.eColumns.TitleAlign);
            mCustomColumns.Clear(PropsCustomColumns.eColumns.ProgressAlign);
            mCustomColumns.Clear(PropsCustomColumns.eColumns.ProgressFormat);
            mCustomColumns.Clear(PropsCustomColumns.eColumns.HeaderLogoSecondary);
        }

        /// <summary>
        /// Create a copy of this instance.
        /// </summary>
        /// <returns>The new instance.</returns>
        public WebInstanceProp Clone()
        {
            WebInstanceProp aResult = new WebInstanceProp();
            CopyFields(aResult);
            return aResult;
        }

        /// <summary>
        /// Returns the URL set for the supplied end page.
        /// </summary>
        public string GetFinishPageURL(eExtraPages inPage)
        {
            switch (inPage)
            {
                case eExtraPages.GenericFinishPage:
                    return FinishPage;
                case eExtraPages.GenericFilterPage:
                    return FilterPage;
                case eExtraPages.GenericCancelPage:
                    return CancelPage;
                case eExtraPages.GenericErrorPage:
                    return ErrorPage;
                case eExtraPages.GenericExpiredPage:
                    return ExpiredPage;
                case eExtraPages.GenericFullQuotaPage:
                    return FullQuotaPage;
                case eExtraPages.GenericNonActivePage:
                    return NonActivePage;
                case eExtraPages.GenericAlreadyConductedPage:
                    return AlreadyConductedPage;
                case eExtraPages.GenericStopPage:
                    return StopPage;
                case eExtraPages.GenericCAPIPage:
                    return CAPIPage;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Sets the URL of the supplied end page.
        /// </summary>
        public void SetFinishPageURL(eExtraPages inPage, string inURL)
        {
            inURL = inURL?.Trim();
            switch (inPage)
            {
                case eExtraPages.GenericFinishPage:
                    FinishPage = inURL;
                    break;
                case eExtraPages.GenericFilterPage:
                    FilterPage = inURL;
                    break;
                case eExtraPages.GenericCancelPage:
                    CancelPage = inURL;
                    break;
                case eExtraPages.GenericErrorPage:
                    ErrorPage = inURL;
                    break;
                case eExtraPages.GenericExpiredPage:
                    ExpiredPage = inURL;
                    break;
                case eExtraPages.GenericFullQuotaPage:
                    FullQuotaPage = inURL;
                    break;
                case eExtraPages.GenericNonActivePage:
                    NonActivePage = inURL;
                    break;
                case eExtraPages.GenericAlreadyConductedPage:
                    AlreadyConductedPage = inURL;
                    break;
                case eExtraPages.GenericStopPage:
                    StopPage = inURL;
                    break;
                case eExtraPages.GenericCAPIPage:
                    CAPIPage = inURL;
                    break;
            }
        }

        /// <summary>
        /// Returns the Html text set for the supplied end page.
        /// </summary>
        public string GetFinishPageHTMLText(eExtraPages inPage)
        {
            switch (inPage)
            {
                case eExtraPages.GenericFinishPage:
                    return FinishHtmlText;
                case eExtraPages.GenericFilterPage:
                    return FilterHtmlText;
                case eExtraPages.GenericCancelPage:
                    return CancelHtmlText;
                case eExtraPages.GenericErrorPage:
                    return ErrorHtmlText;
                case eExtraPages.GenericExpiredPage:
                    return ExpiredHtmlText;
                case eExtraPages.GenericFullQuotaPage:
                    return FullQuotaHtmlText;
                case eExtraPages.GenericNonActivePage:
                    return NonActiveHtmlText;
                case eExtraPages.GenericAlreadyConductedPage:
                    return AlreadyConductedHtmlText;
                case eExtraPages.GenericStopPage:
                    return StopHtmlText;
                case eExtraPages.GenericCAPIPage:
                    return CAPIPageHtmlText;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Sets the Html text of the supplied end page.
        /// </summary>
        public void SetFinishPageHTMLText(eExtraPages inPage, string inText, bool inChkMyHtml = false)
        {
            switch (inPage)
            {
                case eExtraPages.GenericFinishPage:
                    FinishHtmlText = inText;
                    break;
                case eExtraPages.GenericFilterPage:
                    FilterHtmlText = inText;
                    break;
                case eExtraPages.GenericCancelPage:
                    CancelHtmlText = inText;
                    break;
                case eExtraPages.GenericErrorPage:
                    ErrorHtmlText = inText;
                    break;
                case eExtraPages.GenericExpiredPage:
                    ExpiredHtmlText = inText;
                    break;
                case eExtraPages.GenericFullQuotaPage:
                    FullQuotaHtmlText = inText;
                    break;
                case eExtraPages.GenericNonActivePage:
                    NonActiveHtmlText = inText;
                    break;
                case eExtraPages.GenericAlreadyConductedPage:
                    AlreadyConductedHtmlText = inText;
                    break;
                case eExtraPages.GenericStopPage:
                    StopHtmlText = inText;
                    break;
                case eExtraPages.GenericCAPIPage:
                    CAPIPageHtmlText = inText;
                    break;
            }
        }
        #endregion
        #region Properties
        public decimal WebInstanceID { get { return mID; } set { mID = value; } }
        public decimal InstanceID { get { return mInstanceID; } set { mInstanceID = value; } }
        public string FullUrl { get { return mFullUrl; } set { mFullUrl = value; } }

        public ushort ExecuteFlags { get { return mExecuteFlags; } set { mExecuteFlags = value; } }
        public ushort NavFlags { get { return mNavFlags; } set { mNavFlags = value; } }
        public ePositionFormat PositionFormat { get { return mPositionFormat; } set { mPositionFormat = value; } }
        public string FinishPage { get { return mFinishPage; } set { mFinishPage = value; } }
        public string ErrorPage { get { return mErrorPage; } set { mErrorPage = value; } }

        public string FinishHtmlText { get { return mFinishHtmlText; } set { mFinishHtmlText = value; } }
        public string CancelHtmlText { get { return mCancelHtmlText; } set { mCancelHtmlText = value; } }
        public string FilterHtmlText { get { return mFilterHtmlText; } set { mFilterHtmlText = value; } }
        public string NonActiveHtmlText { get { return mNonActiveHtmlText; } set { mNonActiveHtmlText = value; } }
        public string FullQuotaHtmlText { get { return mFullQuotaHtmlText; } set { mFullQuotaHtmlText = value; } }
        public string ExpiredHtmlText { get { return mExpiredHtmlText; } set { mExpiredHtmlText = value; } }
        public string StopHtmlText { get { return mStopPageHtmlText; } set { mStopPageHtmlText = value; } }
        public string CAPIPageHtmlText { get { return mCAPIPageHtmlText; } set { mCAPIPageHtmlText = value; } }
        public string ErrorHtmlText { get { return mErrorHtmlText; } set { mErrorHtmlText = value; } }
        public string AlreadyConductedHtmlText { get { return mAlreadyConductedHtmlText; } set { mAlreadyConductedHtmlText = value; } }

        public int BrandID { get { return mBrandID; } set { mBrandID = value; } }
        public string NonActivePage { get { return mNonActivePage; } set { mNonActivePage = value; } }
        public string AlreadyConductedPage { get { return mAlreadyConductedPage; } set { mAlreadyConductedPage = value; } }
        public int ProgressBackColor { get { return mProgressBackColor; } set { mProgressBackColor = value; } }

        public int ThemeColor
        {
            get { return mCustomColumns.GetInt(PropsCustomColumns.eColumns.ThemeColor, Color.Gray.ToArgb()); }
            set { mCustomColumns.SetIntOrClear(PropsCustomColumns.eColumns.ThemeColor, value, Color.Gray.ToArgb()); }
        }

        public int ThemeID { get { return mThemeID; } set { mThemeID = value; } }

        public eHorizontalAlign LogoAlign
        {
            get { return (eHorizontalAlign)mCustomColumns.GetInt(PropsCustomColumns.eColumns.LogoAlign, 0); }
            set { mCustomColumns.SetIntOrClear(PropsCustomColumns.eColumns.LogoAlign, (int)value, 0); }
        }

        public eHorizontalAlign TitleAlign
        {
            get { return (eHorizontalAlign)mCustomColumns.GetInt(PropsCustomColumns.eColumns.TitleAlign, 0); }
            set { mCustomColumns.SetIntOrClear(PropsCustomColumns.eColumns.TitleAlign, (int)value, 0); }
        }

        public eHorizontalAlign ProgressAlign
        {
            get { return (eHorizontalAlign)mCustomColumns.GetInt(PropsCustomColumns.eColumns.ProgressAlign, 1); }
            set { mCustomColumns.SetIntOrClear(PropsCustomColumns.eColumns.ProgressAlign, (int)value, 1); }
        }

        public eProgressFromat ProgressFormat
        {
            get { return (eProgressFromat)mCustomColumns.GetInt(PropsCustomColumns.eColumns.ProgressFormat, 0); }
            set { mCustomColumns.SetIntOrClear(PropsCustomColumns.eColumns.ProgressFormat, (int)value, 0); }
        }

        public int QuotaCaptureModeMinutes
        {
            get { return mCustomColumns.QuotaCaptureModeMinutes; }
            set { mCustomColumns.QuotaCaptureModeMinutes = value; }
        }

        public string FinishPageText
        {
            get { return mCustomColumns.GetString(PropsCustomColumns.eColumns.FinishPageText, string.Empty); }
            set { mCustomColumns.SetStringOrClear(PropsCustomColumns.eColumns.FinishPageText, value, string.Empty); }
        }

        public string HeaderTitle
        {
            get { return mCustomColumns.GetString(PropsCustomColumns.eColumns.HeaderTitle, string.Empty); }
            set { mCustomColumns.SetStringOrClear(PropsCustomColumns.eColumns.HeaderTitle, value, string.Empty); }
        }
        public string FinishPageURL
        {
            get { return mCustomColumns.GetString(PropsCustomColumns.eColumns.FinishPageURL, string.Empty); }
            set { mCustomColumns.SetStringOrClear(PropsCustomColumns.eColumns.FinishPageURL, value, string.Empty); }
        }
        public string FinishPageURLText
        {
            get { return mCustomColumns.GetString(PropsCustomColumns.eColumns.FinishPageURLText, string.Empty); }
            set { mCustomColumns.SetStringOrClear(PropsCustomColumns.eColumns.FinishPageURLText, value, string.Empty); }
        }
        public string FinishPageEmail
        {
            get { return mCustomColumns.GetString(PropsCustomColumns.eColumns.FinishPageEmail, string.Empty); }
            set { mCustomColumns.SetStringOrClear(PropsCustomColumns.eColumns.FinishPageEmail, value, string.Empty); }
        }
        public string FinishPageEmailText
        {
            get { return mCustomColumns.GetString(PropsCustomColumns.eColumns.FinishPageEmailText, string.Empty); }
            set { mCustomColumns.SetStringOrClear(PropsCustomColumns.eColumns.FinishPageEmailText, value, string.Empty); }
        }

        public Guid HeaderLogo
        {
            get { return mCustomColumns.GetGuid(PropsCustomColumns.eColumns.HeaderLogo, Guid.Empty); }
            set { mCustomColumns.SetGuidOrClear(PropsCustomColumns.eColumns.HeaderLogo, value); }
        }

        public Guid EffectiveHeaderLogo
        {
            get
            {
                return (HeaderLogo != Guid.Empty) ? HeaderLogo : ThemeOverride.Logo;
            }
            set
            {
                ThemeOverride.Logo = value;
                HeaderLogo = Guid.Empty;
            }
        }

        public Guid HeaderLogoSecondary
        {
            get { return mCustomColumns.GetGuid(PropsCustomColumns.eColumns.HeaderLogoSecondary, Guid.Empty); }
            set { mCustomColumns.SetGuidOrClear(PropsCustomColumns.eColumns.HeaderLogoSecondary, value); }
        }

        public Guid FinishPageLogo
        {
            get { return mCustomColumns.GetGuid(PropsCustomColumns.eColumns.FinishPageLogo, Guid.Empty); }
            set { mCustomColumns.SetGuidOrClear(PropsCustomColumns.eColumns.FinishPageLogo, value); }
        }

        public int ProgressForeColor { get { return mProgressForeColor; } set { mProgressForeColor = value; } }
        public int QuestionsInPage { get { return mQuestionsInPage; } set { mQuestionsInPage = value; } }
        public int Flags { get { return mFlags; } set { mFlags = value; } }
        public string HelpLink { get { return mHelpLink; } set { mHelpLink = value; } }
        public int HelpOptions { get { return mHelpOptions; } set { mHelpOptions = value; } }
        public string FilterPage { get { return mFilterPage; } set { mFilterPage = value; } }
        public string FullQuotaPage { get { return mFullQuotaPage; } set { mFullQuotaPage = value; } }
        public string ExpiredPage { get { return mExpiredPage; } set { mExpiredPage = value; } }
        public string StopPage { get { return mStopPage; } set { mStopPage = value; } }
        public string CAPIPage { get { return mCAPIPage; } set { mCAPIPage = value; } }
        public string CancelPage { get { return mCancelPage; } set { mCancelPage = value; } }

        public string DefaultFont
        {
            get { return mDefaultFont; }
            set
            {
                mDefaultFont = value;
                if (mFontSerializer != null)
                {
                    mFontSerializer.SetFromString(mDefaultFont);
                }
            }
        }
        public string QuestionFont
        {
            get { return mQuestionFont; }
            set
            {
                mQuestionFont = value;
            }
        }
        public string AnswerFont
        {
            get { return mAnswerFont; }
            set
            {
                mAnswerFont = value;
            }
        }
        public string TopicFont
        {
            get { return mTopicFont; }
            set
            {
                mTopicFont = value;
            }
        }

        public Theme ThemeOverride
        {
            get { return mThemeOverride; }
            set { mThemeOverride = value; }
        }

        public int EmailProvider { get { return mEmailProviderID; } set { mEmailProviderID = value; } }
        public int SMSProvider { get { return mSMSProviderID; } set { mSMSProviderID = value; } }

        public bool IsEmailProviderDefined { get { return mEmailProviderID > 0; } }
        public bool IsSMSProviderDefined { get { return mSMSProviderID > 0; } }

        public string NextBtnCustom { get { return mNextBtnCustom; } set { mNextBtnCustom = value; } }
        public string PrevBtnCustom { get { return mPrevBtnCustom; } set { mPrevBtnCustom = value; } }
        public string DoneBtnCustom { get { return mDoneBtnCustom; } set { mDoneBtnCustom = value; } }
        public string StopBtnCustom { get { return mStopBtnCustom; } set { mStopBtnCustom = value; } }

        public WebInstanceProp.CustomButton GetBtn(eCustomButton inButton)
        {
            return GetBtn(inButton, false);
        }

        public WebInstanceProp.CustomButton GetBtn(eCustomButton inButton, bool inForEdit)
        {
            WebInstanceProp.CustomButton aResult = null;

            if (mCustomButtons == null)
            {
                mCustomButtons = new WebInstanceProp.CustomButton[]
                {
                    null,
                    null,
                    null,
                    null
                };
            }
            aResult = mCustomButtons[(int)inButton];
            if (aResult == null)
            {
                string strButton = string.Empty;
                switch (inButton)
                {
                    case eCustomButton.Back:
                        strButton = mPrevBtnCustom;
                        break;
                    case eCustomButton.Next:
                        strButton = mNextBtnCustom;
                        break;
                    case eCustomButton.Stop:
                        strButton = mStopBtnCustom;
                        break;
                    case eCustomButton.Done:
                        strButton = mDoneBtnCustom;
                        break;
                }
                if ((strButton != null) && (strButton != string.Empty))
                {
                    aResult = new WebInstanceProp.CustomButton(strButton);
                }
                else
                {
                    aResult = WebInstanceProp.CustomButton.Empty;
                }
                mCustomButtons[(int)inButton] = aResult;
            }
            if (inForEdit && aResult.IsEmpty)
            {
                aResult = new WebInstanceProp.CustomButton(String.Empty);
                mCustomButtons[(int)inButton] = aResult;
            }
            return aResult;
        }

        public bool ValidateEndPages(out eEndPageValidationError outError)
        {
            outError = eEndPageValidationError.None;
            bool aResult = true;
            if (!UseDefaultPages)
            {
                if (string.IsNullOrEmpty(CancelPage?.Trim()) || string.IsNullOrEmpty(AlreadyConductedPage?.Trim())
                    || string.IsNullOrEmpty(ErrorPage?.Trim()) || string.IsNullOrEmpty(FilterPage?.Trim())
                    || string.IsNullOrEmpty(FinishPage?.Trim()) || string.IsNullOrEmpty(NonActivePage?.Trim())
                    || string.IsNullOrEmpty(FullQuotaPage?.Trim()) || string.IsNullOrEmpty(ExpiredPage?.Trim())
                    || string.IsNullOrEmpty(StopPage?.Trim()) || string.IsNullOrEmpty(CAPIPage?.Trim()))
                {
                    outError = eEndPageValidationError.EmptyPage;
                    aResult = false;
                }
                else if (AlreadyConductedPage.IndexOf(kAnswerParamPrefix, StringComparison.OrdinalIgnoreCase) != -1
                    || NonActivePage.IndexOf(kAnswerParamPrefix, StringComparison.OrdinalIgnoreCase) != -1
                    || ErrorPage.IndexOf(kAnswerParamPrefix, StringComparison.OrdinalIgnoreCase) != -1
                    || ExpiredPage.IndexOf(kAnswerParamPrefix, StringComparison.OrdinalIgnoreCase) != -1)
                {
                    outError = eEndPageValidationError.ParameterNotAllowed;
                    aResult = false;
                }
            }
            return aResult;
        }

        private string GetCustomButtonString(eCustomButton inButton)
        {
            string aResult = string.Empty;
            WebInstanceProp.CustomButton btn = GetBtn(inButton);
            if (btn != null && !btn.IsEmpty)
            {
                aResult = btn.WriteToString();
            }
            return aResult;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the progress bar should appear at the bottom of the page or not.
        /// </summary>
        public bool BottomProgress
        {
            get
            {
                return (mNavFlags & (ushort)eNavFlags.BottomProgress) != 0;
            }
            set
            {
                if (value)
                {
                    mNavFlags |= (ushort)eNavFlags.BottomProgress;
                }
                else
                {
                    if (BottomProgress)
                    {
                        mNavFlags ^= (ushort)eNavFlags.BottomProgress;
                    }
                }
            }
        }

        public bool HideNavigationForTestLinks
        {
            get
            {
                return (mNavFlags & (ushort)eNavFlags.HideNavigationForTestLinks) != 0;
            }
            set
            {
                if (value)
                {
                    mNavFlags |= (ushort)eNavFlags.HideNavigationForTestLinks;
                }
                else
                {
                    if (HideNavigationForTestLinks)
                    {
                        mNavFlags ^= (ushort)eNavFlags.HideNavigationForTestLinks;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Cancel button should be displayed or not.
        /// </summary>
        public bool ShowCancel
        {
            get
            {
                return (mNavFlags & (ushort)eNavFlags.ShowCancel) != 0;
            }
            set
            {
                if (value)
                {
                    mNavFlags |= (ushort)eNavFlags.ShowCancel;
                }
                else
                {
                    if (ShowCancel)
                    {
                        mNavFlags ^= (ushort)eNavFlags.ShowCancel;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the home/end buttons are displayed or not.
        /// </summary>
        public bool ShowHomeEnd
        {
            get
            {
                return (mNavFlags & (ushort)eNavFlags.ShowHomeEnd) != 0;
            }
            set
            {
                if (value)
                {
                    mNavFlags |= (ushort)eNavFlags.ShowHomeEnd;
                }
                else
                {
                    if (ShowHomeEnd)
                    {
                        mNavFlags ^= (ushort)eNavFlags.ShowHomeEnd;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the next and back buttons
        /// are fixed on the screen or not.
        /// </summary>
        public bool FixedBackNext
        {
            get
            {
                return (mNavFlags & (ushort)eNavFlags.FixedBackNext) != 0;
            }
            set
            {
                if (value)
                {
                    mNavFlags |= (ushort)eNavFlags.FixedBackNext;
                }
                else
                {
                    if (FixedBackNext)
                    {
                        mNavFlags ^= (ushort)eNavFlags.FixedBackNext;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the progress bar is displayed or not.
        /// </summary>
        public bool ShowProgressBar
        {
            get
            {
                return (mNavFlags & (ushort)eNavFlags.ShowProgressBar) != 0;
            }
            set
            {
                if (value)
                {
                    mNavFlags |= (ushort)eNavFlags.ShowProgressBar;
                }
                else
                {
                    if (ShowProgressBar)
                    {
                        mNavFlags ^= (ushort)eNavFlags.ShowProgressBar;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the clear button is displayed or not.
        /// </summary>
        public bool ShowClearButton
        {
            get
            {
                return (mNavFlags & (ushort)eNavFlags.ShowClearButton) != 0;
            }
            set
            {
                if (value)
                {
                    mNavFlags |= (ushort)eNavFlags.ShowClearButton;
                }
                else
                {
                    if (ShowClearButton)
                    {
                        mNavFlags ^= (ushort)eNavFlags.ShowClearButton;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the back button is hidden.
        /// </summary>
        public bool NoShowBack
        {
            get
            {
                return (mNavFlags & (ushort)eNavFlags.NoShowBack) != 0;
            }
            set
            {
                if (value)
                {
                    mNavFlags |= (ushort)eNavFlags.NoShowBack;
                }
                else
                {
                    if (NoShowBack)
                    {
                        mNavFlags ^= (ushort)eNavFlags.NoShowBack;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether only one continuous conduct should be allowed or not.
        /// </summary>
        public bool OneRun
        {
            get { return (mExecuteFlags & (ushort)eExecuteFlags.OneRun) != 0; }
            set
            {
                if (value)
                {
                    mExecuteFlags |= (ushort)eExecuteFlags.OneRun;
                }
                else
                {
                    if (OneRun)
                    {
                        mExecuteFlags ^= (ushort)eExecuteFlags.OneRun;
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether the survey is auto conduct
        /// or the user needs to click on a link to start.
        /// </summary>
        public bool AutoConduct
        {
            get { return (mExecuteFlags & (ushort)eExecuteFlags.AutoConduct) != 0; }
            set
            {
                if (value)
                {
                    mExecuteFlags |= (ushort)eExecuteFlags.AutoConduct;
                }
                else
                {
                    if (AutoConduct)
                    {
                        mExecuteFlags ^= (ushort)eExecuteFlags.AutoConduct;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether not to show borders for questions.
        /// </summary>
        public bool BorderlessQuestions
        {
            get
            {
                return (mExecuteFlags & (ushort)eExecuteFlags.BorderlessQuestions) != 0;
            }
            set
            {
                if (value)
                {
                    mExecuteFlags |= (ushort)eExecuteFlags.BorderlessQuestions;
                }
                else
                {
                    if (BorderlessQuestions)
                    {
                        mExecuteFlags ^= (ushort)eExecuteFlags.BorderlessQuestions;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether not to show borders for the survey.
        /// </summary>
        public bool BorderlessSurvey
        {
            get
            {
                return (mExecuteFlags & (ushort)eExecuteFlags.BorderlessSurvey) != 0;
            }
            set
            {
                if (value)
                {
                    mExecuteFlags |= (ushort)eExecuteFlags.BorderlessSurvey;
                }
                else
                {
                    if (BorderlessSurvey)
                    {
                        mExecuteFlags ^= (ushort)eExecuteFlags.BorderlessSurvey;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether not to show borders for the NavBar.
        /// </summary>
        public bool BorderlessNavBar
        {
            get
            {
                return (mExecuteFlags & (ushort)eExecuteFlags.BorderlessNavBar) != 0;
            }
            set
            {
                if (value)
                {
                    mExecuteFlags |= (ushort)eExecuteFlags.BorderlessNavBar;
                }
                else
                {
                    if (BorderlessNavBar)
                    {
                        mExecuteFlags ^= (ushort)eExecuteFlags.BorderlessNavBar;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user should be able to modify a past conduct.
        /// </summary>
        public bool AllowModify
        {
            get
            {
                return (mExecuteFlags & (ushort)eExecuteFlags.AllowModify) != 0;
            }
            set
            {
                if (value)
                {
                    mExecuteFlags |= (ushort)eExecuteFlags.AllowModify;
                }
                else
                {
                    if (AllowModify)
                    {
                        mExecuteFlags ^= (ushort)eExecuteFlags.AllowModify;
                    }
                }
            }
        }

        [CodeGen]
        public bool AllowMultipleSubjects
        {
            get
            {
                return Utils.IsFlagSet(mExecuteFlags, (ushort)eExecuteFlags.AllowMultipleSubjects);
            }
            set
            {
                if (value)
                {
                    mExecuteFlags |= (ushort)eExecuteFlags.AllowMultipleSubjects;
                }
                else
                {
                    if (AllowMultipleSubjects)
                    {
                        mExecuteFlags ^= (ushort)eExecuteFlags.AllowMultipleSubjects;
                    }
                }
            }
        }

        [CodeGen]
        public bool AllowPackageAuthoring
        {
            get
            {
                return Utils.IsFlagSet(mExecuteFlags, (ushort)eExecuteFlags.AllowPackageAuthoring);
            }
            set
            {
                if (value)
                {
                    mExecuteFlags |= (ushort)eExecuteFlags.AllowPackageAuthoring;
                }
                else
                {
                    if (AllowPackageAuthoring)
                    {
                        mExecuteFlags ^= (ushort)eExecuteFlags.AllowPackageAuthoring;
                    }
                }
            }
        }

        [CodeGen]
        public bool BlockAutoAdvance
        {
            get
            {
                return Utils.IsFlagSet(mExecuteFlags, (ushort)eExecuteFlags.BlockAutoAdvance);
            }
            set
            {
                if (value)
                {
                    mExecuteFlags |= (ushort)eExecuteFlags.BlockAutoAdvance;
                }
                else
                {
                    if (BlockAutoAdvance)
                    {
                        mExecuteFlags ^= (ushort)eExecuteFlags.BlockAutoAdvance;
                    }
                }
            }
        }

        [CodeGen]
        public bool HidePoweredBy
        {
            get
            {
                return Utils.IsFlagSet(mExecuteFlags, (ushort)eExecuteFlags.HidePoweredBy);
            }
            set
            {
                if (value)
                {
                    mExecuteFlags |= (ushort)eExecuteFlags.HidePoweredBy;
                }
                else
                {
                    if (HidePoweredBy)
                    {
                        mExecuteFlags ^= (ushort)eExecuteFlags.HidePoweredBy;
                    }
                }
            }
        }
        [CodeGen]
        public bool HideContactUs
        {
            get
            {
                return Utils.IsFlagSet(mNavFlags, (ushort)eNavFlags.HideContactUs);
            }
            set
            {
                if (value)
                {
                    mNavFlags |= (ushort)eNavFlags.HideContactUs;
                }
                else
                {
                    if (HideContactUs)
                    {
                        mNavFlags ^= (ushort)eNavFlags.HideContactUs;
                    }
                }
            }
        }

        [CodeGen]
        public bool HideVisitWebSite
        {
            get
            {
                return Utils.IsFlagSet(mNavFlags, (ushort)eNavFlags.HideVisitWebSite);
            }
            set
            {
                if (value)
                {
                    mNavFlags |= (ushort)eNavFlags.HideVisitWebSite;
                }
                else
                {
                    if (HideVisitWebSite)
                    {
                        mNavFlags ^= (ushort)eNavFlags.HideVisitWebSite;
                    }
                }
            }
        }

        [CodeGen]
        public bool CaptureGeoLocation
        {
            get
            {
                return Utils.IsFlagSet(mExecuteFlags, (ushort)eExecuteFlags.CaptureGeoLocation);
            }
            set
            {
                if (value)
                {
                    mExecuteFlags |= (ushort)eExecuteFlags.CaptureGeoLocation;
                }
                else
                {
                    if (CaptureGeoLocation)
                    {
                        mExecuteFlags ^= (ushort)eExecuteFlags.CaptureGeoLocation;
                    }
                }
            }
        }

        [CodeGen]
        public bool QuotaCaptureModeQuestion
        {
            get
            {
                return Utils.IsFlagSet(mExecuteFlags, (ushort)eExecuteFlags.QuotaCaptureModeQuestion);
            }
            set
            {
                if (value)
                {
                    mExecuteFlags |= (ushort)eExecuteFlags.QuotaCaptureModeQuestion;
                }
                else
                {
                    if (QuotaCaptureModeQuestion)
                    {
                        mExecuteFlags ^= (ushort)eExecuteFlags.QuotaCaptureModeQuestion;
                    }
                }
            }
        }

        [CodeGen]
        public bool HideSurveyorInstuctions
        {
            get
            {
                return Utils.IsFlagSet(mExecuteFlags, (ushort)eExecuteFlags.HideSurveyorInstuctions);
            }
            set
            {
                if (value)
                {
                    mExecuteFlags |= (ushort)eExecuteFlags.HideSurveyorInstuctions;
                }
                else
                {
                    if (HideSurveyorInstuctions)
                    {
                        mExecuteFlags ^= (ushort)eExecuteFlags.HideSurveyorInstuctions;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the question number should be hidden for the user.
        /// </summary>
        [CodeGen]
        public bool HideQuestionNumber
        {
            get
            {
                return (mExecuteFlags & (ushort)eExecuteFlags.HideQuestionNumber) != 0;
            }
            set
            {
                if (value)
                {
                    mExecuteFlags |= (ushort)eExecuteFlags.HideQuestionNumber;
                }
                else
                {
                    if (HideQuestionNumber)
                    {
                        mExecuteFlags ^= (ushort)eExecuteFlags.HideQuestionNumber;
                    }
                }
            }
        }

        [CodeGen]
        public bool MinimumSpaces
        {
            get
            {
                return (mExecuteFlags & (ushort)eExecuteFlags.MinimumSpaces) != 0;
            }
            set
            {
                if (value)
                {
                    mExecuteFlags |= (ushort)eExecuteFlags.MinimumSpaces;
                }
                else
                {
                    if (MinimumSpaces)
                    {
                        mExecuteFlags ^= (ushort)eExecuteFlags.MinimumSpaces;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the default pages are used or not.
        /// </summary>
        [CodeGen]
        public bool UseDefaultPages
        {
            get { return Utils.IsFlagSet(mFlags, (int)eWebInstanceFlags.UseDefaultPages); }
            set { Utils.UpdateFlags(ref mFlags, (int)eWebInstanceFlags.UseDefaultPages, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a finish page is supplied by the user or not.
        /// </summary>
        [CodeGen]
        public bool UseMyFinishHtml
        {
            get { return Utils.IsFlagSet(mFlags, (int)eWebInstanceFlags.UseMyFinishHtml); }
            set { Utils.UpdateFlags(ref mFlags, (int)eWebInstanceFlags.UseMyFinishHtml, value); }
        }
        public bool UseCustomCss
        {
            get { return Utils.IsFlagSet(mFlags, (int)eWebInstanceFlags.UseCustomCss); }
            set { Utils.UpdateFlags(ref mFlags, (int)eWebInstanceFlags.UseCustomCss, value); }
        }

        [CodeGen]
        public bool UseCustomJS
        {
            get { return Utils.IsFlagSet(mFlags, (int)eWebInstanceFlags.UseCustomJS); }
            set { Utils.UpdateFlags(ref mFlags, (int)eWebInstanceFlags.UseCustomJS, value); }
        }


        [CodeGen]
        public bool UseBuiltInTheme
        {
            get { return Utils.IsFlagSet(mFlags, (int)eWebInstanceFlags.UseBuiltInTheme); }
            set { Utils.UpdateFlags(ref mFlags, (int)eWebInstanceFlags.UseBuiltInTheme, value); }
        }
        [CodeGen]
        public bool UseGenericTheme
        {
            get { return Utils.IsFlagSet(mFlags, (int)eWebInstanceFlags.UseGenericTheme); }
            set { Utils.UpdateFlags(ref mFlags, (int)eWebInstanceFlags.UseGenericTheme, value); }
        }
        /// <summary>
        /// Gets or sets a value indicating whether a cancel page is supplied by the user or not.
        /// </summary>
        [CodeGen]
        public bool UseMyCancelHtml
        {
            get { return Utils.IsFlagSet(mFlags, (int)eWebInstanceFlags.UseMyCancelHtml); }
            set { Utils.UpdateFlags(ref mFlags, (int)eWebInstanceFlags.UseMyCancelHtml, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a filter page is supplied by the user or not.
        /// </summary>
        [CodeGen]
        public bool UseMyFilterHtml
        {
            get { return Utils.IsFlagSet(mFlags, (int)eWebInstanceFlags.UseMyFilterHtml); }
            set { Utils.UpdateFlags(ref mFlags, (int)eWebInstanceFlags.UseMyFilterHtml, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a page for inactive instances is supplied by the user or not.
        /// </summary>
        [CodeGen]
        public bool UseMyNonActiveHtml
        {
            get { return Utils.IsFlagSet(mFlags, (int)eWebInstanceFlags.UseMyNonActiveHtml); }
            set { Utils.UpdateFlags(ref mFlags, (int)eWebInstanceFlags.UseMyNonActiveHtml, value); }
        }

        [CodeGen]
        public bool UseMyExpiredHtml
        {
            get { return Utils.IsFlagSet(mFlags, (int)eWebInstanceFlags.UseMyExpiredHtml); }
            set { Utils.UpdateFlags(ref mFlags, (int)eWebInstanceFlags.UseMyExpiredHtml, value); }
        }
        [CodeGen]
        public bool UseMyStopHtml
        {
            get { return Utils.IsFlagSet(mFlags, (int)eWebInstanceFlags.UseMyStopHtml); }
            set { Utils.UpdateFlags(ref mFlags, (int)eWebInstanceFlags.UseMyStopHtml, value); }
        }
        [CodeGen]
        public bool UseMyCAPIPageHtml
        {
            get { return Utils.IsFlagSet(mFlags, (int)eWebInstanceFlags.UseMyCAPIPageHtml); }
            set { Utils.UpdateFlags(ref mFlags, (int)eWebInstanceFlags.UseMyCAPIPageHtml, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an error page is supplied by the user or not.
        /// </summary>
        [CodeGen]
        public bool UseMyErrorHtml
        {
            get { return Utils.IsFlagSet(mFlags, (int)eWebInstanceFlags.UseMyErrorHtml); }
            set { Utils.UpdateFlags(ref mFlags, (int)eWebInstanceFlags.UseMyErrorHtml, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an already coducted page is supplied by the user or not.
        /// </summary>
        [CodeGen]
        public bool UseMyAlreadyConductedHtml
        {
            get { return Utils.IsFlagSet(mFlags, (int)eWebInstanceFlags.UseMyAlreadyConductedHtml); }
            set { Utils.UpdateFlags(ref mFlags, (int)eWebInstanceFlags.UseMyAlreadyConductedHtml, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a full quota page is supplied by the user or not.
        /// </summary>
        [CodeGen]
        public bool UseMyFullQuotaHtml
        {
            get { return Utils.IsFlagSet(mFlags, (int)eWebInstanceFlags.UseMyFullQuotaHtml); }
            set { Utils.UpdateFlags(ref mFlags, (int)eWebInstanceFlags.UseMyFullQuotaHtml, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the help link should be shown or not.
        /// </summary>
        [CodeGen]
        public bool ShowHelpLink
        {
            get { return Utils.IsFlagSet(mHelpOptions, (int)eHelpOptions.ShowLink); }
            set { Utils.UpdateFlags(ref mHelpOptions, (int)eHelpOptions.ShowLink, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the version information should be shown or not.
        /// </summary>
        [CodeGen]
        public bool ShowVersion
        {
            get { return !Utils.IsFlagSet(mHelpOptions, (int)eHelpOptions.NoShowVersion); }
            set { Utils.UpdateFlags(ref mHelpOptions, (int)eHelpOptions.NoShowVersion, !value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the footer should be shown or not.
        /// </summary>
        [CodeGen]
        public bool ShowFooter
        {
            get { return !Utils.IsFlagSet(mHelpOptions, (int)eHelpOptions.NoShowFooter); }
            set { Utils.UpdateFlags(ref mHelpOptions, (int)eHelpOptions.NoShowFooter, !value); }
        }

        /// <summary>
        /// Gets the font serializer.
        /// </summary>
        [CodeGen]
        public FontSerializer FontSerializer
        {
            get
            {
                if (mFontSerializer == null)
                {
                    mFontSerializer = new FontSerializer();
                    mFontSerializer.SetFromString(mDefaultFont);
                }
                return mFontSerializer;
            }
            set
            {
                mFontSerializer = value;
                if (mFontSerializer != null)
                {
                    mDefaultFont = mFontSerializer.ConvertToString();
                }
                else
                {
                    mDefaultFont = "Verdana;10;False;False;False;False;3";
                }
            }
        }
        #endregion

        // This method transfers the data to the strings before saving
        internal override void BeforeSerialize()
        {
            if (mCustomButtons != null)
            {
                mPrevBtnCustom = GetCustomButtonString(eCustomButton.Back);
                mNextBtnCustom = GetCustomButtonString(eCustomButton.Next);
                mStopBtnCustom = GetCustomButtonString(eCustomButton.Stop);
                mDoneBtnCustom = GetCustomButtonString(eCustomButton.Done);
            }
        }

        /// <summary>
        /// Compares the column data of this instance with the supplied one.
        /// </summary>
        /// <param name="inOther">The instance to compare with.</param>
        /// <returns>True if all columns are equal.</returns>
        public bool Compare(WebInstanceProp inOther)
        {
            bool aResult = true;
            for (int i = 0; i < GetNumOfCols(); i++)
            {
                object mine = GetColumnData(i);
                object other = inOther.GetColumnData(i);
                if ((other == null && mine != null) || (other != null && mine == null)
                    || (other != null && mine != null && !other.Equals(mine)))
                {
                    aResult = false;
                    break;
                }
            }
            return aResult;
        }

        internal override object GetColumnData(int inIdx)
        {
            object aResult = null;
            switch (inIdx)
            {
                case 0:
                    aResult = WebInstanceID;
                    break;
                case 1:
                    aResult = InstanceID;
                    break;
                case 2:
                    aResult = FullUrl;
                    break;
                case 3:
                    aResult = Convert.ToInt32(ExecuteFlags);
                    break;
                case 4:
                    aResult = Convert.ToInt32(NavFlags);
                    break;
                case 5:
                    aResult = (int)PositionFormat;
                    break;
                case 6:
                    aResult = FinishPage;
                    break;
                case 7:
                    aResult = ErrorPage;
                    break;
                case 8:
                    aResult = BrandID;
                    break;
                case 9:
                    aResult = NonActivePage;
                    break;
                case 10:
                    aResult = ProgressBackColor;
                    break;
                case 11:
                    aResult = ProgressForeColor;
                    break;
                case 12:
                    aResult = QuestionsInPage;
                    break;
                case 13:
                    aResult = Flags;
                    break;
                case 14:
                    aResult = mHelpLink;
                    break;
                case 15:
                    aResult = mHelpOptions;
                    break;
                case 16:
                    aResult = mFilterPage;
                    break;
                case 17:
                    aResult = mCancelPage;
                    break;
                case 18:
                    aResult = mDefaultFont;
                    break;
                case 19:
                    aResult = mAlreadyConductedPage;
                    break;
                case 20:
                    aResult = mNextBtnCustom;
                    break;
                case 21:
                    aResult = mPrevBtnCustom;
                    break;
                case 22:
                    aResult = mDoneBtnCustom;
                    break;
                case 23:
                    aResult = mStopBtnCustom;
                    break;
                case 24:
                    aResult = mFinishHtmlText;
                    break;
                case 25:
                    aResult = mCancelHtmlText;
                    break;
                case 26:
                    aResult = mFilterHtmlText;
                    break;
                case 27:
                    aResult = mNonActiveHtmlText;
                    break;
                case 28:
                    aResult = mErrorHtmlText;
                    break;
                case 29:
                    aResult = mAlreadyConductedHtmlText;
                    break;
                case 30:
                    aResult = mQuestionFont;
                    break;
                case 31:
                    aResult = mAnswerFont;
                    break;
                case 32:
                    aResult = mTopicFont;
                    break;
                case 33:
                    aResult = mEmailProviderID;
                    break;
                case 34:
                    aResult = mFullQuotaPage;
                    break;
                case 35:
                    aResult = mFullQuotaHtmlText;
                    break;
                case 36:
                    aResult = mCustomColumns.ToString();
                    break;
                case 37:
                    aResult = mExpiredPage;
                    break;
                case 38:
                    aResult = mExpiredHtmlText;
                    break;
                case 39:
                    aResult = mStopPage;
                    break;
                case 40:
                    aResult = mStopPageHtmlText;
                    break;
                case 41:
                    aResult = mThemeOverride.ToString();
                    break;
                case 42:
                    aResult = mThemeID;
                    break;
                case 43:
                    aResult = mCAPIPage;
                    break;
                case 44:
                    aResult = mCAPIPageHtmlText;
                    break;
                case 45:
                    aResult = mSMSProviderID;
                    break;
            }
            return aResult;
        }

        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool aResult = true;
            switch (inIdx)
            {
                case 0:
                    WebInstanceID = (decimal)inData;
                    break;
                case 1:
                    InstanceID = (decimal)inData;
                    break;
                case 2:
                    FullUrl = (string)inData;
                    break;
                case 3:
                    ExecuteFlags = Convert.ToUInt16(inData);
                    break;
                case 4:
                    NavFlags = Convert.ToUInt16(inData);
                    break;
                case 5:
                    PositionFormat = (ePositionFormat)inData;
                    break;
                case 6:
                    FinishPage = (string)inData;
                    break;
                case 7:
                    ErrorPage = (string)inData;
                    break;
                case 8:
                    BrandID = (int)inData;
                    break;
                case 9:
                    NonActivePage = (string)inData;
                    break;
                case 10:
                    ProgressBackColor = (int)inData;
                    break;
                case 11:
                    ProgressForeColor = (int)inData;
                    break;
                case 12:
                    QuestionsInPage = (int)inData;
                    break;
                case 13:
                    Flags = (int)inData;
                    break;
                case 14:
                    HelpLink = (string)inData;
                    break;
                case 15:
                    HelpOptions = (int)inData;
                    break;
                case 16:
                    FilterPage = (string)inData;
                    break;
                case 17:
                    CancelPage = (string)inData;
                    break;
                case 18:
                    DefaultFont = (string)inData;
                    break;
                case 19:
                    AlreadyConductedPage = (string)inData;
                    break;
                case 20:
                    mNextBtnCustom = (string)inData;
                    break;
                case 21:
                    mPrevBtnCustom = (string)inData;
                    break;
                case 22:
                    mDoneBtnCustom = (string)inData;
                    break;
                case 23:
                    mStopBtnCustom = (string)inData;
                    break;
                case 24:
                    mFinishHtmlText = (string)inData;
                    break;
                case 25:
                    mCancelHtmlText = (string)inData;
                    break;
                case 26:
                    mFilterHtmlText = (string)inData;
                    break;
                case 27:
                    mNonActiveHtmlText = (string)inData;
                    break;
                case 28:
                    mErrorHtmlText = (string)inData;
                    break;
                case 29:
                    mAlreadyConductedHtmlText = (string)inData;
                    break;
                case 30:
                    mQuestionFont = (string)inData;
                    break;
                case 31:
                    mAnswerFont = (string)inData;
                    break;
                case 32:
                    mTopicFont = (string)inData;
                    break;
                case 33:
                    if (inData is int)
                    {
                        mEmailProviderID = (int)inData;
                    }
                    break;
                case 34:
                    if (inData is string)
                    {
                        mFullQuotaPage = (string)inData;
                    }
                    break;
                case 35:
                    if (inData is string)
                    {
                        mFullQuotaHtmlText = (string)inData;
                    }
                    break;
                case 36:
                    if (inData is string)
                    {
                        mCustomColumns = new PropsCustomColumns((string)inData);
                    }
                    break;
                case 37:
                    if (inData is string)
                    {
                        mExpiredPage = (string)inData;
                    }
                    break;
                case 38:
                    if (inData is string)
                    {
                        mExpiredHtmlText = (string)inData;
                    }
                    break;
                case 39:
                    if (inData is string)
                    {
                        mStopPage = (string)inData;
                    }
                    break;
                case 40:
                    if (inData is string)
                    {
                        mStopPageHtmlText = (string)inData;
                    }
                    break;
                case 41:
                    if (inData is string)
                    {
                        mThemeOverride = new Theme((string)inData);
                    }
                    break;
                case 42:
                    if (inData is int)
                    {
                        mThemeID = (int)inData;
                    }
                    break;
                case 43:
                    if (inData is string)
                    {
                        mCAPIPage = (string)inData;
                    }
                    break;
                case 44:
                    if (inData is string)
                    {
                        mCAPIPageHtmlText = (string)inData;
                    }
                    break;
                case 45:
                    if (inData is int)
                    {
                        mSMSProviderID = (int)inData;
                    }
                    break;
                default:
                    aResult = false;
                    break;
            }
            return aResult;
        }

        internal override int GetNumOfCols()
        {
            return sNames.Length;
        }

        internal override string GetColumnName(int inIdx)
        {
            return sNames[inIdx];
        }

        internal override Type GetColumnType(int inIdx)
        {
            return sTypes[inIdx];
        }

        /// <summary>
        /// Returns the default URL for the supplied webflags page.
        /// </summary>
        /// <param name="inPage">The ExtraPage.</param>
        /// <returns>The old style URL.</returns>
        public static string GetDefPage(eExtraPages inPage) { return "./" + inPage.ToString(); }

        private const string kExtraPagesFormat = "ExtraPages/{0}{1}.aspx?brandID={2}";
        private const string kExtraPagesErrorFormat = "ExtraPages/{0}{1}.aspx?brandID={2}&ErrorReason={3}";
        private const string kFreeHtmlExtraPageFormat = "ExtraPages/GenericFreeHtmlPage{0}.aspx?extraPage={1}&brandID={2}{3}";
        private const string kFreeHtmlExtraPagePreviewFromat = "ExtraPages/GenericFreeHtmlPageSL{0}.aspx?extraPage={1}&brandID={2}&IsPreviewMode={3}";
        public const string kExtraPagesFolder = "ExtraPages/";
        public const string kExternParamPrefix = "(Ex:";
        public const string kSubjectStoreParamPrefix = "(Sbj:";
        public const string kAnswerParamPrefix = "(An:";

        /// <summary>
        /// Creates a URL string for the page supplied.
        /// </summary>
        /// <param name="inPage">The page to create the URL for.</param>
        /// <param name="inIsHebrew">Determines if the name of the page should include 'H' for hebrew based pages.</param>
        /// <returns>A new URL string.</returns>
        public string GetPage(eExtraPages inPage, bool inIsHebrew)
        {
            return GetPage(inPage, inIsHebrew, false, false, string.Empty, string.Empty);
        }

        public string GetPage(eExtraPages inPage, bool inIsHebrew, string inExtraParams, string inError = "")
        {
            return GetPage(inPage, inIsHebrew, false, false, inExtraParams, inError);
        }

        /// <summary>
        /// Returns the URL page location for the supplied webflags page.
        /// </summary>
        /// <param name="inPage">The ExtraPage.</param>
        /// <param name="inIsHebrew">Determines if the returned URL is hebrew or not.</param>
        /// <returns>The fixed web path.</returns>
        public string GetPage(eExtraPages inPage, bool inIsHebrew, bool inOverride, bool inIsPreview = false, string inExtraParams = "", string inError = "")
        {
            string aResult = string.Empty;
            inIsHebrew = false;
            if (inOverride || UseDefaultPages)
            {
                if (inPage == eExtraPages.GenericErrorPage && !string.IsNullOrEmpty(inError))
                {
                    aResult = string.Format(kExtraPagesErrorFormat, inPage.ToString(),
                                                                      (inIsHebrew) ? "H" : string.Empty,
                                                                      BrandID,
                                                                      inError);
                }
                else
                {
                    aResult = string.Format(kExtraPagesFormat, inPage.ToString(),
                                                                      (inIsHebrew) ? "H" : string.Empty,
                                                                      BrandID);
                }
            }
            else
            {
                switch (inPage)
                {
                    case eExtraPages.GenericCancelPage:
                        if (!UseGenericTheme && UseMyCancelHtml)
                        {
                            aResult = GetFreeHtmlPage(inPage, inIsHebrew, inIsPreview, inExtraParams);
                        }
                        else
                        {
                            aResult = CancelPage;
                        }
                        break;
                    case eExtraPages.GenericErrorPage:

                        if (!UseGenericTheme && UseMyErrorHtml)
                        {
                            aResult = GetFreeHtmlPage(inPage, inIsHebrew, inIsPreview, inExtraParams);
                        }
                        else
                        {
                            aResult = ErrorPage;
                        }
                        break;
                    case eExtraPages.GenericFilterPage:

                        if (!UseGenericTheme && UseMyFilterHtml)
                        {
                            aResult = GetFreeHtmlPage(inPage, inIsHebrew, inIsPreview, inExtraParams);
                        }
                        else
                        {
                            aResult = FilterPage;
                        }
                        break;
                    case eExtraPages.GenericFinishPage:
                        if (!UseGenericTheme && UseMyFinishHtml)
                        {
                            aResult = GetFreeHtmlPage(inPage, inIsHebrew, inIsPreview, inExtraParams);
                        }
                        else
                        {
                            aResult = FinishPage;
                        }
                        break;
                    case eExtraPages.GenericNonActivePage:

                        if (!UseGenericTheme && UseMyNonActiveHtml)
                        {
                            aResult = GetFreeHtmlPage(inPage, inIsHebrew, inIsPreview, inExtraParams);
                        }
                        else
                        {
                            aResult = NonActivePage;
                        }
                        break;
                    case eExtraPages.GenericAlreadyConductedPage:
                        if (!UseGenericTheme && UseMyAlreadyConductedHtml)
                        {
                            aResult = GetFreeHtmlPage(inPage, inIsHebrew, inIsPreview, inExtraParams);
                        }
                        else
                        {
                            aResult = AlreadyConductedPage;
                        }
                        break;
                    case eExtraPages.GenericFullQuotaPage:
                        if (!UseGenericTheme && UseMyFullQuotaHtml)
                        {
                            aResult = GetFreeHtmlPage(inPage, inIsHebrew, inIsPreview, inExtraParams);
                        }
                        else
                        {
                            aResult = FullQuotaPage;
                        }
                        break;
                    case eExtraPages.GenericExpiredPage:
                        if (!UseGenericTheme && UseMyExpiredHtml)
                        {
                            aResult = GetFreeHtmlPage(inPage, inIsHebrew, inIsPreview, inExtraParams);
                        }
                        else
                        {
                            aResult = ExpiredPage;
                        }
                        break;
                    case eExtraPages.GenericStopPage:
                        if (!UseGenericTheme && UseMyStopHtml)
                        {
                            aResult = GetFreeHtmlPage(inPage, inIsHebrew, inIsPreview, inExtraParams);
                        }
                        else
                        {
                            aResult = StopPage;
                        }
                        break;
                    case eExtraPages.GenericCAPIPage:
                        if (!UseGenericTheme && UseMyCAPIPageHtml)
                        {
                            aResult = GetFreeHtmlPage(inPage, inIsHebrew, inIsPreview, inExtraParams);
                        }
                        else
                        {
                            aResult = CAPIPage;
                        }
                        break;
                }
                try
                {
                    if (aResult != null && aResult.StartsWith("./"))
                    {
                        string canonicalParams = string.Empty;
                        int paramIdx = aResult.IndexOf("@_@");
                        if (paramIdx != -1)
                        {
                            canonicalParams = aResult.Substring(paramIdx + 3);
                            aResult = aResult.Substring(0, paramIdx);
                        }
                        aResult = string.Format(kExtraPagesFormat, aResult.Remove(0, 2),
                                                string.Empty, BrandID);
                        aResult += canonicalParams;
                    }
                }
                catch
                {
                    // swallow exception that come from this optimization
                }
                if (aResult == null || aResult.Trim() == String.Empty)
                {
                    aResult = GetPage(inPage, inIsHebrew, true, false, inExtraParams, inError);
                }
            }
            return aResult;
        }

        /// <summary>
        /// Returns a GenericExtraPages free Html page with the specified webflag page
        /// </summary>
        /// <param name="inPage">The ExtraPage.</param>
        /// <param name="inIsHebrew">Determines if the returned URL is hebrew or not.</param>
        /// <returns>The fixed web path.</returns>
        public string GetFreeHtmlPage(eExtraPages inPage, bool inIsHebrew)
        {
            return GetFreeHtmlPage(inPage, inIsHebrew, false, string.Empty);
        }

        /// <summary>
        /// Returns a GenericExtraPages free Html page with the specified webflag page
        /// </summary>
        /// <param name="inPage">The ExtraPage.</param>
        /// <param name="inIsHebrew">Determines if the returned URL is hebrew or not.</param>
        /// <param name="inIsPreview">Whether the Html page is for preview purpose.</param>
        /// <param name="inExtraParams">Extra parmeter for the free Html page, otherwise blank.</param>
        /// <returns>The fixed web path.</returns>
        public string GetFreeHtmlPage(eExtraPages inPage, bool inIsHebrew, bool inIsPreview, string inExtraParams)
        {
            return GetFreeHtmlPage(inPage, inIsHebrew, inIsPreview ? kFreeHtmlExtraPagePreviewFromat : kFreeHtmlExtraPageFormat, inIsPreview, inExtraParams);
        }

        /// <summary>
        /// Returns a GenericExtraPages free Html page with the specified webflag page
        /// </summary>
        /// <param name="inPage">The ExtraPage.</param>
        /// <param name="inIsHebrew">Determines if the returned URL is hebrew or not.</param>
        /// <returns>The fixed web path.</returns>
        public string GetFreeHtmlPage(eExtraPages inPage, bool inIsHebrew, string inExtraPageFmt, bool inIsPreview = false, string inExtraParams = "")
        {
            inIsHebrew = false;
            string aResult;
            if (!inIsPreview)
            {
                aResult = string.Format(inExtraPageFmt, (inIsHebrew) ? "H" : string.Empty, inPage, BrandID, inExtraParams);
            }
            else
            {
                aResult = string.Format(inExtraPageFmt, (inIsHebrew) ? "H" : string.Empty, inPage, BrandID, inIsPreview ? "1" : "0");
            }
            return aResult;
        }
    }
}
