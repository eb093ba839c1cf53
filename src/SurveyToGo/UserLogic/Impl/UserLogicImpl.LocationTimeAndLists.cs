/*
 * Exposes script-facing operations by forwarding them to the mSurvey object. These cover
 * coordinates and GPS state, date differences, page text, lists and tables loaded from stores,
 * attachments and database files, user prompts, child surveys, question references and answer
 * filters. Shorter overloads fill their missing arguments with null or true and delegate to the
 * fullest overload of their family, so each family's behavior lives in one method. Data-loading
 * calls catch exceptions, report them through mSurvey.ReportScriptError and return -1 or null,
 * while the prompt and page-text setters swallow failures silently. Several methods take 1-based
 * question numbers and subtract one before reaching mSurvey, and VRef converts back the other way.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using SurveyToGo.UserLogic.Interfaces;


namespace SurveyToGo.UserLogic.Impl
{
    public partial class UserLogicImpl : IUserLogic, IUserLogicCallbacks, IUserAccessiable, IExecutionMgr, ILanguageMgr, IChildMgr
    {
        #region ILocationMgr
        /// <summary>
        /// Takes the latitude parts first but hands them to mSurvey after the longitude parts,
        /// which is the longitude-first order the HideMe overloads below also use. Swapping the two
        /// groups here would swap the axes of every coordinate built through this name.
        /// </summary>
        public ISimpleCoordinates CreateCoords(int inLatDegrees, int inLatMinutes, double inLatSeconds,
                                               int inLongDegrees, int inLongMinutes, double inLongSeconds,
                                               string inAddress)
        {
            return mSurvey.CreateCoordinates(inLongDegrees, inLongMinutes, inLongSeconds,
                                             inLatDegrees, inLatMinutes, inLatSeconds,
                                             inAddress);
        }

        /// <summary>
        /// The HideMe overloads all reach one of the two mSurvey.CreateCoordinates forms, with
        /// longitude before latitude. The ones without an address parameter pass null for it.
        /// </summary>
        [HideMe]
        public ISimpleCoordinates CreateCoordinates(double inLongitude, double inLatitude)
        {
            return mSurvey.CreateCoordinates(inLongitude, inLatitude, null);
        }

        [HideMe]
        public ISimpleCoordinates CreateCoordinates(int inLongDegrees, int inLongMinutes, double inLongSeconds,
                                                    int inLatDegrees, int inLatMinutes, double inLatSeconds)
        {
            return mSurvey.CreateCoordinates(inLongDegrees, inLongMinutes, inLongSeconds,
                                             inLatDegrees, inLatMinutes, inLatSeconds,
                                             null);
        }

        [HideMe]
        public ISimpleCoordinates CreateCoordinates(double inLongitude, double inLatitude, string inAddress)
        {
            return mSurvey.CreateCoordinates(inLongitude, inLatitude, inAddress);
        }

        [HideMe]
        public ISimpleCoordinates CreateCoordinates(int inLongDegrees, int inLongMinutes, double inLongSeconds,
                                                    int inLatDegrees, int inLatMinutes, double inLatSeconds,
                                                    string inAddress)
        {
            return mSurvey.CreateCoordinates(inLongDegrees, inLongMinutes, inLongSeconds,
                                             inLatDegrees, inLatMinutes, inLatSeconds,
                                             inAddress);
        }

        /// <summary>
        /// The GPS and location-settings members from here to CloseGPS are plain pass-throughs with
        /// no exception handling, so any failure inside mSurvey reaches the script caller
        /// unchanged.
        /// </summary>
        public ICoordinates GetGPSLocation()
        {
            return mSurvey.GetGPSCoordinates();
        }

        public IGPSInfo GetGPSInfo()
        {
            return mSurvey.GetGPSInfo();
        }

        public bool OpenGPS()
        {
            return mSurvey.OpenGPS();
        }

        public bool IsAirplaneModeEnabled
        {
            get
            {
                return mSurvey.IsAirplaneModeEnabled;
            }
        }

        public bool IsLocationServicesEnabled
        {
            get
            {
                return mSurvey.IsLocationServicesEnabled;
            }
        }
        public void ShowLocationServicesSettings()
        {
            mSurvey.ShowLocationServicesSettings();
        }

        public bool GPSOpen
        {
            get
            {
                return mSurvey.GPSOpen;
            }
        }

        public bool CloseGPS()
        {
            return mSurvey.CloseGPS();
        }
        #endregion

        #region ITimeMgr

        /// <summary>
        /// The seven TimeDiff* wrappers differ only in the eDiffType they pass, so conversion, unit
        /// selection and error reporting are shared in TimeDiff.
        /// </summary>
        public double TimeDiffMilliSeconds(DVar inDate1, DVar inDate2)
        {
            return TimeDiff(inDate1, inDate2, eDiffType.MilliSeconds);
        }

        public double TimeDiffSeconds(DVar inDate1, DVar inDate2)
        {
            return TimeDiff(inDate1, inDate2, eDiffType.Seconds);
        }

        public double TimeDiffMinutes(DVar inDate1, DVar inDate2)
        {
            return TimeDiff(inDate1, inDate2, eDiffType.Minutes);
        }

        public double TimeDiffHours(DVar inDate1, DVar inDate2)
        {
            return TimeDiff(inDate1, inDate2, eDiffType.Hours);
        }

        public double TimeDiffDays(DVar inDate1, DVar inDate2)
        {
            return TimeDiff(inDate1, inDate2, eDiffType.Days);
        }

        public double TimeDiffMonths(DVar inDate1, DVar inDate2)
        {
            return TimeDiff(inDate1, inDate2, eDiffType.Months);
        }

        public double TimeDiffYears(DVar inDate1, DVar inDate2)
        {
            return TimeDiff(inDate1, inDate2, eDiffType.Years);
        }

        /// <summary>
        /// Shared worker for the TimeDiff* methods. The result is dt1 minus dt2, so it is negative
        /// when the first date is earlier. Both values must convert to a date-time DVar. If either
        /// conversion or the cast fails, the error is reported as a script error and -1 is returned.
        /// </summary>
        private double TimeDiff(DVar inDate1, DVar inDate2, eDiffType inDiff)
        {
            // Stays -1 whenever the conversion or cast throws, because the assignments in the
            // switch are never reached.
            double diff = -1;

            try
            {
                // AsType asks for the date-time kind. The explicit cast throws
                // InvalidCastException if the returned object is not a DVarDateTime, and a null
                // result fails on DateTimeValue; both cases land in the catch below.
                DVarDateTime date1 = (DVarDateTime)inDate1.AsType(DVar.eVT.DaTi);
                DVarDateTime date2 = (DVarDateTime)inDate2.AsType(DVar.eVT.DaTi);

                System.DateTime dt1 = date1.DateTimeValue;
                System.DateTime dt2 = date2.DateTimeValue;

                // The TimeSpan feeds only the units from milliseconds to days. Months and years
                // below ignore it and compare calendar fields instead.
                TimeSpan ts = dt1.Subtract(dt2);

                switch (inDiff)
                {
                    // The Total* properties give fractional values. For example, dates 90 seconds
                    // apart give TotalMinutes 1.5 rather than 1.
                    case eDiffType.MilliSeconds: diff = ts.TotalMilliseconds; break;
                    case eDiffType.Seconds: diff = ts.TotalSeconds; break;
                    case eDiffType.Minutes: diff = ts.TotalMinutes; break;
                    case eDiffType.Hours: diff = ts.TotalHours; break;
                    case eDiffType.Days: diff = ts.TotalDays; break;
                    // Counts calendar month boundaries, not elapsed time. With dt1 in month 1 of
                    // year Y+1 and dt2 in month 12 of year Y, the result is (1 - 12) + 1 * 12 = 1,
                    // even when the dates are one day apart. Two dates in the same month give 0
                    // however far apart their days are, because day and time of day are ignored.
                    case eDiffType.Months: diff = (dt1.Month - dt2.Month) + ((dt1.Year - dt2.Year) * 12); break;
                    // Compares only the year field, so the last day of one year against the first
                    // day of the next gives 1.
                    case eDiffType.Years: diff = dt1.Year - dt2.Year; break;
                }
            }
            catch (Exception e)
            {
                // The guard keeps the catch block from throwing NullReferenceException itself when
                // mSurvey is null. The same guard recurs in every reporting catch below.
                if (mSurvey != null)
                    mSurvey.ReportScriptError(string.Format("Error in TimeDiff[{0}], Error[{1}]", inDiff, e.Message), e.ToString());
            }

            return diff;
        }

        #endregion

        #region IUIMgr Protected Members

        /// <summary>
        /// Reads the page's current text, treats it as a composite format string and fills its
        /// placeholders with the given values. For example, stored text "Hello {0}, {1} left" with
        /// values whose text is A and 3 becomes "Hello A, 3 left".
        /// </summary>
        public void SetPageTextFormat(ePageType inPage, params DVar[] inValues)
        {
            try
            {
                string text = mSurvey.GetPageText(inPage);

                // string.Format throws FormatException for a placeholder index beyond the supplied
                // values or for unbalanced braces. The empty catch then leaves the page unchanged,
                // since SetPageText is never reached. Because the result overwrites the source
                // text, a later call with new values finds the placeholders already replaced.
                text = string.Format(text, inValues);

                mSurvey.SetPageText(inPage, text);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Failures are swallowed, so a script gets no signal when the text was not set.
        /// </summary>
        public void SetPageText(ePageType inPage, string inText)
        {
            try
            {
                mSurvey.SetPageText(inPage, inText);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unlike the two setters above, this has no try, so a failure in mSurvey.GetPageText
        /// propagates to the caller.
        /// </summary>
        public string GetPageText(ePageType inPage)
        {
            return mSurvey.GetPageText(inPage);
        }

        #endregion

        #region IListMgr

        /// <summary>
        /// Forwards the current mQuestionIdx together with the list name. Returns the count mSurvey
        /// gives, or -1 after a reported failure.
        /// </summary>
        public int FillFromUL(IListSource ioList, string inListName)
        {
            int count = -1;

            try
            {
                count = mSurvey.FillListFromUL(ioList, inListName, mQuestionIdx);
            }
            catch (Exception e)
            {
                if (mSurvey != null)
                    mSurvey.ReportScriptError(string.Format("Error in FillFromUL[{0}], Error[{1}]", inListName, e.Message), e.ToString());
            }

            return count;
        }

        /// <summary>
        /// Passes null for the grouping clause.
        /// </summary>
        public ITable GetTableFromAttachment(string inAttachmentName, string inDBPass, string inTable,
                                              string inColumns, string inWhere, string inOrder)
        {
            return GetTableFromAttachment(inAttachmentName, inDBPass, inTable, inColumns, inWhere, inOrder, null);
        }

        public ITable GetTableFromAttachment(string inAttachmentName, string inDBPass, string inTable,
                                              string inColumns, string inWhere, string inOrder, string inGroup)
        {
            // Stays null when mSurvey returns no DataTable or throws, so callers must test for
            // null before using the table.
            TableImpl table = null;

            try
            {
                DataTable dtable = mSurvey.GetDBAttachment(inAttachmentName, inDBPass, inTable, inColumns, inWhere, inOrder, inGroup);

                // Wraps the raw DataTable in a TableImpl that also holds mSurvey.
                if (dtable != null)
                    table = new TableImpl(dtable, mSurvey);
            }
            catch (Exception e)
            {
                if (mSurvey != null)
                    mSurvey.ReportScriptError(string.Format("Error in GetTableFromAttachment[{0}], Error[{1}]", inAttachmentName, e.Message), e.ToString());
            }

            return table;
        }

        /// <summary>
        /// Defaults to no group clause with inDefaultGroupBy true.
        /// </summary>
        public int FillFromAttachment(IListSource ioList, string inAttachmentName, string inDBPass, string inTable,
                                       string inTextExp, string inValExp, string inWhere, string inOrder)
        {
            return FillFromAttachment(ioList, inAttachmentName, inDBPass, inTable, inTextExp, inValExp, inWhere, inOrder, null, true);
        }

        public int FillFromAttachment(IListSource ioList, string inAttachmentName, string inDBPass, string inTable,
                                       string inTextExp, string inValExp, string inWhere, string inOrder, string inGroup, bool inDefaultGroupBy)
        {
            // Read only on the failure path, since success returns directly from inside the try. A
            // result of -1 therefore means the call threw and was reported.
            int count = -1;

            try
            {
                return mSurvey.FillListFromDBAttachment(ioList, inAttachmentName, inDBPass, inTable, inTextExp, inValExp,
                                                inWhere, inOrder, inGroup, inDefaultGroupBy);
            }
            catch (Exception e)
            {
                if (mSurvey != null)
                    mSurvey.ReportScriptError(string.Format("Error in FillFromAttachment[{0}], Error[{1}]", inAttachmentName, e.Message), e.ToString());
            }

            return count;
        }

        /// <summary>
        /// The one-argument form requests null columns, where, order and group. Every
        /// GetTableFromStore form ends in the five-argument version.
        /// </summary>
        public ITable GetTableFromStore(string inStoreName)
        {
            return GetTableFromStore(inStoreName, null, null, null, null);
        }

        public ITable GetTableFromStore(string inStoreName, string inColumns, string inWhere, string inOrder)
        {
            return GetTableFromStore(inStoreName, inColumns, inWhere, inOrder, null);
        }

        public ITable GetTableFromStore(string inStoreName, string inColumns, string inWhere, string inOrder, string inGroup)
        {
            TableImpl table = null;

            try
            {
                DataTable dtable = mSurvey.GetDBStore(inStoreName, inColumns, inWhere, inOrder, inGroup);

                if (dtable != null)
                    table = new TableImpl(dtable, mSurvey);
            }
            catch (Exception e)
            {
                if (mSurvey != null)
                    mSurvey.ReportScriptError(string.Format("Error in GetTableFromStore[{0}], Error[{1}]", inStoreName, e.Message), e.ToString());
            }

            return table;
        }

        /// <summary>
        /// The short FillFromStore forms pass null for the text and value expressions, filter,
        /// order and group, with inDefaultGroupBy true.
        /// </summary>
        public int FillFromStore(IListSource ioList, string inStoreName)
        {
            return FillFromStore(ioList, inStoreName, null, null, null, null, null, true);
        }

        public int FillFromStoreFilter(IListSource ioList, string inStoreName, string inColumn, DVar inCompare)
        {
            return FillFromStoreFilter(ioList, inStoreName, null, null, inColumn, inCompare);
        }

        /// <summary>
        /// Builds an equality WHERE clause from the column name and the compared value's text, with
        /// the value passed through MakeSafeSQL. For example, column Region with value North gives
        /// "Region = 'North'". A null inCompare throws here, before the reporting try/catch of
        /// FillFromStore is reached.
        /// </summary>
        public int FillFromStoreFilter(IListSource ioList, string inStoreName, string inTextExp, string inValExp, string inColumn, DVar inCompare)
        {
            return FillFromStore(ioList, inStoreName, inTextExp, inValExp,
                                string.Format("{0} = '{1}'", inColumn, MakeSafeSQL(inCompare.ToString())), null);
        }

        /// <summary>
        /// Uses the group expression as both the text and the value expression, with no filter,
        /// order or explicit group and inDefaultGroupBy true.
        /// </summary>
        public int FillFromStoreGroup(IListSource ioList, string inStoreName, string inGroup)
        {
            return FillFromStore(ioList, inStoreName, inGroup, inGroup, null, null, null, true);
        }

        public int FillFromStore(IListSource ioList, string inStoreName, string inWhere, string inOrder)
        {
            return FillFromStore(ioList, inStoreName, null, null, inWhere, inOrder, null, true);
        }

        public int FillFromStore(IListSource ioList, string inStoreName,
                                  string inTextExp, string inValExp, string inWhere, string inOrder)
        {
            return FillFromStore(ioList, inStoreName,
                                                  inTextExp, inValExp, inWhere, inOrder, null, true);
        }

        /// <summary>
        /// Every name-based FillFromStore form ends here. The result is mSurvey's count on success
        /// or -1 after a reported failure.
        /// </summary>
        public int FillFromStore(IListSource ioList, string inStoreName,
                                  string inTextExp, string inValExp, string inWhere, string inOrder,
                                  string inGroup,
                                  bool inDefaultGroupBy)
        {
            int count = -1;

            try
            {
                return mSurvey.FillListFromStore(ioList, inStoreName, inTextExp, inValExp, inWhere, inOrder, inGroup, inDefaultGroupBy);
            }
            catch (Exception e)
            {
                if (mSurvey != null)
                    mSurvey.ReportScriptError(string.Format("Error in FillFromStore[{0}], Error[{1}]", inStoreName, e.Message), e.ToString());
            }

            return count;
        }

        /// <summary>
        /// These forms identify the store by a numeric ID plus a sub-store name and have no
        /// inDefaultGroupBy parameter. The shorter one passes null for the group.
        /// </summary>
        public int FillFromStore(IListSource ioList,
                                  int inStoreID, string inSubStore,
                                  string inTextExp, string inValExp, string inWhere, string inOrder)
        {
            return FillFromStore(ioList, inStoreID, inSubStore, inTextExp, inValExp, inWhere, inOrder, null);
        }

        public int FillFromStore(IListSource ioList,
                                  int inStoreID, string inSubStore,
                                  string inTextExp, string inValExp, string inWhere, string inOrder,
                                  string inGroup)
        {
            int count = -1;

            try
            {
                return mSurvey.FillListFromStore(ioList, inStoreID, inSubStore, inTextExp, inValExp, inWhere, inOrder, inGroup);
            }
            catch (Exception e)
            {
                // The report quotes the numeric store ID, since this form has no store name.
                if (mSurvey != null)
                    mSurvey.ReportScriptError(string.Format("Error in FillFromStore[{0}], Error[{1}]", inStoreID, e.Message), e.ToString());
            }

            return count;
        }

        /// <summary>
        /// Mirrors GetTableFromStore but takes no store name. This form passes null for every
        /// clause.
        /// </summary>
        public ITable GetTableFromSubjectStore()
        {
            return GetTableFromSubjectStore(null, null, null, null);
        }

        public ITable GetTableFromSubjectStore(string inColumns, string inWhere, string inOrder)
        {
            return GetTableFromSubjectStore(inColumns, inWhere, inOrder, null);
        }

        public ITable GetTableFromSubjectStore(string inColumns, string inWhere, string inOrder, string inGroup)
        {
            TableImpl table = null;

            try
            {
                DataTable dtable = mSurvey.GetDBSubjectStore(inColumns, inWhere, inOrder, inGroup);

                if (dtable != null)
                    table = new TableImpl(dtable, mSurvey);
            }
            catch (Exception e)
            {
                // The message has no name placeholder because no store is named.
                if (mSurvey != null)
                    mSurvey.ReportScriptError(string.Format("Error in GetTableFromSubjectStore, Error[{0}]", e.Message), e.ToString());
            }

            return table;
        }

        /// <summary>
        /// Mirrors the FillFromStore family, with null clauses and inDefaultGroupBy true as
        /// defaults.
        /// </summary>
        public int FillFromSubjectStore(IListSource ioList)
        {
            return FillFromSubjectStore(ioList, null, null, null, null, null, true);
        }

        public int FillFromSubjectStoreFilter(IListSource ioList, string inColumn, DVar inCompare)
        {
            return FillFromSubjectStoreFilter(ioList, null, null, inColumn, inCompare);
        }

        /// <summary>
        /// Builds the same equality clause as FillFromStoreFilter, e.g. "Region = 'North'". A null
        /// inCompare throws before any error reporting.
        /// </summary>
        public int FillFromSubjectStoreFilter(IListSource ioList, string inTextExp, string inValExp, string inColumn, DVar inCompare)
        {
            return FillFromSubjectStore(ioList, inTextExp, inValExp,
                                string.Format("{0} = '{1}'", inColumn, MakeSafeSQL(inCompare.ToString())), null);
        }

        public int FillFromSubjectStoreGroup(IListSource ioList, string inGroup)
        {
            return FillFromSubjectStore(ioList, inGroup, inGroup, null, null, null, true);
        }

        public int FillFromSubjectStore(IListSource ioList, string inWhere, string inOrder)
        {
            return FillFromSubjectStore(ioList, null, null, inWhere, inOrder, null, true);
        }

        public int FillFromSubjectStore(IListSource ioList,
                                   string inTextExp, string inValExp, string inWhere, string inOrder)
        {
            return FillFromSubjectStore(ioList,
                                        inTextExp, inValExp, inWhere, inOrder, null, true);
        }

        /// <summary>
        /// Every FillFromSubjectStore form ends here. The result is mSurvey's count, or -1 after a
        /// reported failure.
        /// </summary>
        public int FillFromSubjectStore(IListSource ioList,
                                   string inTextExp, string inValExp, string inWhere, string inOrder,
                                   string inGroup,
                                   bool inDefaultGroupBy)
        {
            int count = -1;

            try
            {
                return mSurvey.FillListFromSubjectStore(ioList, inTextExp, inValExp, inWhere, inOrder, inGroup, inDefaultGroupBy);
            }
            catch (Exception e)
            {
                if (mSurvey != null)
                    mSurvey.ReportScriptError(string.Format("Error in FillFromSubjectStore, Error[{0}]", e.Message), e.ToString());
            }

            return count;
        }

        /// <summary>
        /// The short forms pass null for the columns, where, order and group arguments they omit.
        /// </summary>
        public ITable GetTableFromDBFile(string inFilePath, string inDBPass, string inTable)
        {
            return GetTableFromDBFile(inFilePath, inDBPass, inTable, null, null, null, null);
        }

        public ITable GetTableFromDBFile(string inFilePath, string inDBPass, string inTable,
                                     string inColumns, string inWhere, string inOrder)
        {
            return GetTableFromDBFile(inFilePath, inDBPass, inTable, inColumns, inWhere, inOrder, null);
        }

        public ITable GetTableFromDBFile(string inFilePath, string inDBPass, string inTable,
                                     string inColumns, string inWhere, string inOrder, string inGroup)
        {
            TableImpl table = null;

            try
            {
                // The path goes through mSurvey.FixLocalPath before use, while the error report
                // below quotes the path exactly as the caller gave it.
                DataTable dtable = mSurvey.GetDBFromDBFile(mSurvey.FixLocalPath(inFilePath), inDBPass, inTable, inColumns, inWhere, inOrder, inGroup);

                if (dtable != null)
                    table = new TableImpl(dtable, mSurvey);
            }
            catch (Exception e)
            {
                if (mSurvey != null)
                    mSurvey.ReportScriptError(string.Format("Error in GetTableFromDBFile[{0}], Error[{1}]", inFilePath, e.Message), e.ToString());
            }

            return table;
        }

        /// <summary>
        /// Builds the same equality clause as the store filters and passes null order to the
        /// eight-argument FillFromDBFile, which adds a null group and inDefaultGroupBy true.
        /// </summary>
        public int FillFromDBFileFilter(IListSource ioList, string inFilePath, string inDBPass, string inTable,
                                 string inTextExp, string inValExp,
                                 string inColumn, DVar inCompare)
        {
            return FillFromDBFile(ioList, inFilePath, inDBPass, inTable, inTextExp, inValExp,
                            string.Format("{0} = '{1}'", inColumn, MakeSafeSQL(inCompare.ToString())), null);
        }

        /// <summary>
        /// Uses the group expression as both the text and the value expression, with no filter,
        /// order or explicit group.
        /// </summary>
        public int FillFromDBFileGroup(IListSource ioList, string inFilePath, string inDBPass, string inTable,
         string inGroup)
        {
            return FillFromDBFile(ioList, inFilePath, inDBPass, inTable, inGroup, inGroup, null, null, null, true);
        }

        public int FillFromDBFile(IListSource ioList, string inFilePath, string inDBPass, string inTable,
                                 string inTextExp, string inValExp, string inWhere, string inOrder)
        {
            return FillFromDBFile(ioList, inFilePath, inDBPass, inTable,
                                  inTextExp, inValExp, inWhere, inOrder, null, true);
        }

        public int FillFromDBFile(IListSource ioList, string inFilePath, string inDBPass, string inTable,
                                 string inTextExp, string inValExp, string inWhere, string inOrder,
                                 string inGroup,
                                 bool inDefaultGroupBy)
        {
            int count = -1;

            try
            {
                // FixLocalPath runs inside the try, so a failure there is reported and returns -1
                // like a failed read.
                return mSurvey.FillListFromDBFile(ioList, mSurvey.FixLocalPath(inFilePath), inDBPass, inTable, inTextExp, inValExp,
                                                  inWhere, inOrder, inGroup, inDefaultGroupBy);
            }
            catch (Exception e)
            {
                if (mSurvey != null)
                    mSurvey.ReportScriptError(string.Format("Error in FillFromDBFile[{0}], Error[{1}]", inFilePath, e.Message), e.ToString());
            }

            return count;
        }

        #endregion

        #region IErrorMgr Members

        /// <summary>
        /// Read from mSurvey on every access; nothing is cached here.
        /// </summary>
        public string LastError
        {
            get
            {
                return mSurvey.GetLastError();
            }
        }

        #endregion

        #region IExecutionMgr

        /// <summary>
        /// Forwards directly with no exception handling.
        /// </summary>
        public void Sleep(int inMilliSeconds)
        {
            mSurvey.Sleep(inMilliSeconds);
        }

        /// <summary>
        /// Any failure is swallowed, so the script continues without knowing whether the prompt was
        /// shown.
        /// </summary>
        public void Prompt(string inPrompt)
        {
            try
            {
                mSurvey.Prompt(inPrompt);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Converts with ToString inside the try, so a null inPrompt is swallowed along with any
        /// other failure.
        /// </summary>
        public void Prompt(DVar inPrompt)
        {
            try
            {
                mSurvey.Prompt(inPrompt.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Converts the DVar with an explicit string cast rather than ToString as the Prompt
        /// overload does. The ticket is passed through unchanged, and any failure is swallowed.
        /// </summary>
        public void AsyncAsk(string inTicket, DVar inPrompt, eAskButtons inButtons)
        {
            try
            {
                mSurvey.AsyncAsk(inTicket, (string)inPrompt, inButtons);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns eAskResult.None when mSurvey.Ask throws, so a caller cannot tell a failure from
        /// a genuine None result.
        /// </summary>
        public eAskResult Ask(string inPrompt, eAskButtons inButtons)
        {
            eAskResult result = eAskResult.None;

            try
            {
                result = mSurvey.Ask(inPrompt, inButtons);
            }
            catch
            {
            }

            return result;
        }

        public eAskResult Ask(DVar inPrompt, eAskButtons inButtons)
        {
            eAskResult result = eAskResult.None;

            try
            {
                result = mSurvey.Ask(inPrompt.ToString(), inButtons);
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// Forwards directly with no exception handling.
        /// </summary>
        public void DoCustomAction(string inActionName)
        {
            mSurvey.DoCustomAction(inActionName);
        }

        #endregion

        #region IChildMgr

        /// <summary>
        /// The child-survey members forward without exception handling. Each child is identified by
        /// a name and, where needed, an integer ID.
        /// </summary>
        public void DeleteChildSurvey(string inChildName, int inChildID)
        {
            mSurvey.DeleteChildSurvey(inChildName, inChildID);
        }

        /// <summary>
        /// GetCompleteChildren and GetIncompleteChildren differ only in the two boolean flags they
        /// pass, which are swapped between them.
        /// </summary>
        public int[] GetCompleteChildren(string inChildName)
        {
            return mSurvey.GetChildSurveys(inChildName, true, false);
        }

        public int[] GetIncompleteChildren(string inChildName)
        {
            return mSurvey.GetChildSurveys(inChildName, false, true);
        }

        public int FillChildSurveyNamesList(IListSource ioList)
        {
            return mSurvey.FillListFromChildSurveysNames(ioList);
        }

        /// <summary>
        /// Lets the caller set both inclusion flags independently, for example both true.
        /// </summary>
        public int FillChildList(IListSource ioList, string inChildName, bool inIncludeComplete, bool inIncludeIncomplete)
        {
            return mSurvey.FillListFromChildSurveys(ioList, inChildName, inIncludeComplete, inIncludeIncomplete);
        }

        /// <summary>
        /// This short form and those of StartChildSurvey and MoveToChildSurvey pass null for the
        /// variables argument.
        /// </summary>
        public void EditChildSurvey(string inChildName, int inChildID)
        {
            EditChildSurvey(inChildName, inChildID, null);
        }

        public void EditChildSurvey(string inChildName, int inChildID, IVariablesRO inExternalParams)
        {
            mSurvey.EditChildSurvey(inChildName, inChildID, inExternalParams);
        }

        public void StartChildSurvey(string inChildName)
        {
            StartChildSurvey(inChildName, null);
        }

        public void StartChildSurvey(string inChildName, IVariablesRO inVars)
        {
            mSurvey.StartChildSurvey(inChildName, inVars);
        }

        public void MoveToChildSurvey(string inChildName)
        {
            MoveToChildSurvey(inChildName, null);
        }

        /// <summary>
        /// Unlike StartChildSurvey, this also passes the current mQuestionIdx to mSurvey.
        /// </summary>
        public void MoveToChildSurvey(string inChildName, IVariablesRO inVars)
        {
            mSurvey.MoveToChildSurvey(inChildName, inVars, mQuestionIdx);
        }

        /// <summary>
        /// Passes null as the child name.
        /// </summary>
        public int GetChildSurveyCount()
        {
            return mSurvey.GetChildSurveyCount(null);
        }

        public int GetChildSurveyCount(string inChildName)
        {
            return mSurvey.GetChildSurveyCount(inChildName);
        }

        #endregion

        #region IUserAccessible Members

        /// <summary>
        /// Script question numbers start at 1, so subtracting one gives mSurvey's 0-based index;
        /// for example, question 1 becomes index 0. The setters below do the same.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public bool IsQuestionScored(int inQuesIdx)
        {
            inQuesIdx--;
            return mSurvey.IsQuestionIncludedInScores(inQuesIdx);
        }

        /// <summary>
        /// The font setters take either an eFontSize value or an integer percent, and each
        /// decrements the question number first.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        public void SetQuestionFontScale(int inQuesIdx, eFontSize inFontSize)
        {
            inQuesIdx--;

            mSurvey.SetQuestionFontScale(inQuesIdx, inFontSize);
        }

        [QRef(QRefAttribute.eType.Question)]
        public void SetAnswerFontScale(int inQuesIdx, eFontSize inFontSize)
        {
            inQuesIdx--;

            mSurvey.SetAnswerFontScale(inQuesIdx, inFontSize);
        }

        [QRef(QRefAttribute.eType.Question)]
        public void SetTopicFontScale(int inQuesIdx, eFontSize inFontSize)
        {
            inQuesIdx--;

            mSurvey.SetTopicFontScale(inQuesIdx, inFontSize);
        }

        [QRef(QRefAttribute.eType.Question)]
        public void SetQuestionFontScalePercent(int inQuesIdx, int inValue)
        {
            inQuesIdx--;

            mSurvey.SetQuestionFontScalePercent(inQuesIdx, inValue);
        }

        [QRef(QRefAttribute.eType.Question)]
        public void SetQuestionAnswerFontScalePercent(int inQuesIdx, int inValue)
        {
            inQuesIdx--;

            mSurvey.SetQuestionAnswerFontScalePercent(inQuesIdx, inValue);
        }

        [QRef(QRefAttribute.eType.Question)]
        public void SetQuestionTopicFontScalePercent(int inQuesIdx, int inValue)
        {
            inQuesIdx--;

            mSurvey.SetQuestionTopicFontScalePercent(inQuesIdx, inValue);
        }

        [QRef(QRefAttribute.eType.Question)]
        public void SetQuestionScored(int inQuesIdx, bool inIncluded)
        {
            inQuesIdx--;

            mSurvey.SetQuestionIncludedInScores(inQuesIdx, inIncluded);
        }


        /// <summary>
        /// Returns its argument untouched, without the decrement the other methods apply, so the
        /// value stays in the 1-based numbering those methods expect.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int QRef(int inQuesIdx)
        {
            return inQuesIdx;
        }

        /// <summary>
        /// The lookup yields a 0-based index or -1. Adding one gives the script numbering, so index
        /// 4 becomes 5. The -1 is kept as is, so "not found" never turns into 0.
        /// </summary>
        public int VRef(string inVariableName)
        {
            int qIdx = mSurvey.GetQuestionIndexByVariableName(inVariableName);

            if (qIdx != -1)
                return qIdx + 1;
            else
                return -1;
        }

        /// <summary>
        /// Decrements before the lookup, so VarName(VRef(name)) maps back to the same question.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public string VarName(int inQuesIdx)
        {
            inQuesIdx--;

            return mSurvey.GetQuestionVarName(inQuesIdx);
        }

        #endregion

        #region IAnswerFilter

        /// <summary>
        /// These overloads default inShow and inReset to true. The question number reaches
        /// FilterByAnswers as given, without any decrement here.
        /// </summary>
        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public void FilterAnswersByAnswers(int inQuesIdx, params int[] inQuesIndices)
        {
            FilterAnswersByAnswers(inQuesIdx, true, true, inQuesIndices);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public void FilterTopicsByAnswers(int inQuesIdx, params int[] inQuesIndices)
        {
            FilterTopicsByAnswers(inQuesIdx, true, true, inQuesIndices);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public void FilterAnswersByAnswers(int inQuesIdx, bool inShow, params int[] inQuesIndices)
        {
            FilterAnswersByAnswers(inQuesIdx, inShow, true, inQuesIndices);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public void FilterTopicsByAnswers(int inQuesIdx, bool inShow, params int[] inQuesIndices)
        {
            FilterTopicsByAnswers(inQuesIdx, inShow, true, inQuesIndices);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public void FilterAnswersByAnswers(int inQuesIdx, bool inShow, bool inReset, params int[] inQuesIndices)
        {
            // The fourth argument of FilterByAnswers selects the target: true filters answers.
            FilterByAnswers(inQuesIdx, inShow, inReset, true, inQuesIndices);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public void FilterTopicsByAnswers(int inQuesIdx, bool inShow, bool inReset, params int[] inQuesIndices)
        {
            // False here makes the same filtering apply to topics instead of answers.
            FilterByAnswers(inQuesIdx, inShow, inReset, false, inQuesIndices);
        }

        #endregion
    }
}
