/*
 * Builds the title-bar control: a gradient background with left and right logos, welcome,
 * user-name and clock labels, a reset button and a minimize/maximize/close box. Each button click
 * is re-raised as a public event with a null sender. Mouse and double-click events on the
 * background, labels and logos are re-raised as the header's own events. A container can therefore
 * treat the whole strip as one surface. A one-second timer refreshes the clock. In TEST ONLY and
 * FUTURE VERSION builds (GenInfo flags), the constructor recolors the header, and
 * SetWelcomeMessage replaces any message with that build label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using SurveyToGo.Resources;
using SurveyToGo.Pocket.Properties;

namespace SurveyToGo.Pocket.ControlsV2
{
	public class HeaderPanel : System.Windows.Forms.UserControl
	{
        #region Designer
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Enabled in InitializeComponent with a 1000 ms interval, so it starts ticking as soon as
        /// the control is built.
        /// </summary>
        private Timer displaytimer;
        private Label lblUserName;
        private Label lblWelcome;
        private Label lblTime;
        private PictureBox picHeaderLogo;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnClose;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnMinimize;
        private ImageList imageList1;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnMaximize;
        private WindowsApplication1.GradientPanel pBackgroundPanel;
        private Panel pControlBox;
        private PictureBox picRightLogo;
        private SurveyToGo.ControlLib.Pocket.LorbenixButton btnReset;

        #endregion

        private delegate void UpdateLabelDelegate(Label label, string text);

        #region Events
        /// <summary>
        /// All four events pass null as sender and EventArgs.Empty, so a handler cannot tell which
        /// header raised them.
        /// </summary>
        public event EventHandler CloseButtonClick;
        public event EventHandler MinimizeButtonClick;
        public event EventHandler MaximizeButtonClick;
        public event EventHandler ResetButtonClick;
        #endregion

        #region Constructor and Destructor
		public HeaderPanel()
		{
			InitializeComponent();
            // Fills the clock at once, so it is not left showing the resource text until the first
            // tick a second later.
            DlgUtil.UpdateLabel(this, lblTime, DateTime.Now.ToShortTimeString());

            // The TEST ONLY branch returns early, so when both flags are set only its red/orange
            // colors and label apply. The background image is cleared before the gradient colors
            // are set.
            if (GenInfo.IsTESTONLY)
            {
                pBackgroundPanel.BackgroundImage = null;
                pBackgroundPanel.BackColor = Color.Red;
                pBackgroundPanel.StartColor = Color.Orange;
                pBackgroundPanel.EndColor = Color.Red;
                DlgUtil.UpdateLabel(this, lblWelcome, "TEST ONLY");
                return;
            }

            // Reached only when IsTESTONLY is false.
            if (GenInfo.IsFUTUREVERSION)
            {
                pBackgroundPanel.BackgroundImage = null;
                pBackgroundPanel.BackColor = Color.PaleGoldenrod;
                pBackgroundPanel.StartColor = Color.OliveDrab;
                pBackgroundPanel.EndColor = Color.Moccasin;
                DlgUtil.UpdateLabel(this, lblWelcome, "FUTURE VERSION");
                return;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HeaderPanel));
            this.displaytimer = new System.Windows.Forms.Timer(this.components);
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblWelcome = new System.Windows.Forms.Label();
            this.lblTime = new System.Windows.Forms.Label();
            this.picHeaderLogo = new System.Windows.Forms.PictureBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.pBackgroundPanel = new WindowsApplication1.GradientPanel();
            this.btnReset = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.pControlBox = new System.Windows.Forms.Panel();
            this.btnMinimize = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnMaximize = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnClose = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.picRightLogo = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picHeaderLogo)).BeginInit();
            this.pBackgroundPanel.SuspendLayout();
            this.pControlBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picRightLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // displaytimer
            // 
            this.displaytimer.Enabled = true;
            this.displaytimer.Interval = 1000;
            this.displaytimer.Tick += new System.EventHandler(this.displaytimer_Tick);
            // 
            // lblUserName
            // 
            resources.ApplyResources(this.lblUserName, "lblUserName");
            this.lblUserName.BackColor = System.Drawing.Color.Transparent;
            this.lblUserName.ForeColor = System.Drawing.Color.White;
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.DoubleClick += new System.EventHandler(this.child_DoubleClick);
            this.lblUserName.MouseMove += new System.Windows.Forms.MouseEventHandler(this.child_MouseMove);
            this.lblUserName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.child_MouseDown);
            this.lblUserName.MouseUp += new System.Windows.Forms.MouseEventHandler(this.child_MouseUp);
            // 
            // lblWelcome
            // 
            resources.ApplyResources(this.lblWelcome, "lblWelcome");
            this.lblWelcome.BackColor = System.Drawing.Color.Transparent;
            this.lblWelcome.ForeColor = System.Drawing.Color.White;
            this.lblWelcome.Name = "lblWelcome";
            this.lblWelcome.DoubleClick += new System.EventHandler(this.child_DoubleClick);
            this.lblWelcome.MouseMove += new System.Windows.Forms.MouseEventHandler(this.child_MouseMove);
            this.lblWelcome.MouseDown += new System.Windows.Forms.MouseEventHandler(this.child_MouseDown);
            this.lblWelcome.MouseUp += new System.Windows.Forms.MouseEventHandler(this.child_MouseUp);
            // 
            // lblTime
            // 
            resources.ApplyResources(this.lblTime, "lblTime");
            this.lblTime.BackColor = System.Drawing.Color.Transparent;
            this.lblTime.ForeColor = System.Drawing.Color.White;
            this.lblTime.Name = "lblTime";
            this.lblTime.DoubleClick += new System.EventHandler(this.child_DoubleClick);
            this.lblTime.MouseMove += new System.Windows.Forms.MouseEventHandler(this.child_MouseMove);
            this.lblTime.MouseDown += new System.Windows.Forms.MouseEventHandler(this.child_MouseDown);
            this.lblTime.MouseUp += new System.Windows.Forms.MouseEventHandler(this.child_MouseUp);
            // 
            // picHeaderLogo
            // 
            this.picHeaderLogo.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picHeaderLogo, "picHeaderLogo");
            this.picHeaderLogo.Image = ResMgr.HeaderImageWhite;
            this.picHeaderLogo.Name = "picHeaderLogo";
            this.picHeaderLogo.TabStop = false;
            this.picHeaderLogo.DoubleClick += new System.EventHandler(this.child_DoubleClick);
            this.picHeaderLogo.MouseMove += new System.Windows.Forms.MouseEventHandler(this.child_MouseMove);
            this.picHeaderLogo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.child_MouseDown);
            this.picHeaderLogo.MouseUp += new System.Windows.Forms.MouseEventHandler(this.child_MouseUp);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Maximize");
            this.imageList1.Images.SetKeyName(1, "Maximize");
            this.imageList1.Images.SetKeyName(2, "Minimize");
            this.imageList1.Images.SetKeyName(3, "Restore");
            // 
            // pBackgroundPanel
            // 
            this.pBackgroundPanel.BackgroundImage = Properties.Resources.pBackgroundPanel_BackgroundImage;
            this.pBackgroundPanel.Controls.Add(this.btnReset);
            this.pBackgroundPanel.Controls.Add(this.pControlBox);
            this.pBackgroundPanel.Controls.Add(this.lblUserName);
            this.pBackgroundPanel.Controls.Add(this.lblWelcome);
            this.pBackgroundPanel.Controls.Add(this.lblTime);
            this.pBackgroundPanel.Controls.Add(this.picHeaderLogo);
            this.pBackgroundPanel.Controls.Add(this.picRightLogo);
            this.pBackgroundPanel.Curvature = 8;
            resources.ApplyResources(this.pBackgroundPanel, "pBackgroundPanel");
            this.pBackgroundPanel.EndColor = System.Drawing.Color.White;
            this.pBackgroundPanel.Name = "pBackgroundPanel";
            this.pBackgroundPanel.StartColor = System.Drawing.Color.White;
            this.pBackgroundPanel.DoubleClick += new System.EventHandler(this.child_DoubleClick);
            this.pBackgroundPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.child_MouseMove);
            this.pBackgroundPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.child_MouseDown);
            this.pBackgroundPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.child_MouseUp);
            // 
            // btnReset
            // 
            resources.ApplyResources(this.btnReset, "btnReset");
            this.btnReset.BackColor = System.Drawing.Color.DarkRed;
            this.btnReset.Checked = false;
            this.btnReset.CornerRadius = 15;
            this.btnReset.ForeColor = System.Drawing.Color.White;
            this.btnReset.Name = "btnReset";
            this.btnReset.RoundCorners = ((SurveyToGo.ControlLib.Pocket.Corners)((SurveyToGo.ControlLib.Pocket.Corners.BottomLeft | SurveyToGo.ControlLib.Pocket.Corners.BottomRight)));
            this.btnReset.TabStop = false;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // pControlBox
            // 
            resources.ApplyResources(this.pControlBox, "pControlBox");
            this.pControlBox.BackColor = System.Drawing.Color.Transparent;
            this.pControlBox.Controls.Add(this.btnMinimize);
            this.pControlBox.Controls.Add(this.btnMaximize);
            this.pControlBox.Controls.Add(this.btnClose);
            this.pControlBox.Name = "pControlBox";
            // 
            // btnMinimize
            // 
            this.btnMinimize.BackColor = System.Drawing.Color.SteelBlue;
            this.btnMinimize.Checked = false;
            this.btnMinimize.CornerRadius = 15;
            resources.ApplyResources(this.btnMinimize, "btnMinimize");
            this.btnMinimize.ForeColor = System.Drawing.Color.White;
            this.btnMinimize.ImageIndex = 2;
            this.btnMinimize.ImageList = this.imageList1;
            this.btnMinimize.Name = "btnMinimize";
            this.btnMinimize.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.BottomLeft;
            this.btnMinimize.TabStop = false;
            this.btnMinimize.Click += new System.EventHandler(this.btnMinimize_Click);
            // 
            // btnMaximize
            // 
            this.btnMaximize.BackColor = System.Drawing.Color.SteelBlue;
            this.btnMaximize.Checked = false;
            this.btnMaximize.CornerRadius = 10;
            this.btnMaximize.ForeColor = System.Drawing.Color.White;
            this.btnMaximize.ImageIndex = 1;
            this.btnMaximize.ImageList = this.imageList1;
            resources.ApplyResources(this.btnMaximize, "btnMaximize");
            this.btnMaximize.Name = "btnMaximize";
            this.btnMaximize.TabStop = false;
            this.btnMaximize.Click += new System.EventHandler(this.btnMaximize_Click);
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.DarkRed;
            this.btnClose.Checked = false;
            this.btnClose.CornerRadius = 15;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.ForeColor = System.Drawing.Color.White;
            this.btnClose.ImageIndex = 0;
            this.btnClose.ImageList = this.imageList1;
            this.btnClose.Name = "btnClose";
            this.btnClose.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.BottomRight;
            this.btnClose.TabStop = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // picRightLogo
            // 
            resources.ApplyResources(this.picRightLogo, "picRightLogo");
            this.picRightLogo.BackColor = System.Drawing.Color.Transparent;
            this.picRightLogo.Name = "picRightLogo";
            this.picRightLogo.TabStop = false;
            this.picRightLogo.DoubleClick += new System.EventHandler(this.child_DoubleClick);
            this.picRightLogo.MouseMove += new System.Windows.Forms.MouseEventHandler(this.child_MouseMove);
            this.picRightLogo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.child_MouseDown);
            this.picRightLogo.MouseUp += new System.Windows.Forms.MouseEventHandler(this.child_MouseUp);
            // 
            // HeaderPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.pBackgroundPanel);
            this.DoubleBuffered = true;
            this.MaximumSize = new System.Drawing.Size(5000, 43);
            this.MinimumSize = new System.Drawing.Size(0, 43);
            this.Name = "HeaderPanel";
            ((System.ComponentModel.ISupportInitialize)(this.picHeaderLogo)).EndInit();
            this.pBackgroundPanel.ResumeLayout(false);
            this.pBackgroundPanel.PerformLayout();
            this.pControlBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picRightLogo)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion


        #region Accessor Methods
        //Since the panel resets which controls are visible and which are not, need to use properties to toggle the visibility of controls
        [System.ComponentModel.Browsable(false)]
        public bool LogoImageVisible
        {
            get { return picHeaderLogo.Visible; }
            set
            {
                // The welcome label starts at x=162 when the logo is shown and x=5 when it is
                // hidden. lblUserName is not moved here; it keeps its old position until
                // SetWelcomeMessage or SetUserName calls ReArrangeLabels.
                if (value)
                {
                    lblWelcome.Left = 162;
                }
                else
                {
                    lblWelcome.Left = 5;
                }

                picHeaderLogo.Visible = value;
            }
        }

        public bool CloseButtonBox
        {
            get { return btnClose.Visible; }
            set { btnClose.Visible = value; }
        }

        public bool MaximizeButton
        {
            get { return btnMaximize.Visible; }
            set { btnMaximize.Visible = value; }
        }

        public bool MinimizeButton
        {
            get { return btnMinimize.Visible; }
            set { btnMinimize.Visible = value; }
        }

        public bool ControlBoxVisible
        {
            get { return pControlBox.Visible; }
            set { pControlBox.Visible = value; }
        }

        public bool ClockVisible
        {
            get { return lblTime.Visible; }
            set { lblTime.Visible = value; }
        }

        public bool ResetButtonVisible
        {
            get { return btnReset.Visible; }
            set { btnReset.Visible = value; }
        }
        #endregion

        public void SetResetButtonText(String inText)
        {
            btnReset.Text = inText;
        }

        public void SetLeftLogoImage(Image inImage)
        {
            // With GenInfo.NoSTGBrand set, the caller's image is used, and null hides the logo.
            // Otherwise the image passed in is ignored, ResMgr.HeaderImageWhite is restored and
            // Visible is left as it was.
            if (GenInfo.NoSTGBrand)
            {
                picHeaderLogo.Image = inImage;
                if (inImage != null)
                    picHeaderLogo.Visible = true;
                else
                    picHeaderLogo.Visible = false;
            }
            else
            {
                picHeaderLogo.Image = ResMgr.HeaderImageWhite;
            }
        }

        public void SetRightLogoImage(Image inImage)
        {
            // The right logo is set only when both the clock and the control box are hidden. In
            // every other case, including a null image, the image is cleared but Visible is not
            // changed.
            if (!this.ClockVisible && !this.ControlBoxVisible && inImage != null)
            {
                picRightLogo.Image = inImage;
                picRightLogo.Visible = true;
            }
            else
                picRightLogo.Image = null;
        }

        public void SetHeaderColor(Color inDefaultColor, Color inStartColor, Color inEndColor)
        {
            // Color.Empty means "not given". A start and end pair wins. For example, start Orange,
            // end Empty and default Blue gives a solid Blue, because both ends are set to the
            // default. With nothing given, the resource background image is restored and the
            // earlier start/end colors are left in place.
            if (inStartColor != Color.Empty && inEndColor != Color.Empty)
            {
                pBackgroundPanel.StartColor = inStartColor;
                pBackgroundPanel.EndColor = inEndColor;
                pBackgroundPanel.BackgroundImage = null;
            }
            else if (inDefaultColor != Color.Empty)
            {
                pBackgroundPanel.StartColor = pBackgroundPanel.EndColor = inDefaultColor;
                pBackgroundPanel.BackgroundImage = null;
            }
            else
            {
                pBackgroundPanel.BackgroundImage = Properties.Resources.pBackgroundPanel_BackgroundImage;
            }
        }

        public void SetWelcomeMessage(String inMessage)
        {
            // The build flags override any caller text, matching the label the constructor set.
            if (GenInfo.IsTESTONLY)
            {
                inMessage = "TEST ONLY";
            }
            else if (GenInfo.IsFUTUREVERSION)
            {
                inMessage = "FUTURE VERSION";
            }
            DlgUtil.UpdateLabel(this, lblWelcome, inMessage);
            // The welcome text's length can change its right edge, so the user name is placed
            // again after it.
            ReArrangeLabels();

        }

        public void SetUserName(String inUserName)
        {
            DlgUtil.UpdateLabel(this, lblUserName, inUserName);
            ReArrangeLabels();
        }

        public void ShowMaximizeButtonGif()
        {
            // In imageList1, index 1 is keyed "Maximize" and index 3 "Restore". Index 0 is also
            // keyed "Maximize" and is the one btnClose uses.
            btnMaximize.ImageIndex = 1;
        }

        public void ShowRestoreButtonGif()
        {
            btnMaximize.ImageIndex = 3;
        }
        #region Utility Functions
        private void displaytimer_Tick(object sender, EventArgs e)
        {
            DlgUtil.UpdateLabel(this, lblTime, DateTime.Now.ToShortTimeString());
        }
        private void ReArrangeLabels()
        {
            // Keeps a 6-pixel gap after the welcome label. For example, if lblWelcome.Right is
            // 200, lblUserName.Left becomes 206.
            lblUserName.Left = lblWelcome.Right + 6 ;
        }
        #endregion

        #region Callback Methods

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (CloseButtonClick != null)
            {
                CloseButtonClick(null, EventArgs.Empty);
            }
        }

        private void btnMaximize_Click(object sender, EventArgs e)
        {
            if (MaximizeButtonClick != null)
            {
                MaximizeButtonClick(null, EventArgs.Empty);
            }
        }
 
        private void btnMinimize_Click(object sender, EventArgs e)
        {
            if (MinimizeButtonClick != null)
            {
                MinimizeButtonClick(null, EventArgs.Empty);
            }
        }
        #endregion

        #region Methods providing passthrough from child controls to the main form
        /// <summary>
        /// These handlers re-raise a child's event as the header's own. The MouseEventArgs keep the
        /// child's coordinates, so X and Y are relative to the control that was under the pointer,
        /// not to the header.
        /// </summary>
        private void child_DoubleClick(object sender, System.EventArgs e)
        {
            OnDoubleClick(e);
        }

        private void child_MouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        private void child_MouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(e);
        }

        private void child_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        #endregion

        private void btnReset_Click(object sender, EventArgs e)
        {
            // Like the other buttons, this raises the event only when it has subscribers, and it
            // passes a null sender.
            if (ResetButtonClick != null)
                ResetButtonClick(null, EventArgs.Empty);
        }
    }
}
