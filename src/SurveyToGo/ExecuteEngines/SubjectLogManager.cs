/*
 * Writes subject action log entries to the local results store, and reads them back for display,
 * chunked reading and sync checks. Every AddLog overload ends in the five-argument version. That
 * version builds a SubjectActionLog with the current time and user ID and hands it to the DAL.
 * Each public overload catches and logs its own exceptions, so logging failures are not passed on
 * to callers.
 */
using System;
using System.Collections.Generic;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using static SurveyToGo.Pocket.ExtraTools.MiscDataMgr;
using static SurveyToGo.Pocket.ResultsDAL;
using static SurveyToGo.WebServices.Clients;
using SurveyToGo.WebServices.Services.Clients;
using System.Xml;

namespace SurveyToGo.ExecuteEngines
{
    public class SubjectLogManager
    {
        public static void AddLogGeneral(eSubjectLogAction inAction, string inComment)
        {
            try
            {
                // General entries carry no survey, so they use an empty GUID and empty name and
                // index.
                AddLog(inAction, Guid.Empty, string.Empty, string.Empty, inComment);
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("SubjectLogMgr::AddLogGeneral", ex);
            }
        }

        public static void AddLog(eSubjectLogAction inAction, PocketSurvey inSurvey, string inSubjectIndex, string inComment)
        {
            try
            {
                AddLog(inAction, inSurvey.Survey.ID, inSurvey.Survey.mName, inSubjectIndex, inComment);
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("SubjectLogMgr::AddLog", ex);
            }
        }

        public static void AddLog(eSubjectLogAction inAction, PocketSurvey inSurvey, Subject inSubject, string inComment)
        {
            try
            {
                // A null subject gives an empty device index, not an exception.
                AddLog(inAction, inSurvey.Survey.ID, inSurvey.Survey.mName, inSubject?.GetDisplayDeviceIndex() ?? string.Empty, inComment);
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("SubjectLogMgr::AddLog", ex);
            }
        }

        public static void AddLog(eSubjectLogAction inAction, PocketSurvey inSurvey, SubjectHeader inSubject, string inComment)
        {
            try
            {
                AddLog(inAction, inSurvey.Survey.ID, inSurvey.Survey.mName, inSubject?.GetDisplayDeviceIndex() ?? string.Empty, inComment);
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("SubjectLogMgr::AddLog", ex);
            }
        }

        public static void AddLog(eSubjectLogAction inAction, Guid inSurveyID, string inSurveyName, string inDeviceIndex, string inComment)
        {

            try
            {
                // Exception actions are also written to the trace log, so they show up there as
                // well as in the subject log.
                if (inAction == eSubjectLogAction.Exception)
                {
                    Logger.AddTrace(string.Format("*******SubjectLogMgr Action:[{0}] SurveyName: [{4}] SurveyID:[{1}] DeviceIndex:[{2}] Comment:[{3}]", inAction.ToString(), inSurveyID.ToString(), inDeviceIndex, inComment, inSurveyName));
                }
                // Comments are capped at 255 characters: a 300-character comment keeps its first
                // 255. A null comment is stored as an empty string.
                var aComment = ((inComment == null) ? "" : ((inComment.Length > 255) ? inComment.Substring(0, 255) : inComment));
                var aLogData = new SubjectActionLog(DateTime.Now, UserID, inAction, inSurveyID, inSurveyName, inDeviceIndex, aComment);
                DAL.AddSubjectActionLog(aLogData);
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("SubjectLogMgr::AddLog", ex);
            }
        }

        public static string GetAllData()
        {
            return DAL.GetTopSubjectActionLogs();
        }

        /// <summary>
        /// ioFromLine is passed by reference to the DAL, which reads up to inChunkSize lines
        /// starting from it.
        /// </summary>
        public static string GetLogLines(ref int ioFromLine, int inChunkSize)
        {
            return DAL.ReadSubjectActionLogLines(ref ioFromLine, inChunkSize);
        }

        public static List<ActionLogHistory> GetHistoryForSurvey(Guid inSurveyID, string inUserID)
        {
            return DAL.GetSubjectLogHistoryForSurvey(inSurveyID, inUserID);
        }

        public static bool GetHasSubjectLogLinesToSent()
        {
           int aLastLogLineID;
           return GetHasSubjectLogLinesToSend(out aLastLogLineID);
        }

        /// <summary>
        /// Compares the highest stored log line ID with the last ID recorded as synced in the
        /// device settings. If the setting is missing, empty or can't be parsed, the synced ID
        /// stays 0. For example, with 42 stored lines and 40 synced, the result is true.
        /// </summary>
        public static bool GetHasSubjectLogLinesToSend(out int outLastLogLineID)
        {
            outLastLogLineID = 0;
            try
            {
                string value;
                DAL.GetDeviceSetting((int)eDeviceSetting.LastSyncedSubjectActionLogLineID, string.Empty, out value);
                if (!string.IsNullOrEmpty(value))
                {
                    outLastLogLineID = XmlConvert.ToInt32(value);
                }
            }
            catch { }

            return GetLastLogLineID() > outLastLogLineID;
        }

        public static long GetLastLogLineID()
        {
            return DAL.GetLastSubjectLogLineID();
        }

        /// <summary>
        /// Holds the conducted, canceled and synced counts with their date, as returned by
        /// GetHistoryForSurvey.
        /// </summary>
        public class ActionLogHistory
        {
            public int Conducted;
            public int Canceled;
            public int Synced;
            public DateTime Date;

            public ActionLogHistory(int inConducted, int inCanceled, int inSynced, DateTime inDate)
            {
                Conducted = inConducted;
                Canceled = inCanceled;
                Synced = inSynced;
                Date = inDate;
            }
        }
    }
}
