/*
 * Provides the engine's defaults for attachments, GPS location, child surveys, list sources and
 * iteration lookups, which survey user logic reaches through the engine's interfaces. Many members
 * are virtual placeholders that return null, false, zero or the input unchanged; the shared steps
 * around them stay fixed. Attachments pass through HandleAttachmentDetails, which picks the
 * question and iteration and builds the name before a derived class stores the file. Locations go
 * through GDPR rounding, a fake-location check and the quality-control flags on the current
 * subject. Child-survey calls resolve a button name to a ChildSurvey and pass its ID to an
 * overridable Do method.
 */
using System;
using System.IO;
using System.Collections.Generic;
using SurveyToGo;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.ServerClientEnums;
using SurveyToGo.UserLogic.Impl;
using SurveyToGo.UserLogic.Interfaces;
using XamarinCompatibility;

using SurveyToGo.UserLogic;

namespace SurveyToGo.ExecuteEngines
{
	using Utils = SurveyToGo.Logic.Utils;

	public abstract partial class ExecuteEngine : IUserLogicSurveyInterface, ILogicProvider, ISubjectAdditionalData
	{
		#region attachments
		/// <summary>
		/// Hook for a derived engine to move or copy an attachment before it is stored; the default
		/// keeps the caller's path.
		/// </summary>
		protected virtual string HandleAttachmentPath(eAttachFileAction inAction, string inFilePath, byte[] inData)
		{
			return inFilePath;
		}

		/// <summary>
		/// Resolves which question and iteration an attachment belongs to and returns its final
		/// display name. It may rewrite refFilePath (watermark), refQuestionID (sink or default
		/// question) and refIterationValue (sink preset iteration). outQues is the logic question
		/// finally chosen, or null if none could be found.
		/// </summary>
		protected string HandleAttachmentDetails(bool inLinkToQuestion, bool inIsSilentRecording, bool inAddWatermark, SurveyToGo.ServerClientEnums.eAttachmentType? inType, ref string refFilePath, string inName, ref int refQuestionID, ref string refIterationValue,
			out Question outQues)
		{
			string retVal = inName;

			ExecuteQuestion currQues = null;

			// With no name given, the file name of the path is used, e.g. "C:\tmp\photo.jpg" gives
			// "photo.jpg".
			if (string.IsNullOrEmpty(retVal))
			{
				retVal = Path.GetFileName(refFilePath);
			}

			if (inLinkToQuestion)
			{
				// -1 means "no question"; the lookup is skipped and currQues stays null.
				if (refQuestionID != -1)
				{
					currQues = this.GetQuestionByID(refQuestionID);
				}
			}

			if (inAddWatermark)
			{
				// User logic gets the question index, or -1 when no question was linked, to build
				// the watermark text; the returned path replaces the original, so every later step
				// uses the watermarked file.
				string watermarkText = this.UserLogic.OnGetImageWatermark(currQues != null ? currQues.mIdx : -1, refFilePath, retVal);

				refFilePath = this.AddImageWatermarks(refFilePath, watermarkText);
			}


			ExecuteQuestion chosenQues = currQues;
			// A multimedia question keeps its own attachments; only with no question or a
			// non-multimedia one is user logic asked for a sink question. If it has none, silent
			// recordings fall back to the survey's configured sink ID.
			if ((currQues == null || currQues.LogicQuestion.QuestionType != eQuestionType.eqtMultimedia))
			{
				ExecuteQuestion sinkQues = this.CallGetAttachmentSinkQuestion(currQues, refFilePath, retVal, inIsSilentRecording);
				if (sinkQues != null)
				{
					chosenQues = sinkQues;
				}
				else if (inIsSilentRecording && (mSilentRecordingSinkQuestionID != -1))
				{
					chosenQues = this.GetQuestionByID(mSilentRecordingSinkQuestionID);
				}
			}

			// The sink is accepted only if its preset iteration fits the attachment's iteration,
			// in three cases checked in order.
			if (chosenQues != null && chosenQues != currQues)
			{
				// Both iterations empty, or equal: only the question changes.
				if ((string.IsNullOrEmpty(refIterationValue) && string.IsNullOrEmpty(chosenQues.PreSetIterationValue) || (refIterationValue == chosenQues.PreSetIterationValue)))
				{
					DoEmulatorMessage(string.Format("Attachment sink used, Attaching QuestionID changed from [{0}] to [{1}]", currQues != null ? currQues.ID : -1, chosenQues.ID));

					currQues = chosenQues;
				}
				else if ((string.IsNullOrEmpty(chosenQues.PreSetIterationValue) || ((!string.IsNullOrEmpty(refIterationValue) && refIterationValue.StartsWith(chosenQues.PreSetIterationValue)))))
				{
					DoEmulatorMessage(string.Format("Attachment sink used, Attaching QuestionID changed from [{0}] to [{1}], Iteration Value Changed from [{2}] to [{3}]",
						currQues != null ? currQues.ID : -1, chosenQues.ID, refIterationValue, chosenQues.PreSetIterationValue));

					currQues = chosenQues;
					refIterationValue = chosenQues.PreSetIterationValue;
				}
				else
				{
					// Any other pair, e.g. attachment "2" and preset "1", leaves the original
					// question and iteration in place.
					DoEmulatorMessage(string.Format("Attachment sink ignored due to mismatch Iteration Values, QIDs From [{0}] to [{1}], Iteration Values from [{2}] to [{3}]",
						currQues != null ? currQues.ID : -1, chosenQues.ID, refIterationValue, chosenQues.PreSetIterationValue));
				}
			}

			if (currQues == null)
			{
				// No linked or sink question: fall back to the engine's default attachment
				// question, which may still be null.
				currQues = this.GetAttachmentQuestion();
			}

			if (currQues != null)
			{
				refQuestionID = currQues.ID;
			}

			outQues = currQues != null ? currQues.LogicQuestion : null;

			// Both counters are 0 in this class; derived engines supply real counts for user
			// logic's naming.
			int globalAttachmentCounter = this.GetGlobalAttachmentCount();

			int questionAttachmentCounter = this.GetQuestionAttachmentCount(currQues, refIterationValue);

            // The extension is taken from the name before user logic renames it, so it can be put
            // back afterwards.
            string ext = string.Empty;
            try
            {
                ext = Path.GetExtension(retVal);
            }
            catch(Exception)
            {
            }

            // An explicit type wins; otherwise the type is derived from the extension of the file
            // path, which may differ from the name's extension.
            SurveyToGo.UserLogic.Interfaces.eAttachmentType attachType = (SurveyToGo.UserLogic.Interfaces.eAttachmentType)(inType.HasValue ? inType : AttachmentTypeHandler.GetAttachemntType(Path.GetExtension(refFilePath))).Value;
            retVal = this.CallGetAttachmentName(retVal, refFilePath, currQues, globalAttachmentCounter, questionAttachmentCounter, attachType);

            try
            {
                // If user logic returned a name without an extension, the original one is
                // appended: "photo.jpg" renamed to "Q5_photo" becomes "Q5_photo.jpg".
                if(!string.IsNullOrEmpty(retVal) && string.IsNullOrEmpty(Path.GetExtension(retVal)))
                {
                    retVal += ext;
                }
            }
            catch (Exception)
            {
            }

			// An empty name from user logic falls back to the file name of the possibly
			// watermarked path.
			if (!string.IsNullOrEmpty(retVal))
			{
				return retVal;
			}

			return Path.GetFileName(refFilePath);
		}

