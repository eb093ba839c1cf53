/*
 * A single shared read-only HTML viewer with two entry points. ViewResult renders one subject's
 * answers and ViewSurvey renders the survey itself; each builds HTML through UILogic, loads it
 * into the browser control and shows the form modally. The instance lives in the static sForm, is
 * created on first use and is reused afterwards, so every call overwrites the title and the
 * document. The buttons print through the browser's print dialog, save the current document text
 * as a UTF-8 .htm file, or cancel.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using SurveyToGo.Logic;
using SurveyToGo.Pocket.FormsV2;
using SurveyToGo.Resources;
using SurveyToGo.ControlLib.Pocket;
using System.IO;

namespace SurveyToGo.Pocket.Forms
{
    public class ViewResultForm : BaseForm, ISTGForm
    {
        #region vars manual

        /// <summary>
        /// Assigned only by the two static methods when it is still null, and never cleared here,
        /// so every later call reuses the same form.
        /// </summary>
        private static ViewResultForm sForm = null;
        private IContainer components;
        private LorbenixButton btnCancel;
        private LorbenixButton btnSave;
        private LorbenixButton btnPrint;
        private WebBrowser webBrowser1;

        /// <summary>
        /// Resource keys passed to ResMgr.GetString. The result format receives the subject's
        /// IDForClientText and the survey format receives the survey's mName, each as {0}.
        /// </summary>
        public enum eViewResultFormTextTitles { ViewResultFormResultFmt = 0, ViewResultFormSurveyFmt = 1 }

        public static void ViewResult(ISTGForm inParent, PocketSurvey inPocketSurvey, Subject inSubject, SubjectHeader inSubjectHeader)
        {
            if (sForm == null)
            {
                sForm = new ViewResultForm();
            }

            // For example, a format "Result {0}" with ID text "17" gives the title "Result 17",
            // which the header then repeats.
            sForm.Text = String.Format(ResMgr.GetString(eViewResultFormTextTitles.ViewResultFormResultFmt), inSubjectHeader.IDForClientText);
            sForm.pHeader.SetWelcomeMessage(sForm.Text);

            string docTitle;
            // The SubjectProvider lets the HTML builder ask how many files are attached to each
            // question of this subject.
            String html = UILogic.GetResultHTML(inPocketSurvey.Survey, inSubject, inSubjectHeader, new SubjectProvider(), out docTitle);

            // This replaces whatever an earlier call loaded; btnSave later writes this same text
            // back out.
            sForm.webBrowser1.DocumentText = html;
                                               
            DlgUtil.DoModal(inParent, sForm, false, true);
        }


        /// <summary>
        /// Answers attachment counts by passing the subject ID, question ID and iteration value to
        /// ResultsDAL.
        /// </summary>
        private class SubjectProvider: ISubjectAdditionalData
        {
            #region ISubjectAdditionalData Members

            public int ISubjectAdditionalData_GetAttachedFilesCount(int inSubjectID, int inQuesID, String inIterationValue)
            {
                return ResultsDAL.DAL.GetSubjectAttachmentsCountForQuestion(inSubjectID, inQuesID, inIterationValue); 
            }

            #endregion
        }

        /// <summary>
        /// Same flow as ViewResult, but only survey data is rendered, so no attachment provider is
        /// needed.
        /// </summary>
        public static void ViewSurvey(ISTGForm inParent, PocketSurvey inPocketSurvey)
        {
            if (sForm == null)
            {
                sForm = new ViewResultForm();
            }

            sForm.Text = String.Format(ResMgr.GetString(eViewResultFormTextTitles.ViewResultFormSurveyFmt), inPocketSurvey.Survey.mName);
            sForm.pHeader.SetWelcomeMessage(sForm.Text);
            
            string docTitle;
            String html = UILogic.GetSurveyHTML(inPocketSurvey.Survey, out docTitle);
          
            sForm.webBrowser1.DocumentText = html;

            DlgUtil.DoModal(inParent, sForm, false, true);
        }


        public bool GoBackReached()
        {
            return false;
        }

        /// <summary>
        /// The constructor is private, so only the static methods create the form. The lines after
        /// InitializeComponent override its designer values for FooterVisible, SurveyNameVisible
        /// and ShowKeyboard.
        /// </summary>
        private ViewResultForm()
        {
            InitializeComponent();
            this.pHeader.SetUserName("");
            this.FooterVisible = true;
            this.SurveyNameVisible = false;
            this.ShowKeyboard = GenInfo.FinalShowKeyboard;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewResultForm));
            this.btnCancel = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.btnSave = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnPrint = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.pBaseForm.SuspendLayout();
            this.SuspendLayout();
            // 
            // pBaseForm
            // 
            this.pBaseForm.Controls.Add(this.btnPrint);
            this.pBaseForm.Controls.Add(this.btnSave);
            this.pBaseForm.Controls.Add(this.webBrowser1);
            this.pBaseForm.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.pBaseForm, "pBaseForm");
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(162)))), ((int)(((byte)(9)))), ((int)(((byte)(14)))));
            this.btnCancel.Checked = false;
            this.btnCancel.CornerRadius = 15;
            this.btnCancel.ForeColor = System.Drawing.Color.White;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // webBrowser1
            // 
            resources.ApplyResources(this.webBrowser1, "webBrowser1");
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnSave.Checked = false;
            this.btnSave.CornerRadius = 15;
            this.btnSave.ForeColor = System.Drawing.Color.White;
            this.btnSave.Name = "btnSave";
            this.btnSave.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnPrint
            // 
            resources.ApplyResources(this.btnPrint, "btnPrint");
            this.btnPrint.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnPrint.Checked = false;
            this.btnPrint.CornerRadius = 15;
            this.btnPrint.ForeColor = System.Drawing.Color.White;
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // ViewResultForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClockVisible = true;
            this.CloseButtonBox = true;
            this.ControlBoxVisible = true;
            this.FooterVisible = true;
            this.HeaderVisible = true;
            this.MaximizeButtonBox = true;
            this.MinimizeButtonBox = true;
            this.Name = "ViewResultForm";
            this.ShowKeyboard = true;
            this.SurveyNameVisible = true;
            this.pBaseForm.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region ISTGForm Members

        public void SetForground()
        {
            DlgUtil.BringToFront(this);
        }
        public System.Windows.Forms.Form Form
        {
            get { return this; }
        }

        public bool ReadyToReLaunch()
        {
            return true;
        }

        public bool AppReLaunched()
        {
            // This returns true without closing, unlike IdleTimeReached, which closes the form.
            return true;
        }

        #endregion

        public bool IdleTimeReached()
        {
            // An idle timeout closes the viewer with OK, not Cancel.
            DialogResult = DialogResult.OK;
            return true;
        }

        #endregion

        #region events manual
        
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // This prints whatever document the browser currently holds.
            webBrowser1.ShowPrintDialog();
        }

        /// <summary>
        /// The suggested file name is the document title. The .htm default extension turns a typed
        /// "report" into report.htm. Any failure from the dialog or the write is shown in an error
        /// box, and the form stays open.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.DefaultExt = ".htm";
                dlg.FileName = webBrowser1.DocumentTitle;
                dlg.Filter = "Html files (*.htm)|*.htm";
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // WriteAllText replaces an existing file. With Encoding.UTF8 the file starts
                    // with a byte-order mark.
                    File.WriteAllText(dlg.FileName, webBrowser1.DocumentText, Encoding.UTF8);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion events manual

    }
}
