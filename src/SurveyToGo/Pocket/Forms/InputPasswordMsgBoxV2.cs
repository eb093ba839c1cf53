/*
 * A modal password prompt with one masked text box and an OK button. OK is both the form's
 * AcceptButton and carries DialogResult.OK, so tapping it or pressing Enter closes the dialog with
 * OK without any handler code. The caller then reads the typed text through InputText. The
 * constructor runs the designer setup first and then overrides several of its display settings.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SurveyToGo.Logic;
using SurveyToGo.Pocket.FormsV2;
using SurveyToGo.Resources;
using SurveyToGo.ControlLib.Pocket;
namespace SurveyToGo.Pocket.Forms
{
    public class InputPasswordMsgBoxV2 : BaseForm
    {
        #region vars manual
        private IContainer components;
        private Label lblPassword;
        private TextBox txtPassword;
        private LorbenixButton btnOK;

        #endregion

        #region constructor
        public InputPasswordMsgBoxV2()
        {
            // This must run first: InitializeComponent sets ShowKeyboard, SurveyNameVisible and
            // ControlBoxVisible to true, and the lines below overwrite those values.
            InitializeComponent();
            this.FooterVisible = true;
            this.SurveyNameVisible = false;
            this.ShowKeyboard = GenInfo.FinalShowKeyboard;

            // The header shows the title set by the designer code, "SurveyToGo - Admin Password".
            pHeader.SetWelcomeMessage(this.Text);
            pHeader.SetUserName("");
            this.ControlBoxVisible = false;
        }
        #endregion
        #region prop

        /// <summary>
        /// Use this property to get the input text.
        /// </summary>
        public string InputText
        {
            // The text is read straight from the box each time, so no value is stored apart from
            // the control.
            get { return txtPassword.Text; }
        }

        #endregion

        #region event manual


        // Run when the user taps the OK button.
        void btnOK_Click(object sender, EventArgs e)
        {
        }

        #endregion

        #region destructor generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion // destructor generated code
        #region component generated code
        /// <summary>
        /// btnOK's DialogResult together with AcceptButton is what closes the form; the masked box
        /// shows the system password character.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.btnOK = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.pBaseForm.SuspendLayout();
            this.SuspendLayout();
            // 
            // pBaseForm
            // 
            this.pBaseForm.Controls.Add(this.btnOK);
            this.pBaseForm.Controls.Add(this.txtPassword);
            this.pBaseForm.Controls.Add(this.lblPassword);
            this.pBaseForm.Size = new System.Drawing.Size(626, 372);
            // 
            // lblPassword
            // 
            this.lblPassword.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblPassword.AutoSize = true;
            this.lblPassword.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lblPassword.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblPassword.Location = new System.Drawing.Point(151, 208);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(93, 19);
            this.lblPassword.TabIndex = 3;
            this.lblPassword.Text = "Password:";
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtPassword.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.txtPassword.Location = new System.Drawing.Point(262, 205);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtPassword.Size = new System.Drawing.Size(202, 27);
            this.txtPassword.TabIndex = 4;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnOK.Checked = false;
            this.btnOK.CornerRadius = 15;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.btnOK.ForeColor = System.Drawing.Color.White;
            this.btnOK.Location = new System.Drawing.Point(286, 255);
            this.btnOK.Name = "btnOK";
            this.btnOK.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((((SurveyToGo.ControlLib.Pocket.Corners.TopLeft | SurveyToGo.ControlLib.Pocket.Corners.TopRight)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomLeft)
                        | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnOK.Size = new System.Drawing.Size(90, 30);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // InputPasswordMsgBoxV2
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ClockVisible = true;
            this.CloseButtonBox = true;
            this.ControlBoxVisible = true;
            this.FooterVisible = true;
            this.FormBorderStyle = SurveyToGo.Pocket.FormsV2.BaseForm.eFormBorderStyle.Fixed;
            this.HeaderVisible = true;
            this.MaximizeButtonBox = true;
            this.MinimizeButtonBox = true;
            this.Name = "InputPasswordMsgBoxV2";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ShowKeyboard = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.SurveyNameVisible = true;
            this.Text = "SurveyToGo - Admin Password";
            this.TopMost = true;
            this.pBaseForm.ResumeLayout(false);
            this.pBaseForm.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion // component generated code
    }
}