		protected virtual int GetGlobalAttachmentCount()
		{
			return 0;
		}

		protected virtual int GetQuestionAttachmentCount(ExecuteQuestion inCurrent, string inIterationValue)
		{
			return 0;
		}

		protected virtual string AddImageWatermarks(string inFilePath, string inAdditionalText)
		{
			return inFilePath;
		}

		/// <summary>
		/// Default does not store anything and reports failure with a null error; derived engines
		/// add the file to the subject's attachments.
		/// </summary>
		protected virtual bool HandleAttachmentAddToCollection(string inFilePath, string inName, string inDescription, int inQuestionID, SurveyToGo.ServerClientEnums.eAttachmentType? inType, ref int refFlags, int inIterationID, string inIterationValue, string inExtraInfo, out string outError)
		{
			outError = null;
			return false;
		}

		/// <summary>
		/// Without user logic the proposed name passes through unchanged; otherwise user logic may
		/// replace it, receiving -1 as the question index when no question is set.
		/// </summary>
		protected virtual string CallGetAttachmentName(string inName, string inFilePath, ExecuteQuestion qCurr, int globalAttachmentCount, int questionAttahcmentCount, SurveyToGo.UserLogic.Interfaces.eAttachmentType inType)
		{
			if (this.UserLogic != null)
			{
				inName = this.UserLogic.OnGetAttachmentNameEx(qCurr != null ? qCurr.mIdx : -1, inFilePath, inName, questionAttahcmentCount, globalAttachmentCount, inType);
			}

			return inName;
		}

		public virtual eUploadOfStoppedInterviewStatus CallUploadOfStoppedInterview()
		{
			eUploadOfStoppedInterviewStatus retVal = default(eUploadOfStoppedInterviewStatus);
			if (this.UserLogic != null)
			{
				retVal = this.UserLogic.OnUploadOfStoppedInterview();
			}

			return retVal;
		}

		/// <summary>
		/// Returns null both when there is no user logic and when user logic names the current
		/// question again, so the caller treats "same question" like "no sink".
		/// </summary>
		protected virtual ExecuteQuestion CallGetAttachmentSinkQuestion(ExecuteQuestion qCurr, string inFilePath, string inName, bool inIsSilentRecording)
		{
			ExecuteQuestion retVal = null;
			if (this.UserLogic != null)
			{
				int newQuesIdIdx = this.UserLogic.OnGetAttachmentSinkQuestion(qCurr != null ? qCurr.mIdx : -1, inFilePath, inName, inIsSilentRecording);
				if (qCurr == null || qCurr.mIdx != newQuesIdIdx)
				{
					retVal = this.GetQuestionByIdx(newQuesIdIdx, true);
				}
			}

			return retVal;
		}

