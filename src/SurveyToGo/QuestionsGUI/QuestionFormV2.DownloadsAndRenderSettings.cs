/*
 * Captures silent screenshots of the question panel as picture attachments, exposes cursor, idle
 * and navigation-bar properties, and runs file downloads on worker threads with an optional
 * progress window. DownloadFiles registers a DownloadFileTask in mDLTasks under its key and starts
 * its thread. That thread shows the progress window through Invoke, runs the download delegate,
 * removes its key, closes the window, clears Running under the task's mutex, and runs the end
 * delegate on the UI thread. ShowDownload can later switch on the window for a task that is still
 * running by taking the same mutex. RenderSettings holds fonts, panels and question lists for
 * layout, and writes numeric sums into grid total labels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;

using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.Controls;
using SurveyToGo.Pocket.FormsV2;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.PCQuestionsGUI;
using System.Net20;
using HtmlRenderer;
using HtmlRenderer.Renderers.FormsDrawboard;

namespace SurveyToGo.QuestionsGUI
{
    public partial class QuestionFormV2 : SurveyToGo.Pocket.FormsV2.BaseForm, ISTGForm, IUIMgr, IExecutionProvider
    {
        internal int GetPageHeight()
        {
            return panelQuestions.Height;
        }

        /// <summary>
        /// Does nothing unless a survey with a current subject exists. Otherwise it grabs the
        /// screen area under the question panel into a JPEG at a new attachment path, then attaches
        /// it for queued upload, flagged by whether the current page holds personally identifiable
        /// data.
        /// </summary>
        public void TakeScreenshot()
        {
            if (mPocketSurvey != null && mPocketSurvey.CurrentSubject != null)
            {
                string aFileName;
                string aFullFileName = null;
                var aAttachmentName = "Silent Screenshot";
                var aUploadViaQueue = true;
                try
                {
                    if (mPocketSurvey.CreateAttachFile("jpg", true, ServerClientEnums.eAttachmentType.Picture, aAttachmentName, out aFullFileName, out aFileName))
                    {
                        using (Bitmap bmp = new Bitmap(panelQuestions.Width, panelQuestions.Height))
                        {
                            using (Graphics g = Graphics.FromImage(bmp))
                            {
                                // CopyFromScreen reads the pixels shown on screen at the panel's
                                // screen position, so any window covering the panel at that moment
                                // ends up in the picture too.
                                g.CopyFromScreen(panelQuestions.PointToScreen(new Point(0, 0)), new Point(0, 0), panelQuestions.Size);
                            }
                            bmp.Save(aFullFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        }

                        // One question on the current page marked as personally identifiable is
                        // enough to flag the whole screenshot, so the loop stops at the first
                        // match.
                        bool hasPII = false;
                        foreach (var question in mPocketSurvey.CurrPage.Questions)
                        {
                            if (question.LogicQuestion.ContainsPersonallyIdentifiableInformation)
                            {
                                hasPII = true;
                                break;
                            }
                        }
                        // If attaching fails, the value the call wrote into aFileName is what goes
                        // to the survey error log.
                        if (!mPocketSurvey.AttachFileToSubject(aFullFileName, ServerClientEnums.eAttachFileAction.Copy, string.Empty, Path.GetFileName(aFullFileName),
                            true, -1, null, ServerClientEnums.eAttachmentType.Picture, aAttachmentName, aUploadViaQueue, true, hasPII, out aFileName))
                        {
                            mPocketSurvey.AddSurveyErrorLog(aFileName);
                        }
                    }
                }
                catch (Exception e)
                {
                    // The attachment is removed only when a file was actually written to disk, so
                    // a failure before the path was assigned just logs.
                    if (aFullFileName != null && File.Exists(aFullFileName))
                    {
                        mPocketSurvey.RemoveAttachment(aFullFileName, aAttachmentName);
                    }
                    mPocketSurvey.AddSurveyErrorLog("Error creating Silent Screenshot");
                    Logger.AddExceptionTraceHard("TakeScreenshot", e);
                }
            }
        }

        public int IdleSeconds
        {
            get
            {
                return DlgUtil.IdleSeconds;
            }
        }
        /// <summary>
        /// Displays the hourglass mouse icon
        /// </summary>
        public bool WaitCursor
        {
            // Any exception while reading the cursor makes the getter report false.
            get
            {
                var aVal = false;
                try
                {
                    aVal = Cursor.Current == Cursors.WaitCursor;
                }
                catch { }
                return aVal;
            }
            // Cursor.Current is application-wide, and failures while setting it are ignored.
            set
            {
                try
                {
                    if (value)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                    }
                    else
                    {
                        Cursor.Current = Cursors.Default;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// The flag and the navigator control's visibility are updated together, so the getter
        /// matches what is shown.
        /// </summary>
        public bool ShowNavigationBar
        {
            get
            {
                return mNavVisible;
            }
            set
            {
                mNavVisible = value;
                navigator.Visible = value;
            }
        }

        public bool HideForwardButton
        {
            get
            {
                return mHideForwardButtonUL;
            }
            // Each setter stores its flag and then recomputes the buttons through
            // UpdateNavigationButtonVisibility, so the change takes effect at once.
            set
            {
                mHideForwardButtonUL = value;
                UpdateNavigationButtonVisibility();
            }
        }

        public bool HideBackButton
        {
            get
            {
                return mHideBackButtonUL;
            }
            set
            {
                mHideBackButtonUL = value;
                UpdateNavigationButtonVisibility();
            }
        }

        public void ResetIdleTimer()
        {
            DlgUtil.ResetIdleTime();
        }

        internal void OpenUserSelection(string inTag)
        {
            SurveyToGo.Pocket.FormsV2.UserSelectionForm.Show(this, mPocketSurvey, inTag);
        }

        #region REGION: Download Implementation

        /// <summary>
        /// Holds one keyed download: the work delegate, the end delegate, the progress message, and
        /// whether a progress window should be shown.
        /// </summary>
        class DownloadFileTask
        {
            public DownloadMgrImpl.ThreadFunc DoDownload;
            public DownloadMgrImpl.ThreadFunc DoEnd;
            public string Key;
            public string Message;
            public bool NoUI;
            /// <summary>
            /// True from construction until AfterDownload clears it while holding mLock, and
            /// ShowDownload reads it under that lock.
            /// </summary>
            public bool Running;

            /// <summary>
            /// Guards Running (and the NoUI change in ShowDownload) between the download thread and
            /// the UI thread. It is closed once Running is cleared.
            /// </summary>
            public Mutex mLock;

            private QuestionFormV2 mQForm;

            public delegate void ShowFunc(IWin32Window inOwner, string inText);

            public DownloadFileTask(DownloadMgrImpl.ThreadFunc inDoDownload, DownloadMgrImpl.ThreadFunc inDoEnd, string inKey, string inMessage, bool inNoUI, QuestionFormV2 inForm)
            {
                mQForm = inForm;
                DoDownload = inDoDownload;
                DoEnd = inDoEnd;
                Key = inKey;
                Message = inMessage;
                NoUI = inNoUI;
                Running = true;

                mLock = new Mutex();
            }

            /// <summary>
            /// Each task gets its own new thread. Threads are foreground by default, so the process
            /// stays alive until the download finishes.
            /// </summary>
            public void Run()
            {
                Thread aThread = new Thread(new ThreadStart(ThreadMain));
                aThread.Start();
            }

            void ThreadMain()
            {
                BeforeDownload();
                DoDownload(Key);
                AfterDownload();
            }

            private void BeforeDownload()
            {
                if (!NoUI)
                {
                    mQForm.StartProgressWindowForDLTask(this);
                }
            }

            /// <summary>
            /// The key is removed from mDLTasks first, so the same key can be registered again. The
            /// window is closed before Running is cleared, and the mutex is closed afterwards.
            /// Last, the end delegate runs on the UI thread and blocks this thread until it
            /// returns.
            /// </summary>
            private void AfterDownload()
            {

                try
                {
                    mQForm.mDLTasks.Remove(Key);
                }
                catch { }

                if (!NoUI)
                {
                    mQForm.KillProgressWindowForDLTask(this);
                }
                mLock.WaitOne();
                Running = false;
                mLock.ReleaseMutex();
                mLock.Close();

                mQForm.EndDownload(DoEnd, Key);
            }
        }

        /// <summary>
        /// If registering the key or starting the thread throws, the task's mutex is closed and the
        /// call returns quietly without downloading.
        /// </summary>
        internal void DownloadFiles(string inKey, string inPrompt, bool inNoUI, DownloadMgrImpl.ThreadFunc inDownloadFunc, DownloadMgrImpl.ThreadFunc inEndFunc)
        {
            DownloadFileTask aTask = new DownloadFileTask(inDownloadFunc, inEndFunc, inKey, inPrompt, inNoUI, this);
            try
            {
                mDLTasks.Add(inKey, aTask);
                aTask.Run();
            }
            catch
            {
                aTask.mLock.Close();
            }
        }

        /// <summary>
        /// Runs on the UI thread. Instead of showing the window here, it arms a 100 ms one-shot
        /// timer, so the Invoke from the download thread returns before the window opens.
        /// </summary>
        void DoStartProgressWindowForDLTask(object sender, EventArgs args)
        {
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            t.Tick += new EventHandler(t_Tick);
            t.Interval = 100;
            t.Enabled = true;
        }

        /// <summary>
        /// The message is kept in the shared field mDownloadMessage and read only when the timer
        /// fires. A second task starting within those 100 ms replaces the text that is shown.
        /// </summary>
        private void StartProgressWindowForDLTask(DownloadFileTask inTask)
        {
            mDownloadMessage = inTask.Message;
            Invoke(new EventHandler(DoStartProgressWindowForDLTask), new object[] { this, EventArgs.Empty });
        }

        /// <summary>
        /// Closing the progress window is marshalled to the UI thread through Invoke. The task
        /// argument of KillProgressWindowForDLTask is not used.
        /// </summary>
        void DoKillProgressWindowForDLTask(object sender, EventArgs args)
        {
            SurveyToGo.Pocket.FormsV2.DownloadingForm.Kill();
        }

        private void KillProgressWindowForDLTask(DownloadFileTask downloadFileTask)
        {
            Invoke(new EventHandler(DoKillProgressWindowForDLTask), new object[] { this, EventArgs.Empty });
        }

        /// <summary>
        /// Disabling and disposing the timer makes each timer fire only once before the progress
        /// window is shown.
        /// </summary>
        void t_Tick(object sender, EventArgs e)
        {
            (sender as System.Windows.Forms.Timer).Enabled = false;
            (sender as System.Windows.Forms.Timer).Dispose();

            SurveyToGo.Pocket.FormsV2.DownloadingForm.Show(this, mDownloadMessage);
        }

        /// <summary>
        /// Invoke runs the end delegate synchronously on the form's thread, passing the download
        /// key.
        /// </summary>
        private void EndDownload(DownloadMgrImpl.ThreadFunc inEndFunc, string inKey)
        {
            Invoke(inEndFunc, new object[] { inKey });
        }

        /// <summary>
        /// Makes a running silent download show its progress window. For a finished task the key is
        /// gone or the mutex is closed, and the resulting exception is swallowed, so nothing
        /// happens.
        /// </summary>
        public void ShowDownload(string inKey)
        {
            try
            {
                var aTask = mDLTasks[inKey];
                aTask.mLock.WaitOne();

                if (aTask != null && aTask.Running)
                {
                    aTask.NoUI = false;
                    StartProgressWindowForDLTask(aTask);
                }
                aTask.mLock.ReleaseMutex();
            }
            catch { }
        }

        #endregion REGION:

        #region class: PopupWindow

        /// <summary>
        /// A drop-down with a fixed size that hosts one control. Its maximum and starting size come
        /// from the content's size. AutoClose is off, so it stays open until closed explicitly, and
        /// it can be dragged with the mouse.
        /// </summary>
        public class PopupWindow : ToolStripDropDown
        {
			private Control _content;
			private ToolStripControlHost _host;
			private bool _dragging = false;
			private Point _offset;
			private Point _start_point = new Point(0, 0);

			public PopupWindow(Control content)
			{
				this.AutoSize = false;
				this.DoubleBuffered = true;
				this.ResizeRedraw = true;
				_content = content;
				_host = new ToolStripControlHost(content);
				this.MinimumSize = content.MinimumSize;
				this.MaximumSize = content.Size;
				this.Size = content.Size;
				this.BackColor = Color.White;
				content.Location = new Point(0, 0);
				this.Items.Add(_host);
				this.AutoClose = false;
			}
            /// <summary>
            /// Hides only the hosted content; the drop-down itself stays open.
            /// </summary>
            public void Hide()
            {
                _content.Visible = false;
            }

			/// <summary>
			/// The press point is stored in client coordinates and used as the grab offset while
			/// dragging.
			/// </summary>
			protected override void OnMouseDown(MouseEventArgs e)
			{
				_dragging = true;
				_start_point = new Point(e.X, e.Y);
			}

			protected override void OnMouseUp(MouseEventArgs e)
			{
				_dragging = false;
			}

			/// <summary>
			/// Keeps the press point under the cursor. Example: pressed at (10,5), with the cursor
			/// now at screen (300,200), the popup moves to (290,195).
			/// </summary>
			protected override void OnMouseMove(MouseEventArgs e)
			{
				if (_dragging)
				{
					Point p = PointToScreen(e.Location);
					Location = new Point(p.X - _start_point.X, p.Y - _start_point.Y);
				}
			}
		}

        #endregion class

        #region class: RenderSettings
        public enum eRenderMode
        {
            Regular,
            Table,
            SuperGrid
        }
        /// <summary>
        /// Layout state for rendering one set of questions. A form uses primary settings and may
        /// use secondary ones made through Clone.
        /// </summary>
        public class RenderSettings
        {
            public QuestionFormV2 Form;
            public eRenderMode RenderMode;
            public bool IsEnabled;
            public bool IsPrimary;
            public Panel ParentPanel;

            public TableLayoutPanel TablePanel;

            public PocketSurvey PocketSurvey;
            public int QuestionWidth;
            public List<QuestionControl> QuestionControls = new List<QuestionControl>();
            public List<ExecuteQuestion> QuestionsOrig = new List<ExecuteQuestion>();
            public List<ExecuteQuestion> QuestionsAll = new List<ExecuteQuestion>();
            public List<int> QuestionsDisplayedInAnyIteration = new List<int>();
            public int LanguageID;
            public Font ErrorFont;
            public Font QuestionFont;
            public Font AnswerFont;
            public Font TopicFont;
            public Font InstructionFont;
            public bool DoNotShowGridHeader;

            public Dictionary<int, Tuple20<ILabel, ILabel>> GridTotalHeaders = new Dictionary<int, Tuple20<ILabel, ILabel>>();

            public RenderSettings(QuestionFormV2 inForm, bool inIsPrimary)
            {
                // Primary settings start enabled and secondary ones start disabled.
                IsEnabled = IsPrimary = inIsPrimary;
                Form = inForm;
            }

            /// <summary>
            /// Falls back to true only when the lookup throws, for example when the list field has
            /// been set to null.
            /// </summary>
            public bool IsQuestionDisplayedInAnyIteration(int inQuesID)
            {
                bool aRes = true;
                try
                {
                    aRes = QuestionsDisplayedInAnyIteration.Contains(inQuesID);
                }
                catch { }
                return aRes;
            }

            /// <summary>
            /// Copies the form, the primary flag, the panel, the survey, the width, the language
            /// and the font references. Render mode, table panel, the question lists, total headers
            /// and DoNotShowGridHeader start fresh, and IsEnabled is reset from IsPrimary.
            /// </summary>
            public RenderSettings Clone()
            {
                return new RenderSettings(Form, IsPrimary)
                {
                    ParentPanel = ParentPanel,

                    PocketSurvey = PocketSurvey,
                    QuestionWidth = QuestionWidth,
                    LanguageID = LanguageID,
                    ErrorFont = ErrorFont,
                    QuestionFont = QuestionFont,
                    AnswerFont = AnswerFont,
                    TopicFont = TopicFont,
                    InstructionFont = InstructionFont
                };
            }

            /// <summary>
            /// Event-handler signature, so it can be attached to answer-change events. Numeric
            /// controls whose question shows a top or bottom total are grouped by question ID, so
            /// the controls sharing an ID add into one total.
            /// </summary>
            public void CalculateSuperGridNumericTotal(object inSender, EventArgs inArgs)
            {
                var aTotals = new Dictionary<int, Tuple20<PocketQuestion, decimal>>();

                foreach (var aControl in QuestionControls)
                {
                    if (aControl.PocketQuestion.QuestionType == eQuestionType.eqtNumeric)
                    {
                        if (aControl.PocketQuestion.LogicQuestion.ShowTotalNumeric || aControl.PocketQuestion.LogicQuestion.ShowTotalNumericBottom)
                        {
                            TablePanel.GetColumn(aControl.Parent);
                            Tuple20<PocketQuestion, decimal> aTotalsRow;
                            if (!aTotals.TryGetValue(aControl.PocketQuestion.ID, out aTotalsRow))
                            {
                                aTotalsRow = aTotals[aControl.PocketQuestion.ID] = new Tuple20<PocketQuestion, decimal>(aControl.PocketQuestion, 0m);
                            }
                            // Unanswered questions and answers that carry a code are left out of
                            // the sum.
                            if (aControl.PocketQuestion.WasAnswered && !aControl.PocketQuestion.CurrSubjectAnswer.HasCode)
                            {
                                aTotalsRow.Item2 += aControl.PocketQuestion.CurrSubjectAnswer.DecAnswer;
                            }
                        }
                    }
                }
                foreach (var aTotalsRow in aTotals.Values)
                {
                    string aTotalsText = string.Empty;
                    string aTotal = aTotalsRow.Item1.GetFinalDisplayExtraLabelText(QuestionExtraLabels.eQuestionExtraLabel.Total);
                    if (aTotalsRow.Item1.LogicQuestion.SupportGlobalMax)
                    {
                        var aBalanceLabel = aTotalsRow.Item1.GetFinalDisplayExtraLabelText(QuestionExtraLabels.eQuestionExtraLabel.Remaining);
                        // Balance is GlobalMax minus the total. For example, with GlobalMax 100
                        // and total 37.6, integer-only input truncates the total first and gives
                        // 63, otherwise the result is 62.4.
                        var aBalance = aTotalsRow.Item1.LogicQuestion.OnlyIntegerInput ? (aTotalsRow.Item1.LogicQuestion.GlobalMax - (int)aTotalsRow.Item2).ToString() : (aTotalsRow.Item1.LogicQuestion.GlobalMax - aTotalsRow.Item2).ToString();
                        // Produces the total label, the sum, the remaining label and the balance,
                        // for example "<total label> 37.6 <remaining label> 62.4".
                        aTotalsText = string.Format("{0} {1} {2} {3}", aTotal, aTotalsRow.Item2, aBalanceLabel, aBalance);
                    }
                    else
                    {
                        aTotalsText = string.Format("{0} {1}", aTotal, aTotalsRow.Item2);
                    }
                    // Item1 of GridTotalHeaders is the top total label and Item2 the bottom one. A
                    // question that shows a total needs an entry under its ID, or the indexer
                    // throws.
                    if (aTotalsRow.Item1.LogicQuestion.ShowTotalNumeric)
                    {
                        GridTotalHeaders[aTotalsRow.Item1.ID].Item1.Text = aTotalsText;
                    }
                    if (aTotalsRow.Item1.LogicQuestion.ShowTotalNumericBottom)
                    {
                        GridTotalHeaders[aTotalsRow.Item1.ID].Item2.Text = aTotalsText;
                    }
                }
            }
        }
        #endregion class
    }
}
