using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace SurveyToGo.Pocket.ControlsV2
{
    /// <summary>
    /// Wrapper for up to three progress bars. Desktop only.
    /// </summary>
    public class SyncProgressBars : UserControl
    {
        /// <summary>
        /// List of labels
        /// </summary>
        private List<Label> mTexts;
        /// <summary>
        /// List of progress bars
        /// </summary>
        private List<ProgressBar> mBars;
        /// <summary>
        /// Combonents container.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Progress Bar wrapper constructor.
        /// </summary>
        public SyncProgressBars()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set how many progress bars should apear.
        /// </summary>
        /// <param name="inCount">Must be 1-3.</param>
        public void SetCount(int inCount)
        {
            mTexts = new List<Label>();
            mBars = new List<ProgressBar>();
            for (int i = 0; i < inCount; i++)
            {
                Label text = new System.Windows.Forms.Label();
                ProgressBar bar = new System.Windows.Forms.ProgressBar();
                // 
                // progressBarText
                // 
                text.Dock = System.Windows.Forms.DockStyle.Top;
                text.Location = new System.Drawing.Point(0, 23);
                text.Name = "progressBarText";
                text.Size = new System.Drawing.Size(355, 12);
                text.TabIndex = 2;
                text.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                text.Font = new Font(this.Font.FontFamily, 7, FontStyle.Regular);
                text.Visible = false;
                // 
                // mProgressSecondary
                // 
                bar.Dock = System.Windows.Forms.DockStyle.Top;
                bar.Location = new System.Drawing.Point(0, 0);
                bar.Name = "mProgressSecondary";
                bar.Size = new System.Drawing.Size(355, 12);
                bar.Step = 1;
                bar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
                bar.TabIndex = 3;
                bar.Visible = false;
                this.Controls.Add(text);
                this.Controls.Add(bar);
                mTexts.Add(text);
                mBars.Add(bar);
                // Having problems with the bars flickering when set initially,
                // this can be fixed but re-setting the handle.
                IntPtr textHandle = text.Handle;
                IntPtr barHandle = bar.Handle;
            }
            this.Height = inCount * 24;
        }
        /// <summary>
        /// Set the progress on a particular progress bar.
        /// </summary>
        /// <param name="inIndex">The bar to set progress on (zero based)</param>
        /// <param name="inProgress">a value of -1 hides the bar, other values set it.</param>
        /// <param name="inText">The text to set on the bar, empty string will hide the text.</param>
        public void SetBarProgress(int inIndex, int inProgress, string inText)
        {
            if (inIndex < mBars.Count)
            {
                if (inProgress != -1)
                {
                    mBars[inIndex].Value = inProgress;
                    mBars[inIndex].Visible = true;
                }
                else
                {
                    mBars[inIndex].Visible = false;
                }
                mTexts[inIndex].Text = inText;
                mTexts[inIndex].Visible = (string.IsNullOrEmpty(inText) ? false: true);
                
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SyncProgressBars
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SyncProgressBars";
            this.Size = new System.Drawing.Size(355, 109);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