        public virtual bool AttachLinkToSubject(string inURL, string inDescription, string inName, bool inLinkToQuestion, int inQuestionID, string inExt, string inExtraInfo, out string outError)
        {
			outError = string.Empty;
            return false;
        }

		#endregion
		#region file system
		public virtual ISerial GetSerial(string inPort)
		{
			return null;
		}

		public virtual ISerial TryGetSerial(string inPort)
		{
			return null;
		}

		public virtual eULSupportFlags GetSupportFlags()
		{
			return default(eULSupportFlags);
		}

		public virtual string GetUserFile(bool inOpen, string inPrompt)
		{
			return null;
		}

		public virtual string[] GetUserFiles(bool inOpen, string inPrompt)
		{
			return null;
		}

		/// <summary>
		/// True only when the survey accepts multimedia and has not hidden the collect-multimedia
		/// option.
		/// </summary>
		public bool BaseShowCollectMM
		{
			get
			{
				return mSurvey.EffetiveAcceptMultimedia && !mSurvey.DoNotShowCollectMultiMedia;
			}
		}

		bool IUserLogicSurveyInterface.ShowAddUserAttachment
		{
			get
			{
				return mSurvey.EffetiveAcceptMultimedia && this.GetIsShowAttachOptionEnabled();
			}
			// Ignored when the survey does not accept multimedia, which also forces the getter to
			// false.
			set
			{
				if (mSurvey.EffetiveAcceptMultimedia)
				{
					this.SetIsShowAttachOptionEnabled(value);
				}
			}
		}

		public bool SubjectMarkedForAutoBackcheck
		{
			get
			{
				return this.CurrentSubject.MarkedForAutoBackcheck;
			}
			// Writes and logs only on an actual change, so setting the same value twice leaves one
			// log line.
			set
			{
				if (this.CurrentSubject.MarkedForAutoBackcheck != value)
				{
					this.CurrentSubject.MarkedForAutoBackcheck = value;
					this.DoEmulatorMessage("MarkedForAutoBackcheck value changed to " + value.ToString());
				}
			}
		}

		public virtual bool GetIsShowAttachOptionEnabled()
		{
			return false;
		}

		public virtual void SetIsShowAttachOptionEnabled(bool inEnable)
		{
		}

		public virtual string CreateFile(string inDir)
		{
			return null;
		}

		public virtual string[] GetAttachments()
		{
			return null;
		}

		public virtual string[] GetAttachmentNames()
		{
			return null;
		}

		public virtual string GetAttachmentByName(string inName)
		{
			return null;
		}

		public virtual bool RemoveAttachment(string inPath, string inExtraInfo)
		{
			return false;
		}

		public virtual bool RunProcess(string inProcName, string inParams)
		{
			return false;
		}

		public virtual bool RunFile(string inProcName, string inParams)
		{
			return false;
		}
		#endregion

		#region Intents
		public virtual IIntentInfo CreateIntentInfo()
		{
			// The default intent info is a UserLogicImpl.FakeIntentInfo, and StartIntent then
			// returns false.
			return new UserLogicImpl.FakeIntentInfo();
		}

		public virtual bool StartIntent(string inTicket, IIntentInfo inInfo)
		{
			return false;
		}
		#endregion

		#region GPS
		public bool GetSubjectHasFakeLocation()
		{
			if (mCurrSubject == null)
			{
				return false;
			}

			return mCurrSubject.HasFakeGPS;
		}

		public ISimpleCoordinates CreateCoordinates(double inLongitude, double inLatitude, string inAddress)
		{
			return new SimpleCoordinatesImpl(new DegreesMinutesSeconds(inLongitude), new DegreesMinutesSeconds(inLatitude), inAddress, false);
		}

		public ISimpleCoordinates CreateCoordinates(int inLongDegrees, int inLongMinutes, double inLongSeconds, int inLatDegrees, int inLatMinutes, double inLatSeconds, string inAddress)
		{
			return new SimpleCoordinatesImpl(new DegreesMinutesSeconds(inLongDegrees, inLongMinutes, inLongSeconds), new DegreesMinutesSeconds(inLatDegrees, inLatMinutes, inLatSeconds), inAddress, false);
		}

		/// <summary>
		/// Without a subject or a recorded position this returns default-constructed coordinates
		/// rather than null; the fake-GPS mark is copied from the subject.
		/// </summary>
		public ISimpleCoordinates GetSubjectGPSCoordinates()
		{
			ISimpleCoordinates retVal = null;
			if (mCurrSubject != null && mCurrSubject.HasPosition)
			{
				retVal = new SimpleCoordinatesImpl(new DegreesMinutesSeconds(mCurrSubject.Longitude), new DegreesMinutesSeconds(mCurrSubject.Latitude), null, mCurrSubject.HasFakeGPS);
			}
			else
			{
				retVal = new SimpleCoordinatesImpl();
			}

			return retVal;
		}

