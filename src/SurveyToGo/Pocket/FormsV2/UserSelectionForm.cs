/*
 * Shows a modal, drill-down list of choices as auto-sized radio buttons stacked in a scrolling
 * panel. Fill asks the PocketSurvey for the options under a parent item, starting from null for
 * the top level, and CreateButton adds one button per item. Clicking a button disposes every
 * current button and calls Fill again with the clicked item as the new parent. When a level
 * returns no items, the dialog result becomes Cancel. ReArrange lays the buttons out, and the
 * mBuilding flag keeps the panel's resize handler from running while buttons are being built or
 * placed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using SurveyToGo.Pocket;
using SurveyToGo.Pocket.Forms;
using SurveyToGo.UserLogic.Interfaces;
using static SurveyToGo.UserLogic.Impl.UserLogicImpl.ListSourceImpl;
using static SurveyToGo.ControlLib.Pocket.FontLib;
using SurveyToGo.ControlLib.Pocket;


namespace SurveyToGo.Pocket.FormsV2
{
	public class UserSelectionForm : BaseForm, ISTGForm
	{
		#region Fields
		private const int kRadioStarterX = 5;
		private const int kRadioStarterY = 5;

		private UserSelectionOptions mOptions;
		private PocketSurvey mPocketSurvey;

		/// <summary>
		/// Layout cursor for the next button position. ReArrange and the click handler reset it to
		/// the starter corner.
		/// </summary>
		private int mBtnX = kRadioStarterX;
		private int mBtnY = kRadioStarterY;
		/// <summary>
		/// Panel size at the last layout. Because it starts at (-1, -1), the first real resize
		/// always triggers a layout.
		/// </summary>
		private Size mSize = new System.Drawing.Size(-1, -1);
		private bool mBuilding;
		#endregion //fields


		/// <summary>
		/// mOptions has to be assigned before Initialize, because Fill reads its Tag and Title.
		/// </summary>
		public static void Show(ISTGForm inParent, PocketSurvey inPocketSurvey, string inTag)
		{
			UserSelectionForm frm = new UserSelectionForm();
			frm.mOptions = new UserSelectionOptions(inTag);
			frm.Initialize(inPocketSurvey);

			DlgUtil.DoModal(inParent, frm, false, true);
		}


		#region Constructors
		public UserSelectionForm()
		{
			InitializeComponent();
		}
		#endregion


		#region Overrides
		private void radioPanel_Resize(object sender, System.EventArgs e)
		{
			// Lays out again only for a real size change outside a build. Moving and resizing the
			// buttons can resize the scrolling panel, which would otherwise re-enter this handler.
			if (radioPanel != null  &&  radioPanel.Size != mSize  &&  mBuilding == false)
			{
				mBuilding = true;
				ReArrange();
				mBuilding = false;
			}
		}
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
		}
		#endregion //Overrides


		#region Private Methods
		private void Initialize(PocketSurvey inPocketSurvey)
		{
			// Must do this now, anything after can mess it up.  :|
			this.radioPanel.Resize += new EventHandler(radioPanel_Resize);
			this.radioPanel.AutoScroll = true;

			pHeader.SetUserName("");
			pHeader.ControlBoxVisible = false;
			this.FooterVisible = false;
			this.SurveyNameVisible = false;
			this.ClockVisible = false;
			this.ShowKeyboard = false;
			this.mPocketSurvey = inPocketSurvey;

			Fill(null);
		}

		private void ReArrange()
		{
			// Scrolling back to the top first means the locations set below are measured from the
			// top of the content, not from the scrolled view.
			radioPanel.VerticalScroll.Value = 0;

			mSize = radioPanel.Size;
			mBtnX = kRadioStarterX;		
			mBtnY = kRadioStarterY;

			// A height of 0 leaves the height unlimited while capping the width. For example, a
			// 614-wide panel limits each button to 584 pixels.
			Size newBtmSize = new System.Drawing.Size(mSize.Width - 30, 0);

			foreach (Control ctl in radioPanel.Controls)
			{
				ctl.MaximumSize = newBtmSize;

				ctl.Location = new Point(mBtnX, mBtnY);
				// Stacks the buttons with a 2-pixel gap. With 20-pixel buttons, the tops fall at
				// 5, 27 and 49.
				mBtnY += ctl.Height + 2;
			}
		}

		private void Fill(IListSourceItem inItem)
		{
			STGListItem[] items = this.mPocketSurvey.GetUserSelectionOptions(this.mOptions.Tag, inItem, mOptions);
			//NOTE: inItem == null when first called.  Otherwise it contains the Parent Item.
			if (items != null  &&  items.Length > 0)
			{
				mBuilding = true;

				// Title
				this.pHeader.SetWelcomeMessage(this.mOptions.Title);

				// Do Buttons
				foreach (STGListItem item in items)
				{
					CreateButton(item);
				}

				ReArrange();
				mBuilding = false;
			}
			else
			{
                // No options at this level, so the dialog ends with Cancel.
                DialogResult = System.Windows.Forms.DialogResult.Cancel;
			}
		}

		private void CreateButton(STGListItem inItem)
		{
			UserSelectionRadioBtn rad = new UserSelectionRadioBtn();
			rad.Item = inItem;
			rad.AutoSize = true;
			rad.Text = inItem.Text;
			rad.Font = PCQuestionFonts.Tahoma12Bold;
			rad.Click += new EventHandler(UserSelectionRadioBtn_Click);

			this.radioPanel.Controls.Add(rad);
		}

		private void UserSelectionRadioBtn_Click(object sender, System.EventArgs e)
		{
			// The controls are copied out first because Clear empties the collection, and the
			// removed buttons still have to be disposed afterwards.
			Control[] oldBtns = new Control[this.radioPanel.Controls.Count];
			this.radioPanel.Controls.CopyTo(oldBtns, 0);
			this.radioPanel.Controls.Clear();
			foreach (Control ctl in oldBtns)
			{
				ctl.Dispose();
			}

			this.mBtnX = kRadioStarterX;		
			this.mBtnY = kRadioStarterY;

			UserSelectionRadioBtn btn = (UserSelectionRadioBtn)sender;
			// The clicked item becomes the parent whose children fill the next level.
			Fill(new ListSourceItemImpl(btn.Item));
		}
		#endregion //Private Methods


		#region ISTGForm Members
		// ISTGForm Members
		public void SetForground()	
		{
			DlgUtil.BringToFront(this);
		}

		/// <summary>
		/// Fixed answers: this form can always be relaunched, it never reports being relaunched,
		/// and it never reaches a go-back point.
		/// </summary>
		public bool ReadyToReLaunch()	{ return true; }
		public bool AppReLaunched()			{ return false; }
		public bool IdleTimeReached()	{ return true; }
		public bool GoBackReached()	{ return false; }
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		#region Designer Code
		//VS Designer Code
		private System.ComponentModel.IContainer components = null;
		private SurveyToGo.ControlLib.Pocket.LorbenixButton btnCancel;
        private UserSelectionForm.MyScrollP radioPanel;
		private System.Windows.Forms.Panel panel2;

		public System.Windows.Forms.Form Form
		{
			get { return this; }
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

		#region Designer Code
		private void InitializeComponent()
		{
			this.btnCancel = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.radioPanel = new UserSelectionForm.MyScrollP();
			this.panel2 = new System.Windows.Forms.Panel();
			this.pBaseForm.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// pBaseForm
			// 
            this.pBaseForm.Controls.Add(this.radioPanel);
			this.pBaseForm.Controls.Add(this.panel2);
			this.pBaseForm.Padding = new System.Windows.Forms.Padding(6);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.btnCancel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169))))); 
			this.btnCancel.Checked = false;
			this.btnCancel.CornerRadius = 15;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.btnCancel.ForeColor = System.Drawing.Color.White;
			this.btnCancel.Location = new System.Drawing.Point(236, 12);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.RoundCorners = (SurveyToGo.ControlLib.Pocket.Corners)15;
			this.btnCancel.Size = new System.Drawing.Size(92, 28);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// radioPanel
			// 
            this.radioPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radioPanel.Location = new System.Drawing.Point(6, 6);
            this.radioPanel.Name = "radioPanel";
			this.radioPanel.Size = new System.Drawing.Size(614, 312);
            this.radioPanel.TabIndex = 4;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.btnCancel);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(6, 318);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(614, 48);
			this.panel2.TabIndex = 5;
			// 
			// UserSelectionForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "UserSelectionForm";
			this.pBaseForm.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion // Designer Code


        /// <summary>
        /// Panel with horizontal scrolling switched off, so it scrolls only vertically. ReArrange
        /// also keeps each button 30 pixels narrower than the panel.
        /// </summary>
        private class MyScrollP : System.Windows.Forms.Panel
        {
            public MyScrollP()
                : base()
            {
                this.HScroll = false;
            }
        }
		#endregion // Designer Code

	}
}
