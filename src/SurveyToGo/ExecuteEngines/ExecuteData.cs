/*
 * Holds the saved run-time state of one survey execution and turns it into an XML string and back.
 * The state covers custom, internal and input variables, timers, file monitors, random orders,
 * skipped quotas, navigation data and counters, properties, app settings, and several logs.
 * Deserialize builds a fresh instance and routes each child of the root element, by short or long
 * tag name, to the part that owns it. Serialize writes each part that has data under its short
 * tag, but only after the dirty flag has been set; until then it returns null. The nested
 * EELogStream keeps the engine log gzip-compressed in memory, and reading the log closes the
 * compressor and rebuilds it so that later lines can still be appended.
 */
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.UserLogic.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.Generic.Net20;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

namespace SurveyToGo.ExecuteEngines
{
    /// <summary>
    /// The class passes itself as the owner to the VariableInfo, TimersInfo, FileMonitorsInfo and
    /// ExecuteProperties objects it creates, so those parts are tied to this instance.
    /// </summary>
    public sealed class ExecuteData : IExecuteData, IDirty
    {
        /// <summary>
        /// Gates Serialize: while false, Serialize returns null without building any XML. SetDirty,
        /// the NavigationData setter and most of the mutators below set it, and nothing in this
        /// class sets it back to false.
        /// </summary>
        private bool mIsDirty;
        /// <summary>
        /// Created on first use through VarInfo. Serialize tests this field directly rather than
        /// the property, so saving never creates an empty variable set.
        /// </summary>
        private VariableInfo mCustomVars;
        /// <summary>
        /// Created on first use through InternalVarInfo. It backs the user-logic duration helpers,
        /// which read it directly and treat null as "nothing recorded".
        /// </summary>
        private VariableInfo mInternalVars;
        /// <summary>
        /// Created lazily through TimerInfo; HasTimerInfo tests this field without creating it.
        /// </summary>
        private TimersInfo mTimers;
        /// <summary>
        /// Created lazily through FileMonitorInfo; HasFileMonitorInfo tests this field without
        /// creating it.
        /// </summary>
        private FileMonitorsInfo mFileMonitors;
        private List<LocalChangeLog> mLocalChangeLog;
        /// <summary>
        /// Keyed by the string that IterRandom.CreateChapterKey builds from a chapter ID, not by
        /// the ID itself.
        /// </summary>
        private Dictionary<string, IterRandom> mIterRandoms;
        /// <summary>
        /// Keyed by scale ID; a missing key means no stored order for that scale.
        /// </summary>
        private Dictionary<int, ScaleRandom> mScaleRandoms;
        /// <summary>
        /// Engine log kept gzip-compressed in memory; see EELogStream for how reads and writes
        /// share the compressor.
        /// </summary>
        private EELogStream mEELog;
        private NavigationData mNavigationData;
        private List<SurveyDurationLog> mSurveyDurationLog;
        private LocationLogEntries mLocationLog;
        private ExecuteProperties mProperties;
        private AppSettings mAppSettings;
        private EnteredIterations mEnteredIterations;
        /// <summary>
        /// Always typed as VariableInfoRO, which is why Deserialize can cast the InputParams
        /// property back to that type.
        /// </summary>
        private VariableInfoRO mInputParams;
        /// <summary>
        /// Used as a set of bucket IDs: each value only carries the same ID as its key.
        /// </summary>
        private Dictionary<int, SkippedQuota> mSkippedQuotas;

        /// <summary>
        /// Marks the state as changed so that the next Serialize call produces XML.
        /// </summary>
        public void SetDirty()
        {
            mIsDirty = true;
        }
        /// <summary>
        /// Starts as a random non-negative int from the constructor and is saved under RNSD, so a
        /// reloaded execution keeps the seed it first had.
        /// </summary>
        public int RandomSeed { get; set; }
        /// <summary>
        /// Saved and read only under the short tag NNC; there is no long-name form.
        /// </summary>
        public int NavigationNextCount { get; set; }
        /// <summary>
        /// Saved and read only under the short tag NBC; there is no long-name form.
        /// </summary>
        public int NavigationBackCount { get; set; }
        /// <summary>
        /// When set, the Variables property returns this instead of the object's own custom
        /// variables.
        /// </summary>
        public IVariables CustomVarsOverride { get; set; }