		/// <summary>
		/// Invalid coordinates or no current subject are ignored. The location counts as set by the
		/// user, with source "Survey Script", so automatic GPS updates are disabled and the stale
		/// and accuracy quality-control checks are skipped.
		/// </summary>
		public virtual void SetSubjectGPSCoordinates(ISimpleCoordinates inCoordinates)
		{
			if (inCoordinates.IsValid && mCurrSubject != null)
			{
				this.SetCurrentSubjectGPSLocation(true, new SimpleLocation(inCoordinates), "Survey Script", false, false);
			}
		}

		/// <summary>
		/// Rounds the caller's location object in place, with Utils.Round and the survey's accuracy
		/// value, so every later use of the same object sees the rounded coordinates.
		/// </summary>
		public void GDPRHandleLocation(ILocation inLocation, bool inShouldLog = true)
		{
			if (mSurvey.GDPRLimitGPSAccuracy)
			{
				inLocation.Longitude = Utils.Round(inLocation.Longitude, mSurvey.GDPRLimitGPSAccuracyValue);
				inLocation.Latitude = Utils.Round(inLocation.Latitude, mSurvey.GDPRLimitGPSAccuracyValue);

				if (inShouldLog)
				{
					this.DoEmulatorMessage("Limiting GPS Accuracy due to GDPR Settings");
				}
			}
		}

		/// <summary>
		/// Default accepts every location as real; derived engines can detect mock-location apps
		/// and report the app name through outFakeApp.
		/// </summary>
		public virtual bool ShouldSetLocation(ILocation inLocation, RefObject<bool> outIsFake, RefObject<string> outFakeApp)
		{
			outIsFake.argvalue = false;
			outFakeApp.argvalue = string.Empty;
			return true;
		}

		public virtual void HandleFakeLocation(ILocation inLocation, string inFakeApp)
		{ 
		}

