/*
 * Drives page navigation for a question form. The navigator's index-change handler asks the survey
 * engine to move pages, then acts on the returned code by cancelling, filtering, finishing or
 * redrawing the page. Rendering tears down the old question controls, groups the page's questions
 * into render-settings sections split at super-grid boundaries, renders each section into the
 * primary panel and can mirror the page onto a secondary window. A shared page clock (stored time
 * plus the time since mPageEnterTime) drives the minimum-time block on forward moves, the
 * countdown banner and the auto-advance timer. ConfigMinimumTime restarts that clock after each
 * move that goes through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime;

using SurveyToGo.Logic;
using SurveyToGo.Resources;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.Controls;
using SurveyToGo.Pocket.FormsV2;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.PCQuestionsGUI;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.UserLogic;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.Storing;

namespace SurveyToGo.QuestionsGUI
{
	public partial class QuestionFormV2 : BaseForm, ISTGForm, IUIMgr, IExecutionProvider
	{
		# region Navigation

		/// <summary>
		/// Handles every navigator move. A forward request made before the page's minimum time has
		/// passed is rejected at once. Otherwise BeforeUpdatePageIndex and UpdatePageIndex decide
		/// the outcome, and their code picks the cancel, finish, filter or ordinary path. Setting
		/// e.Cancel stops the navigator from moving on its own; the finish path also cancels so
		/// that OnFinish controls what happens next.
		/// </summary>
		private void navigator_IndexChanged(object sender, IdxChangeEventArgs e)
		{
            // The auto-advance timer is stopped first so it cannot fire while this move is
            // handled; ConfigMinimumTime arms it again only if the move goes through.
            mCountUpTimer.Enabled = false;


			// Only forward moves are checked. Example: with a 10 s minimum and 4 s spent on the
			// page, a NewIndex above the current index is cancelled here.
			if (e.NewIndex > mPocketSurvey.CurrentPageIndex &&
				GetTimeOnPage() < mMinimumTimeOnPage)
			{
				string txt = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.ForwardingBeforeMinimumtimeElapsedMessage);
				// An auto-advance move is blocked without a message; a user's forward press shows
				// the configured text, and an empty text shows nothing.
				if (!string.IsNullOrEmpty(txt) &&
					!e.IsAutoAdvance)
				{
					DBLMessageBox.Show(this, txt);
				}

				// The button flags are refreshed even when the move is rejected, so Forward stays
				// hidden while a countdown that hides it is still running.
				e.HideForwardAndFinish = ShouldHideForwardButton();
				e.HideBack = ShouldHideBackButton();
				e.Cancel = true;
				return;
			}

            bool shouldFinishSend = false;

			int resultCode = -1;

            DlgUtil.ResetIdleTime();
            // This result is kept. When it is -6, the page update below is skipped unless this is
            // a Home move that was not cancelled.
            resultCode = mPocketSurvey.BeforeUpdatePageIndex(e);

			// Taken before UpdatePageIndex so the code can tell afterwards whether the page index
			// actually changed.
			int prevPageIndex = mPocketSurvey.CurrentPageIndex;

            if (resultCode != -6 || (e.NavDir == eNavDir.Home && !e.Cancel))
			{
                int updateResult = mPocketSurvey.UpdatePageIndex(e);

				// An update result of -9 redraws the current page at once, before the switch below
				// may draw it again.
				if (updateResult == -9)
				{
					RenderCurrPage();
				}

                // We reupdated the page, check the result code to see if we should change it
                if (prevPageIndex != mPocketSurvey.CurrentPageIndex || resultCode != -6)
                {
                    // Example: BeforeUpdatePageIndex returned -6 on a Home move and the index did
                    // not change, so -6 reaches the switch; if the index changed, the update's own
                    // code is used instead.
                    resultCode = updateResult;
                }
            }

            // Codes -3, -2 and -4 end the interview; every other value, -6 and -9 included, takes
            // the ordinary page path.
            switch(resultCode)
            {
                case -3: // User cancels the survey, or we were sent to the Cancel page
                    {
                        // A message carried on the event is used before the survey's default
                        // cancel text. A non-default message is shown even when the survey turns
                        // off cancel prompts.
                        if (!e.DoNotShowAnyMessage)
                        {
                            if (!string.IsNullOrEmpty(e.Message))
                            {
                                if (e.NonDefaultMessage || !mPocketSurvey.Survey.DoNotPromptAnyMsgOnCancel)
                                {
                                    DBLMessageBox.Show(this, e.Message, ResMgr.AppTitle);
                                }
                            }
                            else if (!mPocketSurvey.Survey.DoNotPromptAnyMsgOnCancel)
                            {
                                string msg = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormSurveyCanceled);
                                if (!string.IsNullOrEmpty(e.QuotaName))
                                {
                                    // The quota name is added in brackets after the default text,
                                    // as "text [quota]".
                                    msg = msg + " [" + e.QuotaName + "]";
                                }
                                DBLMessageBox.Show(this, msg, ResMgr.AppTitle);
                            }
                        }

                        // OnCancel runs only after any message box has been closed.
                        OnCancel(true);

                        // Logging errors are swallowed so they cannot stop the cancel path; when
                        // there is a quota entry, it is written before the cancel entry.
                        try
                        {
                            if (!string.IsNullOrEmpty(e.QuotaName))
                            {
                                SubjectLogManager.AddLog(eSubjectLogAction.QuotaLimitReached, mPocketSurvey, mPocketSurvey.CurrentSubject, e.QuotaFullDetails);
                            }
                            SubjectLogManager.AddLog(eSubjectLogAction.Cancled, mPocketSurvey, mPocketSurvey.CurrentSubject, string.Format("QuestionIndex[{0}], QuestionID[{1}]", mPocketSurvey.GetCurrentSurveyQuestionDisplayIdx(), mPocketSurvey.GetCurrentSurveyQuestionID()));
                        }
                        catch { }
                    }
                    break;
                case -2: // End of the survey, user has pressed the finish button
                    {
                        // Only the log entry is written here; the submission itself waits for
                        // OnFinish at the end of the handler.
                        try { SubjectLogManager.AddLog(eSubjectLogAction.Submitted, mPocketSurvey, mPocketSurvey.CurrentSubject, string.Empty); } catch { }

                        shouldFinishSend = true;
                    }
                    break;
                case -4: // Filtered out
                    {
                        // Same message rules as the cancel path, controlled by
                        // DoNotPromptAnyMsgOnFilter instead.
                        if (!e.DoNotShowAnyMessage)
                        {
                            if (!string.IsNullOrEmpty(e.Message))
                            {
                                if (e.NonDefaultMessage || !mPocketSurvey.Survey.DoNotPromptAnyMsgOnFilter)
                                {
                                    DBLMessageBox.Show(this, e.Message, ResMgr.AppTitle);
                                }
                            }
                            else if (!mPocketSurvey.Survey.DoNotPromptAnyMsgOnFilter)
                            {
                                string msg = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormSurveyFiltered);
                                if (!string.IsNullOrEmpty(e.QuotaName))
                                {
                                    msg = msg + " [" + e.QuotaName + "]";
                                }
                                DBLMessageBox.Show(this, msg, ResMgr.AppTitle);
                            }
                        }

                        // A filtered interview is still submitted, which is why it logs Submitted
                        // with "Was filtered" before the Filtered entry.
                        shouldFinishSend = true;

                        try { 
                            if (!string.IsNullOrEmpty(e.QuotaName))
                            {
                                SubjectLogManager.AddLog(eSubjectLogAction.QuotaLimitReached, mPocketSurvey, mPocketSurvey.CurrentSubject, e.QuotaFullDetails);
                            }
                            SubjectLogManager.AddLog(eSubjectLogAction.Submitted, mPocketSurvey, mPocketSurvey.CurrentSubject, "Was filtered");
                            SubjectLogManager.AddLog(eSubjectLogAction.Filtered, mPocketSurvey, mPocketSurvey.CurrentSubject, string.Empty); 
                        } catch { }
                    }
                    break;
                default:
                    {
                        // The page handling runs only while the index is inside the page range.
                        // Past the end, only the page notification and the index update below run.
                        if (mPocketSurvey.CurrentPageIndex < mPocketSurvey.PagesCount)
                        {
                            // The page did not change (and the code is not -6), or the move was
                            // cancelled. A page that cannot be exited shows its reason, then the
                            // page is redrawn to show validation errors.
                            if ((prevPageIndex == mPocketSurvey.CurrentPageIndex && resultCode != -6) || e.Cancel)
                            // We didn't move to the next page
                            {
                                if (e.CantExitPage)
                                {
                                    // An empty e.Reason falls back to the survey's generic
                                    // cannot-exit text.
                                    DBLMessageBox.Show(this, e.Reason != string.Empty ? e.Reason : UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormCannotExit), ResMgr.AppTitle);

                                    e.Cancel = true;
                                }

                                // Skipped when a refresh was requested. Otherwise the page is
                                // redrawn and the latest error text, if there is any, replaces
                                // e.Reason.
                                if (!e.Refresh)
                                {
                                    RenderCurrPage(); // Render the current page to show show updated errors - might have changed

                                    string msg;
                                    mPocketSurvey.UpdateErrorMessages(out msg);
                                    if (msg != string.Empty)
                                    {
                                        e.Reason = msg;
                                    }
                                }

                            }
                            else
                            {
                                // The page changed. A refresh request, the first page and the last
                                // page always redraw; other pages redraw unless the code is -6.
                                // Answers are recorded in every case.
                                if (e.Refresh || mPocketSurvey.CurrentPageIndex == 0 || mPocketSurvey.CurrentPageIndex == mPocketSurvey.PagesCount - 1)
                                {
                                    // Just re-render the currently displayed controls
                                    RenderCurrPage();
                                }
                                else if (resultCode != -6)
                                {
                                    RenderCurrPage();
                                }

                                // Records the current subject's answers with the "Persistency"
                                // label after each page change that goes through.
                                mPocketSurvey.RecordCurrentSubjectAnswers(false, false, true, false, false, "Persistency");
                            }
                        }

                        // Let the pages know they are being navigated away from
                        if (mPocketSurvey.LastQuesInCurrPage != null)
                        {
                            // The page's last question is notified with the same event whether the
                            // page changed or not.
                            mPocketSurvey.LastQuesInCurrPage.AfterNavigating(e);
                        }

                        // Both values go back to the navigator plus one; for example, a page index
                        // of 2 is reported as 3.
                        e.NewIndex = mPocketSurvey.CurrentPageIndex + 1;
                        e.DisplayIdx = mPocketSurvey.VisiblePageIndex + 1;
                    }
                    break;
            }

			// Only a move that went through restarts the page clock and reloads the new page's
			// minimum and auto-advance times.
			if (!e.Cancel)
			{
				ConfigMinimumTime();
				e.HideForwardAndFinish = ShouldHideForwardButton();
				e.HideBack = ShouldHideBackButton();
			}

            // mIsSubmitPending stops a second OnFinish while a submit is already under way.
            // Cancelling the event leaves the next step to OnFinish.
            if (shouldFinishSend && !mIsSubmitPending)
            {
                e.Cancel = true;
                OnFinish(true, false, "Submit");
            }
		}
        private bool IsSubmitPending
        {
            get { return mIsSubmitPending; }
        }

		#endregion

		#region Time Tracking

		/// <summary>
		/// Freezes the page clock: the span since mPageEnterTime is added to mTimeOnPage and both
		/// timers stop. It is meant to be paired with ResumeTimeCounting, which starts a new span.
		/// </summary>
		public void PauseTimeCounting()
		{
			mCountUpTimer.Enabled = false;
			mCountdownTimer.Enabled = false;
			mTimeOnPage += DateTime.Now - mPageEnterTime;
		}

		public void ResumeTimeCounting()
		{
			// A new span starts now, so the paused time is not counted. Both timers are then armed
			// again from the time still left.
			mPageEnterTime = DateTime.Now;
			UpdateAutoAdvanceControl();
			UpdateCountdownControls();
		}

		/// <summary>
		/// Rebuilds the page's timing rules from its visible questions and starts the page clock
		/// from zero. The minimum is the largest minimum on the page, and auto-advance is the
		/// smallest positive auto-advance. Example: minimums of 5 s and 20 s with auto-advance
		/// settings of 0 and 30 s give a 20 s minimum and a 30 s auto-advance, because 0 counts as
		/// none.
		/// </summary>
		private void ConfigMinimumTime()
		{
			// Find the max of all the visible questions with a MinimumTimeOnQuestion

			mShowCountdownBanner = false;
			mHideForwardButtonOnCountdown = false;
			// MaxValue means no auto-advance; UpdateAutoAdvanceControl and AutoAdvanceTimeReached
			// use exactly this value.
			mAutoAdvanceTimeOnPage = TimeSpan.MaxValue;

			mMinimumTimeOnPage = TimeSpan.Zero;
			var page = mPocketSurvey.CurrPage;
			if (page != null)
			{
				foreach (PocketQuestion pq in page.GetAllQuestions())
				{
					// Hidden questions add no timing rules.
					if (pq.EffectiveVisible)
					{
						var count = TimeSpan.FromSeconds(pq.LogicQuestion.MinimumTimeOnQuestion);
						var autoAdvanceAmount = pq.LogicQuestion.AutoAdvanceTimeOnQuestion > 0 ? TimeSpan.FromSeconds(pq.LogicQuestion.AutoAdvanceTimeOnQuestion) : TimeSpan.MaxValue;

						if (count > mMinimumTimeOnPage)
						{
							mMinimumTimeOnPage = count;
						}
						if (autoAdvanceAmount < mAutoAdvanceTimeOnPage)
						{
							mAutoAdvanceTimeOnPage = autoAdvanceAmount;
						}

						// The banner and hide-Forward flags are OR-ed across questions that have a
						// positive minimum, so one question asking for the banner shows it for the
						// whole page.
						if (pq.LogicQuestion.MinimumTimeOnQuestion > 0)
						{
							mShowCountdownBanner |= !pq.LogicQuestion.HideMinimumTimeCountdownBanner;
							mHideForwardButtonOnCountdown |= !pq.LogicQuestion.ShowForwardButtonBeforeMinimumTimeHasElapsed;
						}
					}
				}
			}

			// The clock is reset only after the loop, so the two update calls below arm their
			// timers with the full durations.
			mTimeOnPage = TimeSpan.Zero;
			mPageEnterTime = DateTime.Now;
			mCountdownTimer.Enabled = false;
			mCountUpTimer.Enabled = false;
			labelCountdown.Visible = false;
			UpdateAutoAdvanceControl();
			UpdateCountdownControls();
		}

		/// <summary>
		/// Shows or hides the countdown based on the minimum time still left. While time remains,
		/// the countdown timer runs and the label, if the banner is wanted, shows the formatted
		/// remaining time. At zero, both are turned off. The navigation buttons are refreshed each
		/// time, so Forward can reappear once the minimum has passed.
		/// </summary>
		private void UpdateCountdownControls()
		{
			TimeSpan remainingTime = mMinimumTimeOnPage - GetTimeOnPage();
			if (remainingTime <= TimeSpan.Zero)
			{
				labelCountdown.Visible = false;
				mCountdownTimer.Enabled = false;
			}
			else
			{
				labelCountdown.Visible = mShowCountdownBanner;
				mCountdownTimer.Enabled = true;

				string txt = string.Format(UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionMinimumTimeCountdownMessageFormat),
					TimeSpanToString(remainingTime));


				labelCountdown.Text = txt;
			}

			UpdateNavigationButtonVisibility();
		}

		/// <summary>
		/// Sets mCountUpTimer to the auto-advance time still left. Example: a 30 s auto-advance
		/// with 12 s already spent sets Interval to 18000 ms. Nothing is armed when there is no
		/// auto-advance or the time has already passed.
		/// </summary>
		private void UpdateAutoAdvanceControl()
		{
			if (mAutoAdvanceTimeOnPage != TimeSpan.MaxValue)
			{
				var remainingTime = mAutoAdvanceTimeOnPage - GetTimeOnPage();
				if (remainingTime > TimeSpan.Zero)
				{
					mCountUpTimer.Interval = (int)remainingTime.TotalMilliseconds;
					mCountUpTimer.Enabled = true;
				}
			}
		}

		private void AutoAdvanceTimeReached()
		{
			// Works only while the timer is still running, so a call after an answer or a move has
			// turned it off is ignored. The auto-advance time is cleared so it is not armed again,
			// and timerAutoForward takes over the move.
			if (mCountUpTimer.Enabled)
			{
				mCountUpTimer.Enabled = false;
				mAutoAdvanceTimeOnPage = TimeSpan.MaxValue;

				timerAutoForward.Enabled = true;

				if (mPocketSurvey != null)
				{
					mPocketSurvey.DoEmulatorMessage("Auto-Advance time reached");
				}
			}
		}

		/// <summary>
		/// Any answer change on the page turns auto-advance off for the rest of that page, until
		/// ConfigMinimumTime sets it again.
		/// </summary>
		private void question_UpdateAnswered_DisableAutoAdvance(object sender, EventArgs e)
		{
            mCountUpTimer.Enabled = false;
            mAutoAdvanceTimeOnPage = TimeSpan.MaxValue;
		}

		private void UpdateNavigationButtonVisibility()
		{
			navigator.HideForwardUL = ShouldHideForwardButton();
			navigator.HideBackUL = ShouldHideBackButton();
		}

		/// <summary>
		/// Forward is hidden when the survey asks, when mHideForwardButtonUL is set, or while a
		/// countdown that hides Forward is still running; a zero minimum never hides it through the
		/// countdown.
		/// </summary>
		private bool ShouldHideForwardButton()
		{
			return mPocketSurvey.HideForward ||
				   mHideForwardButtonUL ||
				   (mHideForwardButtonOnCountdown &&
					mMinimumTimeOnPage > TimeSpan.Zero &&
					GetTimeOnPage() < mMinimumTimeOnPage);
		}

		private bool ShouldHideBackButton()
		{
			return mHideBackButtonUL;
		}

		/// <summary>
		/// Formats time with survey texts. From one minute up, the text gets whole minutes and the
		/// seconds left over, so 90.4 s gives 1 and 30. Under a minute, seconds are rounded up, so
		/// 4.2 s gives 5 and the display never shows 0 while time remains.
		/// </summary>
		private string TimeSpanToString(TimeSpan inSpan)
		{
			string result;
			if (inSpan.TotalMinutes >= 1)
			{
				result = string.Format(UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.TimeSpanMinutes),
					(int)inSpan.TotalMinutes,
					inSpan.Seconds);
			}
			else
			{
				result = string.Format(UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.TimeSpanSeconds),
				(int)Math.Ceiling(inSpan.TotalSeconds));
			}

			return result;
		}

		/// <summary>
		/// The stored time plus the span since mPageEnterTime.
		/// </summary>
		public TimeSpan GetTimeOnPage()
		{
			return mTimeOnPage + (DateTime.Now - mPageEnterTime);
		}
		# endregion

		public void LeaveForm()
		{
			// Leaving without an argument counts as a cancelled exit.
			LeaveForm(true);
		}

		/// <summary>
		/// Shuts the session down when leaving. With a survey loaded, it stops recording, logs the
		/// duration, finishes the survey and unlinks this form. A cancelled exit for a stored
		/// subject also flags the subject and saves pending silent recordings. Controls, the serial
		/// handler, the secondary window and the display-settings handler are then released, with
		/// or without a survey.
		/// </summary>
		public void LeaveForm(bool inWasCanceled)
		{
			if (mPocketSurvey != null)
			{
                if (mPocketSurvey.SoundRec != null && mPocketSurvey.SoundRec.Recording)
                {
                    mPocketSurvey.SoundRec.StopAll();
                }

                cswavrec.RecordingManager.Instance.ClearRecorder(false);

				mPocketSurvey.StopClientDuration();
				mPocketSurvey.AddSurveyDuration(SurveyDurationLog.eSurveyDurationAction.LeaveSurvey);
				mPocketSurvey.FinishSurvey();
				mPocketSurvey.QuestionForm = null;

				//Append a subject flag for a 'save and exit' action
				try
				{
					// Subjects whose ID is -1 are not flagged, and their recordings are not saved.
					if (inWasCanceled &&
						mPocketSurvey.CurrentSubject != null &&
						mPocketSurvey.CurrentSubject.ID != -1)
					{
						mPocketSurvey.CurrentSubject.WasStoppedWithoutSave = true;
						Pocket.ResultsDAL.DAL.AppendSubjectFlag(mPocketSurvey.CurrentSubject, eSubjectFlags.WasStoppedWithoutSave);

						if (Pocket.MuMeHolder.MultiMedia.CurrCollection != null)
						{
							foreach (Pocket.MuMeHolder.CollectionItem ci in Pocket.MuMeHolder.MultiMedia.CurrCollection)
							{
								//only save silent-rec items that haven't been saved and that aren't lorbenixRandoms
								if (!ci.IsSaved &&
									ci.IsSilentRecording &&
									!ci.IsLorbenixRandom)
								{
									// VerifyItem may return null; then nothing is attached for
									// that item.
									MultimediaItem mmItem = Pocket.MuMeHolder.VerifyItem(ci,
										mPocketSurvey.CurrentSubject.ID,
										mPocketSurvey.UsableSurveyID,
										mPocketSurvey.CurrentSubject.GetDisplayDeviceIndex(),
										string.Empty,
										-1,
										true);

									if (mmItem != null)
									{
										Pocket.ResultsDAL.DAL.AddSingleAttachment(mmItem);
									}
								}
							}
						}

					}
				}
				catch (Exception)
				{
				}
			}

			DetachAllQuestions();

			SerialCollection.Instance.SerialEvent -= Instance_SerialEvent;

            if (mSecondaryWindow != null)
            {
                mSecondaryWindow.Close();
                mSecondaryWindow = null;
            }

			// Wrapped so a failure while unsubscribing cannot escape LeaveForm.
			try
			{
				Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
			}
			catch {}
		}

        /// <summary>
        /// Resizes each question control to the panel width minus 30 pixels and redraws it. This
        /// happens only in Regular mode and only while mNotInRenderCurrPage is true, that is,
        /// outside RenderCurrPage; Table and SuperGrid layouts are left as they are.
        /// </summary>
        private void SetQuestionControlsWidths(RenderSettings inSettings)
        {
            if (inSettings.PocketSurvey != null && mNotInRenderCurrPage)
            {
                switch (inSettings.RenderMode)
                {
                    case eRenderMode.Table: break;
                    case eRenderMode.SuperGrid: break;
                    case eRenderMode.Regular:
                        {
                            foreach (QuestionControl qc in inSettings.QuestionControls)
                            {
                                qc.Width = inSettings.ParentPanel.Width - 30;
                                qc.ReRender();
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Releases each section in mPrimarySettingsList, then mPrimarySettings and
        /// mSecondarySettings, then empties the list. A failure in the list loop skips the
        /// remaining list entries, but the two fixed settings are still cleared. When
        /// mPrimarySettings is also in the list, clearing it a second time finds its collections
        /// already empty.
        /// </summary>
        public void DetachAllQuestions()
        {
            try
            {
                foreach (RenderSettings rs in mPrimarySettingsList)
                {
                    DetachAllQuestions(rs);
                }
            }
            catch { }

            DetachAllQuestions(mPrimarySettings);
            DetachAllQuestions(mSecondarySettings);

            mPrimarySettingsList.Clear();
        }
        /// <summary>
        /// For primary sections, the form's handlers are removed from each control. Then each
        /// control is detached and disposed, any remaining panel children are disposed, and every
        /// question collection is emptied so the settings can be filled again.
        /// </summary>
        private void DetachAllQuestions(RenderSettings inSettings)
        {
            if (inSettings.IsPrimary)
            {
                mPageAttachmentQuestions.Clear();
            }

            // Focus moves to the navigator before the question controls are disposed.
            navigator.Focus();

            foreach (QuestionControl qc in inSettings.QuestionControls)
            {
                try
                {
                    if (inSettings.IsPrimary)
                    {
                        qc.QuestionAnswered -= new NavigatorControl.IdxChangeEventHandler(question_Answered);
                        qc.ShowKeyboard -= new PocketQuestion.ShowKeyboardDelegate(quesControl_ShowKeyboard);
                        qc.HeightChanged -= quesControl_HeightChanged;
                        if (qc.PocketQuestion != null)
                        {
                            // The auto-advance handler is removed through the form stored in the
                            // settings, which matches how it is referenced here.
                            qc.PocketQuestion.AnswersUpdated -= inSettings.Form.question_UpdateAnswered_DisableAutoAdvance;
                            qc.PocketQuestion.AnswersUpdated -= question_UpdateAnswered;
                            qc.PocketQuestion.AnswersUpdated -= inSettings.CalculateSuperGridNumericTotal;
                        }
                    }
                    qc.Detach();
                    qc.Dispose();
                }
                catch { }
            }

            // The loop runs backwards because disposing a child control removes it from Controls,
            // which would shift the remaining indices in a forward loop.
            for (int i = inSettings.ParentPanel.Controls.Count - 1; i >= 0; i--)
            {
                try
                {
                    inSettings.ParentPanel.Controls[i].Dispose();
                }
                catch { }
            }

            // The Clear calls remove anything that failed to dispose and reset the collections for
            // the next render.
            inSettings.ParentPanel.Controls.Clear();
            inSettings.QuestionControls.Clear();
            inSettings.QuestionsOrig.Clear();
            inSettings.QuestionsAll.Clear();
            inSettings.QuestionsDisplayedInAnyIteration.Clear();
        }

        /// <summary>
        /// Starts from the settings width minus kPCQuestionControlDelta. When PC properties exist,
        /// Table mode with a QPanelWidth other than -1 uses that width directly. Every other case
        /// uses the parent panel's width minus the delta.
        /// </summary>
        private static int GetQuestionWidth(RenderSettings inSettings)
        {
            int result = inSettings.QuestionWidth - QuestionSizes.kPCQuestionControlDelta;
            if (inSettings.PocketSurvey != null && inSettings.PocketSurvey.PCProps != null)
            {
                if (inSettings.RenderMode == eRenderMode.Table && inSettings.PocketSurvey.PCProps.QPanelWidth != -1)
                {
                    result = inSettings.PocketSurvey.PCProps.QPanelWidth;
                }
                else
                {
                    result = inSettings.ParentPanel.Width - QuestionSizes.kPCQuestionControlDelta;
                }
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the current page from scratch: it clears the old controls, splits the questions
        /// into sections, renders each section, applies the navigator flags and resizes. An
        /// inScrollToQID of -1 means no scrolling; any other value scrolls a Regular-mode page to
        /// that question's control.
        /// </summary>
        protected void RenderCurrPage(int inScrollToQID = -1)
		{
            DlgUtil.ResetIdleTime();
			Cursor.Current = Cursors.WaitCursor;

            if (mShowAttachmentsControl != null)
            {
                mShowAttachmentsControl.StopSound();
                mShowAttachmentsControl = null;
            }

            // While this is false, SetQuestionControlsWidths does nothing; it is set back to true
            // near the end of rendering.
            mNotInRenderCurrPage = false;
            mPageAttachmentQuestions.Clear();

			DetachAllQuestions();
			panelQuestions.Visible = false;
			navigator.Visible = false;
			Refresh();
			SetSurveyRTL();

			// A failure in this step is logged, and rendering continues.
			try { mPocketSurvey.HandleUIBeforeRenderCurrPage(); }
			catch (Exception e) { Logger.AddTrace("Exception running HandleUIBeforeRenderCurrPage, Exception[{0}]",e); }

			panelQuestions.AutoScroll = true;

			// hideBack is passed by ref to each section's RenderControls, which can change it
			// before it is applied to the navigator.
			var hideBack = mPocketSurvey.HideBack;
            var hideEnd = mPocketSurvey.HideEnd;
			var hideStart = mPocketSurvey.HideStart;

            QuestionControl autoShowAttachmentsControl = null;
            string groupString = null;
            bool outHideShowAttach = false;
            bool outIsSuperGrid = false;
            bool outIsExtendScreenSuperGrid = false;

            mPocketSurvey.OnPreparePage();

            mPrimarySettingsList.Clear();
            // A super-grid page is split into sections. A new section starts at the first
            // question, at each super-grid question, and after a super-grid when the next
            // question's chapter is neither the same chapter nor a child of it. Example: Q1, then
            // a super-grid, then Q2 in another chapter gives three sections.
            if (mPocketSurvey.CurrPage.HasSuperGrid)
            {
                RenderSettings settings = null;
                ExecuteQuestion lastQuestion = null;
                foreach (ExecuteQuestion q in mPocketSurvey.CurrPage.GetAllQuestions())
                {
                    if (lastQuestion == null ||
                        q.ExecutionProvider.IsSuperGridQuestion ||
                        (lastQuestion.ExecutionProvider.IsSuperGridQuestion && q.LogicChapter.ID != lastQuestion.LogicChapter.ID && !q.LogicChapter.IsChildOf(lastQuestion.LogicChapter)))
                    {
                        lastQuestion = q;
                        // A section is kept only if it has at least one top-level question.
                        if (settings != null && settings.QuestionsOrig.Count > 0)
                        {
                            mPrimarySettingsList.Add(settings);
                        }

                        // Each section is a clone of mPrimarySettings, so mPrimarySettings itself
                        // is not in the list in this branch.
                        settings = mPrimarySettings.Clone();
                        settings.RenderMode = (q.ExecutionProvider.IsSuperGridQuestion ? eRenderMode.SuperGrid : (mPrimarySettings.PocketSurvey.GetPCProp(ePCInstancePropFlags.IsTableLayout) ? eRenderMode.Table : eRenderMode.Regular));
                        settings.DoNotShowGridHeader = q.ExecutionProvider.DoNotShowGridHeader;
                        // The secondary screen switches to SuperGrid when any section is a
                        // super-grid, and it collects questions from all sections into its one
                        // list.
                        if (mSecondarySettings.IsEnabled && q.ExecutionProvider.IsSuperGridQuestion)
                        {
                            mSecondarySettings.RenderMode = eRenderMode.SuperGrid;
                        }
                    }

                    settings.QuestionsAll.Add(q);
                    if (q.EffectiveVisible && !settings.QuestionsDisplayedInAnyIteration.Contains(q.ID))
                    {
                        settings.QuestionsDisplayedInAnyIteration.Add(q.ID);
                    }

                    if (mSecondarySettings.IsEnabled && q.EffectiveVisible && !mSecondarySettings.QuestionsDisplayedInAnyIteration.Contains(q.ID))
                    {
                        mSecondarySettings.QuestionsDisplayedInAnyIteration.Add(q.ID);
                    }

                    // A child question is represented by its parent, and each parent is added once
                    // per section.
                    if (q.ParentQuestion == null)
                    {
                        settings.QuestionsOrig.Add(q);
                        if (mSecondarySettings.IsEnabled)
                        {
                            mSecondarySettings.QuestionsOrig.Add(q);
                        }
                    }
                    else if (!settings.QuestionsOrig.Contains(q.ParentQuestion))
                    {
                        settings.QuestionsOrig.Add(q.ParentQuestion);
                        if (mSecondarySettings.IsEnabled)
                        {
                            mSecondarySettings.QuestionsOrig.Add(q.ParentQuestion);
                        }
                    }
                }

                if (settings != null && settings.QuestionsOrig.Count > 0)
                {
                    mPrimarySettingsList.Add(settings);
                }
            }
            else
            {
                // Without super-grids, the whole page is one section drawn through
                // mPrimarySettings itself.
                mSecondarySettings.RenderMode = eRenderMode.Regular;
                mPrimarySettings.RenderMode = mPrimarySettings.PocketSurvey.GetPCProp(ePCInstancePropFlags.IsTableLayout) ? eRenderMode.Table : eRenderMode.Regular;

                mPrimarySettings.QuestionsOrig.AddRange(mPocketSurvey.CurrPage.Questions);
                mPrimarySettings.QuestionsAll.AddRange(mPocketSurvey.CurrPage.GetAllQuestions());
                if (mPrimarySettings.QuestionsOrig.Count > 0)
                {
                    mPrimarySettings.DoNotShowGridHeader = mPrimarySettings.QuestionsOrig[0].ExecutionProvider.DoNotShowGridHeader;
                }
                mPrimarySettingsList.Add(mPrimarySettings);
            }

            // With more than one section, the secondary screen falls back to Regular, replacing a
            // SuperGrid choice made above.
            if (mPrimarySettingsList.Count > 1)
            {
                mSecondarySettings.RenderMode = eRenderMode.Regular;
            }

			bool outTakeScreenshot = false;

			try
			{
				// DB caching is on only while super-grid pages render; the finally block turns it
				// off even if rendering throws.
				if (mPocketSurvey.CurrPage.HasSuperGrid)
				{
					mPocketSurvey.AllowDBCache = true;
				}

                foreach (RenderSettings settings in mPrimarySettingsList)
                {
                    bool sectionHideShowAttach;
                    bool sectionIsSuperGrid;
                    bool sectionTakeScreenshot;
                    string sectionGroupString;
                    QuestionControl sectionAutoShowAttachmentsControl;
                    RenderControls(
                        settings, 
                        GetMaxQuestionHeight(), 
                        ref hideBack, 
                        out sectionGroupString, 
                        out sectionAutoShowAttachmentsControl, 
                        out sectionHideShowAttach, 
                        out sectionIsSuperGrid,
						out sectionTakeScreenshot);
                    // Flags are OR-ed across sections. The group text and the auto-show control
                    // come from the first section that provides a non-null value.
                    outTakeScreenshot |= sectionTakeScreenshot;
                    outIsSuperGrid |= sectionIsSuperGrid;
                    outHideShowAttach |= sectionHideShowAttach;
                    if (autoShowAttachmentsControl == null)
                    {
                        autoShowAttachmentsControl = sectionAutoShowAttachmentsControl;
                    }
                    if (groupString == null)
                    {
                        groupString = sectionGroupString;
                    }
                }

                if (mSecondarySettings.IsEnabled)
                {
                    panelQuestionsExtendScreen.AutoScroll = true;

                    // The secondary screen gets every question on the page, its own language and
                    // the primary question width.
                    mSecondarySettings.QuestionsAll.AddRange(mPocketSurvey.CurrPage.GetAllQuestions());
                    mSecondarySettings.LanguageID = mPocketSurvey.ExtendScreenCurrentLanguageID;
                    mSecondarySettings.QuestionWidth = mPrimarySettings.QuestionWidth;

                    mSecondarySettings.ParentPanel.Visible = false;
                    this.RenderControls(mSecondarySettings, GetMaxQuestionHeight(), out outIsExtendScreenSuperGrid);
                    panelQuestionsExtendScreen.Visible = true;
                }
			}
			finally
			{
				mPocketSurvey.AllowDBCache = false;
			}

			InitCustomHeader();
			
			navigator.HideBack = hideBack;
            navigator.HideEnd = hideEnd;
			navigator.HideStart = hideStart;

			if (mPocketSurvey.Survey.ShowChapterLocation)
			{
				labelChapter.Text = groupString;
			}

			panelQuestions.Visible = true;
			timerNavBar.Enabled = true;
			if (GenInfo.AutoSave)
			{
				if (timerAutoSave != null)
				{
					timerAutoSave.Enabled = true;
				}
			}
			else
			{
				if (timerAutoSave != null)
				{
					timerAutoSave.Enabled = false;
				}
			}

			HandleSizeChange();

		    PageHasAttach(mPageAttachmentQuestions.Count > 0 && !outHideShowAttach);

			// Showing the attachments waits for a 20 ms timer, so it runs only after this method
			// has returned to the message loop.
			if (autoShowAttachmentsControl != null)
			{
				var t = new Timer() { Interval = 20 };
				t.Tick += t_ShowAttachments;
				mShowAttachmentsControl = autoShowAttachmentsControl;
				t.Enabled = true;
			}

			Cursor.Current = Cursors.Default;
			mNotInRenderCurrPage = true;
            mRendered = true;

            if (outIsSuperGrid)
            {
                try
                {
                    foreach (RenderSettings settings in mPrimarySettingsList)
                    {
                        // Super-grid heights are adjusted only after all sections are drawn;
                        // failures here are ignored.
                        ReArrangeHeights(settings);
                    }
                }
                catch { }
            }

            if (inScrollToQID != -1 && mPrimarySettings.RenderMode == eRenderMode.Regular)
            {
                try
                {
                    foreach (QuestionControl qc in mPrimarySettings.QuestionControls)
                    {
                        if (inScrollToQID == qc.PocketQuestion.ID)
                        {
                            mPrimarySettings.ParentPanel.AutoScrollPosition = new Point(0, qc.Top);
                            break;
                        }
                    }
                }
                catch { }
            }

            if (outTakeScreenshot) // used for taking a screenshot for styling
            {
                TakeScreenshot();
            }

            if (mSecondaryWindow != null)
            {
                // The secondary window is laid out only after the page is fully rendered and its
                // super-grid flag is known.
                HandleSecondaryWindow(outIsExtendScreenSuperGrid);
            }
        }

        /// <summary>
        /// Decides what the secondary window shows. If any control shows answers, answer images,
        /// topics (when it has them) or, for categorical questions, the question text on the
        /// extended screen, the controls stay and are laid out as a super-grid or stacked with
        /// kExtendScreenSpace gaps. Otherwise, including when the panel is empty, they are replaced
        /// by a centred default text in the secondary language. The window is sized and shown only
        /// when a secondary screen exists.
        /// </summary>
        private void HandleSecondaryWindow(bool isExtendScreenSuperGrid)
        {
            bool show = true;
            var secondaryScreen = GetSecondaryScreen();
            Size workingSize = secondaryScreen != null ? secondaryScreen.WorkingArea.Size : Size.Empty;
            if (mSecondarySettings.ParentPanel.Controls.Count > 0)
            {
                foreach (QuestionControl qc in mSecondarySettings.QuestionControls)
                {
                    if ((qc.PocketQuestion.LogicQuestion.IsCategorical &&
                         qc.PocketQuestion.LogicQuestion.EffectiveExtendScreenShowQuestionText) ||
                        ((qc.PocketQuestion.LogicQuestion.EffectiveExtendScreenShowAnswers ||
                          qc.PocketQuestion.LogicQuestion.EffectiveExtendScreenShowAnswerImages) ||
                         (qc.PocketQuestion.HasTopics &&
                          (qc.PocketQuestion.LogicQuestion.EffectiveExtendScreenShowTopics ||
                           qc.PocketQuestion.LogicQuestion.EffectiveExtendScreenShowTopicImages))))
                    {
                        show = false;
                        break;
                    }
                }
            }

            if (show)
            {
                Label label = new Label();
                // The survey language is switched for a moment to get the default text in the
                // secondary screen's language, then set back.
                int oldLangID = mPocketSurvey.Survey.CurrentLanguageID;
                mPocketSurvey.Survey.SetCurrentLanguageByID(mSecondarySettings.LanguageID);
                label.Text = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.ExtendScreenDefaultText);
                mPocketSurvey.Survey.SetCurrentLanguageByID(oldLangID);
                label.TextAlign = ContentAlignment.MiddleCenter;
                label.Font = new Font(label.Font.FontFamily, 16f);
                label.Size = workingSize;
                mSecondarySettings.ParentPanel.Controls.Clear();
                mSecondarySettings.ParentPanel.Controls.Add(label);
                label.Location = new Point(0, 0);
            }
            else if (isExtendScreenSuperGrid)
            {
                ReArrangeHeights(mSecondarySettings);
            }
            else
            {
                mSecondarySettings.ParentPanel.Visible = true;
                Control lastControl = null;
                foreach (Control control in mSecondarySettings.ParentPanel.Controls)
                {
                    // Example: with two controls, the first 100 pixels tall, the second starts at
                    // 100 plus kExtendScreenSpace.
                    control.Top = (lastControl == null ? 0 : lastControl.Bottom + QuestionSizes.kExtendScreenSpace);
                    lastControl = control;
                }
            }
            mSecondarySettings.ParentPanel.Visible = true;
            if (secondaryScreen != null)
            {
                mSecondaryWindow.Size = workingSize;
                mSecondaryWindow.Show(secondaryScreen.WorkingArea.Location);
                mSecondaryWindow.Size = workingSize;
            }
        }

        /// <summary>
        /// Overload used for the secondary screen. It throws away the group text, the auto-show
        /// control, the attachment flag, hideBack and the screenshot flag, and returns only the
        /// super-grid flag.
        /// </summary>
        private void RenderControls(RenderSettings inSettings, int inMaxQuestionHeight, out bool outIsSuperGrid)
        {
            QuestionControl autoShowAttachmentsControl = null;
            string groupString = null;
            bool hideShowAttach = false;
            bool hideBack = false;
            bool takeScreenshot;

            RenderControls(inSettings, GetMaxQuestionHeight(), ref hideBack, out groupString, out autoShowAttachmentsControl, out hideShowAttach, out outIsSuperGrid, out takeScreenshot);
        }
	}
}