        /// <summary>
        /// Writes one line per version change; for example old version 3 and new version 4 gives
        /// "O=[3]; N=[4]" followed by CRLF. An empty log gives "&lt;EMPTY&gt;".
        /// </summary>
        public string PrintLocalChangeLog()
        {
            StringBuilder sb = new StringBuilder();
            if ((mLocalChangeLog != null) && (mLocalChangeLog.Count > 0))
            {
                foreach (LocalChangeLog clog in mLocalChangeLog)
                {
                    sb.Append (string.Format("O=[{0}]; N=[{1}]", clog.OldSurveyVersion, clog.NewSurveyVersion));
                    sb.Append("\r\n");
                }
            }
            else
            {
                sb.Append("<EMPTY>");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds a text report of the duration log, with a running "Calculated Duration" next to
        /// the duration the device recorded for each entry.
        /// </summary>
        public string PrintSurveyDurationLog()
        {
            StringBuilder sb = new StringBuilder();
            TimeSpan totalStartLeftDuration;
            try
            {
                if ((mSurveyDurationLog != null) && (mSurveyDurationLog.Count > 0))
                {
                    totalStartLeftDuration = new TimeSpan(0, 0, 0);
                    // The first entry is compared with itself on the first pass; no action is
                    // paired with itself in the condition below, so that pass adds nothing.
                    SurveyDurationLog previousLog = mSurveyDurationLog[0];
                    foreach (SurveyDurationLog log in mSurveyDurationLog)
                    {
                        // Adds the gap between two consecutive entries when a visible period ends
                        // (Enter or Show followed by Hide, Leave or StartChild) or when a child
                        // survey returns (StartChild followed by Enter). For example, Show at
                        // 10:00:00 then Hide at 10:05:30 adds 5 minutes 30 seconds.
                        if (((log.Action == SurveyDurationLog.eSurveyDurationAction.HideSurvey ||
                            log.Action == SurveyDurationLog.eSurveyDurationAction.LeaveSurvey ||
                            log.Action == SurveyDurationLog.eSurveyDurationAction.StartChildSurvey) &&
                            (previousLog.Action == SurveyDurationLog.eSurveyDurationAction.EnterSurvey ||
                            previousLog.Action == SurveyDurationLog.eSurveyDurationAction.ShowSurvey)) ||
                            (log.Action == SurveyDurationLog.eSurveyDurationAction.EnterSurvey && previousLog.Action == SurveyDurationLog.eSurveyDurationAction.StartChildSurvey))
                        {
                            totalStartLeftDuration = (log.Timestamp.Subtract(previousLog.Timestamp)) + totalStartLeftDuration;
                        }
                        previousLog = log;
                        // Negative device durations are clamped to zero before formatting.
                        TimeSpan ts = SurveyDurationLog.FromSeconds((log.CurrentDurationInSeconds > 0) ? log.CurrentDurationInSeconds : 0);
                        // Hours come from TotalHours cast to int, so 26 hours 30 minutes prints
                        // "26:30:00" rather than wrapping at 24; d2 pads each field to at least
                        // two digits.
                        sb.Append(String.Format("TS=[{0}]; IS=[{1}],  Calculated Duration[{2:d2}:{3:d2}:{4:d2}], Device Duration[{5:d2}:{6:d2}:{7:d2}]\r\n",
                            log.Timestamp, log.Action, (int)totalStartLeftDuration.TotalHours, totalStartLeftDuration.Minutes, totalStartLeftDuration.Seconds, (int)ts.TotalHours, ts.Minutes, ts.Seconds));
                    }
                }
                else
                {
                    sb.Append("<EMPTY>");

                }
            }
            catch
            {
                // Any exception while building the report appends this marker after the lines
                // already written, so partial output is kept.
                sb.Append("<Error Generating>");
            }
            return sb.ToString();
        }

        public string PrintLocationLog()
        {
            // Delegates to the location log, which Deserialize may have replaced with the object
            // read from the LL element.
            return mLocationLog.Print();
        }

        /// <summary>
        /// Starts every part empty. Deserialize always calls this first and then overwrites the
        /// parts found in the XML, so any part absent from the XML keeps these defaults.
        /// </summary>
        public ExecuteData(ILogicProvider inLogicQuestionProvider)
        {
            mSkippedQuotas = new Dictionary<int, SkippedQuota>();
            mScaleRandoms = new Dictionary<int, ScaleRandom>();
            mIterRandoms = new Dictionary<string, IterRandom>();
            mNavigationData = new NavigationData();
            mLocalChangeLog = new List<LocalChangeLog>();
            mEELog = new EELogStream();
            mSurveyDurationLog = new List<SurveyDurationLog> ();
            mLocationLog = new LocationLogEntries();
            mAppSettings = new AppSettings();
            // Receives this object and the provider unchanged; when called from DeserLog the
            // provider is null.
            mProperties = new ExecuteProperties(this, inLogicQuestionProvider);
            mEnteredIterations = new EnteredIterations();
            // The seed is random only until Deserialize reads an RNSD element, which replaces it.
            RandomSeed = new Random().Next();
            NavigationBackCount = 0;
            NavigationNextCount = 0;
        }

        /// <summary>
        /// Prefers CustomVarsOverride when it is set; otherwise it returns VarInfo, which creates
        /// the variable set on first access.
        /// </summary>
        public IVariables Variables
        {
            get
            {
                return CustomVarsOverride ?? this.VarInfo; 
            }
        }
        public  VariableInfo VarInfo
        {
            get
            {
                if (mCustomVars == null)
                {
                    mCustomVars = new VariableInfo(this);
                }
                return mCustomVars;
            }
        }
        /// <summary>
        /// The getter creates an empty VariableInfoRO on first read, so it never returns null.
        /// </summary>
        public IVariablesRO InputParams
        {
            get
            {
                if (mInputParams == null)
                {
                    mInputParams = new VariableInfoRO(false);
                }
                return mInputParams;
            }
            set
            {
                // A VariableInfoRO is stored as is; any other IVariablesRO is wrapped in a new
                // VariableInfoRO built from it. Assigning here does not set the dirty flag.
                if (value is VariableInfoRO)
                {
                    mInputParams = (VariableInfoRO)value;
                    return;
                }
                
                mInputParams = new VariableInfoRO(false, value);
            }
        }

        public List<SurveyDurationLog> SurveyDurationLogs { get { return mSurveyDurationLog; } }
        /// <summary>
        /// Returns what the location log reports at the moment of the call.
        /// </summary>
        public List<LocationLogEntry> LocationLogLines { get { return mLocationLog.GetLogLines(); } }
        public AppSettings AppSettings { get { return mAppSettings; } }


        public ExecuteProperties ExecuteProperties { get { return mProperties; } }

        /// <summary>
        /// Reports whether file monitors exist without creating them, unlike the FileMonitorInfo
        /// getter.
        /// </summary>
        public bool HasFileMonitorInfo { get { return mFileMonitors != null; } }
        public FileMonitorsInfo FileMonitorInfo
        {
            get
            {
                if (mFileMonitors == null)
                {
                    mFileMonitors = new FileMonitorsInfo(this);
                }
                return mFileMonitors;
            }
        }

        /// <summary>
        /// Reading the log closes and rebuilds the in-memory compressor (see EELogStream.ToString);
        /// an error there gives an empty string.
        /// </summary>
        public string GetEELog()
        {
            return mEELog.ToString();
        }
        public string GetSurveyDurationLog()
        {
            return PrintSurveyDurationLog();
        }
        public string GetLocationLog()
        {
            return PrintLocationLog();
        }

        /// <summary>
        /// Reports whether timers exist without creating them, unlike the TimerInfo getter.
        /// </summary>
        public bool HasTimerInfo { get { return mTimers != null; } }
        public TimersInfo TimerInfo 
        { 
            get
            {
                if (mTimers == null)
                {
                    mTimers = new TimersInfo(this);
                }
                return mTimers;
            }
        }
        public NavigationData NavigationData 
        { 
            get { return mNavigationData; } 
            // Replacing the navigation data counts as a change, so the setter sets the dirty flag.
            set 
            { 
                mNavigationData = value;
                mIsDirty = true;
            }
        }
        public VariableInfo InternalVarInfo
        {
            get
            {
                if (mInternalVars == null)
                {
                    mInternalVars = new VariableInfo(this);
                }
                return mInternalVars;
            }
        }

        /// <summary>
        /// Parses with inJustLog set, so reading stops once the engine log element has been loaded,
        /// and returns only the log text.
        /// </summary>
        public static string DeserLog(string inData)
        {
            return Deserialize(inData, null, true).GetEELog();
        }
        /// <summary>
        /// Builds a new ExecuteData from XML. Parse errors are swallowed: the caller always gets an
        /// object, filled with whatever was read before the failure, and with defaults, including a
        /// fresh random seed, if nothing was read.
        /// </summary>
        public static ExecuteData Deserialize(string inData, ILogicProvider inProvider, bool inJustLog = false)
        {
            // Removes every U+061C character (the Arabic letter mark) from the input before
            // parsing.
            string dataNoRTL = inData.Replace('\u061C'.ToString(), String.Empty);
            ExecuteData toReturn = new ExecuteData(inProvider);
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities named in
                // the input.
                doc.XmlResolver = null;
                doc.InnerXml = dataNoRTL;
                XmlElement root = doc.DocumentElement;
                if (root != null)
                {
                    // Going through the property setter here sets the dirty flag, so any instance
                    // loaded from a document with a root element serializes on its next Serialize
                    // call.
                    toReturn.NavigationData = new NavigationData();
                    XmlNodeList xmlNodes = root.ChildNodes;
                    for (int i = 0; i < xmlNodes.Count; i++)
                    {
                        // In log-only mode every element before the log is still routed normally
                        // below; the loop only stops after the log element has been loaded, and
                        // later elements are not read.
                        if (inJustLog)
                        {
                            if ((xmlNodes[i].Name == eExecuteDataPartsShortName.EEL.ToString()) ||
                               (xmlNodes[i].Name == eExecuteDataParts.EELog.ToString()))
                            {
                                toReturn.mEELog.FromXmlElement(xmlNodes[i] as XmlElement);
                                break;
                            }
                        }

                        // Each part is matched by its short tag, which Serialize writes, or by its
                        // long enum name. Tag names come from enum ToString, so renaming an enum
                        // member changes which XML this code writes and reads.
                        if ((xmlNodes[i].Name == eExecuteDataPartsShortName.NES.ToString()) ||
                            (xmlNodes[i].Name == eExecuteDataParts.NavigationEvents.ToString()))
                        {
                            toReturn.NavigationData.FromXmlElement(xmlNodes[i] as XmlElement);
                        }
                        else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.ACVS.ToString()) ||
                            (xmlNodes[i].Name == eExecuteDataParts.AllCustomDVars.ToString()))
                        {
                            toReturn.VarInfo.FromXmlElement(xmlNodes[i] as XmlElement);
                        }
                        else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.UTS.ToString()) ||
                            (xmlNodes[i].Name == eExecuteDataParts.UserTimers.ToString()))
                        {
                            toReturn.TimerInfo.FromXmlElement(xmlNodes[i] as XmlElement);
                        }
                        else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.FMS.ToString()) ||
                            (xmlNodes[i].Name == eExecuteDataParts.FileMonitors.ToString()))
                        {
                            toReturn.FileMonitorInfo.FromXmlElement(xmlNodes[i] as XmlElement);
                        }
                        else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.IRS.ToString()) ||
                            (xmlNodes[i].Name == eExecuteDataParts.IterRandom.ToString()))
                        {
                            // Replaces the whole dictionary with the parsed one rather than
                            // merging it into the existing one.
                            toReturn.mIterRandoms = IterRandom.FromXmlElement(xmlNodes[i] as XmlElement);
                        }
                        else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.SQS.ToString()) || //SkippedQuota
                            (xmlNodes[i].Name == eExecuteDataParts.SkippedQuotas.ToString()))
                        {
                            toReturn.mSkippedQuotas = SkippedQuota.FromXmlElement(xmlNodes[i] as XmlElement);
                        }
                        else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.SRS.ToString()) ||
                            (xmlNodes[i].Name == eExecuteDataParts.ScaleRandom.ToString()))
                        {
                            toReturn.mScaleRandoms = ScaleRandom.FromXmlElement(xmlNodes[i] as XmlElement);
                        }
                        else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.LCL.ToString()) ||
                            (xmlNodes[i].Name == eExecuteDataParts.LocalChangeLog.ToString()))
                        {
                            // The parsed entries are copied into a new list that replaces the
                            // existing one.
                            toReturn.mLocalChangeLog = new List<LocalChangeLog>(LocalChangeLog.FromXmlElement(xmlNodes[i] as XmlElement));
                        }
                        else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.EEL.ToString()) ||
                            (xmlNodes[i].Name == eExecuteDataParts.EELog.ToString()))
                        {
                            toReturn.mEELog.FromXmlElement(xmlNodes[i] as XmlElement);
                            continue;
                        }
                        else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.SDL.ToString()) ||
                            (xmlNodes[i].Name == eExecuteDataParts.SurveyDurationLog.ToString()))
                        {
                            // Replaces the duration log and then rewrites some actions. When the
                            // first entry is EnterSurvey, it becomes ShowSurvey. After that, from
                            // index 2 onward, any EnterSurvey directly after a HideSurvey also
                            // becomes ShowSurvey. For example, [Enter, Hide, Enter, Leave] becomes
                            // [Show, Hide, Show, Leave]. Index 1 is never checked, and it does not
                            // need to be, because entry 0 is not Hide. GetSurveySessionsCount
                            // counts ShowSurvey entries, so it depends on these rewrites.
                            toReturn.mSurveyDurationLog = new List<SurveyDurationLog>(SurveyDurationLog.FromXmlElement(xmlNodes[i] as XmlElement));
                            
                            //fixup because of few old bugs
                            if (toReturn.mSurveyDurationLog?.Count > 0)
                            {
                                if (toReturn.mSurveyDurationLog[0].Action == SurveyDurationLog.eSurveyDurationAction.EnterSurvey) // partial begins
                                {
                                    toReturn.mSurveyDurationLog[0].Action = SurveyDurationLog.eSurveyDurationAction.ShowSurvey;
                                    for (int logIdx = 2; logIdx < toReturn.mSurveyDurationLog.Count; logIdx++)
                                    {
                                        if (toReturn.mSurveyDurationLog[logIdx].Action == SurveyDurationLog.eSurveyDurationAction.EnterSurvey &&
                                            toReturn.mSurveyDurationLog[logIdx - 1].Action == SurveyDurationLog.eSurveyDurationAction.HideSurvey)
                                        {
                                            toReturn.mSurveyDurationLog[logIdx].Action = SurveyDurationLog.eSurveyDurationAction.ShowSurvey;
                                        }
                                    }
                                }
                            }
                        }
                        else //something that was not in the previous version
                        {
                            // Handles the parts that the first chain does not cover. An element
                            // matching no tag, including the SBV version tag that Serialize
                            // writes, is ignored.
                            if ((xmlNodes[i].Name == eExecuteDataPartsShortName.EP.ToString()) ||
                                (xmlNodes[i].Name == eExecuteDataParts.ExecuteProperties.ToString()))
                            {
                                // Properties get their own try, so a bad properties element is
                                // skipped and parsing goes on with the next element instead of
                                // reaching the outer catch.
                                try
                                {
                                    toReturn.ExecuteProperties.FromXmlElement(xmlNodes[i] as XmlElement);
                                }
                                catch
                                {
                                }
                            }
                            else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.EIT.ToString()) ||
                                (xmlNodes[i].Name == eExecuteDataParts.EnteredIterations.ToString()))
                            {
                                toReturn.mEnteredIterations.FromXmlElement(xmlNodes[i] as XmlElement);
                            }
                            else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.ICVS.ToString()) ||
                                (xmlNodes[i].Name == eExecuteDataParts.InputCustomDVars.ToString()))
                            {
                                ((VariableInfoRO)toReturn.InputParams).FromXmlElement(xmlNodes[i] as XmlElement);
                            }
                            else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.RNSD.ToString()) ||
                                (xmlNodes[i].Name == eExecuteDataParts.RandomSeed.ToString()))
                            {
                                // XmlConvert.ToInt32 throws on text that is not a valid integer;
                                // that reaches the outer catch and stops the reading of all later
                                // elements.
                                toReturn.RandomSeed = XmlConvert.ToInt32((xmlNodes[i] as XmlElement).InnerText);
                            }
                            else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.NBC.ToString()))
                            {
                                toReturn.NavigationBackCount = XmlConvert.ToInt32((xmlNodes[i] as XmlElement).InnerText);
                            }
                            else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.NNC.ToString()))
                            {
                                toReturn.NavigationNextCount = XmlConvert.ToInt32((xmlNodes[i] as XmlElement).InnerText);
                            }
                            else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.DCVS.ToString()) ||
                                (xmlNodes[i].Name == eExecuteDataParts.LorbenixCustomVars.ToString()))
                            {
                                toReturn.InternalVarInfo.FromXmlElement(xmlNodes[i] as XmlElement);
                            }
                            else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.LL.ToString()) ||
                                (xmlNodes[i].Name == eExecuteDataParts.LocationLog.ToString()))
                            {
                                // Replaces the location log object with the one built from the
                                // element.
                                toReturn.mLocationLog = LocationLogEntries.FromXmlElement(xmlNodes[i] as XmlElement);
                            } 
                            else if ((xmlNodes[i].Name == eExecuteDataPartsShortName.AS.ToString()) ||
                                (xmlNodes[i].Name == eExecuteDataParts.AppSettings.ToString()))
                            {
                                // Replaces the app settings object with the one built from the
                                // element.
                                toReturn.mAppSettings = AppSettings.FromXmlElement(xmlNodes[i] as XmlElement);
                            }
                        }
                    }
                }
                
            }
            catch (Exception e )
            {
                // Reached when the XML cannot be parsed or a part throws; the object keeps the
                // parts loaded so far.
                e.ToString();
                // the previous thing did not work.. so we bail.. and return the empty entity
            }
            // Runs after both success and failure; the hook is currently empty.
            toReturn.AfterDeserialize();
            return toReturn;
        }
        /// <summary>
        /// Decodes base64 text, gunzips it through GZipHelper and reads the bytes as UTF-8. Any
        /// failure yields an empty builder instead of an exception.
        /// </summary>
        private static StringBuilder LoadEELog(XmlElement xmlElement)
        {
            StringBuilder sbEELog = null;
            try
            {
                byte[] compressedBytes = System.Convert.FromBase64String(xmlElement.InnerText);
                byte[] decompressedBytes = SurveyToGo.Logic.GZipHelper.Decompress(compressedBytes);
                sbEELog = new StringBuilder(System.Text.Encoding.UTF8.GetString(decompressedBytes, 0, decompressedBytes.Length));
            }
            catch
            {
                sbEELog = new StringBuilder();
            }
            return sbEELog;        
        }
        /// <summary>
        /// Stores the log as gzip-compressed base64 text through GZipHelper; on failure the
        /// element's text is left unchanged.
        /// </summary>
        private static void WriteEELog(XmlElement mainElement, StringBuilder inEELog)
        {
            try
            {
                mainElement.InnerText = SurveyToGo.Logic.GZipHelper.CompressToBase64(inEELog.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns null when nothing has set the dirty flag or when building the document fails.
        /// Otherwise it returns a Root element that always holds SBV, RNSD, NBC and NNC, followed
        /// by each other part that has data, all under short tag names.
        /// </summary>
        public string Serialize()
        {
            string toReturn = null;
            if (mIsDirty)
            {
                // Runs before any XML is built; the hook is currently empty.
                BeforeSerialize();
                try
                {
                    XmlDocument doc = new XmlDocument();
                    XmlElement mainElement = doc.CreateElement("Root");

                    XmlElement serializationElement = doc.CreateElement(eExecuteDataPartsShortName.SBV.ToString());
                    // Writes the static format version, currently 1; Deserialize does not read
                    // this element back.
                    serializationElement.InnerText = mSerBagSerializationVersion.ToString();
                    mainElement.AppendChild(serializationElement);

                    XmlElement randomSeedElement = doc.CreateElement(eExecuteDataPartsShortName.RNSD.ToString());
                    randomSeedElement.InnerText = XmlConvert.ToString(RandomSeed);
                    mainElement.AppendChild(randomSeedElement);

                    XmlElement navigationBackCountkElement = doc.CreateElement(eExecuteDataPartsShortName.NBC.ToString());
                    navigationBackCountkElement.InnerText = XmlConvert.ToString(NavigationBackCount);
                    mainElement.AppendChild(navigationBackCountkElement);

                    XmlElement navigationNextCountElement = doc.CreateElement(eExecuteDataPartsShortName.NNC.ToString());
                    navigationNextCountElement.InnerText = XmlConvert.ToString(NavigationNextCount);
                    mainElement.AppendChild(navigationNextCountElement);

                    // Each optional part has its own try, so a part that fails to serialize is
                    // just left out of the output while the rest is still written.
                    if (NavigationData != null)
                    {
                        try
                        {
                            XmlElement navEventsElement = doc.CreateElement(eExecuteDataPartsShortName.NES.ToString());
                            NavigationData.ToXmlElement(doc, navEventsElement);
                            mainElement.AppendChild(navEventsElement);
                        }
                        catch
                        {
                        }
                    }
                    // Only variable sets that were created and report data are written; an
                    // untouched set stays absent.
                    if (mCustomVars != null && mCustomVars.HasData)
                    {
                        try
                        {
                            XmlElement customVarsElement = doc.CreateElement(eExecuteDataPartsShortName.ACVS.ToString());
                            mCustomVars.ToXMLElement(doc, customVarsElement);
                            mainElement.AppendChild(customVarsElement);
                        }
                        catch
                        {
                        }
                    }
                    if (mTimers != null && mTimers.HasData)
                    {
                        try
                        {
                            XmlElement timerElement = doc.CreateElement(eExecuteDataPartsShortName.UTS.ToString());
                            mTimers.ToXMLElement(doc, timerElement);
                            mainElement.AppendChild(timerElement);
                        }
                        catch
                        {
                        }
                    }
                    if (mFileMonitors != null && mFileMonitors.HasData)
                    {
                        try
                        {
                            XmlElement fileMonitorElement = doc.CreateElement(eExecuteDataPartsShortName.FMS.ToString());
                            mFileMonitors.ToXMLElement(doc, fileMonitorElement);
                            mainElement.AppendChild(fileMonitorElement);
                        }
                        catch
                        {
                        }
                    }
                    if ((mIterRandoms != null) && (mIterRandoms.Count > 0))
                    {
                        try
                        {
                            XmlElement iterRandomsElement = doc.CreateElement(eExecuteDataPartsShortName.IRS.ToString());
                            IterRandom.ToXmlElement(doc, iterRandomsElement, mIterRandoms);
                            mainElement.AppendChild(iterRandomsElement);
                        }
                        catch
                        {
                        }
                    }
                    if ((mScaleRandoms != null) && (mScaleRandoms.Count > 0))
                    {
                        try
                        {
                            XmlElement scaleRandomsElement = doc.CreateElement(eExecuteDataPartsShortName.SRS.ToString());
                            ScaleRandom.ToXmlElement(doc, scaleRandomsElement, mScaleRandoms);
                            mainElement.AppendChild(scaleRandomsElement);
                        }
                        catch
                        {
                        }
                    }
                    // This block has no try of its own, so an exception here reaches the outer
                    // catch and Serialize returns null for the whole document.
                    if ((mLocalChangeLog != null) && (mLocalChangeLog.Count > 0))
                    {
                        XmlElement changeLogElement = doc.CreateElement(eExecuteDataPartsShortName.LCL.ToString());
                        LocalChangeLog.ToXmlElement(doc, changeLogElement, mLocalChangeLog.ToArray());
                        mainElement.AppendChild(changeLogElement);
                    }
                    // Length is the size of the compressed buffer after a flush, and is 0 when no
                    // buffer exists, so ToXmlElement is reached only when a stream is present.
                    if ((mEELog != null) && (mEELog.Length > 0))
                    {
                        try
                        {
                            XmlElement executeEngineLogElement = doc.CreateElement(eExecuteDataPartsShortName.EEL.ToString());
                            mEELog.ToXmlElement(executeEngineLogElement);
                            mainElement.AppendChild(executeEngineLogElement);
                        }
                        catch
                        {
                        }
                    }
                    if ((mSurveyDurationLog != null) && (mSurveyDurationLog.Count > 0))
                    {
                        try
                        {
                            XmlElement surveyDurationLogElement = doc.CreateElement(eExecuteDataPartsShortName.SDL.ToString());
                            SurveyDurationLog.ToXmlElement(doc, surveyDurationLogElement, mSurveyDurationLog.ToArray());
                            mainElement.AppendChild(surveyDurationLogElement);
                        }
                        catch
                        {
                        }
                    }
                    if ((mProperties != null) && (mProperties.Count > 0))
                    {
                        try
                        {
                            XmlElement executePropertiesElement = doc.CreateElement(eExecuteDataPartsShortName.EP.ToString());
                            mProperties.ToXMLElement(doc, executePropertiesElement);
                            mainElement.AppendChild(executePropertiesElement);
                        }
                        catch
                        {
                        }
                    }
                    if ((mEnteredIterations != null) && (mEnteredIterations.Count > 0))
                    {
                        try
                        {
                            XmlElement enteredIterationsElement = doc.CreateElement(eExecuteDataPartsShortName.EIT.ToString());
                            mEnteredIterations.ToXmlElement(doc, enteredIterationsElement);
                            mainElement.AppendChild(enteredIterationsElement);
                        }
                        catch
                        {
                        }
                    }
                    if ((mInputParams != null) && (mInputParams.Count > 0))
                    {
                        try
                        {
                            XmlElement entryCustomVarsElement = doc.CreateElement(eExecuteDataPartsShortName.ICVS.ToString());
                            mInputParams.ToXMLElement(doc, entryCustomVarsElement);
                            mainElement.AppendChild(entryCustomVarsElement);
                        }
                        catch
                        {
                        }
                    }
                    if ((mInternalVars != null) && (mInternalVars.HasData))
                    {
                        try
                        {
                            XmlElement internalCustomVarsElement = doc.CreateElement(eExecuteDataPartsShortName.DCVS.ToString());
                            mInternalVars.ToXMLElement(doc, internalCustomVarsElement);
                            mainElement.AppendChild(internalCustomVarsElement);
                        }
                        catch
                        {
                        }
                    }
                    if ((mLocationLog != null) && (mLocationLog.Count > 0))
                    {
                        try
                        {
                            XmlElement locationLogElement = doc.CreateElement(eExecuteDataPartsShortName.LL.ToString());
                            LocationLogEntries.ToXmlElement(doc, locationLogElement, mLocationLog);
                            mainElement.AppendChild(locationLogElement);
                        }
                        catch
                        {
                        }
                    }
                    // App settings are written whenever the object exists, with no emptiness
                    // check, so every document includes an AS element.
                    if (mAppSettings != null)
                    {
                        try
                        {
                            XmlElement appSettingsElement = doc.CreateElement(eExecuteDataPartsShortName.AS.ToString());
                            AppSettings.ToXmlElement(doc, appSettingsElement, mAppSettings);
                            mainElement.AppendChild(appSettingsElement);
                        }
                        catch
                        {
                        }
                    }
                    if ((mSkippedQuotas != null) && (mSkippedQuotas.Count > 0))
                    {
                        try
                        {
                            XmlElement skippedQuotasElement = doc.CreateElement(eExecuteDataPartsShortName.SQS.ToString());
                            SkippedQuota.ToXmlElement(doc, skippedQuotasElement, mSkippedQuotas);
                            mainElement.AppendChild(skippedQuotasElement);
                        }
                        catch
                        {
                        }
                    }

                    // The root is attached only after all children have been added, and OuterXml
                    // is read from the completed document.
                    doc.AppendChild(mainElement);
                    toReturn = doc.OuterXml;
                }
                catch (Exception e)
                {
                    e.ToString();
                    // the previous thing did not work.. so we bail and return the empty answer
                }
            }
            return toReturn;
        }

        void AfterDeserialize()
        {

        }
        void BeforeSerialize()
        {

        }
        private enum eInternalVars { Dur_Start_, Dur_Total_ }
        /// <summary>
        /// Returns the stored order for a scale, or null when none is stored or an exception
        /// occurs. outGroupRandom is true only when an array was found and its GroupRandom flag is
        /// set.
        /// </summary>
        public int[] GetScaleRandom(int inScaleID, out bool outGroupRandom)
        {
            int[] toReturn = null;
            outGroupRandom = false;
            try
            {
                ScaleRandom sr;
                if (mScaleRandoms.TryGetValue(inScaleID, out sr))
                {
                    if (sr != null)
                    {
                        toReturn = sr.RandomArray;
                        outGroupRandom = ((toReturn != null) && (sr.GroupRandom));
                    }
                }
            }
            catch
            {

            }
            return toReturn;
        }
        /// <summary>
        /// A null array removes the scale's entry; any other array replaces it, together with the
        /// group flag. The dirty flag is set in both cases, even when there was nothing to remove.
        /// </summary>
        public void SetScaleRandom(int inScaleID, int[] inRandom, bool inGroupRandom)
        {
            try
            {
                mIsDirty = true;
                if (inRandom == null)
                {
                    mScaleRandoms.Remove(inScaleID);
                }
                else
                {
                    ScaleRandom newVal = new ScaleRandom();
                    newVal.ScaleID = inScaleID;
                    newVal.RandomArray = inRandom;
                    newVal.GroupRandom = inGroupRandom;
                    mScaleRandoms[inScaleID] = newVal;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Checks for null first, so it answers false instead of throwing when the dictionary is
        /// missing.
        /// </summary>
        public bool IsSkippedQuota(int inBucketID)
        {
            return ((mSkippedQuotas != null) && mSkippedQuotas.ContainsKey(inBucketID));
        }
        /// <summary>
        /// Returns true and sets the dirty flag only on the first call for a bucket; repeated IDs
        /// return false and change nothing.
        /// </summary>
        public bool SetSkippedQuota(int inBucketID)
        {
            bool toReturn = false;
            try
            {
                if(!mSkippedQuotas.ContainsKey(inBucketID))
                {
                    mSkippedQuotas[inBucketID] = new SkippedQuota () { BucketID = inBucketID };
                    SetDirty();
                    toReturn = true;
                }
            }
            catch
            {
            }
            return toReturn;
        }

        #region IterRandom
        /// <summary>
        /// Drops the stored iteration orders of every chapter and marks the state as changed.
        /// </summary>
        public void ClearIterRandom()
        {
            mIsDirty = true;
            mIterRandoms.Clear();    
        }

        /// <summary>
        /// Looks up by the key built from the chapter ID; it returns null when the chapter has no
        /// stored order or the lookup throws.
        /// </summary>
        public int[] GetIterationRandom(int inChapterID)
        {
            int[] toReturn = null;
            try
            {
                IterRandom val;
                if (mIterRandoms.TryGetValue(IterRandom.CreateChapterKey(inChapterID), out val))
                {
                    if (val != null)
                    {
                        toReturn = val.RandomArray;
                    }
                }
            }
            catch
            {
            }
            return toReturn;
        }
        /// <summary>
        /// A null array removes the chapter's order, and any other array replaces it. The return
        /// value is true unless an exception was caught, not whether anything actually changed.
        /// </summary>
        public bool SetIterationRandom(int inChapterID, int[] inRandom)
        {
            bool toReturn = false;
            try
            {
                mIsDirty = true;
                if (inRandom == null)
                {
                    mIterRandoms.Remove(IterRandom.CreateChapterKey(inChapterID));
                }
                else
                {
                    IterRandom newVal = new IterRandom();
                    newVal.IterationChapterID = inChapterID;
                    newVal.RandomArray = inRandom;
                    mIterRandoms[IterRandom.CreateChapterKey(inChapterID)] = newVal;
                }
                toReturn = true;
            }
            catch
            {
                toReturn = false;
            }
            return toReturn;
        }

        #endregion

        /// <summary>
        /// Empties the entered-iteration record for all chapters and sets the dirty flag.
        /// </summary>
        public void ClearEnteredIterations()
        {
            mIsDirty = true;
            mEnteredIterations.ClearEnteredIterations();
        }
        /// <summary>
        /// Returns the result from the entered-iteration store for the chapter; this class does not
        /// filter or change it.
        /// </summary>
        public LinkedHashSet<string> GetEnteredIterations(int inChapterID)
        {
            return mEnteredIterations.GetEnteredIterations(inChapterID);
        }

        public string PrintEnteredIterations()
        {
            return mEnteredIterations.Print();
        }
        /// <summary>
        /// Note the argument order: the new version comes first and the old version second, the
        /// reverse of the order PrintLocalChangeLog prints.
        /// </summary>
        public void AddLocalChange(int inNewVersion, int inOldVersion)
        {
            LocalChangeLog newLog = new LocalChangeLog();
            newLog.NewSurveyVersion = inNewVersion;
            newLog.OldSurveyVersion = inOldVersion; 
            mLocalChangeLog.Add(newLog);
            SetDirty();
        }

        /// <summary>
        /// Counts ShowSurvey entries as sessions, so it relies on the EnterSurvey-to-ShowSurvey
        /// rewrite done in Deserialize.
        /// </summary>
        public int GetSurveySessionsCount()
        {
            int toReturn = 0;
            foreach (SurveyDurationLog suLog in mSurveyDurationLog)
            {
                if (suLog.Action == SurveyDurationLog.eSurveyDurationAction.ShowSurvey)
                {
                    toReturn++;
                }
            }
            return toReturn;
        }
        /// <summary>
        /// Stamps the entry with DateTime.Now, the local clock time, which PrintSurveyDurationLog
        /// later subtracts to get gaps.
        /// </summary>
        public void AddSurveyDuration(SurveyDurationLog.eSurveyDurationAction inAction, int inCurrentDuration)
        {
            AddSurveyDuration(inAction, inCurrentDuration, DateTime.Now);
        }

        /// <summary>
        /// Appends one entry with the caller's timestamp and sets the dirty flag.
        /// </summary>
        public void AddSurveyDuration(SurveyDurationLog.eSurveyDurationAction inAction, int inCurrentDuration, DateTime inTimestamp)
        {
            SurveyDurationLog newLog = new SurveyDurationLog();
            newLog.Timestamp = inTimestamp;
            newLog.Action = inAction;
            newLog.CurrentDurationInSeconds = inCurrentDuration;
            mSurveyDurationLog.Add(newLog);
            SetDirty();
        }
        /// <summary>
        /// Adds the line through the location log and then sets the dirty flag.
        /// </summary>
        public void AddLocationLogLine(LocationLogEntry.eLocationLogAction inAction, string inComment, ILocation inLocation)
        {
            mLocationLog.AddLocationLogLine(inAction, inComment, inLocation);
            SetDirty();
        }

        /// <summary>
        /// Forwards all settings to AppSettings and swallows any exception. It does not set the
        /// dirty flag.
        /// </summary>
        public void SetAppSettings(string inOrgID, Guid inSurveyID, string inUserID, bool inUseGPS, bool inAlwaysUpdateGPSonNewInterviews, 
            bool inConstantGPSDataForPosition, bool inUseStaleTimeout, int inGPSStaleTimeOut, uint inSampleGPSDataForPositionTimeInterval,
            bool inUseOnlyGPSHardware = true)
        {
            try
            {
                // The uint interval is cast to int; in an unchecked context a value above
                // int.MaxValue wraps, so 3000000000 becomes -1294967296.
                mAppSettings.SetAppSettings(inOrgID, inSurveyID, inUserID, inUseGPS, inAlwaysUpdateGPSonNewInterviews, inConstantGPSDataForPosition, inUseStaleTimeout, inGPSStaleTimeOut, (int)inSampleGPSDataForPositionTimeInterval, inUseOnlyGPSHardware);
            }
            catch
            { }
        }

        /// <summary>
        /// Written as the SBV element on every save.
        /// </summary>
        private static int mSerBagSerializationVersion = 1;
        #region Jan1st for MiliSec
        private static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Milliseconds since the Unix epoch in UTC; for example, 1.5 seconds after the epoch gives
        /// 1500. It is used as the prefix of each engine log line.
        /// </summary>
        public static long CurrentTimeMillis()
        {
            return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
        }
        #endregion
        /// <summary>
        /// Only writes to the engine log and does not set the dirty flag, so a log line on its own
        /// does not make Serialize produce output.
        /// </summary>
        public void AddLogLine(string inText)
        {
            mEELog.AddLogLine(inText);
        }

        #region UserLogic Durations
        /// <summary>
        /// Duration keys are the enum member name followed by the caller's key; for example, key
        /// "Q5" gives "Dur_Start_Q5" and "Dur_Total_Q5" in the internal variables. If the internal
        /// variable set was never created, the answer is false.
        /// </summary>
        public bool HasUserLogicDuration(String inKey)
        {
            if (mInternalVars != null)
            {
                return mInternalVars.HasCustomVariable(eInternalVars.Dur_Start_.ToString() + inKey);
            }
            return false;
        }
        /// <summary>
        /// Returns -1 when the internal variable set has never been created. Otherwise it reads
        /// "Dur_Start_" plus the key and converts it with ToInt.
        /// </summary>
        public int GetUserlogicDurationStart(String inKey)
        {
            if (mInternalVars != null)
            {
                return mInternalVars[eInternalVars.Dur_Start_.ToString() + inKey].ToInt();
            }
            return -1;
        }
        /// <summary>
        /// Goes through InternalVarInfo, so the first call creates the internal variable set.
        /// </summary>
        public void SetUserlogicDurationStart(String inKey, int inValue)
        {
            InternalVarInfo[eInternalVars.Dur_Start_.ToString() + inKey] = DVar.Create(inValue);
        }
        /// <summary>
        /// Mirrors GetUserlogicDurationStart for the "Dur_Total_" key, also returning -1 when no
        /// internal variables exist.
        /// </summary>
        public int GetUserlogicDurationTotal(String inKey)
        {
            if (mInternalVars == null)
            {
                return -1;
            }
            return mInternalVars[eInternalVars.Dur_Total_.ToString() + inKey].ToInt();
        }
        /// <summary>
        /// Goes through InternalVarInfo, so the first call creates the internal variable set.
        /// </summary>
        public void SetUserlogicDurationTotal(String inKey, int inValue)
        {
            InternalVarInfo[eInternalVars.Dur_Total_.ToString() + inKey] = DVar.Create(inValue);
        }
        /// <summary>
        /// Clears both the start and total entries for the key; it does nothing when no internal
        /// variables exist.
        /// </summary>
        public void ClearUserlogicDuration(String inKey)
        {
            if (mInternalVars != null)
            {
                mInternalVars.Clear(eInternalVars.Dur_Start_.ToString() + inKey);
                mInternalVars.Clear(eInternalVars.Dur_Total_.ToString() + inKey);
            }
        }
        #endregion

        /// <summary>
        /// Keeps the engine log as a gzip stream written into a memory buffer, with each line
        /// prefixed by a millisecond timestamp. Getting complete gzip bytes requires closing the
        /// compressor, so every read closes it, takes the bytes, and calls LoadLog to decompress
        /// them into a new compressor that later lines are appended to. All stream access is done
        /// under mLock.
        /// </summary>
        class EELogStream
        {
            /// <summary>
            /// Buffer that receives the compressed bytes; null after an IO failure during setup or
            /// loading.
            /// </summary>
            private System.IO.MemoryStream mEELogCompressedStream;
            /// <summary>
            /// Compressor writing into mEELogCompressedStream; every append goes through it, and it
            /// is replaced after each read.
            /// </summary>
            private GZipStream mEELogCompressed;
            /// <summary>
            /// Lines added while no compressor exists; the next successful LoadLog writes them into
            /// the new stream.
            /// </summary>
            private List<string> mWaitingLines;
            private object mLock = new object();
            /// <summary>
            /// If creating the streams throws an IOException, both stay null and AddLogLine buffers
            /// lines in mWaitingLines instead.
            /// </summary>
            public EELogStream()
            {
                mWaitingLines = new List<string>();
                try
                {
                    mEELogCompressedStream = new System.IO.MemoryStream();
                    mEELogCompressed = new GZipStream(mEELogCompressedStream, CompressionMode.Compress);
                }
                catch (System.IO.IOException e)
                {
                    mEELogCompressed = null;
                    mEELogCompressedStream = null;
                    TraceLogger.Error("Error initiating EELog!!! " + e.ToString()); 
                }
            }
            /// <summary>
            /// Drops any buffered lines first, so lines added before the load are not replayed, and
            /// then replaces the stream with the log decoded from the element.
            /// </summary>
            public void FromXmlElement(XmlElement item)
            {
                lock (mLock)
                {
                    if (mWaitingLines != null)
                    {
                        mWaitingLines.Clear();
                    }
                    LoadLog(item);
                }
            }
            /// <summary>
            /// Writes a timestamped UTF-8 line to the compressor when one exists; otherwise it
            /// buffers the text, and with neither available it only traces the message.
            /// IOExceptions are traced and not rethrown.
            /// </summary>
            public void AddLogLine(string inText)
            {
                try
                {
                    lock (mLock)
                    {
                        if (mEELogCompressed != null)
                        {
                            byte[] lineBytes = GetLine(inText);
                            mEELogCompressed.Write(lineBytes, 0, lineBytes.Length);
                        }
                        else if (mWaitingLines != null)
                        {
                            mWaitingLines.Add(inText);
                        }
                        else
                        {
                            TraceLogger.Error(String.Format("Unable to write to EELog, Message[{0}]", inText));
                        }
                    }
                }
                catch (System.IO.IOException e)
                {
                    TraceLogger.Error(String.Format("Unable to write to EELog, Message[{0}], Exception[{1}]", inText, e.ToString()));
                }
            }
            /// <summary>
            /// Decodes the element's base64 text and loads it. Only IOException is caught, after
            /// which both streams are set to null; other exceptions, such as a FormatException for
            /// bad base64, reach the caller.
            /// </summary>
            void LoadLog(XmlElement item)
            {
                lock (mLock)
                {
                    try
                    {
                        LoadLog(System.Convert.FromBase64String(item.InnerText));
                    }
                    catch (System.IO.IOException e)
                    {
                        TraceLogger.Error("Unable to LoadLog!!! " + e.ToString());                        
                        mEELogCompressed = null;
                        mEELogCompressedStream = null;
                    }                    
                }
            }
            /// <summary>
            /// Formats one log line; for example, at 1500 ms and text "Start" it produces the UTF-8
            /// bytes of "1500 Start\r\n".
            /// </summary>
            static byte[] GetLine(string inText)
            {
                return System.Text.Encoding.UTF8.GetBytes(String.Format("{0} {1}\r\n", CurrentTimeMillis().ToString(), inText));
            }
            /// <summary>
            /// Decompresses the given gzip bytes in 1024-byte chunks into a new compressor, so the
            /// old content is kept and can be extended. The lock can be taken again from the same
            /// thread, so the nested calls from ToXmlElement and ToString do not block.
            /// </summary>
            void LoadLog(byte[] inBytes)
            {
                lock (mLock)
                {
                    try
                    {
                        using (MemoryStream compressedEELogStream = new System.IO.MemoryStream(inBytes))
                        {
                            using (GZipStream gzipEELogStreamDecompress = new GZipStream(compressedEELogStream, CompressionMode.Decompress))
                            {
                                // Initial capacity is 19% of the input length, for example 1900
                                // bytes for a 10000-byte input; it is only a starting size for the
                                // buffer.
                                mEELogCompressedStream = new System.IO.MemoryStream((int)(inBytes.Length * 0.19f));
                                mEELogCompressed = new GZipStream(mEELogCompressedStream, CompressionMode.Compress);
                                byte[] buffer = new byte[1024];
                                int bytesRead = gzipEELogStreamDecompress.Read(buffer, 0, buffer.Length);
                                while (bytesRead > 0)
                                {
                                    mEELogCompressed.Write(buffer, 0, bytesRead);
                                    bytesRead = gzipEELogStreamDecompress.Read(buffer, 0, buffer.Length);
                                }
                                // Buffered lines are stamped now, when they are replayed, not when
                                // they were originally added.
                                if (mWaitingLines != null && mWaitingLines.Count > 0)
                                {
                                    foreach (string s in mWaitingLines)
                                    {
                                        byte[] lineBytes = GetLine(s);
                                        mEELogCompressed.Write(lineBytes, 0, lineBytes.Length);
                                    }
                                    mWaitingLines.Clear();
                                }
                                // Flushing pushes the written data toward the buffer without
                                // closing it, so the compressor stays open for later appends.
                                mEELogCompressed.Flush();
                            }
                        }
                    }
                    catch (System.IO.IOException e)
                    {
                        TraceLogger.Error("Unable to LoadLog!!! " + e.ToString());
                        mEELogCompressed = null;
                        mEELogCompressedStream = null;
                    }
                }
            }
            /// <summary>
            /// Writes the complete compressed log to the element as base64 and then reloads it. It
            /// assumes both streams exist; Serialize only calls it after Length is above zero.
            /// </summary>
            public void ToXmlElement(XmlElement inElement)
            {
                lock (mLock)
                {
                    mEELogCompressed.Flush();
                    // Closing ends the gzip data so ToArray returns a complete stream; the reload
                    // below then restores a compressor for later appends.
                    mEELogCompressed.Close();
                    mEELogCompressed = null;
                    byte[] compressedBytes = mEELogCompressedStream.ToArray();
                    inElement.InnerText = System.Convert.ToBase64String(compressedBytes);
                    mEELogCompressedStream.Close();
                    mEELogCompressedStream = null;
                    LoadLog(compressedBytes);
                }
            }
            /// <summary>
            /// Returns the full decompressed log text using the same close-and-reload steps as
            /// ToXmlElement. On any exception it traces the error and returns an empty string.
            /// </summary>
            public override string ToString()
            {
                string toReturn = string.Empty;
                lock (mLock)
                {
                    try
                    {
                        mEELogCompressed.Flush();
                        mEELogCompressed.Close();
                        mEELogCompressed = null;
                        byte[] compressedBytes = mEELogCompressedStream.ToArray();
                        toReturn = System.Text.Encoding.UTF8.GetString(SurveyToGo.Logic.GZipHelper.Decompress(compressedBytes));
                        mEELogCompressedStream.Close();
                        mEELogCompressedStream = null;
                        LoadLog(compressedBytes);
                    }
                    catch (Exception e)
                    {
                        TraceLogger.Error("Unable to LoadLog!!! " + e.ToString());
                    }
                }
                return toReturn;
            }
            /// <summary>
            /// Flushes the compressor and returns the compressed byte count, not the length of the
            /// text; it returns 0 when no buffer exists. Flush errors are ignored.
            /// </summary>
            public long Length
            {
                get
                {
                    lock (mLock)
                    {
                        if (mEELogCompressedStream != null)
                        {
                            try
                            {
                                mEELogCompressed.Flush();
                                mEELogCompressedStream.Flush();
                            }
                            catch
                            { }
                            return mEELogCompressedStream.Length;
                        }
                        else
                        {
                            return 0L;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Long tag names, accepted only when reading; the enum member names themselves are the XML
        /// tags.
        /// </summary>
        private enum eExecuteDataParts { SerBagVersion, NavigationEvents,  AllCustomDVars, UserTimers,  FileMonitors, IterRandom, LocalChangeLog, EELog, SurveyDurationLog, ScaleRandom, ExecuteProperties, EnteredIterations, InputCustomDVars, RandomSeed, LorbenixCustomVars, QuestionRandoms, LocationLog, AppSettings, SkippedQuotas };
        /// <summary>
        /// Short tag names, written by Serialize and also accepted by Deserialize; renaming a
        /// member changes the stored format.
        /// </summary>
        private enum eExecuteDataPartsShortName { SBV, NES, ACVS, UTS, FMS, IRS, LCL, EEL, SDL, SRS, EP, EIT, ICVS, RNSD, DCVS, QURN, LL, AS, NBC, NNC, SQS };
        
    }
}
