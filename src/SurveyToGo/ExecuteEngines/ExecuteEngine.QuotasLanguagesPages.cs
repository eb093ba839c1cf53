using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.Logic;

namespace SurveyToGo.ExecuteEngines
{
	//This class handles all actions related to execution of an survey.
	//The Main structure of the class is:
	//Fields --> Constructor --> Init methods (with the main one called by the constructor) --> properties/changer methods
	public abstract partial class ExecuteEngine : IUserLogicSurveyInterface, ILogicProvider, ISubjectAdditionalData
	{
        public string GetBucketNameByID(int inID)
        {
            string result = string.Empty;
            BucketName bucketName = mSurvey.BucketNames.GetBucketNameByID(inID);
            if (bucketName != null)
            {
                result = bucketName.Name;
            }

            return result;
        }

        protected virtual void ReportQuotaFilledChanged(string inMessage) { }
        /// <summary>
        /// Handles the different Exceed actions that are performed when a Bucket (Quota) is filled.
        /// </summary>
        /// <param name="inAction">the Action to perform</param>
        /// <param name="inQuestion">the Question after which the Action is taking place, sets FilterOut if not null</param>
        /// <param name="ioJumpInfo">Set to -3 in cancel mode and -4 in Filter mode -- this stop execution of whatever the caller is</param>
        /// <param name="ioEventArgs"></param>
        /// <param name="exBucket"></param>
        /// <param name="inChangeEventArgs">whether or not to change the Event args, handled externally or not like when changing the respondent languge</param>
        /// <param name="inSkipQuotas">whether or not to skip this bucket on next run?</param>
        /// <param name="inSbLog">used for emulator logging</param>
        /// <param name="outFilteredOut">sets to questionnaier which we should consider the last when we filter out</param>
        /// <returns>whether or not to stop whatever task the sender is doing</returns>
        private bool HandleExceedAction(Bucket.ExceedActionType inAction, ExecuteQuestion inQuestion, ref int ioJumpInfo, IdxChangeEventArgs ioEventArgs, Bucket exBucket, bool inChangeEventArgs, bool inSkipQuotas, StringBuilder inSbLog, out int outFilteredOut)
        {
            // Returns true when the caller should stop. outFilteredOut starts at -1 and is only
            // set on the path that sets ioJumpInfo to -4 or -3 for the first time.
            bool result = false;
            outFilteredOut = -1;

            // A bucket that was marked as skipped on an earlier run makes this call do nothing. It
            // does not touch the subject, the event args or ioJumpInfo.
            if (mInfo != null && mInfo.IsSkippedQuota(exBucket.BucketID))
            {
                if (inSbLog != null) { inSbLog.AppendFormat("\tQuota exceed action ignored due to previous Min Time rules: Bucket[{0}] \r\n", exBucket.BucketID); }
                return false;
            }

            //cancel action when subject is Returned to Suveryor with flag, ignore and do as filter
            if (inAction == Bucket.ExceedActionType.Cancel && ShouldIgnoreCancelWhenReturned)
            {
                // A Cancel on a returned subject becomes a Filter. WasCanceled is still set so the
                // cancel is recorded. ioJumpInfo is set to -4 here, so the "!= -3" test below
                // still runs the full filter path.
                if(inSbLog != null) { inSbLog.AppendLine("Quota Cancel changed to Filter due to subject being Returned to Surveyor or was Uploaded as Stopped"); }
                mCurrSubject.WasCanceled = true;
                inAction = Bucket.ExceedActionType.Filter;
                ioJumpInfo = -4;
            }
            
            if (inAction == Bucket.ExceedActionType.Cancel || inAction == Bucket.ExceedActionType.Filter)
            {
                // SetSkippedQuota marks the bucket so the IsSkippedQuota check above
                // short-circuits the next call for the same bucket. The log line is only written
                // when the mark was newly set.
                if (inSkipQuotas && mInfo != null && mInfo.SetSkippedQuota(exBucket.BucketID))
                {
                    if (inSbLog != null) { inSbLog.AppendFormat("\tQuota exceed action set to ignore due to Min Time rules: Bucket[{0}] \r\n", exBucket.BucketID); }
                }

                if (ioEventArgs != null)
                {
                    ioEventArgs.QuotaFullCancelOrFilter = true;
                }

                // -3 means a cancel is already in effect. A second exceed must not overwrite
                // FinishBy, ExceededQuota or the FilteredOut target that were chosen for the first
                // one.
                if (ioJumpInfo != -3)
                {
                    if (inChangeEventArgs && ioEventArgs != null)
                    {
                        ioEventArgs.DoNotShowAnyMessage = true;
                    }
                    result = true; // stop the execution

                    if (inAction == Bucket.ExceedActionType.Cancel)
                    {
                        ioJumpInfo = -3;
                    }
                    else
                    {
                        ioJumpInfo = -4;
                        CurrentSubject.FilteredByQuota = true;
                    }
                    CurrentSubject.FinishBy = eSubjectFinishedBy.FinishByQuota;
                    CurrentSubject.ExceededQuota = exBucket.BucketID;

                    // The FilteredOut question is chosen in this order: the given question, then
                    // the first question of the advanced-quota dependencies, then (only when no
                    // page question is known) the first index that the user logic reports.
                    // Otherwise the last question on the current page is used.
                    try
                    {
                        IDependencies deps = null;
                        //finds the FilteredOut and what logic to use to find it
                        if (inQuestion != null)
                        {
                            outFilteredOut = inQuestion.ID;
                        }
                        else if((this.mSurvey.EffectiveUseAdvancedQuotas) && (this.mBucketIDtoBucketDependencies.ContainsKey(exBucket.BucketID)))
                        {
                            outFilteredOut = this.mBucketIDtoBucketDependencies[exBucket.BucketID][0].Question.ID;  
                        }
                        else if (LastQuesInCurrPage == null && mUserLogic != null && (deps = mUserLogic.GetBucketDependencies(exBucket.BucketID)) != null && deps.QuestionIndices != null && deps.QuestionIndices.Length > 0)
                        {
                            outFilteredOut = deps.QuestionIndices[0];
                        }
                        else
                        {
                            // 9999999 is used when no page question is known at all. The catch
                            // below uses 9999998 so the two fallbacks can be told apart in the
                            // data.
                            outFilteredOut = (LastQuesInCurrPage == null) ? 9999999 : LastQuesInCurrPage.ID;
                        }
                    }
                    catch (Exception ile)
                    {
                        this.DoEmulatorMessage("Error finding FilteredOut/CanceledOut " + ile.ToString());
                        outFilteredOut = 9999998;
                    }

                }
                else if (inAction == Bucket.ExceedActionType.Cancel)
                {
                    if (inChangeEventArgs && ioEventArgs != null)
                    {
                        ioEventArgs.DoNotShowAnyMessage = true;
                    }
                    result = true; // stop the execution
                }
            }
            return result;
        }

