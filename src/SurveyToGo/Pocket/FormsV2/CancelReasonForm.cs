// General:
using System;
using System.Windows.Forms;
using System.Drawing;

using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Resources;
using SurveyToGo.Pocket.Forms;


namespace SurveyToGo.Pocket.FormsV2
{
	/// <summary>
	/// Modal dialog that stays open until the user types a reason that is not blank. The Cancel
	/// button closes it with DialogResult.Cancel through the DialogResult set on btnCancel in
	/// InitializeComponent.
	/// </summary>
	public class CancelReasonForm : BaseForm
	{
		private System.Windows.Forms.Label lblEnterReason;
		private System.Windows.Forms.TextBox txtReason;
		private SurveyToGo.ControlLib.Pocket.LorbenixButton btnOK;
		private SurveyToGo.ControlLib.Pocket.LorbenixButton btnCancel;

		private System.ComponentModel.IContainer components = null;

		#region Constructors
		/// <summary>
		/// Private, so instances come only from AskCancelReason. The settings after
		/// InitializeComponent override the designer values, for example turning the control box
		/// off where the designer turned it on.
		/// </summary>
		private CancelReasonForm()
		{
			InitializeComponent();

			FooterVisible = true;
			this.SurveyNameVisible = false;
			this.ShowKeyboard = GenInfo.FinalShowKeyboard;
			pHeader.SetWelcomeMessage(this.Text);
			pHeader.SetUserName("");
			this.ControlBoxVisible = false;
		}
		#endregion



		/// <summary>
		/// Returns true with the text exactly as typed, untrimmed, only when the dialog ends with
		/// OK. Otherwise it returns false and an empty string. The form is disposed before
		/// returning.
		/// </summary>
		public static bool AskCancelReason(IWin32Window inParent, out string outReason)
		{
			bool isOK = false;
			outReason = string.Empty;

			using (CancelReasonForm dlg = new CancelReasonForm())
			{
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					outReason = dlg.ReasonText;
					isOK = true;
				}
			}

			return isOK;
		}

		private string ReasonText
		{
			get { return txtReason.Text; }
		}



		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// A reason of only spaces counts as empty here. The message is shown and the dialog
			// stays open, so the user can try again; setting DialogResult to OK is what closes it.
			if (string.IsNullOrEmpty(txtReason.Text.Trim()) == true)
			{
				string strMsg = ResMgr.GetString(eResStringsQuestionForm.msg_PleaseFillReason);  
				DBLMessageBox.Show(this, strMsg);
			}
			else
			{
				this.DialogResult = DialogResult.OK;
			}
		}


		#region Resources Cleanup
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion //Resources Cleanup


		#region VS Generated Code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CancelReasonForm));
			this.lblEnterReason = new System.Windows.Forms.Label();
			this.txtReason = new System.Windows.Forms.TextBox();
			this.btnOK = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
			this.btnCancel = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
			this.pBaseForm.SuspendLayout();
			this.SuspendLayout();
			// 
			// pBaseForm
			// 
			this.pBaseForm.AccessibleDescription = null;
			this.pBaseForm.AccessibleName = null;
			resources.ApplyResources(this.pBaseForm, "pBaseForm");
			this.pBaseForm.BackgroundImage = null;
			this.pBaseForm.Controls.Add(this.btnCancel);
			this.pBaseForm.Controls.Add(this.btnOK);
			this.pBaseForm.Controls.Add(this.txtReason);
			this.pBaseForm.Controls.Add(this.lblEnterReason);
			this.pBaseForm.Font = null;
			// 
			// lblEnterReason
			// 
			this.lblEnterReason.AccessibleDescription = null;
			this.lblEnterReason.AccessibleName = null;
			resources.ApplyResources(this.lblEnterReason, "lblEnterReason");
			this.lblEnterReason.Name = "lblEnterReason";
			// 
			// txtReason
			// 
			this.txtReason.AccessibleDescription = null;
			this.txtReason.AccessibleName = null;
			resources.ApplyResources(this.txtReason, "txtReason");
			this.txtReason.BackgroundImage = null;
			this.txtReason.Name = "txtReason";
			// 
			// btnOK
			// 
			this.btnOK.AccessibleDescription = null;
			this.btnOK.AccessibleName = null;
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169))))); 
			this.btnOK.BackgroundImage = null;
			this.btnOK.Checked = false;
			this.btnOK.CornerRadius = 15;
			this.btnOK.ForeColor = System.Drawing.Color.White;
			this.btnOK.Name = "btnOK";
			this.btnOK.RoundCorners = (SurveyToGo.ControlLib.Pocket.Corners)15;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleDescription = null;
			this.btnCancel.AccessibleName = null;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169))))); 
			this.btnCancel.BackgroundImage = null;
			this.btnCancel.Checked = false;
			this.btnCancel.CornerRadius = 15;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.ForeColor = System.Drawing.Color.White;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.RoundCorners = (SurveyToGo.ControlLib.Pocket.Corners)15;
			// 
			// CancelReasonForm
			// 
			this.AcceptButton = this.btnOK;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = this.btnCancel;
			this.ClockVisible = true;
			this.CloseButtonBox = true;
			this.ControlBoxVisible = true;
			this.FooterVisible = true;
			this.FormBorderStyle = SurveyToGo.Pocket.FormsV2.BaseForm.eFormBorderStyle.Fixed;
			this.HeaderVisible = true;
			this.Icon = null;
			this.MaximizeButtonBox = true;
			this.MinimizeButtonBox = true;
			this.Name = "CancelReasonForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ShowKeyboard = true;
			this.SurveyNameVisible = true;
			this.TopMost = true;
			this.pBaseForm.ResumeLayout(false);
			this.pBaseForm.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion  //VS Generated Code

	}
}