		/// <summary>
		/// Applies a location to the current subject and updates its GPS quality-control flags. Any
		/// exception, including a missing subject, is ignored and leaves the subject partly
		/// updated.
		/// </summary>
		public void InnerSetSubjectLocation(ILocation inLocation, bool inClear, bool isSetByUser, bool inInitial)
		{
			try
			{
				// Clearing removes the position and both GPS flags unconditionally.
				if (inClear)
				{
					mCurrSubject.ClearSubjectGPSLocation();
					QCUtils.ClearSubjectFlag(eQualityControlFlagNew.ByGPSTimeDifferenceStale, this);

					QCUtils.ClearSubjectFlag(eQualityControlFlagNew.ByGPSAccuracy, this);
				}
				else
				{
					string timeDiffMessage = string.Empty;
					// Only automatic locations are tested for staleness. A stale one is flagged
					// and its accuracy is not checked; the log line is written only when the flag
					// was not already set.
					if (!isSetByUser && IsStaleLocation(inLocation, this.Survey.GDPRLimitGPSAccuracyValueOrDefault, out timeDiffMessage))
					{
						try
						{
							if (!Utils.IsFlagSet(this.mCurrSubject.QualityControlFlagNew, (long)eQualityControlFlagNew.ByGPSTimeDifferenceStale))
							{
								this.DoEmulatorMessage("QCFlag - ByGPSTimeDifferenceStale changed to true");
							}

							QCUtils.FlagByGPSTimeDifferenceStale(timeDiffMessage, this);
						}
						catch (Exception)
						{
						}
					}
					else
					{
						if (Utils.IsFlagSet(this.mCurrSubject.QualityControlFlagNew, (long)eQualityControlFlagNew.ByGPSTimeDifferenceStale))
						{
							if (isSetByUser)
							{
								this.DoEmulatorMessage("Subject location was set from user Logic - QCFlag - ByGPSTimeDifferenceStale changed to false");
							}
							else
							{
								this.DoEmulatorMessage("QCFlag - ByGPSTimeDifferenceStale changed to false");
							}
						}

						// A fresh or user-set location clears any stale flag before the accuracy
						// check.
						QCUtils.ClearSubjectFlag(eQualityControlFlagNew.ByGPSTimeDifferenceStale, this);
						try
						{
							// A threshold of -1 turns the accuracy check off; otherwise an
							// automatic fix less accurate than the threshold is flagged, e.g.
							// accuracy 80 against threshold 50. User-set locations never raise
							// this flag.
							if (!isSetByUser && this.mSurvey.FlagGPSAccuracyThreshold != -1 && inLocation.Accuracy > this.mSurvey.FlagGPSAccuracyThreshold)
							{
								if (!Utils.IsFlagSet(this.mCurrSubject.QualityControlFlagNew, (long)eQualityControlFlagNew.ByGPSAccuracy))
								{
									this.DoEmulatorMessage("QCFlag - ByGPSAccuracy changed to true");
								}
								QCUtils.FlagByGPSAccuracy(string.Format("Location Accuracy does not meet survey defined threshold, LocationAccuracy[{0}], SurveyThreshold[{1}], Latitude[{2}], Longitude[{3}] Provider[{4}]",
									inLocation.Accuracy, this.mSurvey.FlagGPSAccuracyThreshold, inLocation.Latitude, inLocation.Longitude, inLocation.Provider), this);
							}
							else
							{
								// The accuracy flag is cleared and logged only if it was set, so
								// repeated good fixes log nothing.
								if (Utils.IsFlagSet(this.mCurrSubject.QualityControlFlagNew, (long)eQualityControlFlagNew.ByGPSAccuracy))
								{
									QCUtils.ClearSubjectFlag(eQualityControlFlagNew.ByGPSAccuracy, this);
									if (isSetByUser)
									{
										this.DoEmulatorMessage("Subject location was set from user Logic - QCFlag - ByGPSAccuracy changed to false");
									}
									else
									{
										this.DoEmulatorMessage("QCFlag - ByGPSAccuracy changed to false");
									}
								}
							}
						}
						catch (Exception)
						{
						}
					}

					mCurrSubject.SetLocation(inLocation.Longitude, inLocation.Latitude);
					// Surveyor measurements are taken only from the initial automatic fix, never
					// from user-set locations.
					if (!inClear && !isSetByUser && inInitial)
					{
						this.HandleSurveyorMeasurements(this.mCurrSubject, inLocation, inInitial);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		protected virtual bool IsStaleLocation(ILocation inLocation, int inLimitedAccuracy, out string outMessage)
		{
			outMessage = null;
			return false;
		}

		/// <summary>
		/// Sets the subject's location from any source. GDPR rounding runs first, so the stored
		/// position and the location log both hold the rounded values. Automatic updates are
		/// disabled for a user-set location whether or not it is accepted.
		/// </summary>
		public void SetCurrentSubjectGPSLocation(bool inIsSetByUser, ILocation inLocation, string inSource, bool inIsPII, bool inInitial)
		{
			RefObject<bool> isFakeRef = new RefObject<bool>(false);
			RefObject<string> fakeAppRef = new RefObject<string>(null);

			this.GDPRHandleLocation(inLocation);

			this.mCurrSubject.DisableAutomaticGPSUpdates = inIsSetByUser;
			if (ShouldSetLocation(inLocation, isFakeRef, fakeAppRef))
			{
				InnerSetSubjectLocation(inLocation, false, inIsSetByUser, inInitial);
				mCurrSubject.SetLocation(inLocation.Longitude, inLocation.Latitude);
				// The location counts as personal data if the caller says so or the survey marks
				// all subject locations that way.
				mCurrSubject.LocationIsPII = inIsPII || this.mSurvey.GDPRSubjectLocationIsPII;

				AddLocationLog(LocationLogEntry.eLocationLogAction.SubjectLocationWasSet, inSource, inLocation);
			}
			else
			{
				// A rejected location is logged as not set, marks the subject as having fake GPS
				// and is passed to HandleFakeLocation; the subject's position is left unchanged.
				this.AddLocationLog(LocationLogEntry.eLocationLogAction.SubjectLocationWasNotSet, inSource + ": location is from a mock locations app", inLocation);

				string logMessage = string.Format("Did not set fake GPS location from application [{0}]: Latitude[{2:F7}], Longitude[{1:F7}], ",
					fakeAppRef.argvalue, inLocation.Longitude, inLocation.Latitude);

				this.DoEmulatorMessage(logMessage);
				this.mCurrSubject.HasFakeGPS = true;
				this.HandleFakeLocation(inLocation, fakeAppRef.argvalue);
			}
		}

        public virtual ICoordinates GetGPSCoordinates()
        {
            return null;
        }

        public virtual IGPSInfo GetGPSInfo()
        {
            return null;
        }

		public virtual bool GPSOpen
		{
			get
			{
				return false;
			}
		}

		public virtual bool IsAirplaneModeEnabled
		{
			get
			{
				return false;
			}
		}

		public virtual bool IsLocationServicesEnabled
		{
			get
			{
				return false;
			}
		}

		public virtual void ShowLocationServicesSettings()
		{
		}

		public virtual bool OpenGPS()
		{
			return false;
		}

		public virtual bool CloseGPS()
		{
			return false;
		}
		#endregion

		public virtual void ShowCamera()
		{
		}

		public virtual void Sleep(int inMilliSeconds)
		{
		}

		public virtual void Prompt(string inPrompt)
		{
		}

		public virtual void AsyncAsk(string inTicket, string inPrompt, eAskButtons inButtons)
		{
		}

		public virtual eAskResult Ask(string inPrompt, eAskButtons inButtons)
		{
			return default(eAskResult);
		}

        /// <summary>
        /// Finds the custom action whose name matches the trimmed input ignoring case, takes the
        /// first match and runs it by ID. Null, blank or unknown names do nothing.
        /// </summary>
        public void DoCustomAction(string inActionName)
        {
            if (inActionName != null && inActionName.Trim() != string.Empty)
            {
                CustomActionHeader header = null;
                inActionName = inActionName.Trim();
                foreach (CustomActionHeader head in this.CustomActionHeaders)
                {
                    if (string.Compare(head.Name, inActionName, true) == 0)
                    {
                        header = head;
                        break;
                    }
                }

                if (header != null)
                {
                    this.DoAction(header.ID);
                }
            }
        }

		#region Child Surveys
		/// <summary>
		/// Returns -1 when no child survey has that button text; otherwise the derived engine's
		/// result.
		/// </summary>
		public int FillListFromChildSurveys(IListSource ioList, string inChildName, bool inIncludeComplete, bool inIncludeIncomplete)
		{
			int retVal = -1;

			ChildSurvey child = this.GetChildSurveyByName(inChildName);
			if (child != null)
			{
				retVal = this.DoFillListFromChildSurveys(ioList, child.ChildSurveyID, inIncludeComplete, inIncludeIncomplete);
			}

			return retVal;
		}

		protected virtual int DoFillListFromChildSurveys(IListSource ioList, Guid inChildID, bool inIncludeComplete, bool inIncludeIncomplete)
		{
			return -1;
		}

		public virtual int FillListFromChildSurveysNames(IListSource ioList)
		{
			return -1;
		}

		/// <summary>
		/// The cancel flag and created subject from DoStartChildSurvey are discarded; only success
		/// is returned.
		/// </summary>
		public bool StartChildSurvey(string inChildName, IVariablesRO inVars)
		{
			bool retVal = false;
			ChildSurvey child = this.GetChildSurveyByName(inChildName);
			if (child != null)
			{
				bool cnlRef;
				Subject subRef;
				retVal = DoStartChildSurvey(child.ChildSurveyID, inVars, out cnlRef, out subRef);
			}

			return retVal;
		}

        public void MoveToChildSurvey(string inChildName, IVariablesRO inVars, int inQuesIndex)
        {
            this.DoMoveToChildSurvey(this.GetChildSurveyByName(inChildName), inVars, inQuesIndex);
        }

        public void MoveToChildSurvey(Guid inChildSurveyID, IVariablesRO inVars, int inQuesIndex)
        {
            this.DoMoveToChildSurvey(this.GetChildSurveyByID(inChildSurveyID), inVars, inQuesIndex);
        }

        /// <summary>
        /// Marks the current subject as having a follow-up child, records which child survey
        /// follows and stops the subject at inQuesIndex. The variables are copied into
        /// mOutputParams before stopping, so they are in place when the subject stops; null
        /// variables clear any earlier ones. A null child does nothing.
        /// </summary>
        private void DoMoveToChildSurvey(ChildSurvey inChild, IVariablesRO inVars, int inQuesIndex)
        {
			if (inChild != null)
			{
                CurrentSubject.HasFollowupChild = true;
				CurrentSubject.CustomColumns.SetGuid(SubjectCustomColumns.eColumns.FollowupSurveyID, inChild.ChildSurveyID);

                if (inVars != null)
                {
                    mOutputParams = new VariableInfo(false);
                    foreach (string name in inVars.Names)
                    {
                        mOutputParams[name] = inVars[name];
                    }
                }
                else
                {
                    mOutputParams = null;
                }

                this.StopSubject(inQuesIndex);
			}
		}

		public void DeleteChildSurvey(string inChildName, int inSubjectID)
		{
			ChildSurvey child = this.GetChildSurveyByName(inChildName);
			if (child != null)
			{
				DoDeleteChildSurvey(child.ChildSurveyID, inSubjectID);
			}
		}

		public bool EditChildSurvey(string inChildName, int inSubjectID, IVariablesRO inExternalParams)
		{
			bool retVal = false;
			ChildSurvey child = this.GetChildSurveyByName(inChildName);
			if (child != null)
			{
				bool cnlRef;
				Subject subRef;
				retVal = DoEditChildSurvey(child.ChildSurveyID, inSubjectID, inExternalParams, out cnlRef, out subRef);
			}

			return retVal;
		}

        private ChildSurvey GetChildSurveyByID(Guid inChildID)
        {
            ChildSurvey retVal = null;
            foreach (ChildSurvey child in this.Survey.ChildSurveys)
            {
                if(child.ChildSurveyID == inChildID)
                {
                    retVal = child;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Child surveys are matched on their button text, trimmed and ignoring case; the first
        /// match wins and null or blank input returns null.
        /// </summary>
        private ChildSurvey GetChildSurveyByName(string inChildName)
        {
            ChildSurvey retVal = null;
            if (inChildName != null && inChildName.Trim() != string.Empty)
            {
                inChildName = inChildName.Trim();
                foreach (ChildSurvey child in this.Survey.ChildSurveys)
                {
                    if (string.Compare(child.ButtonText, inChildName, true) == 0)
                    {
                        retVal = child;
                        break;
                    }
                }
            }

            return retVal;
        }

		/// <summary>
		/// An unknown name returns an empty array rather than null.
		/// </summary>
		public int[] GetChildSurveys(string inChildName, bool inComplete, bool inIncomplete)
		{
			int[] retVal = null;
			ChildSurvey child = this.GetChildSurveyByName(inChildName);
			if (child != null)
			{
				retVal = DoGetChildSurveys(child.ChildSurveyID, inComplete, inIncomplete);
			}
			else
			{
				retVal = new int[0];
			}

			return retVal;
		}

		/// <summary>
		/// A blank or null name asks for the count with Guid.Empty; an unknown name gives 0 without
		/// calling DoGetChildSurveyCount.
		/// </summary>
		public int GetChildSurveyCount(string inChildName)
		{
			int retVal = 0;

			if (inChildName != null && inChildName.Trim() != string.Empty)
			{
				ChildSurvey child = this.GetChildSurveyByName(inChildName);
				if (child != null)
				{
					retVal = DoGetChildSurveyCount(child.ChildSurveyID);
				}
			}
			else
			{
				retVal = DoGetChildSurveyCount(Guid.Empty);
			}

			return retVal;
		}

		public IChildSurveyResult GetChildSurvey(int inChildID)
		{
			return DoGetChildSurvey(inChildID);
		}

		protected virtual IChildSurveyResult DoGetChildSurvey(int inChildID)
		{
			return null;
		}

		protected virtual int[] DoGetChildSurveys(Guid inSurveyID, bool inComplete, bool inIncomplete)
		{
			return new int[0];
		}

		protected virtual int DoGetChildSurveyCount(Guid inSurveyID)
		{
			return 0;
		}

		protected virtual bool DoStartChildSurvey(Guid inSurveyID, IVariablesRO inExternalParams, out bool outCanceled, out Subject outSubject)
		{
            outCanceled = false;
            outSubject = null;
            return false;
		}

		protected virtual bool DoEditChildSurvey(Guid inSurveyID, int inSubjectID, IVariablesRO inExternalParams, out bool outCanceled, out Subject outSubject)
		{
            outCanceled = false;
            outSubject = null;
			return false;
		}

		protected virtual void DoDeleteChildSurvey(Guid inSurveyID, int inSubjectID)
		{
		}
		#endregion

		/// <summary>
		/// One question per page when no survey is loaded.
		/// </summary>
		protected virtual int GetNumberOfQuestionsInPage()
		{
			if (this.mSurvey != null)
			{
				return this.mSurvey.NumOfQuestionsInPage;
			}

			return 1;
		}

		/// <summary>
		/// Builds the item list for a list question and picks how it is shown. Sources are tried in
		/// a fixed order: user-logic list, location list, subject store, store, then the question's
		/// own list source. An exception from any source is ignored and treated as no list.
		/// </summary>
		public virtual SimpleDataList GetDataList(ExecuteQuestion inQuestion, out eAmericanRenderMode outRenderMode)
		{
			outRenderMode = eAmericanRenderMode.Combo;
			SimpleDataList retVal = null;

			this.SetLastError(string.Empty);

			STGListItem[] uLList = null;
			try
			{
				Question lQuestion = inQuestion.LogicQuestion;
				if (lQuestion.ListSourceUL)
				{
					uLList = this.mUserLogic.GetListSource(lQuestion.ListSourceID, lQuestion.mIdx);
				}
				else if (lQuestion.ListSourceLocation)
				{
					uLList = this.mUserLogic.GetLocationList();
				}
				else if (lQuestion.ListSourceSubjectStore)
				{
					uLList = this.mUserLogic.GetSubjectStoreList();
				}
				else if (lQuestion.ListSourceStore)
				{
					uLList = this.mUserLogic.GetStoreList(lQuestion.ListSourceID);
				}
				else
				{
					retVal = GetDataListUser(lQuestion.ListSource, lQuestion.ListDisplay, lQuestion.ListValue);
				}
			}
			catch
			{
			}

			// The user-logic error is shown only when user logic returned an empty list or nothing
			// at all; a list from the question's own source never prompts.
			bool shouldPrompt = false;
			if (retVal == null)
			{
				if (uLList != null)
				{
					shouldPrompt = uLList.Length == 0;
					retVal = new SimpleDataList(uLList);
				}
				else
				{
					shouldPrompt = true;

					retVal = new SimpleDataList();
					retVal.Items = new SimpleDataListItem[2];
					retVal.Items[0] = new SimpleDataListItem();
					retVal.Items[0].Display = "Disp1";
					retVal.Items[0].Value = "Val1";
					retVal.Items[1] = new SimpleDataListItem();
					retVal.Items[1].Display = "Disp2";
					retVal.Items[1].Value = "Val2";
				}
			}

			if (!string.IsNullOrEmpty(mULLastError) & shouldPrompt)
			{
				this.Prompt(mULLastError);
			}

			// Long lists override the question's render mode. More than 150 items gives Combo
			// unless there are more than 999 or the question asks for List: 500 items with a
			// non-List mode give Combo, 1200 items give List. Up to 150 items keep the question's
			// mode.
			if (retVal != null && retVal.Items != null && retVal.Items.Length > 150)
			{
                outRenderMode = eAmericanRenderMode.Combo;
                if (retVal.Items.Length > 999 || (inQuestion != null && inQuestion.LogicQuestion.AmericanRenderMode == eAmericanRenderMode.List))
                {
                    outRenderMode = eAmericanRenderMode.List;
                }
			}
			else if (inQuestion != null)
			{
				outRenderMode = inQuestion.LogicQuestion.AmericanRenderMode;
			}

			return retVal;
		}

		protected virtual SimpleDataList GetDataListUser(string inListSource, string inListDisplay, string inListValue)
		{
			SimpleDataList retVal = new SimpleDataList();

			retVal.Items = new SimpleDataListItem[2];
			retVal.Items[0] = new SimpleDataListItem();
			retVal.Items[0].Display = "Disp1";
			retVal.Items[0].Value = "Val1";
			retVal.Items[1] = new SimpleDataListItem();
			retVal.Items[1].Display = "Disp2";
			retVal.Items[1].Value = "Val2";

			return retVal;
		}

		/// <summary>
		/// Returns the iteration chapter enclosing inChapterID, then walks up inParentLevel more
		/// iteration levels. A chapter without iteration starts from its nearest iterating parent,
		/// and level 2 climbs two more. Running past the top yields null.
		/// </summary>
		private ExecuteChapter getParentIterationExecuteChapter(int inChapterID, int inParentLevel)
		{
			ExecuteChapter retVal = this.GetChapterByID(inChapterID);
			if (retVal != null)
			{
				if (!retVal.LogicChapter.HasIteration)
				{
					retVal = retVal.ParentIteration;
				}

				if (inParentLevel > 0)
				{
					for (int pCntr = 0; retVal != null && pCntr < inParentLevel; retVal = retVal.ParentIteration, pCntr++)
					{
					}
				}
			}

			return retVal;
		}

		public string CreateMultiIterationsString(int[] inIterations)
		{
			return IntArrayToString(inIterations);
		}

		/// <summary>
		/// Returns -1 when no iteration chapter exists at that level.
		/// </summary>
		public int GetParentIterationIndexUser(int inChapterID, int inParentLevel)
		{
			ExecuteChapter parentIteration = this.getParentIterationExecuteChapter(inChapterID, inParentLevel);
			if (parentIteration != null)
			{
				return parentIteration.LogicChapter.GetIterationIndex(parentIteration.Iteration, true, false);
			}

			return -1;
		}

		/// <summary>
		/// Collects the 1-based iteration numbers from the outermost iteration down to the
		/// requested one. Example: outer iteration 0 and inner iteration 2 give [1, 3] before
		/// conversion to a string. With no iteration chapter the array is empty.
		/// </summary>
		public string GetParentIterationIndexPath(int inChapterID, int inParentLevel)
		{
			ExecuteChapter parentIteration = this.getParentIterationExecuteChapter(inChapterID, inParentLevel);

			List<int> itIndexes = new List<int>();
			for (; parentIteration != null; parentIteration = parentIteration.ParentIteration)
			{
				itIndexes.Insert(0, parentIteration.Iteration + 1);
			}

			return this.CreateMultiIterationsString(itIndexes.ToArray());
		}

		public string GetParentIterationName(int inChapterID, int inParentLevel)
		{
			ExecuteChapter parentIteration = this.getParentIterationExecuteChapter(inChapterID, inParentLevel);
			if (parentIteration != null)
			{
				return parentIteration.LogicChapter.GetIterationName(parentIteration.Iteration, string.Empty);
			}

			return string.Empty;
		}

		/// <summary>
		/// True only when the question-source attachment list is non-null and has at least one
		/// item.
		/// </summary>
		public bool HasQuestionAttachmentsFromSource(ExecuteQuestion inQuestion)
		{
			STGAttachmentItem[] list = this.GetQuestionAttachments(inQuestion, eQuestionAttachmentSourceType.Question);
			return list != null && list.Length != 0;
		}

		/// <summary>
		/// Returns null when the question has no attachment source of the given type (ID -1), when
		/// there is no question, or when user logic throws.
		/// </summary>
		public STGAttachmentItem[] GetQuestionAttachments(ExecuteQuestion inQuestion, eQuestionAttachmentSourceType inType)
		{
			STGAttachmentItem[] uLList = null;

			try
			{
				if (inQuestion != null && inQuestion.LogicQuestion != null)
				{
					int attachSourceID = inQuestion.LogicQuestion.GetAttachmentSourceInfo(inType);
					if (attachSourceID > -1)
					{
						AttachmentSourceParams attParam = new AttachmentSourceParams();
						uLList = this.mUserLogic.GetAttachmentSource(attachSourceID, inQuestion.mIdx, attParam, inQuestion.IterationID, inQuestion.LogicChapter.ID);
					}
				}
			}
			catch
			{
			}

			return uLList;
		}

		/// <summary>
		/// Unknown question indexes count as included; a known question is excluded only when its
		/// current answer is marked not for scoring.
		/// </summary>
		public bool IsQuestionIncludedInScores(int inQuestionIdx)
		{
			bool retVal = true;

			ExecuteQuestion eq = this.GetQuestionByIdx(inQuestionIdx, true);
			if (eq != null)
			{
				retVal = !eq.CurrSubjectAnswer.DoNotUseForScore;
			}

			return retVal;
		}
	}
}