        /// <summary>
        /// Calculates the buckets (quotas) that depend on the given question, or every bucket when
        /// no question is given (the CHECKQUOTAS and submit summaries), and performs the exceed
        /// action of each bucket that became exceeded. The user logic may change the action in
        /// OnQuotaFilled.
        /// </summary>
        /// <param name="inQuestion">the answered question, null for all buckets</param>
        /// <param name="ioJumpInfo">set to -3 in cancel mode and -4 in filter mode (see HandleExceedAction)</param>
        /// <param name="ioEventArgs">gets the quota name and details of the bucket that stopped the execution</param>
        /// <param name="inSbLog">used for emulator logging</param>
        /// <param name="inSkipQuotas">whether or not to skip the exceeded buckets on the next run</param>
        /// <param name="outFilteredOut">the question to consider the last when filtering out, or -1</param>
        /// <returns>whether or not to stop whatever task the sender is doing</returns>
        public bool HandleBucketQuestion(ExecuteQuestion inQuestion, ref int ioJumpInfo, IdxChangeEventArgs ioEventArgs, StringBuilder inSbLog, bool inSkipQuotas, out int outFilteredOut)
        {
            bool result = false;
            outFilteredOut = -1;

            if (mBuckets == null)
                return false;

            List<BucketName> bucketNames = null;
            if (inQuestion != null)
            {
                // Only the buckets that depend on the answered question are calculated.
                if (mBucketQuestions == null || !mBucketQuestions.TryGetValue(inQuestion.ActualIdx, out bucketNames))
                    return false;
            }

            Bucket[] exceededBuckets = CalcBuckets(bucketNames, inSbLog);
            if (exceededBuckets == null)
                return false;

            foreach (Bucket exBucket in exceededBuckets)
            {
                string bucketName = GetBucketName(exBucket);
                Bucket.ExceedActionType action = exBucket.ExceedAction;
                if (mUserLogic != null)
                {
                    switch (CallOnQuotaFilled(inQuestion, exBucket, bucketName))
                    {
                        case eQuotaFilledResult.Filter: action = Bucket.ExceedActionType.Filter; break;
                        case eQuotaFilledResult.Cancel: action = Bucket.ExceedActionType.Cancel; break;
                        case eQuotaFilledResult.Nothing: action = Bucket.ExceedActionType.None; break;
                    }
                }
                if (inSbLog != null) { inSbLog.AppendFormat("\tQuota exceeded: Bucket[{0}], Name[{1}], Exceed[{2}], Action[{3}] \r\n", exBucket.BucketID, bucketName, exBucket.Exceed, action); }
                ReportQuotaFilledChanged(GetEEString(eExecuteEngineStrings.EEQuotaExceeded) + " [" + bucketName + "]");

                int filteredOut;
                if (HandleExceedAction(action, inQuestion, ref ioJumpInfo, ioEventArgs, exBucket, true, inSkipQuotas, inSbLog, out filteredOut))
                {
                    // The first bucket that stops the execution names the quota and the question.
                    if (!result)
                    {
                        outFilteredOut = filteredOut;
                        if (ioEventArgs != null)
                        {
                            ioEventArgs.QuotaName = bucketName;
                            ioEventArgs.QuotaDetails = string.Format("Bucket[{0}], Exceed[{1}], Action[{2}]", exBucket.BucketID, exBucket.Exceed, action);
                        }
                    }
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// from the ul call the UnserLogic.OnQuotaFilled and do all the arrangements needed
        /// </summary>
        protected virtual eQuotaFilledResult CallOnQuotaFilled(ExecuteQuestion inQuestion, Bucket inBucket, String inBucketName)
        {
            // The question index passed to the user logic is 1-based (mIdx 0 becomes 1). -1 is
            // passed when no question is involved.
            return mUserLogic.OnQuotaFilled(inBucketName, inBucket.BucketID, (eQuotaExceedActionType)inBucket.ExceedAction, (eQuotaExceedType)inBucket.Exceed, (inQuestion != null) ? inQuestion.mIdx + 1 : -1);
        }

        private int CalcBucket(int inBucketID)
        {
            // Returns 1 when the bucket is filled and 0 when it is not. Without advanced quotas
            // the raw value from the user logic is passed through, and CalcBuckets treats any
            // value above 0 as filled.
            int result = -1;
            if ((this.mSurvey.EffectiveUseAdvancedQuotas) && (this.mBucketIDtoBucketDependencies.ContainsKey(inBucketID)))
            {
                bool tRes = true;
                try
	            {
                    List<BucketDependency> questionDependency = mBucketIDtoBucketDependencies[inBucketID];
                    // All dependencies must hold. The loop stops at the first one that fails. A
                    // missing question or an answer that fails validation counts as not filled.
                    for (int i = 0; i < questionDependency.Count && tRes; i++)
                    {
                        ExecuteQuestion execQuestion = GetQuestionByID(questionDependency[i].Question.ID);
                        if (execQuestion != null && this.ValidateSubjectAnswer(execQuestion.CurrSubjectAnswer, false))
                        {
                            tRes = MetaBucket.CalcBucket(questionDependency[i], execQuestion.CurrSubjectAnswer);
                        }
                        else
                        {
                            tRes = false;
                        }
                    }
	            }
	            catch (Exception exp)
	            {
		            // Any error while evaluating counts as "not filled", so a broken dependency
		            // can never trigger an exceed action.
		            tRes = false;
	            }
                result = (tRes == true) ? 1 : 0;
            }
            else
            {
                result = mUserLogic.CalcBucket(inBucketID);
            }
            return result;
        }

        /// <summary>
        /// Checks all the Buckets, which are calculated by the Survey instead of the UL
        /// </summary>
		/// <param name="inBuckets">the list of the Buckets to calculate</param>
		/// <param name="inSbLog">used to log the calulations</param>
        /// <returns>
        /// Array of Buckets which no longer have the same buckets (the exceeded or not) as they did when
        /// they started.  This is all the buckets that were preivously not exceeded, but now are,
        /// and all the ones that were previously exceeded, but are not anymore.
        /// </returns>
        protected Bucket[] CalcBuckets(List<BucketName> inBuckets, StringBuilder inSbLog)
        {
            // Returns null rather than an empty array when nothing newly exceeded. Callers must
            // check for null.
            List<Bucket> retQuotas = new List<Bucket>();
            bool exceeded = false;

            if (mBuckets != null)
            {
                // For a returned subject that is held by a different surveyor, when quotas stay
                // with the original surveyor, the bucket is still calculated and logged but its
                // stored result and exceed state are left as they were.
                bool tIgnoreAction = CurrentSubject.IsReturned && mSurvey.QuotasRemainWithOriginalSurveyor && CurrentSubject.NotOriginalSurveyor;    // we calc the quota, but we should IGNORE the result

                bool oldResult = false;
                bool newResult = false;
                if (inBuckets == null)
                {
                    // A null list means every bucket in the survey is checked.
                    inBuckets = new List<BucketName>(mSurvey.BucketNames.Count);
                    foreach (IBucketNameRO BucketNameRO in mSurvey.BucketNames)
                        inBuckets.Add((BucketName)BucketNameRO);
                }
                foreach (BucketName currBucketName in inBuckets)
                {
                    exceeded = false;
                    newResult = false;
                    // A bucket that has never been calculated counts as previously not filled. Its
                    // first fill is therefore logged and reported as a change.
                    if(!mBucketResults.TryGetValue(currBucketName.BucketID, out oldResult))
                        { oldResult = false; }

                    Bucket currBucket;
                    if (!mBucketIDtoBucket.TryGetValue(currBucketName.BucketID, out currBucket))
                    {
                        // A bucket name with no matching Bucket object gets one from
                        // GetBucketTargetZero, so the loop always has a bucket to work with.
                        currBucket = this.GetBucketTargetZero(currBucketName); //maybe target 0? and count curr as in sales
                    }

                    int lIsFilled = CalcBucket(currBucketName.BucketID);

                    // The new result is stored before the ignore check. The ignore branch below
                    // restores the old result, which leaves it unchanged.
                    mBucketResults[currBucket.BucketID] = lIsFilled > 0;

                    if (lIsFilled > 0)
                    {
                        newResult = true;

                        if (inSbLog != null && oldResult == false)
                        {
                            inSbLog.AppendFormat("\tQuota was filled: Bucket[{0}], Name[{1}], Exceed Action[{2}], Ignored due to survey flag[{3}]",
                                currBucket.BucketID, GetBucketName(currBucket), currBucket.ExceedAction, tIgnoreAction);
                        }

                        if (tIgnoreAction)
                        {
                            mBucketResults[currBucket.BucketID] = oldResult;
                        }
                        else
                        {
                            // Server count plus the local count excluding this subject. Adding 1
                            // for this subject: with CountCurr 8, local 1, CountTarget 10 and
                            // CountExceed 2, the total is 10, which is not exceeded. A total of 11
                            // is Minor and 13 is Major.
                            int InCount = currBucket.CountCurr + GetBucketCount(currBucket.BucketID, mCurrSubject.ID);

                            if (InCount + 1 > currBucket.CountTarget)
                            {
                                currBucket.Exceed = Bucket.ExceedType.ExceedTarget;
                                exceeded = true;
                            }
                            // This is checked after Minor so that Major overwrites it when both
                            // limits are passed.
                            if (InCount + 1 > currBucket.CountTarget + currBucket.CountExceed)
                            {
                                currBucket.Exceed = Bucket.ExceedType.ExceedExceed;
                                exceeded = true;
                            }

                            if (inSbLog != null && oldResult == false)
                            {
                                inSbLog.AppendFormat(", Quota ServerCount[{0}], LocalCount[{1}], Total[{2}/{3}] \r\n",
                                    currBucket.CountCurr, InCount - currBucket.CountCurr + 1, InCount + 1, currBucket.CountTarget);
                            }

                            if (exceeded)
                            {
                                retQuotas.Add(currBucket);
                            }
                        }
                    }
                    else
                    {
                        if (oldResult == true)
                        {
                            try
                            {
                                if (inSbLog != null)
                                {
                                    inSbLog.AppendFormat("\tQuota was Released: Bucket[{0}], Name[{1}], Ignored due to survey flag[{2}]",
                                        currBucket.BucketID, GetBucketName(currBucket), tIgnoreAction);

                                    int InCount = currBucket.CountCurr + GetBucketCount(currBucket.BucketID, mCurrSubject.ID);
                                    inSbLog.AppendFormat(", New Quota ServerCount[{0}], LocalCount[{1}], Total[{2}/{3}] \r\n",
                                                    currBucket.CountCurr, InCount - currBucket.CountCurr, InCount, currBucket.CountTarget);
                                }

                                // A returned subject whose quotas stay with the original surveyor
                                // keeps a filled bucket filled even if it no longer qualifies.
                                if ((CurrentSubject.IsReturned && mSurvey.QuotasRemainWithOriginalSurveyor))
                                {
                                    mBucketResults[currBucket.BucketID] = true;
                                }
                            }
                            catch (Exception exp) { }
                        }
                    }

                    // newResult is only true when the bucket is filled. An ignored fill is still
                    // reported as a change here, even though the stored result was restored.
                    if (oldResult != newResult)
                        EmuBucketChanged(currBucket, newResult);
                }
            }
            return (retQuotas.Count > 0) ? retQuotas.ToArray() : null;
        }
        
        /// <summary>
        /// fire the local event
        /// </summary>
        public void OnRequestAdvance()
        {
            if (this.RequestAdvance != null)
            {
                RequestAdvance();
            }
        }

		public void OnRequestRenderPage(int inScrollToQID = -1)
		{
			if (RequestRenderPage != null)
			{
				RequestRenderPage(inScrollToQID);
			}
		}

		private void EmuBucketChanged(Bucket currBucket, bool inIsFilled)
		{
		}


		/// <summary>
		/// Checks if the question is in quotas;
		/// </summary>
		/// <param name="inQuestion"></param>
		/// <returns></returns>
        public bool IsQuestionInBuckets(ExecuteQuestion inQuestion)
        {
            bool result = false;
            if (mBuckets != null && mBucketQuestions != null)
            {
                // The lookup is by ActualIdx, not mIdx.
                result = mBucketQuestions.ContainsKey(inQuestion.ActualIdx);
            }
            return result;
        }

        /// <summary>
        /// Returns the current language in the survey for the Subject.CustomColumns storage
        /// </summary>
        private String LangInfo
        {
            get
            {
                if (mSurvey.CurrentLanguage == null)
                {
                    return "Default";
                }
                else
                {
                    // The format is "Name[LangNetCode]". "Default" is stored when no language is
                    // set.
                    return mSurvey.CurrentLanguage.Name + "[" + mSurvey.CurrentLanguage.LangNetCode + "]";
                }
            }
        }

        public virtual bool SetCurrentLanguage(int inCurrLangID)
        {
            bool result = mSurvey.SetCurrentLanguageByID(inCurrLangID);
            // Outside an interview (no subject, e.g. from the survey's main form) only the
            // survey's texts change; the next subject takes the language from them.
            if (result && CurrentSubject != null)
            {
                CurrentSubject.CustomColumns.SetString<SubjectCustomColumns.eColumns>(SubjectCustomColumns.eColumns.CurrentSurveyLanguage, LangInfo);
                DoEmulatorMessage("Setting Language to " + CurrentSubject.CustomColumns.GetString<SubjectCustomColumns.eColumns>(SubjectCustomColumns.eColumns.CurrentSurveyLanguage));
            }

            // Display texts are reset even when the language switch failed.
            foreach (ExecuteQuestion currQuestion in mQuestions)
            {
                currQuestion.ResetDisplayTexts();
            }

            return result;
        }

        //Extend screen current language
        public SurveyLanguage ExtendScreenCurrentLanguge
        {
            get
            {
                // The cached language is looked up lazily. Setting the ID clears this cache so the
                // next read fetches the new language.
                if (mExtendScreenCurrentLangugeID != -1 && mExtendScreenCurrLang == null)
                {
                    mExtendScreenCurrLang = mSurvey.SurveyLanguages.GetByID(mExtendScreenCurrentLangugeID);
                }
                return mExtendScreenCurrLang;
            }
        }

        public virtual void SetExtendScreenCurrentLanguage(int inCurrLangID, bool inFromUL)
        {
            SurveyLanguage lLang = mSurvey.SurveyLanguages.GetByID(inCurrLangID);
            // && binds tighter than ||. A call from the user logic always applies. Any other call
            // applies only if the language exists, is active, and the user logic has not already
            // set the language.
            if (lLang != null && lLang.IsActive && !mExtendScreenLanguageChangedFromUL || inFromUL)
            {
                mExtendScreenCurrentLangugeID = inCurrLangID;
                mExtendScreenCurrLang = null;
            }

            if (inFromUL)
            {
                // Once set, this flag stays on for the rest of the engine's life. After it, only
                // user logic calls can change the extend screen language.
                mExtendScreenLanguageChangedFromUL = true;
            }
        }

        public int ExtendScreenCurrentLanguageID
        {
            get
            {
                return mExtendScreenCurrentLangugeID;
            }
        }

        /// <summary>
        /// Current Language
        /// </summary>

        public bool IsDefaultLanguage()
        {
            return mSurvey.CurrentLanguage == null || mSurvey.CurrentLanguage.IsDefault;
        }

        public string GetCurrentLanguageID()
        {
            if (mSurvey.CurrentLanguage != null)
            {
                return mSurvey.CurrentLanguage.LangID.ToString();
            }
            return string.Empty;
        }

        public string GetExtendScreenCurrentLanguageID()
        {
            if (ExtendScreenCurrentLanguge != null)
            {
                return ExtendScreenCurrentLanguge.LangID.ToString();
            }
            return string.Empty;
        }

        public string GetCurrentLanguageNetCode()
        {
            if (mSurvey.CurrentLanguage != null)
            {
                return mSurvey.CurrentLanguage.LangNetCode;
            }
            return string.Empty;
        }

        public string GetCurrentLanguageName()
        {
            if (mSurvey.CurrentLanguage != null)
            {
                return mSurvey.CurrentLanguage.Name;
            }
            return string.Empty;

        }

        public string GetCurrentLanguageDimName()
        {
            if (mSurvey.CurrentLanguage != null)
            {
                return mSurvey.CurrentLanguage.DimName;
            }
            return string.Empty;
        }

        public Guid GetNewGuid()
        {
            return Guid.NewGuid();
        }

        public bool Init(System.Data.DataSet inSurveyDS, string inSurveyorName)
        {
            throw new Exception("Not implemented on PPC");
        }

        protected System.Reflection.Assembly LoadUserLogicAssembly(string inUserLogicFilePath, string inTempUserLogicFilePath)
        {
            // The module is written out from the survey only once. An existing file at that path
            // is used as it is, even if its content differs from mSurvey.ULAssembly.
            if (!System.IO.File.Exists(inUserLogicFilePath))
            {
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(new System.IO.FileStream(inUserLogicFilePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite, mSurvey.ULAssembly.Length));
                writer.Write(mSurvey.ULAssembly);
                writer.Close();
            }

            // The assembly is loaded from the temp copy, not the main file. The temp copy is also
            // only made when missing, so a stale temp file is reused.
            if (!System.IO.File.Exists(inTempUserLogicFilePath))
            {
                System.IO.File.Copy(inUserLogicFilePath, inTempUserLogicFilePath);
            }
            return System.Reflection.Assembly.LoadFrom(inTempUserLogicFilePath);

        }

        public bool AllowDBCache
        {
            get
            {
                return (mDBCache != null);
            }
            set
            {
                // Turning the cache off throws away every cached table. Turning it on starts with
                // an empty cache.
                mDBCache = (value) ? new Dictionary<string, DataTable>() : null;
            }
        }

        protected DataTable GetDataTableCached(string inPath, string inPassword, string inQuery)
        {
            DataTable result = null;
            bool tCached = false;
            // The cache key is the path joined directly with the query. The password is not part
            // of the key, so the same path and query share one entry whatever password is passed.
            String tStr = inPath + inQuery;
            String tDBName = System.IO.Path.GetFileNameWithoutExtension(inPath);
            String tError = null;
            if (!AllowDBCache || !mDBCache.TryGetValue(tStr, out result))
            {
                try
                {
                    DoEmulatorMessage("SQL Running: DB[" + tDBName + "] Query[" + inQuery + "]");
                }
                catch{}
                result = this.GetDataTable(inPath, inPassword, inQuery, out tError);
                if (mDBCache != null)
                {
                    // Failed queries are cached too: a null or partial result is stored and
                    // returned on later calls without retrying.
                    mDBCache[tStr] = result;
                }
            }
            else
            {
                tCached = true;
            }

            try
            {
                DoEmulatorMessage(String.Format("SQL Returned: DB[{0}], Row Count[{1}], Cached[{2}], Error[{3}]", tDBName, (result == null) ? "NULL" : result.Rows.Count.ToString(), tCached, tError));
            }
            catch {}
            
            
            return result;
        }

        //quesiton index related methods
        /// <summary>
        /// num of que (per page)
        /// </summary>
        protected virtual int NumOfQuesInPage
        {
            get
            {
                return this.mNumQuesInPage;
            }
            set
            {
                if (mNumQuesInPage != value)
                {
                    mNumQuesInPage = value;
                    mNumOfQuesInPageChanegd = true;
                }
            }
        }

        /// <summary>
        /// sets the question
        /// </summary>
        protected void CalculateNumOfQuesInPage()
        {
            if (mPagingMode == ePagingMode.ForceToOnePage)
            {
                this.NumOfQuesInPage = QuestionsCount;
            }
            else if (mPagingMode == ePagingMode.ForceToOneQuesInPage)
            {
                this.NumOfQuesInPage = 1;
            }
            else
            {
                this.NumOfQuesInPage = Math.Max(GetNumberOfQuestionsInPage(), 1);
            }

            // Assigns the field directly, not the property. Capping at the question count does not
            // set the changed flag by itself.
            if (NumOfQuesInPage > QuestionsCount)
            {
                mNumQuesInPage = QuestionsCount;
            }
        }

        /// <summary>
        /// inits the PagesArray
        /// </summary>
        /// <param name="inFullInit">whether or not to do full init</param>
        /// <param name="inJumpToIndexes">see to what page it should jump (if jumps src to dest)</param>
        protected virtual void InitPagesArray(bool inFullInit, bool[] inJumpToIndexes)
        {
            CalculateNumOfQuesInPage();
            // Random questions or chapters force a rebuild on every call, so the order is
            // re-randomized before the pages are rebuilt.
            if (inFullInit || mPages.Count == 0 || mNumOfQuesInPageChanegd || mHasRandomQuestions || mHasRandomChapters)
            {
                BuildRandomQuestions();
                // Indices must be set after randomizing and before building, because the page
                // split reads mIdx.
                SetQuestionIndices();
                BuildPagesArray(inJumpToIndexes);
            }
            // The page is found again from the current question's index, because the rebuild may
            // have moved it to another page.
            mCurrPageArrayIndex = (CurrQuestion == null) ? -1 : GetPageIdx(CurrQuestion.mIdx);
        }

        public virtual bool SupportsSuperGrid
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// sets the pagesArray
        /// </summary>
        /// <param name="inJumpToIndexes">pages related to jumps</param>
        protected void BuildPagesArray(bool[] inJumpToIndexes)
        {
            mPages.Clear();

            ExecutePage currPage = new ExecutePage();
            bool startNewPage;
            bool lastIterationPageAndStartNew = false;
            int questionsInPage = 0;
            int visibleQuestionsInPage = 0;
            int lastVisiblePageIndex = 0;
            mPages.Add(currPage);

            Chapter lastSplitChapter = null; //init the highest prereqs chapter
            foreach (ExecuteQuestion execQuestion in mQuestions)
            {
                Chapter currSplitChapter = execQuestion.LogicQuestion.Chapter.GetIterationChapter();

                bool nextStartsNewPage = false;

                // The new-page decision carried over from the previous question takes priority
                // over the rules below.
                startNewPage = lastIterationPageAndStartNew;
                bool superGridPage = SupportsSuperGrid && execQuestion.LogicQuestion.Chapter.SuperGrid;
                if (execQuestion.IsSilent && mSurvey.ExpressionsInTheirOwnPage)
                {
                    nextStartsNewPage = true;
                    startNewPage = true;
                }
                else if (execQuestion.StartsANewPage && mPagingMode != ePagingMode.ForceToOnePage)
                {
                    startNewPage = true;
                }
                else if (questionsInPage - (execQuestion.QuestionWillNeverBeShown ? 1 : 0) >= NumOfQuesInPage)
                {
                    startNewPage = true;
                }
                else if (mUseRules && inJumpToIndexes != null && inJumpToIndexes.Length > execQuestion.mIdx && inJumpToIndexes[execQuestion.mIdx])
                {
                    startNewPage = true;
                }
                else if (mUseRules && IsQuesDependsOnCurrPage(execQuestion, currPage.Questions))
                {
                    startNewPage = true;
                }
                else if (execQuestion.LogicQuestion.CustomQuestion || execQuestion.EffectiveSplitGridQuestions)
                {
                    startNewPage = true;
                    nextStartsNewPage = true;
                }
                // Every change of iteration chapter forces a page break.
                // lastIterationPageAndStartNew is set so the break happens even on a page with no
                // visible questions.
                if (currSplitChapter != lastSplitChapter) //start a new page if we are in a new iteration chapter
                {
                    startNewPage = true;
                    lastIterationPageAndStartNew = true;

                    //last chapter was closed start a new one
                    if (currSplitChapter == null) //check if just reached the end iteration chapter into a null chapter, so we need to close the ones it awaits
                    {
                        // Leaving all iteration chapters closes the last one and every ancestor
                        // that iterates.
                        currPage.EndingIterationChapters.Add(GetChapterByID(lastSplitChapter.ID));
                        for (Chapter lParentIter = lastSplitChapter.Parent; lParentIter != null; lParentIter = lParentIter.Parent)
                        {
                            if (lParentIter.HasIteration)
                            {
                                currPage.EndingIterationChapters.Add(GetChapterByID(lParentIter.ID));
                            }
                        }
                    }
                    else if (lastSplitChapter != null)
                    {
                        // When moving into a child chapter, nothing is closed. Otherwise the
                        // chapters are closed up to, but not including, the common ancestor.
                        if (!lastSplitChapter.IsAncestor(currSplitChapter)) // release and go deeper or next on. we are not a child
                        {
                            currPage.EndingIterationChapters.Add(GetChapterByID(lastSplitChapter.ID));

                            for (Chapter currAncestorIter = lastSplitChapter.Parent; currAncestorIter != null && !currAncestorIter.IsAncestor(currSplitChapter); currAncestorIter = currAncestorIter.Parent)
                            {
                                //add all the Ancestors up to the one that is the ancestor of the new question
                                if (currAncestorIter.HasIteration)
                                {
                                    currPage.EndingIterationChapters.Add(GetChapterByID(currAncestorIter.ID));
                                }
                            }
                        }
                    }
                    lastSplitChapter = currSplitChapter;
                }

                bool questionHasJumpRules = false;
                if (mUseRules && execQuestion.HasJumpRules)
                {
                    nextStartsNewPage = true;
                    questionHasJumpRules = true;
                }

                // Inside a super grid, only the chapter's first question may open a page.
                // Otherwise a break needs at least one visible question on the current page,
                // unless an iteration break forces it.
                if ((!superGridPage || execQuestion.Chapter.Questions[0] == execQuestion) && ((startNewPage || lastIterationPageAndStartNew) && visibleQuestionsInPage > 0 || lastIterationPageAndStartNew)) // visibleQuestionsInPage > 0 due to empty chapter intro pages
                {
                    // save 'original' starting iteration chapter
                    ExecuteChapter lStartingIterationChapter = currPage.StartingIterationChapter;
                    // The visible page number only advances when the page being closed had a
                    // countable question, so all-hidden pages share a number with the page before
                    // them.
                    if (questionsInPage > 0) // we don't want empty pages to have anything to do with visible page indexes, this is mainly due to Jumping
                    {
                        lastVisiblePageIndex++;
                    }
                    currPage = new ExecutePage();
                    currPage.HasSuperGrid = superGridPage;
                    mPages.Add(currPage);
                    visibleQuestionsInPage = questionsInPage = 0;
                    if (currSplitChapter != null)
                    {
                        currPage.StartingIterationChapter = GetChapterByID(currSplitChapter.ID);
                        if (currSplitChapter == execQuestion.LogicQuestion.Chapter)
                        {
                            // This is true only when this page starts a different iteration
                            // chapter than the previous page did, and the question sits directly
                            // in that chapter.
                            currPage.StartingIteration = (currPage.StartingIterationChapter != lStartingIterationChapter);
                        }
                    }
                }
                
                currPage.SupportsDynamicRefresh |= (execQuestion.LogicQuestion.SupportsDynamicRefresh && !execQuestion.IsChapterIntro && !execQuestion.IsSilent);
                currPage.Questions.Add(execQuestion);

                //we need to force a new page after question with Jumps only if we are using rules (because we bogore hidden rules)
                if (questionHasJumpRules)
                {
                    currPage.EndsWithJumpRule = true;
                }

                // for counting how many questions it is on the page. There is no point in counting hidden questions as part of the NumOfQuestionsPerPage.
                questionsInPage += execQuestion.QuestionWillNeverBeShown ? 0 : 1;
                visibleQuestionsInPage += execQuestion.QuestionShouldNotTakeUpPage ? 0 : 1;

                currPage.VisiblePageIndex = lastVisiblePageIndex;

                // Silent expressions, custom or split-grid questions and questions with jump rules
                // force the next question onto a new page.
                lastIterationPageAndStartNew = nextStartsNewPage;
            }

            // set last iteration chapter if exists
            if (lastSplitChapter != null)
            {
                // The last page closes every iteration chapter that is still open.
                currPage.EndingIterationChapters.Add(GetChapterByID(lastSplitChapter.ID));


                for (Chapter lParentIter = lastSplitChapter.Parent; lParentIter != null; lParentIter = lParentIter.Parent)
                {
                    if (lParentIter.HasIteration)
                    {
                        currPage.EndingIterationChapters.Add(GetChapterByID(lParentIter.ID));
                    }
                }
            }

            //last page is empty could happen when jump to the last start new page of the survey
            if (questionsInPage == 0 && mPages.Count > 1)
            {
                int secondToLast = mPages.Count - 2;
                //do not remove ending pages
                if (!mPages[secondToLast].EndsIterationChapter && !mPages[secondToLast].EndsWithJumpRule) 
                {
                    mPages[secondToLast].Questions.AddRange(currPage.Questions); // combine them
                    mPages.RemoveAt(mPages.Count - 1);
                }
            }
            mNumOfQuesInPageChanegd = false;
        }

        protected bool IsQuesDependsOnCurrPage(ExecuteQuestion inQues, List<ExecuteQuestion> inPage)
        {
            bool result = false;
            if (mUserLogic != null)
            {
                int[] tQIndexes = new int[0];
                //go to ul
                IDependencies tDep = mUserLogic.GetQuestionDependencies(inQues.mIdx, eQuestionDependencyType.eqdtEntrance);
                if (tDep != null)
                {
                    tQIndexes = tDep.QuestionIndices;
                }

                foreach (ExecuteQuestion currQ in inPage)
                {
                    foreach (int currInternalQIndex in tQIndexes)
                    {
                        if (currInternalQIndex == currQ.mIdx)
                        {
                            result = true;
                            // Stops at the first visibility dependency that is on the current
                            // page.
                            goto fsDone;
                        }
                    }
                }
            }
        fsDone:
            return result;
        }

        /// <summary>
        /// gets the attachment Question
        /// </summary>
        /// <returns>ExecuteQuestion that is the attachemnet</returns>
        public ExecuteQuestion GetAttachmentQuestion()
        {
            ExecuteQuestion result = null;
            try
            {
                if (this.CurrPage != null)
                {
                    List<ExecuteQuestion> lsQues = this.CurrPage.GetAllQuestions();
                    foreach (ExecuteQuestion currQues in lsQues)
                    {
                        // Picks the first non-intro question that is visible. If none is visible,
                        // it falls back to the first non-intro question. Returns null on an empty
                        // page or on any error.
                        if (currQues != null && !currQues.IsChapterIntro)
                        {
                            if (result == null)
                            {
                                result = currQues;
                            }
                            if (currQues.EffectiveVisible)
                            {
                                result = currQues;
                                break;
                            }
                        }
                    }
                }
            }
            catch { }

            return result;
        }

        /// <summary>
        /// Returns the current page
        /// </summary>
        public virtual ExecutePage CurrPage
        {
            get
            {
                ExecutePage lres = null;
                // An out-of-range index returns a new empty page, never null. Callers therefore
                // see zero questions instead of an exception.
                if ((mPages != null) && (mPages.Count > mCurrPageArrayIndex) && (mCurrPageArrayIndex >= 0))
                    lres = mPages[mCurrPageArrayIndex];
                else
                    lres = new ExecutePage();
                return lres;
            }
        }

        public ExecuteChapter RootChapter
        {
            get { return mRootChapter; }
        }

        /// <summary>
        /// Gets the number of sets of questions (there will be one set in case of one question per page)
        /// </summary>
        public virtual int PagesCount
        {
            get
            {
                return mPages.Count;
            }
        }

        /// <summary>
        /// Gets the number of pages that are shown in the survey.  Some pages are faster than others
        /// because they are made up completely of hidden questions.
        /// </summary>
        public virtual int VisiblePagesCount
        {
            get
            {
                if (mPages.Count == 0) { return 0; }
                // The count is the last page's visible index plus 1. This relies on
                // BuildPagesArray giving visible indices that never decrease.
                return mPages[mPages.Count - 1].VisiblePageIndex + 1;
            }
        }

        /// <summary>
        /// Returns the current page index taking out all the not visible question (not the question meta not visible etc..)
        /// </summary>
        public virtual int VisiblePageIndex
        {
            get
            {
                return InnerVisiblePageIndex(this.CurrentPageIndex);
            }
        }



        /// <summary>
        /// Returns the current page index taking out all the not visible question (not the question meta not visible etc..)
        /// </summary>
        protected int InnerVisiblePageIndex(int inPageIndex)
        {
            int index = Math.Max(inPageIndex, 0);
            // Negative indices are clamped to 0 and indices past the end are clamped to the last
            // page.
            return (mPages.Count == 0) ? 0 : mPages[(index >= mPages.Count) ? mPages.Count - 1 : index].VisiblePageIndex;
        }

        public List<ExecutePage> ExecutionPages
        {
            get { return mPages; }
        }

        /// <summary>
        /// Gets/Sets paging mode.
        /// If set to ForceToOnePage, all questions are put into one page.
        /// If set to ForceToOneQuesInPage, each question is put into separate page.
        /// If set to Default, the Number Of Questions In Page value as defined in the Survey object will be used.
        /// </summary>
        public ePagingMode PagingMode
        {
            get { return mPagingMode; }
            set
            {
                mPagingMode = value;
                if (mPagingMode == ePagingMode.ForceToOnePage)
                {
                    this.NumOfQuesInPage = QuestionsCount;
                }
                else if (mPagingMode == ePagingMode.ForceToOneQuesInPage)
                {
                    this.NumOfQuesInPage = 1;
                }
                else
                {
                    this.NumOfQuesInPage = Math.Max(GetNumberOfQuestionsInPage(), 1);
                }
            }
        }

        /// <summary>
        /// resets the answers of the questions in the current page
        /// </summary>
        public void ClearCurrPage()
        {
            List<ExecuteQuestion> Questions = CurrPage.GetAllQuestions();
            foreach (ExecuteQuestion q in Questions)
            {
                q.ResetSubjectAnswer(false);
            }
        }

        public virtual int CurrentPageIndex
        {
            get { return mCurrPageArrayIndex; }
            set { mCurrPageArrayIndex = value; }
        }

        public int UpdatePageIndex(IdxChangeEventArgs e)
        {
            try
            {
                if (mInfo != null)
                {
                    // Navigation is counted only in these statuses, and counting errors never
                    // block navigation.
                    if (mCurrSubjectStatus == eSurveyStatus.New || mCurrSubjectStatus == eSurveyStatus.EditCompleted || mCurrSubjectStatus == eSurveyStatus.EditObserverInProgress)
                    {
                        if (e.Fwd)
                        {
                            mInfo.NavigationNextCount += 1;
                        }
                        else
                        {
                            mInfo.NavigationBackCount += 1;
                        }
                    }
                }
            }
            catch { }

            return UpdatePageIndex(e, true);
        }

        /// <summary>
        /// The main method for calling question validations, visibility rules etc...
        /// </summary>
        /// <param name="e">RulesEventArgs contains what kind of operation to do (forward, backward, list index value, etc...)</param>
        ///  <param name="pushNavEvent">Whether to push the Navigation event from mEngineData.NavEvents</param>
        /// <returns>returns the pointer to the current que in the executable que list (this is the que number that we currently at after we validated all the valid Jumps and Visibility rules)</returns>
        public virtual int UpdatePageIndex(IdxChangeEventArgs e, bool pushNavEvent)
        {
            // Marks that randomization is needed on every navigation, whatever the direction.
            mNeedsReRandom = true;

            if (e == null)
            {
                e = IdxChangeEventArgs.CreateEmptyArgs();
            }

            int lResult = 0;
            int lSavedPageIndex = mCurrPageArrayIndex;
            int lSavedQuesIndex = (LastQuesInCurrPage == null) ? -1 : LastQuesInCurrPage.mIdx;
            List<ExecuteQuestion> lSavedPageQues = CurrPage.GetAllQuestions();

            e.Reason = string.Empty;
            e.ReasonForLog = string.Empty;

            if (!EditMode)
            {
                mCurrSubject.SubmitTime = DateTime.Now;
                mCurrSubject.SurveyVersion = mSurvey.Version;
                mCurrSubject.ClientSTGVersion = mClientVersion;
            }

            int tTargetIndex = (CurrPage == null || CurrPage.Questions.Count == 0) ? -1 : CurrPage.Questions[0].mIdx;

            int lTempPageIndex = mCurrPageArrayIndex;

            switch (e.NavDir)
            {
                case eNavDir.Home:
                    //store the reason for log of one time
                    if (!String.IsNullOrEmpty(e.LogDescription))
                    {
                        DoEmulatorMessage(String.Format("Page[{0}]: {1}", mCurrPageArrayIndex + 1, e.LogDescription));
                    }
                    // Steps back one page at a time until page 0 is reached or there is no
                    // navigation history left. If a step lands on -1, the last valid page is
                    // restored.
                    while (mCurrPageArrayIndex != 0)
                    {
                        lTempPageIndex = mCurrPageArrayIndex;
                        //handle the nav events
                        if (mEngineData.NavigationData.IsEmpty)
                        {
                            break;
                        }
                        lResult = GoToPrevPage(true, lResult);
                        if (mCurrPageArrayIndex == -1)
                        {
                            mCurrPageArrayIndex = lTempPageIndex;
                            break;
                        }
                    }
                    break;
                case eNavDir.End:
                    {
                        if (!String.IsNullOrEmpty(e.LogDescription))
                        {
                            DoEmulatorMessage(String.Format("Page[{0}]: {1}", mCurrPageArrayIndex + 1, e.LogDescription));
                            e.LogDescription = String.Empty; //reset the logging, so we don't double log
                        }
                        bool doMore = true;
                        bool hasAnyVisible = false;
                        // Moves forward while every rules-visible question on the page was
                        // displayed before. It stops at the first page with a question that was
                        // never shown. A page with no visible questions steps back instead.
                        while (doMore)
                        {
                            int tCurrIterationID = this.GetCurrentIterationID();
                            Chapter tCurrIterChapter = this.GetCurrIterationChapter();
                            hasAnyVisible = false;
                            foreach (ExecuteQuestion currQues in CurrPage.GetAllQuestions())
                            {
                                if (currQues.RulesVisible)
                                {
                                    if (currQues.WasEverDisplayed)
                                    {
                                        hasAnyVisible = true;
                                    }
                                    else
                                    {
                                        doMore = false;
                                    }
                                }
                            }

                            if (!hasAnyVisible)
                            {
                                //handle silent pages that are hidden
                                lResult = GoToPrevPage(true, lResult);
                            }
                            else if (doMore)
                            {
                                lResult = GoToNextPage(ref lTempPageIndex, e, true, pushNavEvent);
                                if (e.Cancel == true)
                                {
                                    doMore = false;
                                    mCurrPageArrayIndex = lSavedPageIndex;
                                    break;
                                }

                                // -9 is not treated as an error. Any other negative result
                                // restores the page and the iteration and stops.
                                if (lResult < 0 && lResult != -9)
                                {//error that we cannot go to next page
                                    this.mFlagRaised = false;
                                    mCurrPageArrayIndex = lTempPageIndex;
                                    this.SetCurrentIteration((tCurrIterChapter == null) ? -1 : tCurrIterChapter.ID, tCurrIterationID);
                                    doMore = false;
                                }
                                else if (lResult != -9)
                                {
                                    doMore = (lTempPageIndex != mCurrPageArrayIndex);
                                }
                            }
                        }
                        // End always reports -6, whatever the last step returned.
                        lResult = -6;
                    }
                    break;
                case eNavDir.Back:
                    {
                        if (!String.IsNullOrEmpty(e.LogDescription))
                        {
                            DoEmulatorMessage(String.Format("Page[{0}]: {1}", mCurrPageArrayIndex + 1, e.LogDescription));
                        }
                        lResult = GoToPrevPage();
                    }
                    break;
                case eNavDir.Next:
                case eNavDir.JumpToQuesIdx:
                case eNavDir.JumpToPageIdx:
                case eNavDir.JumpToChapter:
                    {
                        if (e.NavDir == eNavDir.Next && !String.IsNullOrEmpty(e.LogDescription))
                        {
                            DoEmulatorMessage(String.Format("Page[{0}]: {1}", mCurrPageArrayIndex + 1, e.LogDescription));
                            e.LogDescription = String.Empty; //reset the logging, so we don't double log
                        }
                        lResult = GoToNextPage(e, pushNavEvent);
                        // A cancelled forward move restores the page. It also pops the navigation
                        // event that was pushed and restores the iteration values saved in it.
                        if (e.Cancel == true)
                        {
                            mCurrPageArrayIndex = lSavedPageIndex;
                            if (pushNavEvent)
                            {
                                NavigationEvent tNavEvent = mEngineData.NavigationData.PopNavigationEvent();
                                if (tNavEvent != null)
                                {
                                    ExecuteChapter.ChapterIterationValue tIter = new ExecuteChapter.ChapterIterationValue(null, tNavEvent.IterationValue);
                                    this.SetCurrentIteration(tIter.CurrentIterationChapterID, tIter.CurrentIteration);
                                    this.SetChaptersIterationValues(tIter.ChapterIDToChapterIteration);
                                }
                            }
                        }
                        else
                        {
                            // When the page did not move, the validation messages are surfaced as
                            // the reason. They are skipped on an iteration change unless
                            // ShouldUpdateMessagesWhenChangingIter is set.
                            if (mCurrPageArrayIndex == lSavedPageIndex && lResult != -9)
                            {
                                if (!e.IterationChanged || ShouldUpdateMessagesWhenChangingIter)
                                {
                                    String messagesIfDidNotMove;
                                    this.UpdateErrorMessages(out messagesIfDidNotMove);
                                    if (messagesIfDidNotMove != String.Empty)
                                    {
                                        e.Reason = messagesIfDidNotMove;
                                    }
                                }
                            }
                        }
                    }
                    break;
                default:
                    {
                    }
                    break;
            }

            bool lastVisitedQuesSet = false;
            if (CurrPage != null && lSavedPageIndex != -1)
            {
                // A result of -9 counts as a page change even when the index is unchanged.
                if (mCurrPageArrayIndex != lSavedPageIndex || lResult == -9)
                {
                    if (mCurrPageArrayIndex < PagesCount)
                    {
                        SetLastShownPage(mCurrPageArrayIndex, CurrPage, CurrentIterationExecuteChapterIterationValue);
                        if (e.NavDir == eNavDir.Next || e.NavDir == eNavDir.End)
                        {
                            foreach (ExecuteQuestion currQues in CurrPage.GetAllQuestions())
                            {
                                if (currQues.RulesVisible)
                                {
                                    if (e.NavDir == eNavDir.Next || e.NavDir == eNavDir.End)
                                    {
                                        currQues.CurrSubjectAnswer.Visited = true;
                                        currQues.WasEverDisplayed = true;
                                    }
                                }
                            }
                            // Questions on the page being left are marked as displayed as well, so
                            // End navigation will skip past them later.
                            foreach (ExecuteQuestion currQues in lSavedPageQues)
                            {
                                if (currQues.RulesVisible)
                                {
                                    if (e.NavDir == eNavDir.Next || e.NavDir == eNavDir.End)
                                    {
                                        currQues.WasEverDisplayed = true;
                                    }
                                }
                            }
                        }
                        else if (e.NavDir != eNavDir.Back)
                        {
                            try
                            {
                                this.CheckPageEntranceRule();
                            }
                            catch { }
                        }
                        this.SetLastVisitedQues();
                        lastVisitedQuesSet = true;
                        // A new page with no last question cannot be stayed on, so the saved page
                        // index is restored.
                        if (LastQuesInCurrPage == null)
                        {
                            mCurrPageArrayIndex = lSavedPageIndex;
                        }
                    }
                }
            }
            if (!lastVisitedQuesSet && mLastHandledQuestion != null)
            {
                this.SetLastVisitedQues();
            }
            return lResult;
        }
    } //ExecuteEngine
}
