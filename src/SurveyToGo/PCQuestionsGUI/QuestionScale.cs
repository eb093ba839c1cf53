/*
 * Shows a numeric survey question as a track bar, with low, middle and high caption labels, an
 * optional picture above them, a label for the current value and a check box that shows whether an
 * answer exists. Render builds the controls in InitRender, loads the range and any stored answer
 * in UpdateRender, adds the controls to AnswerPanel and then asks for a relayout.
 * ReArrangeAnswerPanel positions everything from top to bottom and returns the height used. Moving
 * the bar writes its value into CurrSubjectAnswer and locks the check box on. DetachSpecific drops
 * the control references and frees the picture above.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SurveyToGo.ExecuteEngines;
using SurveyToGo.Pocket;
using SurveyToGo.Logic;
using SurveyToGo.ControlLib.Pocket;
using CalteRix.Windows.MACUI;

namespace SurveyToGo.PCQuestionsGUI
{
	public sealed class QuestionScale : PocketQuestion
	{
		private MACTrackBar mTrackBar;
		private WrappingLabel mLabelCurrRate;
		private WrappingLabel mLabelLow;
		private WrappingLabel mLabelMiddle;
		private WrappingLabel mLabelHigh;
		private PictureBox mImageAbove;
		/// <summary>
		/// Checked while an answer is stored; once the bar has been moved it stays checked and
		/// disabled.
		/// </summary>
		private CheckBox mCheckActivatePicker;

		public QuestionScale(Logic.Question inBaseQues):base(inBaseQues)
		{
		}

		protected override void DetachSpecific()
		{
			base.DetachSpecific();

			mTrackBar = null;
			mLabelCurrRate = null;
			mLabelLow = null;
			mLabelMiddle = null;
			mLabelHigh = null;
			mCheckActivatePicker = null;
			// The image is taken off the PictureBox before it is disposed, so the control never
			// holds a disposed image.
			if (mImageAbove != null && mImageAbove.Image != null)
			{
				Image oldImage = mImageAbove.Image;
				mImageAbove.Image = null;
				oldImage.Dispose();
			}
			mImageAbove = null;
		}

		#region Rendering
		public override void Render()
		{
			// InitRender must run first, because UpdateRender reads and sets controls that only
			// exist after it.
			InitRender();
			UpdateRender();

			AnswerPanel.Controls.Add(mLabelHigh);
			AnswerPanel.Controls.Add(mLabelLow);
			AnswerPanel.Controls.Add(mLabelMiddle);
			AnswerPanel.Controls.Add(mTrackBar);
			AnswerPanel.Controls.Add(mImageAbove);

			// The current-value label and the check box are still created and positioned when
			// hidden; they just aren't added to the panel.
			if (false == mLogicQuestion.HideCurrentRate)
				AnswerPanel.Controls.Add(mLabelCurrRate);

			if (false == mLogicQuestion.HideAnswerCheck)
				AnswerPanel.Controls.Add(mCheckActivatePicker);

			// hack
			mTrackBar.BringToFront();
			DoRelayout(null);
		}

		private void InitRender()
		{
			base.Render();

			mLabelLow = Collector.Create<WrappingLabel>(new WrappingLabel(WrappingLabel.ImageLocation.Left)); 
			mLabelMiddle = Collector.Create<WrappingLabel>(new WrappingLabel(WrappingLabel.ImageLocation.Above));
			mLabelHigh = Collector.Create<WrappingLabel>(new WrappingLabel(WrappingLabel.ImageLocation.Right));
			mLabelCurrRate = Collector.Create<WrappingLabel>(new WrappingLabel(WrappingLabel.ImageLocation.NoImage)); 
			mImageAbove = Collector.Create<PictureBox>(new PictureBox());
			// A zero size keeps mImageAbove.Bottom equal to its Top when no picture is set, so
			// with Top 5 the caption labels start at 10.
			mImageAbove.Size = new Size(0, 0);

			// no mnemonic
			mLabelLow.UseMnemonic = false;
			mLabelMiddle.UseMnemonic = false;
			mLabelHigh.UseMnemonic = false;
			mLabelCurrRate.UseMnemonic = false;

			mTrackBar = Collector.Create<MACTrackBar>(new MACTrackBar());
			mTrackBar.TextTickStyle = TickStyle.None;
			mTrackBar.TickStyle = TickStyle.BottomRight;
			mTrackBar.ValueChanged += new ValueChangedHandler(answerChanged);

			// An optional custom thumb image makes the tracker grow to fit it; for example, a
			// 20x10 thumb with an 11x21 tracker gives 20x21.
			string imagePath = UILogic.GetQuestionAttachmentPath(this, this.Survey, eQuestionCustomImages.dblScaleThumb.ToString(), false);
			if (string.IsNullOrEmpty(imagePath) == false)
			{
				mTrackBar.ThumbImage = Image.FromFile(imagePath);
                this.mTrackBar.TrackerSize = new Size(Math.Max(mTrackBar.ThumbImage.Size.Width, this.mTrackBar.TrackerSize.Width), Math.Max(mTrackBar.ThumbImage.Size.Height, this.mTrackBar.TrackerSize.Height)); // hack?
			}

			mLabelLow.Font = AnswerFont;    // Font changed, needs resize
			mLabelMiddle.Font = AnswerFont; // Font changed, needs resize
			mLabelHigh.Font = AnswerFont;   // Font changed, needs resize
			mLabelCurrRate.Font = AnswerFont;   // Font changed, needs resize

			this.mLabelLow.TextAlign = ContentAlignment.TopLeft;
			this.mLabelLow.RightToLeft = RightToLeft.No;
			this.mLabelLow.AutoSize = true;

			this.mLabelMiddle.TextAlign = ContentAlignment.TopCenter;
			this.mLabelMiddle.RightToLeft = RightToLeft.No;
			this.mLabelMiddle.AutoSize = true;

			mCheckActivatePicker = Collector.Create(new CheckBox());
			mCheckActivatePicker.Checked = false;
			mCheckActivatePicker.Font = AnswerFont;
			mCheckActivatePicker.CheckStateChanged += new EventHandler(mCheckActivatePicker_CheckStateChanged);

			this.mLabelHigh.RightToLeft = RightToLeft.No;
			this.mLabelHigh.TextAlign = ContentAlignment.TopRight;
			this.mLabelHigh.AutoSize = true;

			mTrackBar.Left = 5;
			mTrackBar.Width = this.MaxWidth;
			mTrackBar.Height = 45; // hack!!!

			// Each caption gets a third of the bar width, less 30 pixels of margin; a 330-pixel
			// bar gives 100. Height 0 means no height limit, and setting the minimum to the same
			// size fixes every label's width at 100.
			System.Drawing.Size finalMaxSize = new Size((mTrackBar.Width - 30) / 3, 0);

			this.mLabelHigh.MaximumSize = finalMaxSize;
			this.mLabelLow.MaximumSize = finalMaxSize;
			this.mLabelMiddle.MaximumSize = finalMaxSize;

			this.mLabelHigh.MinimumSize = finalMaxSize;
			this.mLabelLow.MinimumSize = finalMaxSize;
			this.mLabelMiddle.MinimumSize = finalMaxSize;

			this.mImageAbove.Location = new Point(mTrackBar.Left, 5);
			this.mTrackBar.RightToLeft = RightToLeft.No;
			this.mCheckActivatePicker.RightToLeft = RightToLeft.No;

			this.mLabelCurrRate.Left = 5;
			this.mLabelCurrRate.AutoSize = true;

			string labelLeftImage = UILogic.GetQuestionAttachmentPath(this, Survey, eQuestionCustomImages.dblScaleLowImage.ToString(), false);
			UIHelper.AttachImageToLabel(mLabelLow, labelLeftImage);

			string labelMiddleImage = UILogic.GetQuestionAttachmentPath(this, Survey, eQuestionCustomImages.dblScaleMiddleImage.ToString(), false);
			UIHelper.AttachImageToLabel(mLabelMiddle, labelMiddleImage);

			string labelRightImage = UILogic.GetQuestionAttachmentPath(this, Survey, eQuestionCustomImages.dblScaleHighImage.ToString(), false);
			UIHelper.AttachImageToLabel(mLabelHigh, labelRightImage);

			string settingsImage = UILogic.GetQuestionAttachmentPath(this, Survey, eQuestionCustomImages.dblScaleAboveImage.ToString(), false);
			if (string.IsNullOrEmpty(settingsImage) == false)
			{
				Image img;
				// The file image is copied into a new Bitmap inside the using block so that
				// Image.FromFile releases its lock on the file.
				using (Image fileImg = Image.FromFile(settingsImage))
				{
					img = new Bitmap(fileImg);
				}
				mImageAbove.Image = img;
				mImageAbove.Size = new Size(mTrackBar.Width, img.Height);
				mImageAbove.SizeMode = PictureBoxSizeMode.CenterImage;
			}

			// These are starting positions; ReArrangeAnswerPanel later sets all of them again.
			this.mLabelLow.Location = new Point(this.mTrackBar.Left, mImageAbove.Bottom + 5);
			this.mLabelMiddle.Location = new Point(mLabelLow.Right + 15, mImageAbove.Bottom + 5);
			this.mLabelHigh.Location = new Point(mTrackBar.Right - this.mLabelHigh.Width, mImageAbove.Bottom + 5);
		}

		protected override int ReArrangeAnswerPanel(RearrangeArgs inArgs)
		{
			// The returned height includes this scaled gap below the current-value label.
			int extraBottom = Scaler.GetFactorY(5);

			this.mLabelLow.AutoSize = true;
			this.mLabelMiddle.AutoSize = true;
			this.mLabelHigh.AutoSize = true;

			mTrackBar.Width = this.MaxWidth;
			mImageAbove.Width = MaxWidth;

			if(mTrackBar.ThumbImage != null)
				this.mTrackBar.Size = new Size(Math.Max(mTrackBar.ThumbImage.Size.Width, this.mTrackBar.Size.Width), Math.Max(mTrackBar.ThumbImage.Size.Height, this.mTrackBar.Size.Height)); // hack?

			// This repeats the width split from InitRender, because MaxWidth may have changed
			// since then.
			System.Drawing.Size finalMaxSize = new Size((mTrackBar.Width - 30) / 3, 0);

			this.mLabelHigh.MaximumSize = finalMaxSize;
			this.mLabelLow.MaximumSize = finalMaxSize;
			this.mLabelMiddle.MaximumSize = finalMaxSize;

			this.mLabelHigh.MinimumSize = finalMaxSize;
			this.mLabelLow.MinimumSize = finalMaxSize;
			this.mLabelMiddle.MinimumSize = finalMaxSize;

			this.mImageAbove.Location = new Point(20, 5);
			this.mLabelLow.Location = new Point(20, mImageAbove.Bottom + 5);
			// This centres the middle label in the middle third. With MaxWidth 330 and a label 60
			// wide: 20 + 100 + (100 - 60) / 2 + 15 = 155.
			this.mLabelMiddle.Location = new Point(20 + finalMaxSize.Width + (finalMaxSize.Width - mLabelMiddle.Width) / 2 + 15, mImageAbove.Bottom + 5);
			// This right-aligns the high label to the right edge of the bar, which starts at x 20.
			this.mLabelHigh.Location = new Point(20 + this.MaxWidth - this.mLabelHigh.Width, mImageAbove.Bottom + 5);
			// The bar goes below the tallest of the three captions, and the check box shares its
			// row at x 5.
			this.mTrackBar.Location = new Point(20, MaxBottomLabels() + 5);
			this.mCheckActivatePicker.Location = new Point(5, mTrackBar.Location.Y);
			mLabelCurrRate.Width = this.MaxWidth;
			mLabelCurrRate.Location = new Point(20, mTrackBar.Bottom + 2);
			return mLabelCurrRate.Bottom + extraBottom;
		}
		#endregion

		void UpdateCurrRateLabel()
		{
			// The text is the survey's localized prefix followed by the integer value of the bar.
			mLabelCurrRate.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionScaleCurrRate) + mTrackBar.Value.ToString();
		}

		/// <summary>
		/// This only acts after rendering. Checking the box stores the bar's current value;
		/// unchecking it clears the answer. Because moving the bar disables the box, unchecking is
		/// only possible before the bar is first moved.
		/// </summary>
		void mCheckActivatePicker_CheckStateChanged(object sender, EventArgs e)
		{
			if (mRendered)
			{
				if (true == this.mCheckActivatePicker.Checked)
				{
					this.CurrSubjectAnswer.NumAnswer = this.mTrackBar.Value;
				}
				else
				{
					this.CurrSubjectAnswer.Reset();
				}
			}
		}

		/// <summary>
		/// The decimal argument is ignored; the value is always read from mTrackBar. The handler
		/// also clears any error message and raises OnAnswerUpdated.
		/// </summary>
		void answerChanged(object sender, decimal d)
		{
			if (mRendered)
			{
				this.CurrSubjectAnswer.NumAnswer = mTrackBar.Value;
				mCheckActivatePicker.Checked = true;
				mCheckActivatePicker.Enabled = false; // cannot uncheck
				UpdateCurrRateLabel();

				ErrorMsg = string.Empty;
				OnAnswerUpdated();
			}
		}

		#region Navigation

		public override void Enter()
		{
			base.Enter();
		}
		#endregion

		#region Update
		public override void UpdateRender()
		{
			mLabelLow.Top = 5;
			mLabelMiddle.Top = 5;
			mLabelHigh.Top = 5;

			// The three captions come from the question's extra labels in the order Lower, Middle,
			// Upper.
			this.mLabelLow.Text = base.GetFinalDisplayExtraLabelText(QuestionExtraLabels.eQuestionExtraLabel.Lower);
			this.mLabelMiddle.Text = base.GetFinalDisplayExtraLabelText(QuestionExtraLabels.eQuestionExtraLabel.Middle);
			this.mLabelHigh.Text = base.GetFinalDisplayExtraLabelText(QuestionExtraLabels.eQuestionExtraLabel.Upper);

			this.mCheckActivatePicker.Top = 3 + mLabelLow.Height;

			// The handler is detached while Minimum, Maximum and Value are set, so these changes
			// made in code don't count as an answer.
			mTrackBar.ValueChanged -= new ValueChangedHandler(answerChanged);

			mTrackBar.Minimum = (int)RangeMin;
			mTrackBar.Maximum = (int)RangeMax;
			mTrackBar.LargeChange = 1;
			// With no stored answer the bar starts at the smaller range end; a range of 10 to 1
			// starts at 1.
			int startPoint = Math.Min((int)RangeMin, (int)RangeMax);
			bool hasAnswer = false;

			// If reading the stored answer fails, the exception is dropped and the bar keeps the
			// default start point.
			try
			{
				if (false == CurrSubjectAnswer.IsEmpty())
				{
					startPoint = CurrSubjectAnswer.NumAnswer;
					hasAnswer = true;
					mCheckActivatePicker.Checked = true;
					mCheckActivatePicker.Enabled = false;
				}
			}
			catch (Exception ex)
			{
				ex.ToString();
			}

			mTrackBar.Value = startPoint;
			if (hasAnswer)
				answerChanged(this, -1);
			mTrackBar.ValueChanged += new ValueChangedHandler(answerChanged);
			
			UpdateCurrRateLabel();
		}

		protected override void UpdateErrorMsgNew()
		{
			// The error is set only when there is no answer and an empty answer isn't allowed;
			// otherwise ErrorMsg is left unchanged.
			if (false == this.WasAnswered && false == base.AllowNull)
				this.ErrorMsg = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsErrMsgSelectRate);
		}
		#endregion

		/// <summary>
		/// Returns the lowest bottom edge of the three captions, so the bar sits below all of them
		/// even when their wrapped heights differ.
		/// </summary>
		int MaxBottomLabels()
		{
			return Math.Max(mLabelLow.Bottom, Math.Max(mLabelHigh.Bottom, mLabelMiddle.Bottom));
		}
	}
}
