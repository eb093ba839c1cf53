/*
 * Applies quality-control flags to the interview subject held by an execution engine and reports
 * them to observers. Whole-interview checks such as duration, GPS, hours, sessions, recordings and
 * backtracking run through FlagSubjectIfNeeded. Per-question checks run in stages:
 * GeSurveyQuestionsFlags reads the survey settings, GetQCFlagsForQuestion narrows them for each
 * question type, FlagQuestion updates a shared QCCounters, and FlagSurveyWithCounters turns the
 * totals into flags. Flag-setting paths set bits in the subject's QualityControlFlagNew mask
 * through UpdateFlags, keep the older single QualityControlFlag in step under precedence rules,
 * and write per-flag comment fields. Most methods swallow exceptions, so a failing check returns
 * its default value instead of throwing.
 */
using System;
using System.Text;

using SurveyToGo.Logic;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.ExecuteEngines
{
    using Utils = SurveyToGo.Logic.Utils;

    /// <summary>
    /// Stateless static helpers. All the state they touch lives on the engine's CurrentSubject, its
    /// Survey settings, or a QCCounters instance passed in by the caller. The nested types
    /// QCCounters, QCSurveyFlags and eSurveyQualityControlQuestionFlags are public, so callers can
    /// hold counters and receive change snapshots.
    /// </summary>
    public static class QCUtils
    {
        /// <summary>
        /// Caps how many question names are written into an accumulating flag comment. Callers pass
        /// the counter value before incrementing it. Counts 0 through 4 each add a name, which
        /// gives five names. Count 5 appends the "And More..." marker once, and later questions
        /// only raise the counter.
        /// </summary>
        private const int kNumQuestionsInComment = 4;

        /// <summary>Checks if a subject is flaged</summary>
        /// <param name="inSubject"></param>
        /// <returns></returns>
        public static bool IsSubjectFlagedWithAnyFlag(Subject inSubject)
        {
            // True when either representation carries a flag: the legacy single enum value is
            // anything but NotFlagged, or any bit is set in the newer long mask. The only
            // unflagged case is a mask of 0 with a legacy value of NotFlagged.
            return inSubject.QualityControlFlag != eQualityControlFlag.NotFlagged || inSubject.QualityControlFlagNew != 0;
        }

        /// <summary>Get the names of all flags of a subject</summary>
        /// <param name="inSubject"></param>
        /// <returns></returns>
        public static string GetQCFlagsPrettyString(Subject inSubject)
        {
            StringBuilder sb = new StringBuilder();
            // Walks every declared member of eQualityControlFlagNew in Enum.GetValues order. It
            // emits, one per line, the name of each member whose bits overlap the subject's mask.
            // A member with value zero can never match, because AND with zero is zero.
            foreach (eQualityControlFlagNew flag in Enum.GetValues(typeof(eQualityControlFlagNew)))
            {
                if ((inSubject.QualityControlFlagNew & (long)flag) != 0)
                {
                    sb.AppendLine(flag.ToString());
                }
            }

            // The legacy name is appended only when the new mask is empty, so a subject with both
            // a legacy flag and any new bit lists only the new names. Example: mask 0 with legacy
            // ByDuration gives the single line "ByDuration".
            if (inSubject.QualityControlFlagNew == 0 && inSubject.QualityControlFlag != eQualityControlFlag.NotFlagged)
                sb.AppendLine(inSubject.QualityControlFlag.ToString());

            // Returns an empty string for an unflagged subject. Otherwise each name ends with
            // Environment.NewLine, because AppendLine was used to add it.
            return sb.ToString();
        }

        /// <summary>Flag the interview in case certian requirments are true. Example inFlag = eSurveyQualityControlFlags.QC_BY_DURATION</summary>
        /// <remarks>This function is called after each save operation of the survey</remarks>
        /// <param name="inFlag"></param>
        /// <param name="inSurvey"></param>
        public static void FlagSubjectIfNeeded(eQualityControlFlagNew inFlag, ExecuteEngine inSurvey)
        {
            // The checks are skipped only when the survey setting
            // DoNotRunQCFlagsForCompletedSubjects is on and the current subject was also edited on
            // the client. Any other combination runs every requested check.
            if (!inSurvey.Survey.DoNotRunQCFlagsForCompletedSubjects || !inSurvey.CurrentSubject.WasEditedOnClient)
                FlagSubjectIfNeededInner(inFlag, inSurvey);
        }

        /// <summary>
        /// Runs each whole-interview check whose bit is present in inFlag, so one call can request
        /// several checks by OR-ing bits together. Bits that have no branch here are ignored.
        /// </summary>
        private static void FlagSubjectIfNeededInner(eQualityControlFlagNew inFlag, ExecuteEngine inSurvey)
        {
            try
            {
                // Records whether any check set a flag during this call, so observers are notified
                // once at the end rather than once per check.
                bool flagged = false;

                // With the |= form, every requested check still runs and can write its own comment
                // even after an earlier one has flagged. The right-hand side is always evaluated.
                if ((((long)inFlag) & (long)eQualityControlFlagNew.ByDuration) != 0)
                    flagged |= FlagByDuration(inSurvey);

                if ((((long)inFlag) & (long)eQualityControlFlagNew.ByNoGps) != 0)
                    flagged |= FlagNoGPS(inSurvey);

                if ((((long)inFlag) & (long)eQualityControlFlagNew.OddHours) != 0)
                    flagged |= FlagByOddHours(inSurvey);

                if ((((long)inFlag) & (long)eQualityControlFlagNew.TooManySessions) != 0)
                    flagged |= FlagByTooManySessions(inSurvey);

                if ((((long)inFlag) & (long)eQualityControlFlagNew.ByNoSilentRecordings) != 0)
                    flagged |= FlagByNoSilentRecordings(inSurvey);

                if ((((long)inFlag) & (long)eQualityControlFlagNew.ByBacktracking) != 0)
                    flagged |= FlagByBacktracking(inSurvey);

                if ((((long)inFlag) & (long)eQualityControlFlagNew.ByGPSCapturedAtEnd) != 0)
                    flagged |= FlagByGPSCapturedAtEnd(inSurvey);

                // The private FlagInterview helper does not raise OnSurveyQCFlagChanged, so
                // observers learn here about flags set by these checks. The snapshot is built from
                // the subject's mask after all checks have run.
                if (flagged)
                {
                    inSurvey.OnSurveyQCFlagChanged(new QCSurveyFlags(inSurvey.CurrentSubject.QualityControlFlagNew, inSurvey.QCCounters));
                }
            }
            catch  //robustness, this is to not crash if the plugin version is old 
            {
            }
        }

        /// <summary>Flag the interview by survey properties</summary>
        public static eSurveyQualityControlQuestionFlags GeSurveyQuestionsFlags(Survey inSurvey)
        {
            // Starts from None, so a survey with every setting off yields zero. Callers can test
            // for zero to skip per-question work.
            eSurveyQualityControlQuestionFlags flags = eSurveyQualityControlQuestionFlags.None;
            try
            {
                // Each question-level check is enabled only when its switch or threshold is
                // meaningful: a positive length, a positive character count, a code other than -1
                // together with a positive percentage, and for partial racing the switch plus a
                // positive count and a positive number of seconds. Example: FlagByAnswerCodeCode 3
                // with FlagByAnswerCodePrecentage 0 leaves AnswerCode unset.
                if (inSurvey.FlagQuestionTakingTooLong && inSurvey.FlagQuestionTakingTooLongLength > 0)
                    flags |= eSurveyQualityControlQuestionFlags.QuestionTakingTooLong;

                if (inSurvey.FlagIfFreeTextCharLessThan > 0)
                    flags |= eSurveyQualityControlQuestionFlags.ShortOpenEndedAnswer;

                if (inSurvey.FlagSingleChoice)
                    flags |= eSurveyQualityControlQuestionFlags.StraightLining;

                if (inSurvey.FlagByAnswerCodeCode != -1 && inSurvey.FlagByAnswerCodePrecentage > 0)
                    flags |= eSurveyQualityControlQuestionFlags.AnswerCode;
                
                if (inSurvey.FlagByPartialRacing && inSurvey.FlagByPartialRacingCount > 0 && inSurvey.FlagByPartialRacingSeconds > 0)
                    flags |= eSurveyQualityControlQuestionFlags.QuestionAnsweredTooFast;
            }
            catch
            {
            }

            // If reading a survey property throws, the flags gathered before it are still
            // returned.
            return flags;
        }

        /// <summary>Clear Survey Question flags QC_OPEN_ENDED and QC_STRAYLINING</summary>
        public static void ClearSurveyQuestionsFlags(ExecuteEngine inSurvey)
        {
            // Removes the four flags that the per-question pass can set, together with their
            // comments or tracked columns, so a new pass can rebuild them. ByQuestionTakingTooLong
            // is not among them and stays as it was.
            try
            {
                ClearSubjectFlag(eQualityControlFlagNew.StraightLining, inSurvey);
                ClearSubjectFlag(eQualityControlFlagNew.ShortOpenEnededAnswer, inSurvey);
                ClearSubjectFlag(eQualityControlFlagNew.ByAnswerCode, inSurvey);
                ClearSubjectFlag(eQualityControlFlagNew.FlaggedByPartialRacing, inSurvey);
            }
            catch
            { }
        }

        /// <summary>Flag the interview by question properties</summary>
        public static eQualityControlFlagNew GetQCFlagsForQuestion(eSurveyQualityControlQuestionFlags inSurveyFlags, ExecuteQuestion inQuestion)
        {
            // The result is a mask of eQualityControlFlagNew bits, the same type that FlagQuestion
            // takes as its flags to check.
            eQualityControlFlagNew extraFlags = 0;

            try
            {
                // The timing checks apply to every question type, so they are set before the type
                // switch.
                if (Utils.IsFlagSet(inSurveyFlags, eSurveyQualityControlQuestionFlags.QuestionTakingTooLong))
                    extraFlags |= eQualityControlFlagNew.ByQuestionTakingTooLong;


                // The survey-level QuestionAnsweredTooFast switch becomes the
                // FlaggedByPartialRacing bit. FlagQuestion then counts that bit toward both the
                // racing total and the racing count.
                if (Utils.IsFlagSet(inSurveyFlags, eSurveyQualityControlQuestionFlags.QuestionAnsweredTooFast))
                    extraFlags |= eQualityControlFlagNew.FlaggedByPartialRacing;


                // Computed once and reused by several cases. It requires that the survey requests
                // AnswerCode and that the question itself is marked relevant for it.
                bool checkForAnswerCode = (inSurveyFlags & QCUtils.eSurveyQualityControlQuestionFlags.AnswerCode) != 0 && inQuestion.LogicQuestion.IsRelevantForFlagByAnswerCode;

                // Question types not listed here receive only the two timing bits set above.
                switch (inQuestion.QuestionType)
                {
                    case eQuestionType.eqtFreeText:
                        // Short-answer checking applies only to free-text questions that are not
                        // shown as a signature or as paint-on-image and are not answered from a
                        // list.
                        if ((inSurveyFlags & QCUtils.eSurveyQualityControlQuestionFlags.ShortOpenEndedAnswer) != 0 && !inQuestion.LogicQuestion.ShowAsSignature && !inQuestion.LogicQuestion.ShowAsPaintOnImage && !inQuestion.LogicQuestion.AnswerFromList)
                            extraFlags |= eQualityControlFlagNew.ShortOpenEnededAnswer;

                        // Free-text questions also need HasCodes before answer-code counting
                        // applies. The numeric, date-time and multimedia questions below do not
                        // need it.
                        if (checkForAnswerCode && inQuestion.LogicQuestion.HasCodes)
                            extraFlags |= eQualityControlFlagNew.ByAnswerCode;

                        break;

                    case eQuestionType.eqtMultiText:
                        // Grid text questions get the short-answer bit only when the survey's
                        // ApplyOpenEndedFlagForGrid setting is on, in addition to the survey-level
                        // bit.
                        if ((inSurveyFlags & QCUtils.eSurveyQualityControlQuestionFlags.ShortOpenEndedAnswer) != 0 && inQuestion.LogicQuestion.Survey.ApplyOpenEndedFlagForGrid)
                            extraFlags |= eQualityControlFlagNew.ShortOpenEnededAnswer;

                        break;

                    case eQuestionType.eqtNumeric:
                    case eQuestionType.eqtDateTime:
                    case eQuestionType.eqtMultimedia:
                        // For these types, relevance and the survey switch are enough for
                        // answer-code counting. No HasCodes test is made.
                        if (checkForAnswerCode)
                            extraFlags |= eQualityControlFlagNew.ByAnswerCode;

                        break;

                    case eQuestionType.eqtMultiTopics:
                        // This grid type is the only one checked for straight lining. FlagQuestion
                        // runs FlagByStraightLiningForSingleChoiceGrid for it.
                        if ((inSurveyFlags & QCUtils.eSurveyQualityControlQuestionFlags.StraightLining) != 0)
                            extraFlags |= eQualityControlFlagNew.StraightLining;


                        if (checkForAnswerCode)
                            extraFlags |= eQualityControlFlagNew.ByAnswerCode;

                        break;

                    case eQuestionType.eqtAmerican:
                    case eQuestionType.eqtMultiSelect:
                        // Like free text, single-choice and multiple-choice questions require
                        // HasCodes for answer-code counting.
                        if (checkForAnswerCode && inQuestion.LogicQuestion.HasCodes)
                            extraFlags |= eQualityControlFlagNew.ByAnswerCode;

                        break;
                }
            }
            catch
            {
            }

            // Returns whatever bits were gathered before any exception. A result of 0 means no
            // per-question checks apply to this question.
            return extraFlags;
        }

        /// <summary>Our QC Question counts on the fly can flag an interview as flagged if those exceed a, asuuming, high number</summary>
        public class QCCounters : IQCQuestionsCounts
        {
            // used these at the end to calc the question is straight lining
            public int StraightLine = 0;
            /// <summary>
            /// Count of open-ended questions flagged as short so far. It is also passed as
            /// inFlaggedQuestionsCount, which limits how many names go into the comment.
            /// </summary>
            public int OpenEnded = 0;
            /// <summary>
            /// Incremented by every call to CalcFlagQuestionsByCode, that is, for each answered
            /// question whose flags to check included ByAnswerCode. It is the denominator of the
            /// answer-code percentage.
            /// </summary>
            public int AnswerCodeRelevantQuestions = 0;
            /// <summary>
            /// The questions among those counted above whose answer contained the question's
            /// relevant answer ID. It is the numerator of the answer-code percentage.
            /// </summary>
            public int CodedQuestions = 0;
            /// <summary>
            /// Questions that exceeded the taking-too-long length and were not marked to ignore
            /// that check.
            /// </summary>
            public int TakingTooLong = 0;
            /// <summary>
            /// Displayed, non-silent answered questions whose recorded duration was below the
            /// partial-racing seconds.
            /// </summary>
            public int PartialRacingCount = 0;
            /// <summary>
            /// Every displayed, non-silent answered question checked for partial racing, fast or
            /// not. It is the denominator of the racing percentage.
            /// </summary>
            public int PartialRacingTotal = 0;

            /// <summary>
            /// Computed from the current counters on every read, as an integer percentage truncated
            /// toward zero.
            /// </summary>
            public int PercentageOfQuestionsAnsweredInLessThanXSecond 
            {
                get { return QCUtils.PercentageOfQuestionAnsweredInLessThanXSecond(this); }
            }

            /// <summary>Calc the % of answer code questions that have a relavent answer </summary>
            public double PercentageOfQuestionsWithRelevantAnswer 
            {
                // Also computed on every read. It is 0 when no relevant question was counted, and
                // otherwise a fractional percentage.
                get { return QCUtils.PercentageOfQuestionsWithRelevantAnswer(this); }
            }

            public int NumberOfQuestionsTakingTooLong
            {
                get { return TakingTooLong; }
            }

            public int NumberOfOpenEndedQuestionsWithShortAnswer
            {
                get { return OpenEnded; }
            }

            public int NumberOfQuestionsContainingStraightLining
            {
                get { return StraightLine; }
            }
        }

        //This is sent to observers when the survey has changed
        public class QCSurveyFlags : IQCSurveyFlags
        {
            /// <summary>
            /// One boolean per flag bit, fixed at construction. Later changes to the subject's mask
            /// do not reach an existing instance.
            /// </summary>
            private bool mByScript, mByDuration, mByReview, mByNoGps, mByFakeGPS, mTooManySessions, mOddHours, mByRuntimeScriptError, mByClockChange, mByGPSTimeDifferenceDate, mByGPSTimeDifferenceStale, mByGPSServicesOff, mByNoSilentRecordings, mByDeviceRooted, mByBacktracking, mByGPSCapturedAtEnd, mFlaggedByPartialRacing, mStraightLining, mByQuestionTakingTooLong, mShortOpenEnededAnswer, mByAnswerCode, mByGPSAccuracy;
            /// <summary>
            /// Holds the same QCCounters object the caller passed, not a copy, so counter values
            /// read through QCQuestionsCounts reflect later increments.
            /// </summary>
            private QCUtils.QCCounters mQCQuestionCount;

            /// <summary>
            /// Decodes the long mask bit by bit into the fields. Bits not listed here, such as
            /// ByTaskLocation, have no field and no property.
            /// </summary>
            public QCSurveyFlags(long inSurveyFlags, QCUtils.QCCounters inCounts)
            {
                mByScript = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByScript);
                mByDuration = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByDuration);
                mByReview = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByReview);
                mByNoGps = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByNoGps);
                mByFakeGPS = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByFakeGPS);
                mTooManySessions = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.TooManySessions);
                mOddHours = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.OddHours);
                mByRuntimeScriptError = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByRuntimeScriptError);
                mByClockChange = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByClockChange);
                mByGPSTimeDifferenceDate = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByGPSTimeDifferenceDate);
                mByGPSTimeDifferenceStale = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByGPSTimeDifferenceStale);
                mByGPSServicesOff = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByGPSServicesOff);
                mByNoSilentRecordings = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByNoSilentRecordings);
                mByDeviceRooted = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByDeviceRooted);
                mByBacktracking = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByBacktracking);
                mByGPSCapturedAtEnd = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByGPSCapturedAtEnd);
                mFlaggedByPartialRacing = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.FlaggedByPartialRacing);
                mStraightLining = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.StraightLining);
                mByQuestionTakingTooLong = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByQuestionTakingTooLong);
                mByAnswerCode = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByAnswerCode);
                mShortOpenEnededAnswer = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ShortOpenEnededAnswer);
                mByGPSAccuracy = Utils.IsFlagSet(inSurveyFlags, (long)eQualityControlFlagNew.ByGPSAccuracy);
                // A null counters argument is replaced by a new all-zero instance, so
                // QCQuestionsCounts never returns null.
                mQCQuestionCount = inCounts ?? new QCUtils.QCCounters();
            }

            public bool ByScript
            {
                get { return mByScript; }
            }

            public bool ByDuration
            {
                get { return mByDuration; }
            }

            public bool ByReview
            {
                get { return mByReview; }
            }

            public bool ByNoGps
            {
                get { return mByNoGps; }
            }
            
            public bool ByFakeGPS
            {
                get { return mByFakeGPS; }
            }

            public bool TooManySessions
            {
                get { return mTooManySessions; }
            }

            public bool OddHours
            {
                get { return mOddHours; }   
            }
            
            public bool ByRuntimeScriptError
            {
                get { return mByRuntimeScriptError; }   
            }
            
            public bool ByClockChange
            {
                get { return mByClockChange; }   
            }
            
            public bool ByGPSTimeDifferenceDate
            {
                get { return mByGPSTimeDifferenceDate; }   
            }

            public bool ByGPSTimeDifferenceStale
            {
                get { return mByGPSTimeDifferenceStale; }   
            }

            public bool ByGPSServicesOff
            {
                get { return mByGPSServicesOff; }   
            }

            public bool ByNoSilentRecordings
            {
                get { return mByNoSilentRecordings; }   
            }

            public bool ByDeviceRooted
            {
                get { return mByDeviceRooted; }   
            }

            public bool ByBacktracking
            {
                get { return mByBacktracking; }
            }

            public bool ByGPSCapturedAtEnd
            {
                get { return mByGPSCapturedAtEnd; }
            }

            public bool FlaggedByPartialRacing
            {
                get { return mFlaggedByPartialRacing; }
            }

            public bool ByQuestionTakingTooLong
            {
                get { return mByQuestionTakingTooLong; }
            }
            
            public bool ByAnswerCode
            {
                get { return mByAnswerCode; }
            }
            
            public bool ShortOpenEnededAnswer
            {
                get { return mShortOpenEnededAnswer; }
            }

            public bool StraightLining
            {
                get { return mStraightLining; }
            }

            public bool ByGPSAccuracy
            {
                get { return mByGPSAccuracy; }
            }
            
            /// <summary>
            /// Exposes the shared counters only through the IQCQuestionsCounts interface type.
            /// </summary>
            public IQCQuestionsCounts QCQuestionsCounts
            {
                get { return mQCQuestionCount; }
            }
        }

        /// <summary>Calc the % of questions with relevant answer</summary>
        private static double PercentageOfQuestionsWithRelevantAnswer(QCCounters inCounters)
        {
            // Guards the division. With no relevant questions the percentage is 0, which never
            // exceeds the positive threshold required by GeSurveyQuestionsFlags.
            if (inCounters.AnswerCodeRelevantQuestions <= 0)
                return 0;

            // Example: 3 coded out of 12 relevant questions gives 3.0 / 12 * 100 = 25.0. The
            // double cast keeps the fraction, where integer division would give 0.
            return ((double)inCounters.CodedQuestions / inCounters.AnswerCodeRelevantQuestions) * 100;
        }

        /// <summary>Calc the % of questions answered in less than the configured seconds</summary>
        private static int PercentageOfQuestionAnsweredInLessThanXSecond(QCCounters inCounters)
        {
            // Avoids dividing by zero when no question was eligible for the racing check.
            if (inCounters.PartialRacingTotal <= 0)
                return 0;

            // Multiplying by 100d before dividing keeps precision until the final truncation. For
            // example, 7 of 20 gives 35, and 1 of 3 gives 33.33, which is cast down to 33.
            return (int)(100d * inCounters.PartialRacingCount / inCounters.PartialRacingTotal);
        }

        /// <summary>Handle flagging by duration</summary>
        private static bool FlagByDuration(ExecuteEngine inSurvey)
        {
            // Returns true when either bound was crossed. Both bounds are whole minutes, and a
            // value of 0 or less turns a bound off.
            bool flagged = false;

            try
            {
                int flagDurationSmaller = inSurvey.Survey.FlagIfDuredLessThan;
                int flagDurationLarger = inSurvey.Survey.FlagIfDuredMoreThan;

                // RunningDuration is in whole seconds. The float division keeps the fractional
                // minutes, so the comparisons are exact to the second. Example: 275 seconds is
                // 4.583 minutes.
                float surveyMinutes = inSurvey.RunningDuration / 60f;
                // The whole minutes and the leftover seconds are used only for the comment text.
                // For 275 seconds they are 4 and 35, printed as 4:35.
                int surveyMinutesInt = (int)surveyMinutes;
                int surveySecondsInt = inSurvey.RunningDuration % 60;

                // The short bound is tested first, and because of else-if at most one duration
                // comment is written per call. With a lower bound of 5 and 275 seconds, 4.583 < 5
                // flags the interview as too short. No existing ByDuration bit is checked, so
                // every call that crosses a bound applies the flag and its message again.
                if (flagDurationSmaller > 0 && surveyMinutes < flagDurationSmaller)
                {
                    string strComment = string.Format("Interview duration too short. Required: {0} min, Actual: {1}:{2:00} min", flagDurationSmaller, surveyMinutesInt, surveySecondsInt);
                    FlagInterview(eQualityControlFlagNew.ByDuration, strComment, inSurvey);
                    flagged = true;
                }
                else if (flagDurationLarger > 0 && surveyMinutes > flagDurationLarger)
                {
                    string strComment = string.Format("Interview duration too long. Allowed: {0} min, Actual: {1}:{2:00} min", flagDurationLarger, surveyMinutesInt, surveySecondsInt);
                    FlagInterview(eQualityControlFlagNew.ByDuration, strComment, inSurvey);
                    flagged = true;
                }
            }
            catch
            {
            }

            return flagged;
        }

        /// <summary>Handle flagging for no GPS</summary>
        private static bool FlagNoGPS(ExecuteEngine inSurvey)
        {
            bool flagged = false;

            try
            {
                // Flags when the survey requests GPS and the current subject has no stored
                // position at the moment of the check. The flag and its message are applied again
                // on every such call.
                if (inSurvey.Survey.FlagIfNoGPS && !inSurvey.CurrentSubject.HasPosition)
                {
                    string strComment = "No GPS was captured in this interview";
                    FlagInterview(eQualityControlFlagNew.ByNoGps, strComment, inSurvey);
                    flagged = true;
                }
            }
            catch
            {

            }

            return flagged;
        }

        /// <summary>Flags the interview if it was conducted at odd hours</summary>
        private static bool FlagByOddHours(ExecuteEngine inSurvey)
        {
            // Returns true after at most one OddHours flag. The early-start check is tried first,
            // and the late-end check runs only if the start time passed.
            bool flagged = false;

            try
            {
                // Both thresholds are hours of the day as fractional numbers, and -1 turns a bound
                // off. Example: 7.5 stands for 7:30.
                double flagIfConductedAfter = inSurvey.Survey.FlagIfConductedAfter;
                double flagIfConductedBefore = inSurvey.Survey.FlagIfConductedBefore;

                if (flagIfConductedBefore != -1)
                {
                    // Compares the start time's hour of day as a fraction. A start at 6:45 is
                    // 6.75, which is below 7.5 and flags.
                    if (inSurvey.CurrentSubject.VisitStartOrTimeStamp.TimeOfDay.TotalHours < flagIfConductedBefore)
                    {
                        // Splits the threshold into an hour and rounded minutes for display.
                        // Floor(7.5) is 7 and Round(60 * 0.5) is 30, printed as 7:30.
                        double hour = Math.Floor(flagIfConductedBefore);

                        string strComment = string.Format("Interview start time too early. Required: {0}:{1:00}, Actual {2}:{3:00}", hour, Math.Round(60 * (flagIfConductedBefore - hour)), inSurvey.CurrentSubject.VisitStartOrTimeStamp.Hour, inSurvey.CurrentSubject.VisitStartOrTimeStamp.Minute);
                        FlagInterview(eQualityControlFlagNew.OddHours, strComment, inSurvey);
                        flagged = true;
                    }
                }

                // The end bound uses VisitEndOrSubmit, not the start time. With a bound of 20.25,
                // an end at 20:40 (about 20.67) is flagged as too late.
                if (!flagged && flagIfConductedAfter != -1)
                {
                    if (inSurvey.CurrentSubject.VisitEndOrSubmit.TimeOfDay.TotalHours > flagIfConductedAfter)
                    {
                        double hour = Math.Floor(flagIfConductedAfter);

                        string strComment = string.Format("Interview end time too late. Required: {0}:{1:00}, Actual {2}:{3:00}", hour, Math.Round(60 * (flagIfConductedAfter - hour)), inSurvey.CurrentSubject.VisitEndOrSubmit.Hour, inSurvey.CurrentSubject.VisitEndOrSubmit.Minute);
                        FlagInterview(eQualityControlFlagNew.OddHours, strComment, inSurvey);
                        flagged = true;
                    }
                }
            }
            catch
            {

            }

            return flagged;
        }

        /// <summary>Flags the interview if conducted in too many sessions</summary>
        private static bool FlagByTooManySessions(ExecuteEngine inSurvey)
        {
            bool flagged = false;

            try
            {
                // A maximum of 0 or less turns the check off.
                int maxSessions = inSurvey.Survey.FlagIfSessionsAmountOver;

                if (maxSessions > 0)
                {
                    // The session count is fetched only when the check is on. Example: with a
                    // limit of 2, three sessions flag the interview and exactly two do not.
                    int surveySessionCount = inSurvey.GetSurveySessionsCount();
                    if (surveySessionCount > maxSessions)
                    {
                        string strComment = string.Format("Interview conducted in too many sessions. Required not more than {0}, Actual {1}", maxSessions, surveySessionCount);
                        FlagInterview(eQualityControlFlagNew.TooManySessions, strComment, inSurvey);
                        flagged = true;
                    }
                }

            }
            catch
            {

            }

            return flagged;
        }

        /// <summary>Flags the interview when there are no silent recordings</summary>
        private static bool FlagByNoSilentRecordings(ExecuteEngine inSurvey)
        {
            bool flagged = false;

            try
            {
                // HasSilentRecordings is nullable. A null value never flags; only an explicit
                // false does.
                if (inSurvey.Survey.FlagNoSilentRecordings && inSurvey.HasSilentRecordings.HasValue && !inSurvey.HasSilentRecordings.Value)
                {
                    string strComment = "No Silent Recordings in this interview";
                    FlagInterview(eQualityControlFlagNew.ByNoSilentRecordings, strComment, inSurvey);
                    flagged = true;
                }
            }
            catch //robustness, this is to not crash if the plugin version is old 
            {

            }

            return flagged;
        }

        /// <summary>Flags the interview by back tracking</summary>
        private static bool FlagByBacktracking(ExecuteEngine inSurvey)
        {
            bool flagged = false;

            try
            {
                // Skips surveys without the setting and subjects that already carry the
                // ByBacktracking bit, so the comment is written once. The ratio test flags when
                // back presses exceed one sixth of next presses. For example, 3 back and 15 next
                // gives 18 > 15 and flags, while 2 back and 15 next gives 12 and does not.
                if (inSurvey.Survey.FlagBacktracking && !Utils.IsFlagSet(inSurvey.CurrentSubject.QualityControlFlagNew, (long)eQualityControlFlagNew.ByBacktracking) &&
                    inSurvey.Info.NavigationBackCount * 6 > inSurvey.Info.NavigationNextCount)
                {
                    // The percentage shown is truncated: 3 back over 15 next gives 100 * 3 / 15 =
                    // 20.
                    string strComment = string.Format("Interviewer Next/Back button ratio is suspicious (over {0}% back button presses)", (int)(100f*inSurvey.Info.NavigationBackCount/inSurvey.Info.NavigationNextCount));
                    FlagInterview(eQualityControlFlagNew.ByBacktracking, strComment, inSurvey);
                    flagged = true;
                }
            }
            catch //robustness, this is to not crash if the plugin version is old 
            {
            }

            return flagged;
        }


        /// <summary>Flags the interview by if gps captured at the end of the interview</summary>
        private static bool FlagByGPSCapturedAtEnd(ExecuteEngine inSurvey)
        {
            bool flagged = false;
            
            try
            {
                // Flags once per subject when the location was captured later than 66 percent of
                // the running duration. Example: a running time of 600 seconds gives a limit of
                // 396, so a capture at 450 seconds flags.
                if (inSurvey.Survey.FlagByGPSCapturedAtEnd && 
                    !Utils.IsFlagSet(inSurvey.CurrentSubject.QualityControlFlagNew, (long)eQualityControlFlagNew.ByGPSCapturedAtEnd) &&
                    inSurvey.CurrentSubject.LocationCaptureDuration > inSurvey.RunningDuration * 0.66
                    )
                
                {
                    // Both durations are shown as TimeSpan values. For example, 450 seconds prints
                    // as 00:07:30.
                    string strComment = $"GPS Location Captured at End of Interview, Captured at Duration[{TimeSpan.FromSeconds(inSurvey.CurrentSubject.LocationCaptureDuration)}] out of [{TimeSpan.FromSeconds(inSurvey.RunningDuration)}]";
                    FlagInterview(eQualityControlFlagNew.ByGPSCapturedAtEnd, strComment, inSurvey);
                    flagged = true;
                }
            }
            catch
            {

            }

            return flagged;
        }

        /// <summary>
        /// Only answers that recorded a duration can count as fast. The comparison is strict, so an
        /// answer lasting exactly the threshold is not fast. The result only feeds the caller's
        /// counter and sets no flag.
        /// </summary>
        private static bool FlagByPartialRacing(SubjectAnswer inAnswer, ExecuteQuestion inQuestion)
        {
            bool flagged = false;

            try
            {
                flagged = inAnswer.HasDuration && inAnswer.Duration < inQuestion.LogicQuestion.Survey.FlagByPartialRacingSeconds;
            }
            catch //robustness, this is to not crash if the plugin version is old 
            {

            }

            return flagged;
        }

        /// <summary>Flags the interview by open ended short answer</summary>
        private static bool FlagByOpenEndedShortAnswer(SubjectAnswer inAnswer, ExecuteQuestion inQuestion, int inFlaggedQuestionsCount)
        {
            bool flagged = false;

            try
            {
                // Uses a strict comparison: with a threshold of 10, a 9-character answer is short
                // and a 10-character answer is not.
                if (inAnswer.TextAnswer.Length < inQuestion.LogicQuestion.Survey.FlagIfFreeTextCharLessThan)
                {
                    // A name is added while the earlier count is at most 4; the trace is with
                    // kNumQuestionsInComment.
                    if (inFlaggedQuestionsCount <= kNumQuestionsInComment)
                    {
                        // Inside an iterated chapter, the variable name gets a prefix of the
                        // iteration name, built with "I_", followed by an underscore. Outside one,
                        // the bare variable name is used.
                        string strComment = inQuestion.Chapter.LogicChapter.HasIteration ? inQuestion.Chapter.LogicChapter.GetIterationName(inAnswer.IterationIdx, "I_") + "_" + inQuestion.VarName : inQuestion.VarName;
                        FlagInterview(eQualityControlFlagNew.ShortOpenEnededAnswer, strComment, inQuestion.Engine);
                    }
                    else if (inFlaggedQuestionsCount == kNumQuestionsInComment + 1)
                        AddToFlagComment(eQualityControlFlagNew.ShortOpenEnededAnswer, "And More...", inQuestion.Engine);

                    // Returns true for every short answer, including those past the name limit, so
                    // the caller's OpenEnded count keeps rising.
                    flagged = true;
                }
            }
            catch //robustness, this is to not crash if the plugin version is old 
            {
            }

            return flagged;
        }

        /// <summary>Flags the interview by question taking too long</summary>
        private static bool FlagByQuestionTakingTooLong(SubjectAnswer inAnswer, ExecuteQuestion inQuestion, int inFlaggedQuestionsCount)
        {
            bool flagged = false;

            try
            {
                // Uses a strict greater-than, so an answer lasting exactly the configured length
                // is not flagged.
                if (inAnswer.Duration > inQuestion.LogicQuestion.Survey.FlagQuestionTakingTooLongLength)
                {
                    // A question marked to ignore this check only produces an emulator message and
                    // returns false. It therefore neither sets the flag nor raises the
                    // TakingTooLong counter.
                    if (inQuestion.LogicQuestion.IgnoreFlagByQuestionTakingTooLong)
                    {
                        string strComment = inQuestion.Chapter.LogicChapter.HasIteration ? inQuestion.Chapter.LogicChapter.GetIterationName(inAnswer.IterationIdx, "I_") + "_" + inQuestion.VarName : inQuestion.VarName;
                        inQuestion.Engine.DoEmulatorMessage(string.Format("Interview ignored flag {0}. Message: {1}", eQualityControlFlagNew.ByQuestionTakingTooLong.ToString(), strComment));
                    }
                    else
                    {
                        if (inFlaggedQuestionsCount <= kNumQuestionsInComment)
                        {
                            string strComment = inQuestion.Chapter.LogicChapter.HasIteration ? inQuestion.Chapter.LogicChapter.GetIterationName(inAnswer.IterationIdx, "I_") + "_" + inQuestion.VarName : inQuestion.VarName;
                            FlagInterview(eQualityControlFlagNew.ByQuestionTakingTooLong, strComment, inQuestion.Engine);
                        }
                        else if (inFlaggedQuestionsCount == kNumQuestionsInComment + 1)
                            AddToFlagComment(eQualityControlFlagNew.ByQuestionTakingTooLong, "And More...", inQuestion.Engine);

                        // Reached both for named questions and for those past the name limit, so
                        // the count stays accurate beyond the comment cap.
                        flagged = true;
                    }
                }
            }
            catch //robustness, this is to not crash if the plugin version is old 
            {
            }

            return flagged;
        }

        /// <summary>Handle flag by relevant answer code</summary>
        private static bool FlagByAnswerCode(SubjectAnswer inAnswer, ExecuteQuestion inQuestion)
        {
            bool flagged = false;

            try
            {
                // The configured relevant ID is matched against the answer in a way that depends
                // on the answer type. Any other answer type leaves the result false.
                int relevantCode = inQuestion.LogicQuestion.FlagByAnswerCodeReleveantAnswerID;

                switch (inAnswer.AnswerType)
                {
                    case eAnswerType.Answer:
                        // A single choice compares the chosen ID. A numeric answer compares the
                        // number itself against the same ID.
                        flagged = inAnswer.IDAnswer == relevantCode;
                        break;

                    case eAnswerType.Int:
                        flagged = inAnswer.NumAnswer == relevantCode;
                        break;

                    case eAnswerType.MultiAnswer:
                        // Each loop stops at the first match. Without the break, a later value
                        // that does not match would set flagged back to false.
                        foreach (int answerID in inAnswer.GetChoicesIDs().UnSortedData)
                        {
                            flagged = answerID == relevantCode;
                            if (flagged)
                                break;
                        }
                        break;

                    case eAnswerType.MultiMultiAnswer:
                        // Grid answers are nested arrays, so both loops must break. With only the
                        // inner break, the next row would reset the result.
                        foreach (int[] values in inAnswer.GetChoicesMultiIDs().UnSortedData)
                        {
                            foreach (int answerID in values)
                            {
                                flagged = answerID == relevantCode;
                                if (flagged)
                                    break;
                            }
                            if (flagged)
                                break;
                        }
                        break;

                    case eAnswerType.MultiInt:
                        foreach (int answerID in inAnswer.GetChoicesNums().UnSortedData)
                        {
                            flagged = answerID == relevantCode;
                            if (flagged)
                                break;
                        }
                        break;

                    case eAnswerType.ValueDisplay:
                        // Value-display answers are scanned through the values of their inner
                        // ValueDisplay map.
                        foreach (int answerID in inAnswer.ValueDisplay.ValueDisplay.Values)
                        {
                            flagged = answerID == relevantCode;
                            if (flagged)
                                break;
                        }
                        break;
                }
            }
            catch 
            {
            }

            return flagged;
        }

        /// <summary>Flags the interview by open ended short answer</summary>
        public static bool FlagByOpenEndedGridShortAnswer(SubjectAnswer inAnswer, ExecuteQuestion inQuestion, int inFlaggedQuestionsCount)
        {
            bool flagged = false;

            try
            {
                // Starts as flagged and is cleared by the first topic whose text is longer than
                // the threshold, so every topic must be at or below it.
                flagged = true;

                Choices<string> answers = inAnswer.GetChoicesString();

                int minLength = answers[inQuestion.Topics[0]].Length;

                foreach (Topic topic in inQuestion.Topics)
                {
                    // A topic exactly at the threshold still counts as short here. Example: with a
                    // threshold of 5, the answers "abc" and "hello" flag, while "hello!" with 6
                    // characters would not.
                    if (answers[topic].Length > inQuestion.LogicQuestion.Survey.FlagIfFreeTextCharLessThan)
                    {
                        flagged = false;
                        break;
                    }
                    else if (answers[topic].Length < minLength)
                        minLength = answers[topic].Length;
                }

                if (flagged)
                {
                    // Uses the same name limit as the free-text check, counted against the shared
                    // OpenEnded counter.
                    if (inFlaggedQuestionsCount <= kNumQuestionsInComment)
                    {
                        string strComment = inQuestion.Chapter.LogicChapter.HasIteration ? inQuestion.Chapter.LogicChapter.GetIterationName(inAnswer.IterationIdx, "I_") + "_" + inQuestion.VarName : inQuestion.VarName;
                        FlagInterview(eQualityControlFlagNew.ShortOpenEnededAnswer, strComment, inQuestion.Engine);
                    }
                    else if (inFlaggedQuestionsCount == kNumQuestionsInComment + 1)
                        AddToFlagComment(eQualityControlFlagNew.ShortOpenEnededAnswer, "And More...", inQuestion.Engine);
                }

            }
            catch
            {
            }

            return flagged;
        }

        /// <summary>
        /// Detects a single-choice grid in which every answered topic chose the same answer ID.
        /// </summary>
        public static bool FlagByStraightLiningForSingleChoiceGrid(SubjectAnswer inAnswer, ExecuteQuestion inQuestion, int inFlaggedQuestionsCount)
        {
            bool flagged = false;
            try
            {
                // Unanswered topics appear as -1 and are skipped. For example, [3, -1, 3] is
                // straight lining with two answers, while [3, -1, 4] stops at the 4.
                bool isStraightLining = true;
                int firstAnswerID = -1;
                int numAnsweres = 0;

                foreach (int answerID in inAnswer.GetChoicesIDs().UnSortedData)
                {
                    if (answerID != -1)
                        numAnsweres++;

                    if (answerID != -1 && firstAnswerID == -1)
                        firstAnswerID = answerID;

                    if (answerID != -1 && firstAnswerID != answerID)
                    {
                        isStraightLining = false;
                        break;
                    }
                }

                // At least two answered topics are required, so a grid with one answered row never
                // counts. A grid with no answered rows has numAnsweres 0 and is not flagged.
                if (isStraightLining && numAnsweres > 1)
                {
                    // The overflow marker for this flag starts with a comma, so after
                    // AddToFlagComment inserts its space the comment ends like "..., Q5 , And
                    // More...".
                    if (inFlaggedQuestionsCount <= kNumQuestionsInComment)
                    {
                        string strComment = inQuestion.VarName;
                        // Unlike the other checks, this one accepts a null Chapter and then uses
                        // the bare variable name.
                        if (inQuestion.Chapter != null)
                            strComment = inQuestion.Chapter.LogicChapter.HasIteration ? inQuestion.Chapter.LogicChapter.GetIterationName(inAnswer.IterationIdx, "I_") + "_" + inQuestion.VarName : inQuestion.VarName;
                        FlagInterview(eQualityControlFlagNew.StraightLining, strComment, inQuestion.Engine);
                    }
                    else if (inFlaggedQuestionsCount == kNumQuestionsInComment + 1)
                        AddToFlagComment(eQualityControlFlagNew.StraightLining, ", And More...", inQuestion.Engine);

                    flagged = true;
                }
            }
            catch
            {

            }


            return flagged;
        }
        /// <summary>Calculate the count of questions with a specific flag type</summary>
        private static void CalcFlagQuestionsByCode(QCCounters inCounters, SubjectAnswer inAnswer, ExecuteQuestion inQuestion)
        {
            // Every call raises the relevant total, so it must be called only for qualifying
            // questions. FlagQuestion calls it only when ByAnswerCode is among its flags to check.
            inCounters.AnswerCodeRelevantQuestions++;

            bool flagged = FlagByAnswerCode(inAnswer, inQuestion);

            // A match raises CodedQuestions. The ratio itself is judged later in
            // FlagSurveyWithCounters.
            if (flagged)
                inCounters.CodedQuestions++;
        }

        /// <summary>Calculate the count of questions with a specific flag type</summary>
        public static void FlagQuestion(QCCounters inCounters, eQualityControlFlagNew inFlagsToCheck, SubjectAnswer inAnswer, ExecuteQuestion inQuestion)
        {
            //Answer is empty no QC flag.
            if (!inAnswer.HasData)
                return;

            // The short-answer, straight-lining and too-long checks set their flag bit and comment
            // as soon as the first question qualifies. The percentage-based answer-code and racing
            // flags are only counted here and wait for FlagSurveyWithCounters.
            try
            {
                // Partial racing counts only questions that were displayed and are not silent. An
                // answer without a duration still adds to the total but never to the fast count.
                if (Utils.IsFlagSet(inFlagsToCheck, eQualityControlFlagNew.FlaggedByPartialRacing) && inQuestion.WasEverDisplayed && !inQuestion.IsSilent)
                {
                    inCounters.PartialRacingTotal++;
                    if (FlagByPartialRacing(inAnswer, inQuestion))
                        inCounters.PartialRacingCount++;
                }

                // Passes the current count before incrementing it, which drives the name limit in
                // the comment.
                if (Utils.IsFlagSet(inFlagsToCheck, eQualityControlFlagNew.ByQuestionTakingTooLong) && FlagByQuestionTakingTooLong(inAnswer, inQuestion, inCounters.TakingTooLong))
                    inCounters.TakingTooLong++;


                // Either bit enables the switch, and the question type then picks the check: free
                // text and grid text get the short-answer checks, and single-choice grids get the
                // straight-lining check.
                if (Utils.IsFlagSet(inFlagsToCheck, eQualityControlFlagNew.StraightLining) || Utils.IsFlagSet(inFlagsToCheck, eQualityControlFlagNew.ShortOpenEnededAnswer))
                {
                    switch (inQuestion.QuestionType)
                    {
                        case eQuestionType.eqtFreeText:
                            if (FlagByOpenEndedShortAnswer(inAnswer, inQuestion, inCounters.OpenEnded))
                                inCounters.OpenEnded++;
                            
                            break;

                        case eQuestionType.eqtMultiText:
                            if (FlagByOpenEndedGridShortAnswer(inAnswer, inQuestion, inCounters.OpenEnded))
                                inCounters.OpenEnded++;

                            break;

                        case eQuestionType.eqtMultiTopics:
                            if (FlagByStraightLiningForSingleChoiceGrid(inAnswer, inQuestion, inCounters.StraightLine))
                                inCounters.StraightLine++;

                            break;
                    }
                }

                // Answer-code counting is independent of the checks above and runs whenever its
                // bit is set.
                if (Utils.IsFlagSet(inFlagsToCheck, eQualityControlFlagNew.ByAnswerCode))
                    CalcFlagQuestionsByCode(inCounters, inAnswer, inQuestion);

               
            }
            catch 
            {
            }
        }


        /// <summary>Flag an interview with flags based on counters from all survey</summary>
        public static void FlagSurveyWithCounters(ExecuteEngine inSurvey, eSurveyQualityControlQuestionFlags inFlags, QCCounters inCounters)
        {
            //We check if the coded answer % has reached a threshold
            if ((inFlags & eSurveyQualityControlQuestionFlags.AnswerCode) != 0)
            {
                // Uses a strict greater-than against the survey percentage. With a threshold of
                // 25, exactly 25.0 does not flag and 25.1 does.
                double percentage = PercentageOfQuestionsWithRelevantAnswer(inCounters);
                if (percentage > inSurvey.Survey.FlagByAnswerCodePrecentage)
                {
                    // The percentage and the count are stored in the subject's custom columns
                    // before flagging. ClearSubjectFlag removes them again when ByAnswerCode is
                    // cleared.
                    inSurvey.CurrentSubject.CustomColumns.SetDouble(SubjectCustomColumns.eInterviewExtraField.TrackedAnswerCodePercent, percentage);
                    inSurvey.CurrentSubject.CustomColumns.SetInt(SubjectCustomColumns.eInterviewExtraField.TrackedAnswerCodeNum, inCounters.CodedQuestions);
                    FlagInterview(eQualityControlFlagNew.ByAnswerCode, string.Format("{0} was coded in more than {1} percent of the relevant questions", inSurvey.Survey.FlagByAnswerCodeCode, inSurvey.Survey.FlagByAnswerCodePrecentage), inSurvey);
                }
            }

            if ((inFlags & eSurveyQualityControlQuestionFlags.QuestionAnsweredTooFast) != 0)
            {
                bool shouldFlag = false;
                // The racing percentage is computed even in Total mode, because it also appears in
                // the comment text.
                int countOverPercent = PercentageOfQuestionAnsweredInLessThanXSecond(inCounters);

                // Percent mode compares the integer percentage and Total mode compares the raw
                // fast count, both with at-least; any other type value leaves shouldFlag false.
                // Example: with a threshold of 30 and 7 fast out of 20, Percent mode gives 35 and
                // flags, while Total mode compares 7 with 30 and does not.
                switch (inSurvey.Survey.FlagByPartialRacingType)
                {
                    case eFlagByPartialRacingType.Percent:
                        shouldFlag = countOverPercent >= inSurvey.Survey.FlagByPartialRacingCount;
                        break;
                    case eFlagByPartialRacingType.Total:
                        shouldFlag = inCounters.PartialRacingCount >= inSurvey.Survey.FlagByPartialRacingCount;
                        break;
                }


                // This path calls the private FlagInterview, so no OnSurveyQCFlagChanged event is
                // raised here.
                if (shouldFlag)
                    FlagInterview(eQualityControlFlagNew.FlaggedByPartialRacing, string.Format("{0} out of {1} ({2}%) of questions were answered in less than {3} seconds", inCounters.PartialRacingCount, inCounters.PartialRacingTotal, countOverPercent, inSurvey.Survey.FlagByPartialRacingSeconds), inSurvey);
            }
        }

        /// <summary>Set the subjects QC flags to eSurveyQualityControlFlags.QC_MANUALY</summary>
        /// <param name="inComment">A comment to save as to why we flagged the interview</param>
        /// <param name="inSurvey">Sueveyed subject</param>
        public static void FlagInterview(string inComment, ExecuteEngine inSurvey)
        {
            try
            {
                // The legacy single flag becomes ByScript only when precedence allows it. A
                // subject already flagged ByReview keeps its legacy flag and comment, and an
                // emulator message records the refusal.
                eQualityControlFlag legacyFlag;
                if (ShouldReplaceQualityControlFlag(eQualityControlFlagNew.ByScript, inSurvey, out legacyFlag))
                {
                    inSurvey.CurrentSubject.QualityControlFlag = eQualityControlFlag.ByScript;
                    // The comment is written to both the legacy comment and the script comment
                    // field.
                    inSurvey.CurrentSubject.QualityControlComment = inSurvey.CurrentSubject.FlaggedByScriptComment = inComment;
                }
                else
                {
                    inSurvey.DoEmulatorMessage(string.Format("Legacy: Did not flag Interview with flag: {0} and comment {1} Interview already flagged with flag: {2}", eQualityControlFlagNew.ByScript.ToString(), inComment, inSurvey.CurrentSubject.QualityControlFlag));
                }
                // This message is written whether or not the legacy flag changed, because the new
                // mask is always updated below.
                inSurvey.DoEmulatorMessage(string.Format("Interview flagged with flag {0}. Comment {1}", eQualityControlFlagNew.ByScript.ToString(), inComment));

                // The ByScript bit is always set and the script comment always replaced. Observers
                // then receive a new snapshot.
                long flags = inSurvey.CurrentSubject.QualityControlFlagNew;
                Utils.UpdateFlags(ref flags, (long)eQualityControlFlagNew.ByScript, true);
                inSurvey.CurrentSubject.FlaggedByScriptComment = inComment;
                inSurvey.CurrentSubject.QualityControlFlagNew = flags;
                inSurvey.OnSurveyQCFlagChanged(new QCSurveyFlags(flags, inSurvey.QCCounters));
            }
            catch
            {
            }
        }

        /// <summary>Flags the survey by task location outside bounds</summary>
        /// <param name="inSurvey">Sueveyed subject</param>
        public static void FlagByTaskLocation(ExecuteEngine inSurvey)
        {
            try
            {
                // Sets the ByTaskLocation bit only once. A repeat call when the bit is already set
                // does nothing, not even a message, and no survey setting or comment is involved.
                long flags = inSurvey.CurrentSubject.QualityControlFlagNew;
                if (!Utils.IsFlagSet(inSurvey.CurrentSubject.QualityControlFlagNew, (long)eQualityControlFlagNew.ByTaskLocation))
                {
                    inSurvey.DoEmulatorMessage("Interview flagged with Task Location Outside Bounds");

                    Utils.UpdateFlags(ref flags, (long)eQualityControlFlagNew.ByTaskLocation, true);
                    inSurvey.CurrentSubject.QualityControlFlagNew = flags;
                    inSurvey.OnSurveyQCFlagChanged(new QCSurveyFlags(flags, inSurvey.QCCounters));
                }
            }
            catch
            {
            }
        }


        /// <summary>Set the subjects QC flags to QC_SCRIPT_RUNTIME_ERROR</summary>
        /// <remarks>
        /// This is aimed at catching script runtime issues byt setting a flag
        /// in the working database. This will set the flag to the one above
        /// </remarks>
        /// <param name="inComment">A comment to save as to why we flagged the interview</param>
        /// <param name="inSurvey">Sueveyed subject</param>
        public static void FlagByRuntimeScriptError(string inComment, ExecuteEngine inSurvey)
        {
            try
            {
                long flags = inSurvey.CurrentSubject.QualityControlFlagNew;
                // Only the first error sets the bit and stores its comment. Later errors are
                // dropped while the bit stays set.
                if (!Utils.IsFlagSet(inSurvey.CurrentSubject.QualityControlFlagNew, (long)eQualityControlFlagNew.ByRuntimeScriptError))
                {
                    inSurvey.DoEmulatorMessage("Interview flagged with Runtime Script Error");

                    // UpdateFlags changes the local copy of the mask. The copy is written back to
                    // the subject after the comment, so the subject's mask changes in a single
                    // assignment.
                    Utils.UpdateFlags(ref flags, (long)eQualityControlFlagNew.ByRuntimeScriptError, true);
                    inSurvey.CurrentSubject.FlaggedByRuntimeScriptErrorComment = inComment;
                    inSurvey.CurrentSubject.QualityControlFlagNew = flags;
                    inSurvey.OnSurveyQCFlagChanged(new QCSurveyFlags(flags, inSurvey.QCCounters));
                }
            }
            catch
            {
            }
        }

        /// <summary>Set the subjects QC flags to QC_CLOCK_CHANGED</summary>
        /// <remarks>
        /// This is aimed at catching script runtime issues byt setting a flag
        /// in the working database. This will set the flag to the one above
        /// </remarks>
        /// <param name="inComment">A comment to save as to why we flagged the interview</param>
        /// <param name="inSurvey">Sueveyed subject</param>
        public static bool FlagByClockChange(string inComment, ExecuteEngine inSurvey)
        {
            bool flagged = false;

            try
            {
                // Returns true only when the survey enables the check and this call newly set the
                // bit. A second clock change returns false and keeps the first comment.
                if (inSurvey.Survey.FlagClockChanged)
                {
                    long flags = inSurvey.CurrentSubject.QualityControlFlagNew;
                    if (!Utils.IsFlagSet(inSurvey.CurrentSubject.QualityControlFlagNew, (long)eQualityControlFlagNew.ByClockChange))
                    {
                        inSurvey.DoEmulatorMessage("Interview flagged with clock changed: " + inComment);

                        Utils.UpdateFlags(ref flags, (long)eQualityControlFlagNew.ByClockChange, true);
                        inSurvey.CurrentSubject.FlaggedByClockChangeComment = inComment;
                        inSurvey.CurrentSubject.QualityControlFlagNew = flags;
                        inSurvey.OnSurveyQCFlagChanged(new QCSurveyFlags(flags, inSurvey.QCCounters));
                        flagged = true;
                    }
                }
            }
            catch
            {
            }

            return flagged;
        }

        /// <summary>Set the subjects QC flags to QC_GPS_TIME_DIFFERENCE</summary>
        /// <remarks>
        /// This is aimed at catching script runtime issues byt setting a flag
        /// in the working database. This will set the flag to the one above
        /// </remarks>
        /// <param name="inComment">A comment to save as to why we flagged the interview</param>
        /// <param name="inSurvey">Sueveyed subject</param>
        public static void FlagByGPSTimeDifferenceDate(string inComment, ExecuteEngine inSurvey)
        {
            try
            {
                // Follows the same once-only pattern, turned on by the survey's
                // FlagGPSTimeDifferenceDate switch.
                if (inSurvey.Survey.FlagGPSTimeDifferenceDate)
                {
                    long flags = inSurvey.CurrentSubject.QualityControlFlagNew;
                    if (!Utils.IsFlagSet(inSurvey.CurrentSubject.QualityControlFlagNew, (long)eQualityControlFlagNew.ByGPSTimeDifferenceDate))
                    {
                        inSurvey.DoEmulatorMessage("Interview flagged with GPS Date Difference");

                        Utils.UpdateFlags(ref flags, (long)eQualityControlFlagNew.ByGPSTimeDifferenceDate, true);
                        inSurvey.CurrentSubject.FlaggedByGPSTimeDifferenceDateComment = inComment;
                        inSurvey.CurrentSubject.QualityControlFlagNew = flags;
                        inSurvey.OnSurveyQCFlagChanged(new QCSurveyFlags(flags, inSurvey.QCCounters));
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>Set the subjects QC flags to QC_BY_GPS_ACCURACY</summary>
        /// <remarks>
        /// This is aimed at catching script runtime issues byt setting a flag
        /// in the working database. This will set the flag to the one above
        /// </remarks>
        /// <param name="inComment">A comment to save as to why we flagged the interview</param>
        /// <param name="inSurvey">Sueveyed subject</param>
        public static void FlagByGPSAccuracy(string inComment, ExecuteEngine inSurvey)
        {
            try
            {
                // A threshold of -1 turns the check off. The threshold is only tested for that
                // value and is not compared with any measurement here.
                if (inSurvey.Survey.FlagGPSAccuracyThreshold != -1)
                {
                    long flags = inSurvey.CurrentSubject.QualityControlFlagNew;
                    if (!Utils.IsFlagSet(inSurvey.CurrentSubject.QualityControlFlagNew, (long)eQualityControlFlagNew.ByGPSAccuracy))
                    {
                        inSurvey.DoEmulatorMessage("Interview flagged with GPS Accuracy");

                        Utils.UpdateFlags(ref flags, (long)eQualityControlFlagNew.ByGPSAccuracy, true);
                        inSurvey.CurrentSubject.FlaggedByGPSAccuracyComment = inComment;
                        inSurvey.CurrentSubject.QualityControlFlagNew = flags;
                        inSurvey.OnSurveyQCFlagChanged(new QCSurveyFlags(flags, inSurvey.QCCounters));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Set the subjects QC flags to QC_FAKE_GPS</summary>
        /// <remarks>
        /// This is aimed at catching script runtime issues byt setting a flag
        /// in the working database. This will set the flag to the one above
        /// </remarks>
        public static void HandleFakeLocation(ExecuteEngine inEngine, double inLatitude, double inLongitude, string inProvider, string inMockGPSApp, string inPrefix, bool inIgnoreFakeGPSEnable, string inIgnoreFakeGPSList)
        {
            try
            {
                // The ignore list is matched by case-insensitive substring search, so an app name
                // found anywhere in the list string is skipped. A null or empty app name never
                // matches and goes on to the flag check.
                if (inIgnoreFakeGPSEnable && !string.IsNullOrEmpty(inMockGPSApp) && inIgnoreFakeGPSList.IndexOf(inMockGPSApp, StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    inEngine.DoEmulatorMessage($"{inPrefix} Mock Location Application[{inMockGPSApp}], ignored due to OrgProps. Latitude[{inLatitude:F7}], Longitude[{inLongitude:F7}], Provider[{inProvider}]");
                    return;
                }

                // No existing ByFakeGPS bit is checked, so each reported fake location rewrites
                // the comment with the newest coordinates, printed to seven decimals.
                if (inEngine.Survey.FlagIfFakeGPS)
                {
                    FlagInterview(eQualityControlFlagNew.ByFakeGPS, $"{inPrefix} Mock Location Application[{inMockGPSApp}]: Latitude[{inLatitude:F7}], Longitude[{inLongitude:F7}], Provider[{inProvider}]", inEngine);
                    // The private FlagInterview does not notify observers, so the event is raised
                    // here.
                    inEngine.OnSurveyQCFlagChanged(new QCSurveyFlags(inEngine.CurrentSubject.QualityControlFlagNew, inEngine.QCCounters));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Set the subjects QC flags to QC_GPS_STALE</summary>
        /// <remarks>
        /// This is aimed at catching script runtime issues byt setting a flag
        /// in the working database. This will set the flag to the one above
        /// </remarks>
        /// <param name="inComment">A comment to save as to why we flagged the interview</param>
        /// <param name="inSurvey">Sueveyed subject</param>
        public static void FlagByGPSTimeDifferenceStale(string inComment, ExecuteEngine inSurvey)
        {
            try
            {
                // Follows the same once-only pattern, turned on by the survey's
                // FlagGPSTimeDifferenceStale switch.
                if (inSurvey.Survey.FlagGPSTimeDifferenceStale)
                {
                    long flags = inSurvey.CurrentSubject.QualityControlFlagNew;
                    if (!Utils.IsFlagSet(inSurvey.CurrentSubject.QualityControlFlagNew, (long)eQualityControlFlagNew.ByGPSTimeDifferenceStale))
                    {
                        inSurvey.DoEmulatorMessage("Interview flagged with GPS Time Difference Stale");

                        Utils.UpdateFlags(ref flags, (long)eQualityControlFlagNew.ByGPSTimeDifferenceStale, true);
                        inSurvey.CurrentSubject.FlaggedByGPSTimeDifferenceStaleComment = inComment;
                        inSurvey.CurrentSubject.QualityControlFlagNew = flags;
                        inSurvey.OnSurveyQCFlagChanged(new QCSurveyFlags(flags, inSurvey.QCCounters));
                    }
                }
            }
            catch
            {
            }
        }

        //FLAG INTERVIEW BY INTERMEDIATE FLAG VALUES, APPEND THE COMMAND
        private static void AddToFlagComment(eQualityControlFlagNew inFlag, string inComment, ExecuteEngine inSurvey)
        {
            try
            {
                // Appends with a single space and no prefix, and ignores flags other than the
                // three accumulating ones. In the shown calls, FlagInterview has already started
                // the comment with its prefix before this runs.
                switch (inFlag)
                {
                    case eQualityControlFlagNew.StraightLining:
                        inSurvey.CurrentSubject.FlaggedByStaightLiningComment = inSurvey.CurrentSubject.FlaggedByStaightLiningComment + " " + inComment;
                        break;

                    case eQualityControlFlagNew.ShortOpenEnededAnswer:
                        inSurvey.CurrentSubject.FlaggedByShortOpenEnededAnswerComment = inSurvey.CurrentSubject.FlaggedByShortOpenEnededAnswerComment + " " + inComment;
                        break;

                    case eQualityControlFlagNew.ByQuestionTakingTooLong:
                        inSurvey.CurrentSubject.FlaggedByQuestionTakingTooLongComment = inSurvey.CurrentSubject.FlaggedByQuestionTakingTooLongComment + " " + inComment;
                        break;
                }

            }
            catch 
            {
            }
        }

        /// <summary>Flags an interview</summary>
        private static void FlagInterview(eQualityControlFlagNew inFlag, string inComment, ExecuteEngine inSurvey)
        {
            try
            {
                eQualityControlFlag legacyFlag;
                // Legacy flags go through the precedence rules. Non-legacy flags never touch the
                // legacy field and produce no refusal message.
                if (ShouldReplaceQualityControlFlag(inFlag, inSurvey, out legacyFlag))
                {
                    inSurvey.CurrentSubject.QualityControlFlag = legacyFlag;
                    inSurvey.CurrentSubject.QualityControlComment = inComment;
                }
                else if (IsLegacyFlag(inFlag))
                {
                    inSurvey.DoEmulatorMessage(string.Format("Legacy: Did not flag Interview with flag: {0} and comment {1} Interview already flagged with flag: {2}", inFlag.ToString(), inComment, inSurvey.CurrentSubject.QualityControlFlag));
                }

                // The new mask bit is set regardless of the legacy outcome, so a refused legacy
                // flag still appears in QualityControlFlagNew.
                long flags = inSurvey.CurrentSubject.QualityControlFlagNew;
                Utils.UpdateFlags(ref flags, (long)inFlag, true);
                inSurvey.CurrentSubject.QualityControlFlagNew = flags;

                // Flags without a case here, such as ByDuration or OddHours, get no dedicated
                // comment field. A legacy flag among them keeps its text in QualityControlComment
                // only when the legacy flag was replaced.
                switch (inFlag)
                {
                    case eQualityControlFlagNew.ByScript:
                        inSurvey.CurrentSubject.FlaggedByScriptComment = inComment ;
                        break;

                    case eQualityControlFlagNew.StraightLining:
                        // The first question starts the comment with a fixed prefix, and later
                        // questions are joined with a comma. Example: Q1 then Q2 gives "All the
                        // topics have the same answers in questions: Q1, Q2".
                        if(String.IsNullOrEmpty(inSurvey.CurrentSubject.FlaggedByStaightLiningComment))
                            inSurvey.CurrentSubject.FlaggedByStaightLiningComment = "All the topics have the same answers in questions: " + inComment;
                        else
                            inSurvey.CurrentSubject.FlaggedByStaightLiningComment = inSurvey.CurrentSubject.FlaggedByStaightLiningComment + ", " + inComment;
                        break;

                    case eQualityControlFlagNew.ShortOpenEnededAnswer:
                        if (String.IsNullOrEmpty(inSurvey.CurrentSubject.FlaggedByShortOpenEnededAnswerComment))
                            inSurvey.CurrentSubject.FlaggedByShortOpenEnededAnswerComment = "Short Open Ended answer in questions: " + inComment;
                        else
                            inSurvey.CurrentSubject.FlaggedByShortOpenEnededAnswerComment = inSurvey.CurrentSubject.FlaggedByShortOpenEnededAnswerComment + ", " + inComment;
                        break;

                    case eQualityControlFlagNew.ByQuestionTakingTooLong:
                        if (String.IsNullOrEmpty(inSurvey.CurrentSubject.FlaggedByQuestionTakingTooLongComment))
                            inSurvey.CurrentSubject.FlaggedByQuestionTakingTooLongComment = "Question Taking Too Long in questions: " + inComment;
                        else
                            inSurvey.CurrentSubject.FlaggedByQuestionTakingTooLongComment = inSurvey.CurrentSubject.FlaggedByQuestionTakingTooLongComment + ", " + inComment;
                        break;

                    // These single-event flags overwrite their comment instead of appending to it.
                    case eQualityControlFlagNew.ByFakeGPS:
                        inSurvey.CurrentSubject.FlaggedByFakeGPSComment = inComment;
                        break;

                    case eQualityControlFlagNew.ByBacktracking:
                        inSurvey.CurrentSubject.FlaggedByBacktrackingComment = inComment;
                        break;

                    case eQualityControlFlagNew.ByGPSCapturedAtEnd:
                        inSurvey.CurrentSubject.FlaggedByGPSCapturedAtEndComment = inComment;
                        break;

                    case eQualityControlFlagNew.FlaggedByPartialRacing:
                        inSurvey.CurrentSubject.FlaggedByPartialRacingComment = inComment;
                        break;
                }

                // Every call ends with an emulator message that names the flag and its comment.
                inSurvey.DoEmulatorMessage(string.Format("Interview flagged with flag {0}. Message: {1}", inFlag.ToString(), inComment));
            }
            catch
            {
            }
        }

        /// <summary>Clear a flag</summary>
        public static void ClearSubjectFlag(eQualityControlFlagNew inFlag, ExecuteEngine inSurvey)
        {
            try
            {
                long flags = inSurvey.CurrentSubject.QualityControlFlagNew;

                // Does nothing, not even a message, when the bit is already clear.
                if ((flags & (long)inFlag) != 0)
                {
                    Utils.UpdateFlags(ref flags, (long)inFlag, false);
                    inSurvey.CurrentSubject.QualityControlFlagNew = flags;

                    // Only the comment tied to this flag is reset, and flags without a case keep
                    // their comment. The legacy flag and QualityControlComment are never changed
                    // here.
                    switch (inFlag)
                    {
                        case eQualityControlFlagNew.ByFakeGPS:
                            inSurvey.CurrentSubject.FlaggedByFakeGPSComment = string.Empty;
                            break;

                        case eQualityControlFlagNew.ByScript:
                            inSurvey.CurrentSubject.FlaggedByScriptComment = string.Empty;
                            break;

                        case eQualityControlFlagNew.ShortOpenEnededAnswer:
                            inSurvey.CurrentSubject.FlaggedByShortOpenEnededAnswerComment = string.Empty;
                            break;

                        case eQualityControlFlagNew.StraightLining:
                            inSurvey.CurrentSubject.FlaggedByStaightLiningComment = string.Empty;
                            break;

                        case eQualityControlFlagNew.ByAnswerCode:
                            // Answer-code flags have no comment field here. Instead, the two
                            // tracked custom columns written in FlagSurveyWithCounters are
                            // removed.
                            inSurvey.CurrentSubject.CustomColumns.Clear(SubjectCustomColumns.eInterviewExtraField.TrackedAnswerCodePercent);
                            inSurvey.CurrentSubject.CustomColumns.Clear(SubjectCustomColumns.eInterviewExtraField.TrackedAnswerCodeNum);
                            break;

                        case eQualityControlFlagNew.FlaggedByPartialRacing:
                            inSurvey.CurrentSubject.FlaggedByPartialRacingComment = string.Empty;
                            break;

                        case eQualityControlFlagNew.ByGPSAccuracy:
                            inSurvey.CurrentSubject.FlaggedByGPSAccuracyComment = string.Empty;
                            break;

                        case eQualityControlFlagNew.ByGPSTimeDifferenceDate:
                            inSurvey.CurrentSubject.FlaggedByGPSTimeDifferenceDateComment = string.Empty;
                            break;

                        case eQualityControlFlagNew.ByGPSTimeDifferenceStale:
                            inSurvey.CurrentSubject.FlaggedByGPSTimeDifferenceStaleComment = string.Empty;
                            break;
                    }
                    inSurvey.DoEmulatorMessage(string.Format("Interview flag {0} cleared", inFlag.ToString()));
                }
            }
            catch
            {
            }
        }

        /// <summary>Clear QC flag</summary>
        /// <param name="inSurvey">Sueveyed subject</param>
        public static void ClearFlag(ExecuteEngine inSurvey)
        {
            try
            {
                // Resets the legacy flag, its comment and the whole new mask. The per-flag comment
                // fields and custom columns stay in place, and no observer is notified.
                inSurvey.CurrentSubject.QualityControlFlag = eQualityControlFlag.NotFlagged;
                inSurvey.CurrentSubject.QualityControlComment = null;

                inSurvey.CurrentSubject.QualityControlFlagNew = 0;

                inSurvey.DoEmulatorMessage("Interview flag cleared.");
            }
            catch
            {
            }
        }

        /// <summary>Is a flag a legacy flag</summary>
        /// <returns>True if flag is legacy flag, false otherwise</returns>
        private static bool IsLegacyFlag(eQualityControlFlagNew inFlag)
        {
            // These are the only five flags with a counterpart in the older single-value enum.
            // Every other flag exists only as a bit.
            switch (inFlag)
            {
                case eQualityControlFlagNew.ByScript:
                case eQualityControlFlagNew.ByDuration:
                case eQualityControlFlagNew.ByReview:
                case eQualityControlFlagNew.ByNoGps:
                case eQualityControlFlagNew.ByFakeGPS:
                    return true;
            }
            return false;
        }

        /// <summary>Returns true if and only if our current subject's quality control flag should be replaced by inFlag</summary>
        /// <param name="inFlag">Quality control flag</param>
        /// <param name="inSurvey">Sueveyed subject</param>
        /// <param name="outFlag">Flag to be set on subject</param>
        /// <returns>True if and only if our current subject's quality control flag should be replaced by inFlag</returns>
        /// <remarks>Caller should handle actual setting of flag on subject</remarks>
        private static bool ShouldReplaceQualityControlFlag(eQualityControlFlagNew inFlag, ExecuteEngine inSurvey, out eQualityControlFlag outFlag)
        {
            bool shouldSet = false;
            outFlag = eQualityControlFlag.NotFlagged;
            // A non-legacy flag skips everything and returns false, with outFlag left as
            // NotFlagged.
            if (IsLegacyFlag(inFlag))
            {
                try
                {
                    eQualityControlFlag prevFlag = inSurvey.CurrentSubject.QualityControlFlag;
                    // An unflagged subject accepts any legacy flag directly.
                    if (prevFlag == eQualityControlFlag.NotFlagged)
                    {
                        //If there wasn't a flag on the interview, set to the converted inFlag
                        outFlag = ConvertFromNewFlagToOldFlag(inFlag);
                        return true;
                    }
                    else
                    {
                        //Otherwise, we need to adhere to the existing flag precedence rules (eg, manual flag overrides duration flag)
                        switch (inFlag)
                        {
                            // When the subject already has a legacy flag, precedence decides.
                            // ByReview always wins, ByScript loses only to ByReview, ByFakeGPS
                            // loses to ByReview and ByScript, ByDuration replaces only ByNoGps,
                            // and ByNoGps never replaces anything. Example: an existing ByDuration
                            // is replaced by an incoming ByFakeGPS, but an existing ByFakeGPS is
                            // not replaced by an incoming ByDuration.
                            case eQualityControlFlagNew.ByScript:
                                outFlag = eQualityControlFlag.ByScript;
                                //setFlag if prev flag is not a review flag
                                shouldSet = (prevFlag != eQualityControlFlag.ByReview);
                                break;

                            case eQualityControlFlagNew.ByDuration:
                                outFlag = eQualityControlFlag.ByDuration;
                                //setFlag only if prev flag is a no GPS flag
                                shouldSet = (prevFlag == eQualityControlFlag.ByNoGps);
                                break;

                            case eQualityControlFlagNew.ByReview:
                                outFlag = eQualityControlFlag.ByReview;
                                shouldSet = true;
                                break;

                            case eQualityControlFlagNew.ByNoGps:
                                outFlag = eQualityControlFlag.ByNoGps;
                                shouldSet = false;
                                break;

                            case eQualityControlFlagNew.ByFakeGPS:
                                outFlag = eQualityControlFlag.ByFakeGPS;
                                //setFlag if prev flag is not a review flag and is not a manual flag
                                shouldSet = (prevFlag != eQualityControlFlag.ByReview && prevFlag != eQualityControlFlag.ByScript);
                                break;
                        }
                    }
                }
                catch
                {
                }
            }

            // An exception while reading the subject leaves shouldSet false.
            return shouldSet;
        }

        /// <summary>Convert a new flag value to an old flag value</summary>
        /// <param name="inFlag">Flag to be converted</param>
        /// <returns>Flag converted</returns>
        private static eQualityControlFlag ConvertFromNewFlagToOldFlag(eQualityControlFlagNew inFlag)
        {
            // Any non-legacy input maps to NotFlagged. ShouldReplaceQualityControlFlag calls this
            // only after IsLegacyFlag has returned true.
            eQualityControlFlag flag = eQualityControlFlag.NotFlagged;
            switch (inFlag)
            {
                case eQualityControlFlagNew.ByScript:
                    flag = eQualityControlFlag.ByScript;
                    break;

                case eQualityControlFlagNew.ByDuration:
                    flag = eQualityControlFlag.ByDuration;
                    break;

                case eQualityControlFlagNew.ByReview:
                    flag = eQualityControlFlag.ByReview;
                    break;

                case eQualityControlFlagNew.ByNoGps:
                    flag = eQualityControlFlag.ByNoGps;
                    break;

                case eQualityControlFlagNew.ByFakeGPS:
                    flag = eQualityControlFlag.ByFakeGPS;
                    break;
            }

            return flag;
        }

        /// <summary>
        /// Survey-level switches for the per-question checks, kept as a bit mask separate from
        /// eQualityControlFlagNew. Each member is a distinct single bit, and GetQCFlagsForQuestion
        /// translates them into eQualityControlFlagNew bits for each question.
        /// </summary>
        [Flags]
        public enum eSurveyQualityControlQuestionFlags : long
        {
            /// <summary>Default</summary>
            None =                      0x0000000000000000,
            /// <summary>Test if one or more questions were answerd late</summary>
            QuestionTakingTooLong =     0x0000000000000008,
            /// <summary>Test if one or more open ended answers are too short</summary>
            ShortOpenEndedAnswer =      0x0000000000000004,
            /// <summary>Test if typical straigh lining happened</summary>
            StraightLining =            0x0000000000000002,
            /// <summary>Test if x percent of questions are coded with a relevant answer</summary>
            AnswerCode =                0x0000000000000001,
            /// <summary>Test if x percent of questions were answered too fast</summary>
            QuestionAnsweredTooFast =   0x0000000000000010,
        }
    }

}
