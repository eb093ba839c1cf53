using System;
using System.Drawing;
using System.Windows.Forms;

using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.Pocket.FormsV2;
using SurveyToGo.Resources;

namespace SurveyToGo.Pocket.Forms
{
    /// <summary>
    /// The login window: user name, password and organization (prefilled with the last login),
    /// online against the server or from the cached users.
    /// </summary>
    public class LoginForm : BaseForm, ISTGForm
    {
        #region Controls
        private Label lblUser;
        private Label lblPassword;
        private Label lblOrg;
        private TextBox txtUser;
        private TextBox txtPassword;
        private TextBox txtOrg;
        private CheckBox chkOnline;
        private Label lblPhase;
        private Button btnLogin;
        private Button btnExit;
        #endregion

        #region Constructor
        public LoginForm()
        {
            InitializeComponent();
            this.Icon = Properties.Resources.icoSTG;
            this.FooterVisible = false;
            this.ShowKeyboard = GenInfo.FinalShowKeyboard;
            pHeader.SetWelcomeMessage(ResMgr.AppTitle);
            pHeader.SetUserName(string.Empty);

            txtUser.Text = GenInfo.LastLoggedInUser;
            txtOrg.Text = GenInfo.LastLoggedInUserOrg;
            txtOrg.Enabled = !(GenInfo.LockOrganizationName && txtOrg.Text.Length > 0);
        }
        #endregion

        #region Login
        /// <summary>
        /// Logs in with what was typed; tells why when it fails. True when logged in.
        /// </summary>
        public bool DoLogin()
        {
            eLoginResults result;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                lblPhase.Text = ResMgr.GetString(eResStringsLogin.lbl_LoginForm_LoginPhase1);
                lblPhase.Refresh();
                result = Login(txtUser.Text.Trim(), txtPassword.Text, txtOrg.Text.Trim(), chkOnline.Checked);
            }
            finally
            {
                lblPhase.Text = string.Empty;
                Cursor.Current = Cursors.Default;
            }

            if (result == eLoginResults.LoggedInFromCache)
            {
                MsgBox.Show(this, ResMgr.GetString(eResStringsLogin.msg_LginFrom_LoginCachedUserMode), ResMgr.AppTitle);
            }
            else if (result != eLoginResults.LoggedIn)
            {
                MsgBox.Show(this, ResMgr.GetString((eResStringsLoginErr)result),
                    ResMgr.GetString(eResStringsLogin.msg_ttl_LoginForm_LoginFailed));
            }
            return IsLoggedIn(result);
        }

        /// <summary>
        /// Logs in online first when asked, from the cached users when the server can't be
        /// reached; a login is remembered for the next start.
        /// </summary>
        public static eLoginResults Login(string inUser, string inPassword, string inOrg, bool inOnline)
        {
            eLoginResults result;
            try
            {
                result = LoginMgr.Manager.Login(inUser, inPassword, inOrg, inOnline);
                if (inOnline && IsConnectionFailure(result) && !LoginMgr.Manager.CacheIsEmpty)
                {
                    result = LoginMgr.Manager.Login(inUser, inPassword, inOrg, false);
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("LoginForm::Login", ex);
                result = eLoginResults.UnKnown;
            }

            if (IsLoggedIn(result))
            {
                GenInfo.LastLoggedInUser = inUser;
                GenInfo.LastLoggedInUserOrg = inOrg;
            }
            return result;
        }

        static bool IsLoggedIn(eLoginResults inResult)
        {
            return inResult == eLoginResults.LoggedIn || inResult == eLoginResults.LoggedInFromCache;
        }

        static bool IsConnectionFailure(eLoginResults inResult)
        {
            return inResult == eLoginResults.ServerError || inResult == eLoginResults.BadOnLineSettings ||
                inResult == eLoginResults.ProxyError;
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            if (DoLogin())
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                txtPassword.Text = string.Empty;
                txtPassword.Focus();
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
        #endregion

        #region ISTGForm
        public void SetForground()
        {
            DlgUtil.BringToFront(this);
        }

        public bool ReadyToReLaunch()
        {
            return true;
        }

        // A survey link launched while logged out is opened after the login.
        public bool AppReLaunched()
        {
            return false;
        }

        public bool IdleTimeReached()
        {
            return false;
        }

        public bool GoBackReached()
        {
            return false;
        }

        Form ISTGForm.Form
        {
            get { return this; }
        }
        #endregion

        #region Designer
        private void InitializeComponent()
        {
            Font font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.lblUser = new Label();
            this.lblPassword = new Label();
            this.lblOrg = new Label();
            this.txtUser = new TextBox();
            this.txtPassword = new TextBox();
            this.txtOrg = new TextBox();
            this.chkOnline = new CheckBox();
            this.lblPhase = new Label();
            this.btnLogin = new Button();
            this.btnExit = new Button();
            this.pBaseForm.SuspendLayout();
            this.SuspendLayout();

            Label[] labels = { lblUser, lblPassword, lblOrg };
            TextBox[] boxes = { txtUser, txtPassword, txtOrg };
            string[] texts = { "User name:", "Password:", "Organization:" };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].Font = font;
                labels[i].Location = new Point(120, 80 + i * 45);
                labels[i].Size = new Size(150, 27);
                labels[i].Text = texts[i];
                labels[i].TextAlign = ContentAlignment.MiddleLeft;
                boxes[i].Font = font;
                boxes[i].Location = new Point(280, 80 + i * 45);
                boxes[i].Size = new Size(220, 27);
                boxes[i].TabIndex = i;
                this.pBaseForm.Controls.Add(labels[i]);
                this.pBaseForm.Controls.Add(boxes[i]);
            }
            this.lblUser.Name = "lblUser";
            this.lblPassword.Name = "lblPassword";
            this.lblOrg.Name = "lblOrg";
            this.txtUser.Name = "txtUser";
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtOrg.Name = "txtOrg";

            this.chkOnline.Font = font;
            this.chkOnline.Location = new Point(280, 215);
            this.chkOnline.Size = new Size(220, 27);
            this.chkOnline.Name = "chkOnline";
            this.chkOnline.Text = "Online";
            this.chkOnline.Checked = true;
            this.chkOnline.TabIndex = 3;

            this.lblPhase.Location = new Point(120, 250);
            this.lblPhase.Size = new Size(380, 20);
            this.lblPhase.Name = "lblPhase";

            this.btnLogin.Font = font;
            this.btnLogin.Location = new Point(280, 280);
            this.btnLogin.Size = new Size(105, 32);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Text = "Login";
            this.btnLogin.TabIndex = 4;
            this.btnLogin.Click += new EventHandler(this.btnLogin_Click);

            this.btnExit.Font = font;
            this.btnExit.Location = new Point(395, 280);
            this.btnExit.Size = new Size(105, 32);
            this.btnExit.Name = "btnExit";
            this.btnExit.Text = "Exit";
            this.btnExit.TabIndex = 5;
            this.btnExit.Click += new EventHandler(this.btnExit_Click);

            this.pBaseForm.Controls.Add(this.chkOnline);
            this.pBaseForm.Controls.Add(this.lblPhase);
            this.pBaseForm.Controls.Add(this.btnLogin);
            this.pBaseForm.Controls.Add(this.btnExit);

            this.AcceptButton = this.btnLogin;
            this.CancelButton = this.btnExit;
            this.ClientSize = new Size(640, 480);
            this.Name = "LoginForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = ResMgr.AppTitle;
            this.pBaseForm.ResumeLayout(false);
            this.pBaseForm.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
