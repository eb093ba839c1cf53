/*
 * Ends the running interview and handles the form's menus, timers and secondary-screen events.
 * There are several ways to end an interview: stop, cancel, reset, idle timeout, and stop or
 * filter requests from UserLogic. They all funnel into OnCancel, OnReset or the three-argument
 * OnFinish. Each of these ends the subject on mPocketSurvey, pauses timerAutoSave, sets mClosing
 * and then sets DialogResult. Because mClosing is set first, QuestionForm_Closing skips its own
 * prompt when that DialogResult closes the form. DoStop only stores its arguments in fields and
 * starts a 200 ms one-shot timer. The stop itself runs later in stopTimer_Tick. OnFinish records
 * the answers, updates buckets and the task, and picks OK or Retry depending on mCloseForSwitch.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using SurveyToGo.UserLogic;
using SurveyToGo.UserLogic.Interfaces;

using SurveyToGo.Resources;
using SurveyToGo.Pocket.Controls;
using SurveyToGo.WebServices;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.FormsV2;
using SurveyToGo.ControlLib.Pocket;
using ExtraTools = SurveyToGo.Pocket.ExtraTools;
using Forms = SurveyToGo.Pocket.Forms;

namespace SurveyToGo.QuestionsGUI
{
   public partial class QuestionFormV2 : BaseForm, ISTGForm, IUIMgr, IExecutionProvider
   {
      #region Public
      public void SetForground()
      {
         DlgUtil.BringToFront(this);
      }
      /// <summary>
      /// Returns true unconditionally, so this form never holds back a relaunch.
      /// </summary>
      public bool ReadyToReLaunch()
      {
         return true;
      }
      /// <summary>
      /// Returns false unconditionally.
      /// </summary>
      public bool AppReLaunched()
      {
         return false;
      }
      Form ISTGForm.Form
      {
         get { return (this); }
      }

      /// <summary>
      /// Saves the interview as not completed with inEvalCurrPage false. OnFinish still evaluates
      /// the current page, because inCompleted is false. The timer handlers capture the subject
      /// before finishing, but this method reads CurrentSubject again after OnFinish has already
      /// ended it.
      /// </summary>
      public bool IdleTimeReached()
      {
         OnFinish(false, false, "Canceled, Idle Time Out");
         // The empty catch means a logging failure never changes the true result below.
         try
         {
            SubjectLogManager.AddLog(eSubjectLogAction.Cancled, mPocketSurvey, mPocketSurvey.CurrentSubject, 
              string.Format("Idle Time Out, QuestionIndex[{0}], QuestionID[{1}] ", mPocketSurvey.GetCurrentSurveyQuestionDisplayIdx(), mPocketSurvey.GetCurrentSurveyQuestionID()));
         }
         catch
         {
         }
         return true;// Force close form
      }
      #endregion
      #region UserLogic Integration

      /// <summary>
      /// One-shot handler: the timer disables and disposes itself on its first tick, so the filter
      /// runs only once.
      /// </summary>
      private void filterTimer_Tick(object sender, System.EventArgs e)
      {
         Timer currTimer = (sender as Timer);
         currTimer.Enabled = false;
         currTimer.Dispose();

         // The subject is captured before OnFinish because OnFinish calls SubjectEnded. Both log
         // entries below then refer to the filtered subject.
         SurveyToGo.Logic.Subject sub = mPocketSurvey.CurrentSubject;
         // Both flags are true: a filtered interview is saved as completed, and the current page
         // is evaluated first.
         OnFinish(true, true, "UserLogic Filtered");
         try
         {
            SubjectLogManager.AddLog(eSubjectLogAction.Submitted, mPocketSurvey, sub, "Was Filtered");
            SubjectLogManager.AddLog(eSubjectLogAction.Filtered, mPocketSurvey, sub,
              string.Format("UL Filter() called, QuestionIndex[{0}], QuestionID[{1}]", mPocketSurvey.GetCurrentSurveyQuestionDisplayIdx(), mPocketSurvey.GetCurrentSurveyQuestionID()));
         }
         catch
         {
         }
      }
      /// <summary>
      /// The Tick event carries no arguments, so they are kept in the mTemp fields until
      /// stopTimer_Tick reads them. If this is called twice before the first tick, both timers read
      /// the last values stored.
      /// </summary>
      public void DoStop(bool inShowMessage, bool inCancel, string inReason)
      {
         this.mTempShowMessage = inShowMessage;
         this.mTempCancel = inCancel;
         this.mTempCancelReason = inReason;

         // The stop is deferred: OnStop runs from the timer tick on the UI thread, not inside this
         // call.
         Timer stopTimer = new Timer { Interval = 200 };//set interval to 200 millliseconds
         stopTimer.Tick += new EventHandler(stopTimer_Tick);
         stopTimer.Enabled = true;
      }

      private void stopTimer_Tick(object sender, System.EventArgs e)
      {
         // Same one-shot pattern as filterTimer_Tick: disable and dispose, then act once.
         Timer currTimer = (sender as Timer);
         currTimer.Enabled = false;
         currTimer.Dispose();

         SurveyToGo.Logic.Subject sub = mPocketSurvey.CurrentSubject;
         OnStop(mTempShowMessage, mTempCancel, mTempCancelReason);
         try
         {
            SubjectLogManager.AddLog(eSubjectLogAction.Cancled, mPocketSurvey, sub, 
              string.Format("UL Cancel() called, QuestionIndex[{0}], QuestionID[{1}]", mPocketSurvey.GetCurrentSurveyQuestionDisplayIdx(), mPocketSurvey.GetCurrentSurveyQuestionID()));
              
         }
         catch
         {
         }
      }

      /// <summary>
      /// Returns true only when the form was ended. With inShowMessage false, ShouldClose is never
      /// called, and shouldCancel keeps inDefaultIsCancel. Otherwise ShouldClose decides both
      /// whether to close and, through its out parameter, whether to cancel or stop. For example,
      /// DoExitSequence passes (true, false), so the prompt decides.
      /// </summary>
      protected bool OnStop(bool inShowMessage, bool inDefaultIsCancel, string inReason)
      {
         bool closed = false;
         bool shouldCancel = inDefaultIsCancel;
         // Stays false when there is no auto-save timer, so the restore at the end has no effect
         // in that case.
         bool prevTimerEnabled = false;

         // Auto-save is paused while the user is prompted and the form ends; it is re-enabled only
         // if the user declines.
         if (timerAutoSave != null)
         {
            prevTimerEnabled = timerAutoSave.Enabled;
            timerAutoSave.Enabled = false;
         }

         if (!inShowMessage || ShouldClose(out shouldCancel))
         {
            SurveyToGo.Logic.Subject sub = mPocketSurvey.CurrentSubject;
            if (shouldCancel)
            {
               // The ULCancel flag becomes inFromCode, which makes OnCancel return
               // DialogResult.Abort instead of Cancel.
               closed = this.OnCancel(mPocketSurvey.ULCancel ? true : false);
               try
               {
                  SubjectLogManager.AddLog(eSubjectLogAction.Cancled, mPocketSurvey, sub, 
                    string.Format("Manual, QuestionIndex[{0}], QuestionID[{1}], Reason[{2}]", mPocketSurvey.GetCurrentSurveyQuestionDisplayIdx(), mPocketSurvey.GetCurrentSurveyQuestionID(), inReason));
               }
               catch
               {
               }
            }
            else
            {
               // Stopping saves the interview as not completed. Because inCompleted is false,
               // OnFinish evaluates the current page even though inEvalCurrPage is false.
               this.OnFinish(false, false, "Stopping");
               try
               {
                  SubjectLogManager.AddLog(eSubjectLogAction.Stoped, mPocketSurvey, sub, string.Format("SubjectID[{0}], Reason[{1}]", sub.ID, inReason));
               }
               catch
               {
               }
               closed = true;
            }
         }
         else if (timerAutoSave != null)
         {
            // The user declined, so auto-save returns to the state it had before the prompt.
            timerAutoSave.Enabled = prevTimerEnabled;
         }
         return (closed);
      }


      /// <summary>
      /// This overload takes only an end reason and has no effect. The form's ending logic lives in
      /// OnFinish(bool, bool, string).
      /// </summary>
      public void OnFinish(eEndReason inReason)
      {
         // Do nothing
      }
      #endregion
      /// <summary>
      /// A reset must pass two gates: the exit password, but only in LockResetMode, and then an
      /// OK/Cancel confirmation. With inDoNotAsk true, both gates are skipped and the reset is
      /// immediate.
      /// </summary>
      public override void DoResetSubject(bool inDoNotAsk)
      {
         bool doReset = true;
         if (!inDoNotAsk && mPocketSurvey.LockResetMode)
         {
            if (!AskForExitPassword())
            {
               doReset = false;
            }
         }

         if (doReset)
         {
            string m = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormSureToReset);
            // Button2 makes Cancel the default button, so pressing Enter does not reset the
            // interview.
            if (!inDoNotAsk && (DBLMessageBox.Show(this, m, "SurveyToGo", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Cancel))
            {
               doReset = false;
            }
         }
         if (doReset)
         {
            OnReset();
         }
      }
      #region Event Handlers

      /// <summary>
      /// Ends the subject as Canceled, like OnCancel, but returns DialogResult.Yes so the caller
      /// can tell a reset apart from a cancel.
      /// </summary>
      private bool OnReset()
      {
         if (timerAutoSave != null) timerAutoSave.Enabled = false;
         mPocketSurvey.SubjectEnded(eEndReason.Canceled);
         LeaveForm();
         // mClosing must be set before DialogResult. Setting DialogResult closes the form, and
         // QuestionForm_Closing must then skip its stop prompt.
         mClosing = true;
         DialogResult = DialogResult.Yes;
         return (true);
      }

      /// <summary>
      /// Code-initiated cancels (UserLogic) give Abort; user cancels give Cancel. Both end the
      /// subject as Canceled and always return true.
      /// </summary>
      private bool OnCancel(bool inFromCode)
      {
         if (timerAutoSave != null) timerAutoSave.Enabled = false;
         mPocketSurvey.SubjectEnded(eEndReason.Canceled);
         LeaveForm();
         mClosing = true;
         DialogResult = inFromCode ? DialogResult.Abort : DialogResult.Cancel;
         return (true);
      }

      /// <summary>
      /// Saves the current subject and closes the form. inCompleted chooses submit or save,
      /// inEvalCurrPage forces evaluation of the current page, and inReason goes into the logs and
      /// into the recorded answers.
      /// </summary>
      protected void OnFinish(bool inCompleted, bool inEvalCurrPage, string inReason)
      {
        try
        {

            // The save is logged and the execution manager is disabled before any subject state
            // changes.
            UILogic.LogSave(mPocketSurvey, true, inCompleted, inReason);
            mPocketSurvey.DisableExecutionMgr();

            if (timerAutoSave != null) timerAutoSave.Enabled = false;
            // The non-short-circuit | still gives a plain OR. The page is skipped only when
            // inCompleted is true and inEvalCurrPage is false. For example, (true, false) skips
            // it, while (false, false) and (true, true) both evaluate it.
            if (!inCompleted | inEvalCurrPage) mPocketSurvey.EvaluateCurrentPageQuestionState(); // Make sure all pagre is good
            bool uploadOfStoppedInterview = false;

            // Deciding whether a stopped interview is uploaded applies only to interviews that are
            // not completed. A subject already marked IsUploadAfterStopped uploads directly.
            // Otherwise the survey must allow such uploads, the subject must not be returned, and
            // its UI state must be Partial or Filtered.
            if (!inCompleted && mPocketSurvey.CurrentSubject != null)
            {
               if (mPocketSurvey.CurrentSubject.IsUploadAfterStopped)
               {
                  uploadOfStoppedInterview = true;
               }
               else if (mPocketSurvey.Survey.AllowUploadOfStoppedInterviews && !mPocketSurvey.CurrentSubject.IsReturned)
               {
                  if (mPocketSurvey.CurrentSubject.UIState == eSubjectClientUIState.Partial ||
                    mPocketSurvey.CurrentSubject.UIState == eSubjectClientUIState.Filtered) // Upload of Stopped Interviews
                  {
                     // The server is asked only when ServerFeatureVersion is at least 1; older
                     // servers get an emulator message and the interview stays stopped.
                     if (GenInfo.ServerFeatureVersion >= 1) // get state info
                     {
                        switch (mPocketSurvey.CallUploadOfStoppedInterview())
                        {
                           case eUploadOfStoppedInterviewStatus.StoppedWithUpload: // state is Upload of Stopped
                              mPocketSurvey.DoEmulatorMessage("Upload Of Stopped Interview - Setting to Upload");
                              uploadOfStoppedInterview = true;
                              break;
                           case eUploadOfStoppedInterviewStatus.Completed: // state is Completed
                              mPocketSurvey.DoEmulatorMessage("Upload Of Stopped Interview - Setting to Completed");
                              mPocketSurvey.CurrentSubject.WasManuallyCompletedOnClient = true;
                              // Changing inCompleted here makes the rest of the method treat the
                              // interview as submitted: it ends with Submit, gets QC flags and
                              // counts as completed for the task.
                              inCompleted = true;
                              try
                              {
                                 SubjectLogManager.AddLog(eSubjectLogAction.MarkedAsComplete, mPocketSurvey, mPocketSurvey.CurrentSubject, "UploadOfStoppedInterview returned Completed");
                                 SubjectLogManager.AddLog(eSubjectLogAction.Submitted, mPocketSurvey, mPocketSurvey.CurrentSubject, "UploadOfStoppedInterview returned Completed");
                              }
                              catch
                              {
                              }
                              break;

                           default: // state is keep stopped
                              break;
                        }
                     }
                     else
                        mPocketSurvey.DoEmulatorMessage("Cannot use \"Upload Of Stopped Interviews\" due to incompatible server");
                  }
               }
            }

            // Saved is used for stopped interviews, including those that will be uploaded; the
            // upload choice is passed to RecordCurrentSubjectAnswers separately.
            mPocketSurvey.SubjectEnded(inCompleted ? eEndReason.Submit : eEndReason.Saved);

            Cursor.Current = Cursors.WaitCursor;
            LeaveForm(false);

            // Quality-control flags are computed only for completed interviews, and a failure
            // there is swallowed so the save continues.
            if (inCompleted)
            {// If completion code is enabled set the QC code so that it is sent up
               try
               {
               SurveyToGo.ExecuteEngines.QCUtils.FlagSubjectIfNeeded(eQualityControlFlagNew.ByDuration | eQualityControlFlagNew.ByNoGps | eQualityControlFlagNew.OddHours | eQualityControlFlagNew.TooManySessions | eQualityControlFlagNew.ByNoSilentRecordings | eQualityControlFlagNew.ByBacktracking | eQualityControlFlagNew.ByGPSCapturedAtEnd, this.mPocketSurvey);
            }
            catch
            {
            }

               mPocketSurvey.ClearTaskIDIfNeeded("Subject Filtered"); // Clear TaskID for other users in case this one was next
            }

            // Check to see if we need to find a new subject....
            bool filtered = mPocketSurvey.CurrentSubject.WasFilteredOut;
            bool isReturn = mPocketSurvey.CurrentSubject.IsReturned;
            bool notOriginalSurveyor = mPocketSurvey.CurrentSubject.NotOriginalSurveyor;
            string displayDeviceIndex = mPocketSurvey.CurrentSubject.GetDisplayDeviceIndex();

            // Create buckets for subjects
            Logic.BucketSubject[] bucketSubjectsCreated = null;
            string bucketUniqueID = null;
            // A bucket failure is logged and recording continues, with the buckets and their ID
            // left null.
            try
            {
               bucketSubjectsCreated = mPocketSurvey.UpdateBucketsForSubject(filtered, isReturn, notOriginalSurveyor, displayDeviceIndex, true, out bucketUniqueID);
            }
            catch (Exception ex)
            {
               Logger.AddExceptionTraceHard("while updating buckets", ex);
            }

            // The returned int is used below as the ID passed to the task manager and logged as
            // SubjectID.
            int surveyorID = mPocketSurvey.RecordCurrentSubjectAnswers(true, inCompleted, true, false, uploadOfStoppedInterview, inReason, bucketSubjectsCreated, bucketUniqueID);
            try
            {
               Logic.Task currTask = mPocketSurvey.CurrTask;
               if (currTask != null)
               {
                  // The subject counts toward the task unless it was filtered and the task sets
                  // DoNotAssignFilterSubjects; in that case the task's subject and status are
                  // cleared. For example, filtered with the flag false calls SubjectCompletedTask
                  // with true, because of inCompleted | filtered.
                  if (!filtered || !currTask.DoNotAssignFilterSubjects)
                  {
                     ExtraTools.TaskMgr.Manager.SubjectCompletedTask(currTask, surveyorID, inCompleted | filtered, false);
                  }
                  else
                  {
                     ExtraTools.TaskMgr.Manager.ClearTaskSubjectAndStatus(currTask, displayDeviceIndex);
                  }
               }
            }
            catch (Exception ex)
            {
               Logger.AddExceptionTraceHard("Exception while doing OnFinish Inner", ex);
            }

            try
            {
               SubjectLogManager.AddLog(eSubjectLogAction.Saved, mPocketSurvey, displayDeviceIndex, string.Format("OnFinish, SubjectID[{0}], Reason[{1}], UploadStopped[{2}]", surveyorID, inReason, uploadOfStoppedInterview));
            }
            catch
            {
            }
            Cursor.Current = Cursors.Default;
            mClosing = true;
            // A close requested for a switch returns Retry instead of OK, and the flag is reset so
            // the next finish returns OK.
            if (this.mCloseForSwitch)
            {
               DialogResult = DialogResult.Retry;
               mCloseForSwitch = false;
            }
            else
            {
               DialogResult = DialogResult.OK;
            }
         }
         catch (Exception ex)
         {
            Logger.AddExceptionTraceHard("Exception while doing OnFinish", ex);
         }
      }
      /// <summary>
      /// Restore commands schedule a delayed relayout. Every message, including those, still goes
      /// on to the base handler.
      /// </summary>
      protected override void WndProc(ref Message m)
      {
         if (m.Msg == WM_SYSCOMMAND)
         {
            // Windows restoring from being minimized
            if ((int)m.WParam == SC_RESTORE || (int)m.WParam == SC_RESTORE2)
            {
               DoDelayedReLayout();
            }
         }
         base.WndProc(ref m);
      }

      protected override void OnFormStateChange()
      {
         // Forget about the seperate CF.NET calls.. just do it ONCE!
         DoDelayedReLayout();
      }

      /// <summary>
      /// The stop prompt appears only after the correct exit password; the prompt then chooses
      /// between cancel and stop.
      /// </summary>
      protected override void DoExitSequence()
      {
         if (AskForExitPassword())
         {
            OnStop(true, false, "User double clicked header");
         }
      }

      /// <summary>
      /// Handles closes that do not come from the form's own ending methods, which set mClosing.
      /// With the control box hidden, the close is refused. In LockDownMode an exit password is
      /// required. Otherwise OnStop runs, and the close is cancelled if OnStop did not end the
      /// interview.
      /// </summary>
      private void QuestionForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
      {
         if (mRecordQuestionSize)
         {
            // The size is saved before any checks, so it is recorded even when the close is then
            // cancelled.
            GenInfo.QuestionFormHeight = this.Height;
            GenInfo.QuestionFormWidth = this.Width;
         }
         if (!mClosing)
         {
            if (!ControlBoxVisible)
            {
               e.Cancel = true;
            }
            else
            {
               bool askForPass = true;
               if (mPocketSurvey.LockDownMode)
               {
                  askForPass = AskForExitPassword();
               }
               if (askForPass)
               {
                  // For a switch (mCloseForSwitch), no prompt is shown, shouldCancel stays false,
                  // and the interview is saved through OnFinish, which returns Retry.
                  e.Cancel = !OnStop(!mCloseForSwitch, false, "Form closing");
               }
               else
               {
                  e.Cancel = true;
               }
            }
         }
         // Whenever the close is refused, auto-save is left disabled.
         if (e.Cancel && timerAutoSave != null)
         {
            timerAutoSave.Enabled = false;
         }
      }

      /// <summary>
      /// The survey's own ExitPassword wins when it is non-empty; otherwise the built-in
      /// kExitPassword is used.
      /// </summary>
      private string GetExitPassword()
      {
         if (!string.IsNullOrEmpty(mPocketSurvey.PCProps.ExitPassword))
         {
            return (mPocketSurvey.PCProps.ExitPassword);
         }
         return (kExitPassword);
      }

      /// <summary>
      /// Succeeds only when the dialog returns OK and the text matches, ignoring case. The using
      /// block disposes the dialog on every path.
      /// </summary>
      private bool AskForExitPassword()
      {
         bool res = false;
         using (Forms.InputPasswordMsgBoxV2 pwdForm = new Forms.InputPasswordMsgBoxV2())
         {
            DialogResult pwdResult = pwdForm.ShowDialog(this);
            if ((pwdResult == DialogResult.OK) && string.Compare(pwdForm.InputText, GetExitPassword(), true) == 0)
            {
               res = true;
            }
         }
         return (res);
      }

      public void BuildChaptersMenu()
      {
         if (mPocketSurvey.RootChapter.LogicChapter.ShowInTOC)
         {
            menuChapters.DropDownItems.Clear();
            // The literal root name "[Main Chapter]" is replaced by the localized menu caption;
            // any other root name is shown translated.
            menuChapters.Text = (mPocketSurvey.RootChapter.LogicChapter.Name == "[Main Chapter]") ? ResMgr.GetString(Forms.eResStringsQuestionForm.QuestionFormChapterMenu) : mPocketSurvey.Survey.RootChapter.TranslateName;
            menuChapters.Enabled = mPocketSurvey.RootChapter.LogicChapter.GetAllSubChapters().Count > 1; // Don't enable if it is only the root chapter
            if (menuChapters.Enabled)
            {
               // The first entry is a GO item that navigates to the root chapter itself.
               ExtraTools.ChapterMenuItem m = new ExtraTools.ChapterMenuItem(mPocketSurvey.RootChapter, "GO", true);
               m.Click += new EventHandler(chapterMenuItem_Click);
               menuChapters.DropDownItems.Add(m);

               // The root menu gets its ExecuteChapter so that AddSubChapterMenuItems can walk the
               // chapter tree from it.
               menuChapters.ExecuteChapter = mPocketSurvey.RootChapter;
               AddSubChapterMenuItems(menuChapters);
            }
         }
         else
         {
            menuChapters.Enabled = false;
         }
      }

      /// <summary>
      /// Builds the menu depth-first. A chapter that is hidden from the table of contents,
      /// invisible or never shown is skipped along with its whole subtree, because the recursion
      /// runs only on items that were added. A chapter with children gets its GO item first, ahead
      /// of its subchapter items.
      /// </summary>
      protected void AddSubChapterMenuItems(ExtraTools.ChapterMenuItem inChapterItem)
      {
         foreach (ExecuteChapter ec in inChapterItem.ExecuteChapter.Children)
         {
            if (ec.LogicChapter.ShowInTOC)
            {
               if (ec.Visible && !ec.WillNeverBeShown)
               {
                  ExtraTools.ChapterMenuItem item = new ExtraTools.ChapterMenuItem(ec, false);
                  item.Click += new EventHandler(chapterMenuItem_Click);
                  inChapterItem.DropDownItems.Add(item);
                  // Add the GO button to every subchapter, this is the only way to disable pages now, and it saves some space
                  if (ec.Children.Length > 0)
                  {
                     ExtraTools.ChapterMenuItem m = new ExtraTools.ChapterMenuItem(ec, "GO", true);
                     m.Click += new EventHandler(chapterMenuItem_Click);
                     item.DropDownItems.Add(m);
                  }

                  AddSubChapterMenuItems(item);
               }
            }
         }
      }

      /// <summary>
      /// Chapter items and GO items share this handler; both pass their Chapter to the navigator.
      /// </summary>
      private void chapterMenuItem_Click(object sender, System.EventArgs e)
      {
         DlgUtil.ResetIdleTime();
         navigator.DoExternalNavigate(IdxChangeEventArgs.CreateChapterEventArgs((sender as ExtraTools.ChapterMenuItem).Chapter));
      }

      protected void UnCheckSubChapters(MenuItem item)
      {
      }


      /// <summary>
      /// The check marks are recomputed every time the menu opens, so they reflect the current
      /// answers.
      /// </summary>
      private void mitChapters_Popup(object sender, System.EventArgs e)
      {
         DlgUtil.ResetIdleTime();

         // update the checkmarks
         UpdateChaptersChecks(menuChapters);
      }
      /// <summary>
      /// Returns whether the item's chapter or subtree is complete. GO items return true and stay
      /// unchecked, so they never lower their parent's result. A leaf is checked when it is
      /// completed and not stopped. A parent is checked only when all its children are, for example
      /// one complete child and one stopped child leave the parent unchecked.
      /// </summary>
      protected bool UpdateChaptersChecks(ExtraTools.ChapterMenuItem inChapterItem)
      {
         bool result = true;
         // if this item is not the first one and it has no children, set the check mark
         if (inChapterItem.IsGO == false)
         {
            if (!inChapterItem.Equals(menuChapters) && inChapterItem.DropDownItems.Count == 0)
            {
               // For performance we check the completed status only if this chapter
               // has no children
               bool isCompleted;
               bool isStopped;
               isCompleted = inChapterItem.ExecuteChapter.GetIsCompleted(false, out isStopped);
               result = inChapterItem.Checked = !isStopped && isCompleted;
            }
            else
            {
               // we have children, update them and see what they returned
               bool childCompleted;
               foreach (ExtraTools.ChapterMenuItem childObject in inChapterItem.DropDownItems)
               {
                  // The recursive call runs before the && so that every child refreshes its check,
                  // even after one child has already returned false.
                  childCompleted = UpdateChaptersChecks(childObject);
                  result = result && childCompleted;
               }
               // if all children have been completed than set this item also to completed
               inChapterItem.Checked = result;
            }
         }
         return result;
      }
      #region Common Methods and Event Handlers
      private int GetMaxQuestionHeight()
      {
         // The usable question height is the default form height minus the top banner panel.
         int maxQuestionHeight = kDefaultFormHeight;
         maxQuestionHeight -= panelTopBanners.Height;
         return (maxQuestionHeight);
      }

      public int GetPicBoxHeight()
      {
         return (mPoweredPictBox.Height + 1);
      }

      #endregion

      #endregion

      private void inputPanel1_EnabledChanged(object sender, EventArgs e)
      {
         DlgUtil.ResetIdleTime();
         HandleSizeChange();
      }
      /// <summary>
      /// Runs only after initialization and while primary render settings exist, and only the first
      /// primary settings entry is scrolled.
      /// </summary>
      private void HandleSizeChange()
      {
         if (mInited)
         {
            if (mPrimarySettingsList.Count > 0) // Only do while executing surveys
            {
               ScrollQuesToView(mPrimarySettingsList[0]);
            }
         }
      }
      /// <summary>
      /// Stops at the first question control whose ScrolllControlToView returns non-null.
      /// </summary>
      private void ScrollQuesToView(RenderSettings inSettings)
      {
         // Make sure the visible answered question is still visible!!!!
         foreach (QuestionControl qc in inSettings.QuestionControls)
         {
            if (qc.ScrolllControlToView() != null)
            {
               break;
            }
         }
      }
      /// <summary>
      /// Static handler: the form state comes from the sender's RenderSettings. Heights are
      /// rearranged before scrolling, so the scroll uses the new layout.
      /// </summary>
      private static void quesControl_HeightChanged(object sender, EventArgs e)
      {
         RenderSettings settings = (sender as QuestionControl).RenderSettings;
         ReArrangeHeights(settings);
         settings.ParentPanel.ScrollControlIntoView(sender as QuestionControl);
      }
      private void quesControl_ShowKeyboard(bool ShowKeyboard)
      {
         SetKeyboard(ShowKeyboard);
      }
      /// <summary>
      /// Auto-forward starts when the page has at most one visible non-trivial question, or when
      /// the event forces it. For example, one real question plus trivial ones advances, while two
      /// real questions wait unless forced.
      /// </summary>
      private static void question_Answered(object sender, IdxChangeEventArgs e)
      {
         RenderSettings settings = (sender as QuestionControl).RenderSettings;
         DlgUtil.ResetIdleTime();

         int visibleCount = 0;
         foreach (QuestionControl qc in settings.QuestionControls)
         {
            if (qc.PocketQuestion.EffectiveVisible && !(qc.PocketQuestion.IsTrivial))
            {
               visibleCount++;
            }
         }
         if ((visibleCount <= 1) || e.ForceAutoAdvance)
         {
            settings.Form.timerAutoForward.Enabled = true;
         }
      }
      /// <summary>
      /// Mirrors answers onto the secondary screen in that screen's language. The survey's current
      /// language is switched for each call and then restored.
      /// </summary>
      private void question_UpdateAnswered(object sender, EventArgs e)
      {
         // Do the question
         foreach (QuestionControl qc in mSecondarySettings.QuestionControls)
         {
            if (qc.PocketQuestion.EffectiveVisible && !(qc.PocketQuestion.IsTrivial))
            {
               int currLang = qc.PocketQuestion.Survey.CurrentLanguageID;
               qc.PocketQuestion.Survey.SetCurrentLanguageByID(mSecondarySettings.LanguageID);
               qc.PocketQuestion.OnAnsweredExtendedScreen(sender, e);
               qc.PocketQuestion.Survey.SetCurrentLanguageByID(currLang);
            }
         }
      }

      /// <summary>
      /// One-shot: applies the stored navigator visibility once.
      /// </summary>
      private void timerNavBar_Tick(object sender, EventArgs e)
      {
         timerNavBar.Enabled = false;
         navigator.Visible = mNavVisible;
      }

      /// <summary>
      /// Disabled before navigating so the move happens only once per answer.
      /// </summary>
      private void timerAutoForward_Tick(object sender, EventArgs e)
      {
         timerAutoForward.Enabled = false;

         navigator.GoNext(true);
      }

      #region Toolstrip  handlers

      private void menuStrip_OnStop(object sender, System.EventArgs e)
      {
         DlgUtil.ResetIdleTime();
         this.OnStop(true, false, "User pressed menu strip Stop");
      }

      private void menuStrip_OnSave(object sender, System.EventArgs e)
      {
         DlgUtil.ResetIdleTime();
         this.OnSave();
      }

      /// <summary>
      /// Saves without ending the interview, then confirms with the survey's "saved" text.
      /// </summary>
      private void OnSave()
      {
         UILogic.SaveSurveyAndKeepOnRunning(mPocketSurvey, true, true, "Save called");
         DBLMessageBox.Show(this, UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormSaved), ResMgr.AppTitle);
      }

      private void menuStrip_OnNote(object sender, System.EventArgs e)
      {
         DlgUtil.ResetIdleTime();
         this.OnNote();
      }

      private void menuStrip_OnAttach(object sender, System.EventArgs e)
      {
         DlgUtil.ResetIdleTime();
         this.OnShowAttach(eAttachFlags.AutoScale, null);
      }

      private void menuStrip_OnCollectMultimedia(object sender, System.EventArgs e)
      {
         DlgUtil.ResetIdleTime();
         this.OnCollectMultimedia();
      }

      /// <summary>
      /// The saved-for-me state is taken from the menu item's Checked value, not from the sender.
      /// </summary>
      private void tsBtnSaveForMe_Click(object sender, EventArgs e)
      {
         this.OnSaveForMe(menuSaveForMe.Checked);
      }

      /// <summary>
      /// The subject's comment changes only when the editor reports the note as accepted.
      /// </summary>
      private void OnNote()
      {
         bool bAccepted = false;
         string note = Forms.CommentFormV2.EditComment(this, mPocketSurvey, UILogic.Instance.GetCurrentSurveyQuestionDisplayIdx(), mInitPCProps, out bAccepted);

         if (bAccepted)
         {
            mPocketSurvey.CurrentSubject.SurveyorComment = note;
         }
      }

      private void OnSaveForMe(bool inSave)
      {
         mPocketSurvey.CurrentSubject.SavedForSurveyor = inSave;
      }

      /// <summary>
      /// With no question given, the page's attachment questions are shown; otherwise only that
      /// question's attachments are shown.
      /// </summary>
      private void OnShowAttach(eAttachFlags inFlags, SurveyToGo.PCQuestionsGUI.PocketQuestion inQuestion)
      {
         List<SurveyToGo.PCQuestionsGUI.PocketQuestion> attachQuestions = inQuestion == null ? mPageAttachmentQuestions : new List<SurveyToGo.PCQuestionsGUI.PocketQuestion>() { inQuestion };

         SurveyToGo.Pocket.Forms.AttachmentViewerV2.ShowAttachments(this, mPocketSurvey, attachQuestions, mInitPCProps, inFlags);
      }

      /// <summary>
      /// Auto-save is paused while the add-attachment dialog is open and then restored to its
      /// previous state.
      /// </summary>
      private void OnCollectMultimedia()
      {
         bool prevTimerEnabled = timerAutoSave.Enabled;
         timerAutoSave.Enabled = false;
         Forms.AddAttachment.ShowAddAttach(this, mPocketSurvey, mInitPCProps);
         timerAutoSave.Enabled = prevTimerEnabled;
      }

      #endregion

      private void surveyDeviceIDToolStripMenuItem_Click(object sender, System.EventArgs e)
      {
         SurveyToGo.ControlLib.Pocket.DBLMessageBox.Show(this, mPocketSurvey.CurrentSubject.GetSurveyDisplayDeviceIndex());
      }

      /// <summary>
      /// Guid.Empty and both true flags are passed to list child surveys. The completed and
      /// updatedSubject results of the edit are not used.
      /// </summary>
      private void tsBtnEditChildSurveysEditAll_Click(object sender, EventArgs e)
      {
         ChildSurveResult[] childSurveyResults = UILogic.Instance.GetChildSurveyResults(mPocketSurvey, Guid.Empty, true, true);

         Guid logicSurveyID;
         int subjectID;
         if (Forms.ShowChildSurveysV2.SelectChildSurveys(this, childSurveyResults, out logicSurveyID, out subjectID))
         {
            mPocketSurvey.DoEmulatorMessage(string.Format("Editing Child Survey: [{0}], SubjectID: [{1}],  User Initiated: [{2}]", logicSurveyID, subjectID, true));
            bool completed;
            Logic.Subject updatedSubject;
            EditChildSurvey(logicSurveyID, subjectID, null, out completed, out updatedSubject);
         }
      }

      /// <summary>
      /// Default button is Yes (Button1); returns true only for Yes.
      /// </summary>
      internal bool ShouldSubmit()
      {
         bool submit = false;
         if (SurveyToGo.ControlLib.Pocket.DBLMessageBox.Show(this, UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.PromptOnSubmitText), ResMgr.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
         {
            submit = true;
         }
         return submit;
      }
      internal bool ShouldFilter()
      {
         bool filter = false;

         if (SurveyToGo.ControlLib.Pocket.DBLMessageBox.Show(this, UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.PromptOnFilterText), ResMgr.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
         {
            filter = true;
         }
         return filter;
      }
      /// <summary>
      /// Also pauses auto-save on Yes, so no save runs while the cancel is carried out.
      /// </summary>
      internal bool ShouldCancel()
      {
         bool cancel = false;
         if (SurveyToGo.ControlLib.Pocket.DBLMessageBox.Show(this, UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.PromptOnCancelText), ResMgr.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
         {
            if (timerAutoSave != null) timerAutoSave.Enabled = false;
            cancel = true;
         }
         return cancel;
      }

      public void DoExternalNavigate(IdxChangeEventArgs inArgs)
      {
         navigator.DoExternalNavigate(inArgs);
      }


      internal bool IsCollectAttachmentEnabled()
      {
         return btnAttach.Enabled;
      }

      internal void SetCollectAttachments(bool inEnable)
      {
         PageCollectMultimedia(inEnable);
      }

      private void btnTools_Click(object sender, EventArgs e)
      {
         // The context menu opens just below the button's bottom-left corner; the buttons below
         // use the same placement.
         this.btnTools.ContextMenuStrip.Show(this.btnTools, new Point(0, this.btnTools.Height), ToolStripDropDownDirection.BelowRight);
      }

      /// <summary>
      /// Each item's Tag must hold an int action ID. If a tag cannot be cast, the exception is
      /// swallowed, and the items after it keep their previous Enabled state.
      /// </summary>
      private void menuActions_Opening(object sender, System.ComponentModel.CancelEventArgs e)
      {
         try
         {
            foreach (ToolStripItem item in this.menuActions.Items)
            {
               item.Enabled = mPocketSurvey.IsActionAvailable((int)item.Tag);
            }
         }
         catch
         {
         }
      }

      private void btnLanguages_Click(object sender, EventArgs e)
      {
         this.btnLanguages.ContextMenuStrip.Show(this.btnLanguages, new Point(0, this.btnLanguages.Height), ToolStripDropDownDirection.BelowRight);
      }

      private void btnActions_Click(object sender, EventArgs e)
      {
         this.btnActions.ContextMenuStrip.Show(this.btnActions, new Point(0, this.btnActions.Height), ToolStripDropDownDirection.BelowRight);
      }

      private void btnChildSurveys_Click(object sender, EventArgs e)
      {
         this.btnChildSurveys.ContextMenuStrip.Show(this.btnChildSurveys, new Point(0, this.btnChildSurveys.Height), ToolStripDropDownDirection.BelowRight);
      }

      private void btnFastSwitch_Click(object sender, EventArgs e)
      {
         this.btnFastSwitch.ContextMenuStrip.Show(this.btnFastSwitch, new Point(0, this.btnFastSwitch.Height), ToolStripDropDownDirection.BelowRight);
      }

      /// <summary>
      /// Display changes are handled only when the secondary screen is enabled. The window is
      /// refreshed only when it exists, in SuperGrid mode or not, and any failure is ignored.
      /// </summary>
      private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
      {
         try
         {
            if (mSecondarySettings != null && mSecondarySettings.IsEnabled)
            {
               HandleSecondaryScreen();
               if (mSecondaryWindow != null)
               {
                  HandleSecondaryWindow(mSecondarySettings.RenderMode == eRenderMode.SuperGrid);
               }
            }
         }
         catch { }
      }

      public void InitQForm(Pocket.PocketSurvey inSurvey)
      {
         try
         {
            // Removing the handler before adding it keeps a single subscription when InitQForm
            // runs more than once.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
         }
         catch { }
         mPocketSurvey = inSurvey;
         // Child surveys are set up from their parent's PC properties instead of their own.
         if (inSurvey.IsChild)
         {
            InitFromPCProps(inSurvey.ParentPCProps, inSurvey);
         }
         else
         {
            InitFromPCProps(inSurvey.PCProps, inSurvey);
         }
         try
         {
            // A failure in InitMoreUI goes to the server log, and initialization continues with
            // banner heights, fonts and images.
            InitMoreUI();
         }
         catch (Exception ex)
         {
            ServerLogManager.AddServerLog(string.Format("InitQForm Error: {0}", ex.Message));
         }
         CalcTopBannerHeights();
         if (navigator != null) navigator.SetFonts();

         InitImages();
      }
   }
}
