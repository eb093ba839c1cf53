/*
 * Locks the app behind a modal form that stays open until the current user's password is entered.
 * The username is shown read-only. The Closing handler cancels every close until the OK handler
 * has matched the password, compared after trimming and ignoring case. After the sixth wrong
 * entry, the button and password box are disabled and the lock message replaces the original one,
 * so from then on the form cannot be closed through its own controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Pocket.FormsV2;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.Pocket.Properties;

namespace SurveyToGo.Pocket
{
    public class LockFormV2 : BaseForm
    {
        #region Windows Form Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LockFormV2));
            btnOK = new LorbenixButton();
            txtPass = new TextBox();
            txtUser = new TextBox();
            label1 = new Label();
            label2 = new Label();
            lblOrigMessage = new Label();
            lblLockMessage = new Label();
            pBaseForm.SuspendLayout();
            SuspendLayout();
            // 
            // pBaseForm
            // 
            pBaseForm.Controls.Add(lblOrigMessage);
            pBaseForm.Controls.Add(label2);
            pBaseForm.Controls.Add(label1);
            pBaseForm.Controls.Add(txtUser);
            pBaseForm.Controls.Add(txtPass);
            pBaseForm.Controls.Add(btnOK);
            pBaseForm.Controls.Add(lblLockMessage);
            // 
            // btnOK
            // 
            resources.ApplyResources(btnOK, "btnOK");
            btnOK.BackColor = Color.FromArgb(26, 126, 169);
            btnOK.Checked = false;
            btnOK.CornerRadius = 15;
            btnOK.ForeColor = Color.White;
            btnOK.Name = "btnOK";
            btnOK.RoundCorners = Corners.All;
            btnOK.Click += new EventHandler(btnOK_Click);
            // 
            // txtPass
            // 
            resources.ApplyResources(txtPass, "txtPass");
            txtPass.Name = "txtPass";
            // 
            // txtUser
            // 
            resources.ApplyResources(txtUser, "txtUser");
            txtUser.Name = "txtUser";
            txtUser.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // lblOrigMessage
            // 
            resources.ApplyResources(lblOrigMessage, "lblOrigMessage");
            lblOrigMessage.Name = "lblOrigMessage";
            // 
            // lblLockMessage
            // 
            resources.ApplyResources(lblLockMessage, "lblLockMessage");
            lblLockMessage.Name = "lblLockMessage";
            // 
            // LockForm
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Dpi;
            ClockVisible = true;
            CloseButtonBox = true;
            ControlBoxVisible = true;
            FooterVisible = true;
            HeaderVisible = true;
            MaximizeButtonBox = true;
            MinimizeButtonBox = true;
            Name = "LockFormV2";
            ShowKeyboard = true;
            SurveyNameVisible = true;
            Load += new EventHandler(LockForm_Load);
            Closing += new CancelEventHandler(LockForm_Closing);
            pBaseForm.ResumeLayout(false);
            pBaseForm.PerformLayout();
            ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Set only by the password comparison in btnOK_Click; LockForm_Closing cancels closing
        /// while it is false.
        /// </summary>
        private bool mCanClose = false;
        /// <summary>
        /// Counts failed attempts. The input is disabled once this exceeds 5, which means on the
        /// sixth failure.
        /// </summary>
        private int mTry = 0;
        private bool mSipState = false;
        private LorbenixButton btnOK;
        private TextBox txtPass;
        private TextBox txtUser;
        private Label label1;
        private Label label2;
        private Label lblOrigMessage;
        private Label lblLockMessage;

        /// <summary>
        /// Blocks until the correct password is entered, and always returns true.
        /// </summary>
        public static bool LockApp(Form inParent)
        {
            LockFormV2 frm = new LockFormV2();
            frm.Owner = inParent;
            frm.ShowDialog();

            return true;
        }

        private LockFormV2()
        {
            InitializeComponent();
            this.Icon = Properties.Resources.icoSTG;
            this.SetSurveyourName();
        }

        private void LockForm_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = !mCanClose;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The assignment inside the condition stores the comparison result in mCanClose.
            // Setting DialogResult then closes the form, which LockForm_Closing now allows.
            if (mCanClose = string.Compare(LoginMgr.Password, txtPass.Text.Trim(), true) == 0)
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                mTry++;
                txtPass.Text = string.Empty;
                txtPass.Focus();
                if (mTry > 5)
                {
                    btnOK.Enabled = false;
                    txtPass.Text = string.Empty;
                    txtPass.Enabled = false;
                    lblOrigMessage.Visible = false;
                    lblLockMessage.Visible = true;
                }
            }
        }

        private void LockForm_Load(object sender, EventArgs e)
        {
            txtPass.Text = string.Empty;
            txtUser.Text = LoginMgr.Username;
            txtPass.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
