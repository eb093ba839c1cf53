using System;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Constants exposed to scripts; the numbers are the values scripts compare against, so they
    /// must not change.
    /// </summary>
    public class DimScriptConstants : DimBaseObject
    {
        public DimScriptConstants(DimScriptRunner inRunner)
            : base(inRunner) 
        {
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return null;
        }

        public string Black { get { return "Black"; } }
        public string Red { get { return "Red"; } }
        public string Green { get { return "Green"; } }
        public string Yellow { get { return "Yellow"; } }
        public string Blue { get { return "Blue"; } }
        public string Magenta { get { return "Magenta"; } }
        public string Cyan { get { return "Cyan"; } }
        public string White { get { return "White"; } }
        public int None { get { return 0; } }
        /// <summary>
        /// Type codes are not in declaration order: Double is 6 and Object is 4.
        /// </summary>
        public int Double { get { return 6; } }
        public int Long { get { return 1; } }
        public int Text { get { return 2; } }
        public int Categorical { get { return 3; } }
        public int Date { get { return 5; } }
        public int Object { get { return 4; } }
        public int Boolean { get { return 7; } }
        public string Cr { get { return '\r'.ToString(); } }
        public string CrLf { get { return "\r\n"; } }
        public string FormFeed { get { return '\f'.ToString(); } }
        public string LF { get { return '\n'.ToString(); } }
        /// <summary>
        /// NewLine is CR LF, the same as CrLf.
        /// </summary>
        public string NewLine { get { return "\r\n"; } }
        public string Tab { get { return '\t'.ToString(); } }
        /// <summary>
        /// Weekdays count from Sunday as 1.
        /// </summary>
        public int Sunday { get { return 1; } }
        public int Monday { get { return 2; } }
        public int Tuesday { get { return 3; } }
        public int Wednesday { get { return 4; } }
        public int Thursday { get { return 5; } }
        public int Friday { get { return 6; } }
        public int Saturday { get { return 7; } }
        public int UseSystem { get { return 0; } }
        public int FirstJan1 { get { return 1; } }
        public int FirstFourDays { get { return 2; } }
        public int FirstFullWeek { get { return 3; } }
        public int GeneralDate { get { return 0; } }
        public int LongDate { get { return 1; } }
        public int ShortDate { get { return 2; } }
        public int LongTime { get { return 3; } }
        public int ShortTime { get { return 4; } }
    }
}
