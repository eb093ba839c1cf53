/*
 * Shows a single-choice question and stores the chosen answer ID in the current subject answer.
 * The answers can appear as a combo box, a list box, an autocomplete text box with a list, links,
 * a slider, or radio buttons (stacked, or in a table when there is more than one column). Render
 * builds the controls through InitRender, then a per-mode Render method restores the stored answer
 * and adds the controls to AnswerPanel. ReArrangeAnswerPanel positions them and shows or hides the
 * other-specify text boxes. Each change handler resets the answer, stores the new ID, relays out,
 * syncs the other-specify text and may auto-advance. mOtherSpec holds that text keyed by answer
 * ID, and handlers return early while mRendered is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.Controls;
using HtmlRenderer;

namespace SurveyToGo.PCQuestionsGUI
{
	/// <summary>
	/// Picks exactly one mode from the question flags, always in the same order: combo, list,
	/// autocomplete, links, slider, then radios as the fallback. InitRender, Render and
	/// ReArrangeControls each repeat that order, so a new mode must be added to all three.
	/// </summary>
	public sealed class QuestionAmerican : PocketQuestion
	{
		#region consts, etc.

		#region private types

		/// <summary>
		/// Used only when TableRender is true. InitTable fills it with one cell per visible answer.
		/// </summary>
		private UIHelper.DBTableLayout mTableLayoutPanel;
		/// <summary>
		/// Holds one entry per answer, in Answers order. In table mode a hidden answer gets a null
		/// entry, so index i still matches Answers[i].
		/// </summary>
		private List<HtmlRenderer.IControl> mRadios;
		/// <summary>
		/// Holds one LinkLabel per answer, hidden ones included (with Visible false), so index i
		/// matches Answers[i].
		/// </summary>
		private ArrayList mLinks;
		private ComboBox mCombo;
		private IBeforeAfterControl mComboWrapper;
		private UIHelper.ColoredListBox mList;
		private SurveyToGo.ControlLib.Pocket.AutoCompleteTextBox mTextBoxAutoComplete;
		/// <summary>
		/// Other-specify text boxes keyed by answer ID and rebuilt on every InitRender. In table
		/// mode each one sits inside a FlowLayoutPanel with its radio rather than directly on
		/// AnswerPanel.
		/// </summary>
		private Dictionary<int, IBeforeAfterTextBox> mOtherSpecInputControls;
		private AnswerSlider mSlider;
		private LinkLabel mClickLabel;
		/// <summary>
		/// Autocomplete items kept across renders. ResetQuestion, ClearQuestion and DetachSpecific
		/// null it so the next render rebuilds it.
		/// </summary>
		private AutoCompleListItem[] mItems;
		private Timer mTimer;
		/// <summary>
		/// Other-specify text keyed by answer ID. It is loaded at the start of Render and pushed
		/// back with SetOtherSpecAnswersChoices after each edit.
		/// </summary>
		private MultiOtherSpecifyDataChoices mOtherSpec;
		/// <summary>
		/// Free comment from the add-comment link. Render reloads it only when an answer is stored.
		/// </summary>
		private string mAnswerComment = string.Empty;
		
		#endregion

		#endregion

		#region construction

		public QuestionAmerican(Question inBaseQues) : base(inBaseQues) { }
		
		/// <summary>
		/// Drops only the cached autocomplete items, so the next render rebuilds them from the
		/// current answers.
		/// </summary>
		public override void ResetQuestion()//null the current items when getting back to the survey
		{
			mItems = null;
		}

		public override void ClearQuestion()
		{
			base.ClearQuestion();
			mItems = null;
		}
		
		/// <summary>
		/// Disposes other-specify text boxes that no longer have a parent and unhooks the timer and
		/// slider handlers. It then drops every control reference, so the next Render builds
		/// everything again.
		/// </summary>
		protected override void DetachSpecific()
		{
			base.DetachSpecific();
			if (mOtherSpecInputControls != null)
			{
				foreach (IBeforeAfterTextBox i in mOtherSpecInputControls.Values)
				{
					Control ctrl = (Control) i;
					if (ctrl.Parent == null)
					{
						ctrl.Dispose();
					}
				}
				mOtherSpecInputControls.Clear();
				mOtherSpecInputControls = null;
			}

			if (mTimer != null)
			{
				mTimer.Tick -= new EventHandler(mTimer_Tick);
				mTimer.Dispose();
			}

			if(mSlider != null)
			{
				mSlider.TextualAnswerChanged -= new EventHandler<AnswerSlider.AnswerSliderTextChangeArgs>(mSlider_TextualAnswerChanged);
			}

			mOtherSpec = null;
			mTableLayoutPanel = null;
			mRadios = null;
			mLinks = null;
			mCombo = null;
			mComboWrapper = null;
			mList = null;
			mTextBoxAutoComplete = null;
			mItems = null;
			mClickLabel = null;
			mSlider = null;
		}

		#endregion
		#region properties

		private bool TableRender
		{
			// Two or more columns use the table layout. One column stacks the controls vertically.
			get { return NumOfColumns > 1; }
		}

		#endregion 
		#region rendering
		
		/// <summary>
		/// Other-specify text is loaded before the controls are built and is written into the
		/// active text box at the end. The final DoRelayout positions everything.
		/// </summary>
		public override void Render()
		{
			mOtherSpec = CurrSubjectAnswer.GetOtherSpecAnswersChoices(LogicQuestion);
			InitRender();
			bool hasOtherSpecify = false;
			bool otherSpecifyOn = false;
			// Throughout this class, -1 means no stored answer.
			int lastAnswerId = GetSafeIDAnswer(-1);
			if (lastAnswerId != -1)//needed when using multipleanswers.For example - returning and seeing the free text.
			{
				mAnswerComment = CurrSubjectAnswer.AnswerComment;
			}
			else
			{
				mAnswerComment = string.Empty;
			}

			if (mLogicQuestion.RenderCombo)
			{
				RenderCombo(ref otherSpecifyOn, ref hasOtherSpecify, lastAnswerId);
			}
			else if (mLogicQuestion.RenderList)
			{
				RenderList(ref otherSpecifyOn, ref hasOtherSpecify, lastAnswerId);
			}
			else if (mLogicQuestion.AutoComplete)
			{
				RenderAutoComplete(lastAnswerId);
			}
			else if (LogicQuestion.RenderAsLinks)
			{
				RenderLinks(lastAnswerId);
			}
			else if(LogicQuestion.RenderAsSlider)
			{
				RenderSlider(lastAnswerId);
			}
			else
			{
				RenderRadios(ref otherSpecifyOn, ref hasOtherSpecify, lastAnswerId);
			}

			if (LogicQuestion.ShowAddComment)
			{
				AnswerPanel.Controls.Add(mClickLabel);
			}

			// Only the combo, list and radio paths set hasOtherSpecify. The text shown is the one
			// saved for the stored answer, e.g. answer 12 shows mOtherSpec's value for key 12.
			if(hasOtherSpecify && OtherSpecTextBox != null)
			{
				OtherSpecTextBox.Text = mOtherSpec.GetValueOrDefault(lastAnswerId);
			}

			DoRelayout(null);
		}

		private void RenderSlider(int lastAnswerId)
		{
			// The slider is created here rather than in InitRender. It restores the stored answer
			// itself through InitTextual.
			mSlider = Collector.Create<AnswerSlider>(new AnswerSlider(AnswerFont));
			mSlider.InitTextual(this, lastAnswerId);
			mSlider.TextualAnswerChanged +=new EventHandler<AnswerSlider.AnswerSliderTextChangeArgs>(mSlider_TextualAnswerChanged);
			AnswerPanel.Controls.Add(mSlider);
		}

		/// <summary>
		/// Clears the answer and then stores the slider's answer only when that answer is
		/// selectable. Unlike the other handlers it does not auto-advance.
		/// </summary>
		private void mSlider_TextualAnswerChanged(object sender, AnswerSlider.AnswerSliderTextChangeArgs args)
		{
			ResetSubjectAnswer();
			SubjectAnswer subjectAns = CurrSubjectAnswer;
			subjectAns.ScaleID = LogicQuestion.ScaleID;
			Answer answer = args.Answer;
			if (answer != null && !ExecutionProvider.NotSelectable(answer))
			{
				subjectAns.IDAnswer = args.Answer.ID;
			}
			ErrorMsg = string.Empty;
		}

		/// <param name="showOtherSpecify">return a value if the otherspecify should be visible</param>
		/// <param name="hasOtherSpecify">return a value if there is an otherspecify answer on the list</param>
		private void RenderRadios(ref bool showOtherSpecify, ref bool hasOtherSpecify, int lastAnswerId)
		{
			// Use the table only if we have multiple (over 1) columns.
			if (TableRender)
			{
				// The table already holds every answer control from InitTable, so only the table
				// itself is added to the panel.
				mTableLayoutPanel.SuspendLayout();
				AnswerPanel.Controls.Add(mTableLayoutPanel);
				mTableLayoutPanel.ResumeLayout(false);
			}

			for (int i = 0; i < Answers.Count; i++)
			{
				Answer answer = Answers[i];
				// Each button is checked exactly when its answer ID equals the stored one. This
				// restores the selection after returning to the question.
				bool answerIDMatch = answer.ID == lastAnswerId;
				if (answer.IsOtherSpecify)
				{
					hasOtherSpecify = true;
					if (answerIDMatch)
					{
						showOtherSpecify = true;
					}
				}

				// A null entry is a hidden answer in table mode and has no control.
				if (mRadios[i] != null)
				{
					if (mRadios[i] is HtmlRenderer.IButtonBase rb)
					{
						rb.Checked = answerIDMatch;
					}

					if (!TableRender)
					{
						AnswerPanel.Controls.Add(mRadios[i].Control);
					}
				}
			}

			if (TableRender)
			{
				DoRelayout(null);
			}
		}

		private void RenderLinks(int lastAnswerId)
		{
			// Clears the stored answer on every render, so a links question always opens with
			// nothing chosen.
			ResetSubjectAnswer();
			for (int i = 0; i < Answers.Count; i++)
			{
				LinkLabel ll = (LinkLabel)mLinks[i];
				AnswerPanel.Controls.Add(ll);
			}
		}

		private void RenderAutoComplete(int lastAnswerId)
		{
			mTextBoxAutoComplete.SetSelected(lastAnswerId);
			AnswerPanel.Controls.Add(mTextBoxAutoComplete);
			AnswerPanel.Controls.Add(mList);
		}

		private void RenderList(ref bool showOtherSpecify, ref bool hasOtherSpecify, int lastAnswerId)
		{
			// Starts with no selection. It is set below only when an item's AnswerId matches the
			// stored ID.
			mList.SelectedIndex = -1;
			for (int i = 0; i < Answers.Count; i++)
			{
				if (Answers[i].IsOtherSpecify)
				{
					hasOtherSpecify = true;
				}
			}
			for (int i = 0; i < mList.Items.Count; i++)
			{
				if (((AnswerItem)mList.Items[i]).AnswerId == lastAnswerId)
				{
					mList.SelectedIndex = i;
					if (Answers[i].IsOtherSpecify)
					{
						showOtherSpecify = true;
					}
				}
			}

			AnswerPanel.Controls.Add(mList);
		}

		private void RenderCombo(ref bool showOtherSpecify, ref bool hasOtherSpecify, int lastAnswerId)
		{
			mCombo.SelectedIndex = -1;
			for (int i = 0; i < Answers.Count; i++)
			{
				if (Answers[i].IsOtherSpecify)
				{
					hasOtherSpecify = true;
				}
			}

			for (int i = 0; i < mCombo.Items.Count; i++)
			{
				AnswerItem ai = (AnswerItem)mCombo.Items[i];

				// Selects the stored answer, or the first item when it is a header. Because the
				// loop continues, a later match replaces the header. For example, with items
				// [header, 7, 9] and stored ID 9, index 0 is selected first and then index 2.
				if (ai.AnswerId == lastAnswerId || (i == 0 && ai.Answer.IsHeader))
				{
					mCombo.SelectedIndex = i;
					if (Answers[i].IsOtherSpecify)
					{
						showOtherSpecify = true;
					}
				}
			}

			AnswerPanel.Controls.Add(mComboWrapper.Ctrl);
		}

		/// <summary>
		/// Shows the other-specify box when the stored answer is an other-specify answer, at full
		/// width and focused with its text selected. Autocomplete mode is skipped because
		/// mTextBox_IndexChanged edits that text through OnSmallEditClick instead.
		/// </summary>
		protected override int ReArrangeAnswerPanel(RearrangeArgs inArgs)
		{
			bool showOtherSpecify = false;
			Answer found = null;
			if (!CurrSubjectAnswer.IsEmpty() && GetSafeIDAnswer(-1) >= 0)
			{
				showOtherSpecify = CheckOtherSpec(GetSafeIDAnswer(-1), out found);
			}

			if (showOtherSpecify)
			{
				if (!LogicQuestion.AutoComplete)
				{
					IBeforeAfterTextBox otherSpecTextBox = OtherSpecTextBox;
					otherSpecTextBox.Visible = true;
					otherSpecTextBox.Width = MaxWidth;
					UIHelper.WrapBeforeAfterUpdateText(otherSpecTextBox, this, found);
					otherSpecTextBox.Focus();
					otherSpecTextBox.SelectAll();
				}
			}
			else
			{
				if (OtherSpecTextBox != null)
				{
					this.OtherSpecTextBox.Visible = false;
				}
			}

			return ReArrangeControls(showOtherSpecify);
		}

		/// <summary>
		/// Lays out the active mode from the top of the scrolled panel plus 3 pixels and returns
		/// the bottom Y of the last visible control, or -1 if none.
		/// </summary>
		private int ReArrangeControls(bool inShowOtherSpecify)
		{
			int retQuestionBottomY = -1;

			// Calculate YStart
			int yStart = AnswerPanel.AutoScrollPosition.Y + 3;

			// Put the controls on the screen
			// Call different subroutines according to the answer type
			if (mLogicQuestion.RenderCombo)
			{
				retQuestionBottomY = yStart = ReArrangeCombo(inShowOtherSpecify, yStart);
			}
			else if (mLogicQuestion.RenderList)
			{
				retQuestionBottomY = yStart = ReArrangeList(inShowOtherSpecify, yStart);
			}
			else if (mLogicQuestion.AutoComplete)
			{
				retQuestionBottomY = yStart = ReArrangeAutoComplete(yStart);
			}
			else if (this.mLogicQuestion.RenderAsLinks)
			{
				// Links and radios move yStart forward through the ref parameter, so the comment
				// link below lands under them.
				retQuestionBottomY = this.ReArrangeLinks(ref yStart);
			}
			else if (mLogicQuestion.RenderAsSlider)
			{
				// The slider only needs its width set. Its existing Bottom becomes the next Y.
				mSlider.Width = MaxWidth;
				retQuestionBottomY = yStart = mSlider.Bottom;
			}
			else
			{
				retQuestionBottomY = ReArrangeRadio(ref yStart);
			}

			// The add-comment link goes directly under the answers and becomes the new bottom.
			if (LogicQuestion.ShowAddComment)
			{
				this.mClickLabel.Top = yStart;
				retQuestionBottomY = this.mClickLabel.Bottom;
			}

			// Autocomplete always sets mUsesSIP. Slider mode leaves it unchanged. The other modes
			// set it to whether the other-specify box has focus.
			if (mLogicQuestion.AutoComplete)
			{
				mUsesSIP = true;
			}
			else if (!mLogicQuestion.RenderAsSlider)
			{
				// True only if checked something that is about to show
				// the text box below it.
				SetKeyBoard(inShowOtherSpecify);

				// True also if the otherspecify text box has the focus.
				mUsesSIP = OtherSpecTextBox != null && OtherSpecTextBox.Focused;
			}

			// Makes only the stored answer's other-specify box visible. Every other box is hidden.
			UpdateOtherSpecVisiblity();

			return retQuestionBottomY;
		}

		/// <summary>
		/// In table mode it sizes the cells and returns the table's bottom. In stacked mode it
		/// places each control below the previous one and returns the last visible bottom.
		/// </summary>
		private int ReArrangeRadio(ref int currY)
		{
			int retQuestionBottomY = -1;
			if (TableRender)
			{
				// The width is fixed to MaxWidth and a height of 0 leaves the height free.
				mTableLayoutPanel.MinimumSize = this.mTableLayoutPanel.MaximumSize = new Size(MaxWidth, 0);
				mTableLayoutPanel.SuspendLayout();
				int optimalWidth = mTableLayoutPanel.GetOptimalColumnWidth();

				foreach (Control ctrl in mTableLayoutPanel.Controls)
				{
					// Each cell control gets the column width less its own left margin, e.g.
					// optimal 150 with margin 3 gives 147.
					ctrl.MinimumSize = ctrl.MaximumSize = new Size(optimalWidth - ctrl.Margin.Left, 0);

					// Every control InitTable added carries its answer ID in Tag, which is how the
					// answer is found here.
					Answer relatedAnswer = Answers.FindByID((int)ctrl.Tag);
					if (relatedAnswer.IsOtherSpecify)
					{
						if (ctrl is FlowLayoutPanel panel)
						{
							panel.AutoSize = false;
							panel.AutoSize = true;

							foreach (Control panelCtrl in panel.Controls)
							{
								if (panelCtrl is HtmlRenderer.IButtonBase b)
								{
									b.MaximumSize = new Size(optimalWidth - ctrl.Margin.Left, 0);
									if (b.Checked)
									{
										// A checked other-specify button shows its text box at the
										// cell width.
										IBeforeAfterTextBox otherSpec = this.mOtherSpecInputControls[relatedAnswer.ID];
										otherSpec.Width = optimalWidth - ctrl.Margin.Left;
										if (!otherSpec.Visible)
										{
											otherSpec.Visible = true;
										}
									}
									else if (!b.SupportsHtml)
									{
										b.MinimumSize = panel.Size;
									}
								}
							}
						}
					}
				}

				ForceParamsRows.HandleViews();
				mTableLayoutPanel.ResumeLayout(true);
				retQuestionBottomY = mTableLayoutPanel.Bottom;
				currY = retQuestionBottomY;
			}
			else
			{
				List<int> invisibleAnswerIndices = this.InvisibleAnswerIndices;

				// Manage sizes
				for (int i = 0; i < this.Answers.Count; i++)
				{
					// Hidden answers are detected by Answer.Index, not by list position.
					if (invisibleAnswerIndices.IndexOf(this.Answers[i].Index) == -1)
					{
						HtmlRenderer.IControl ir = mRadios[i];
						if (ir != null)
						{
							ir.MinimumSize = ir.MaximumSize = new Size(MaxWidth, 0);
						}
					}
				}

				ForceParamsRows.HandleViews();

				int answerSpace = EffectiveAnswerSpace;
				bool answerIsVisible;
				Answer a;
				for (int i = 0; i < this.Answers.Count; i++)
				{
					a = this.Answers[i];
					answerIsVisible = invisibleAnswerIndices.IndexOf(a.Index) == -1;

					HtmlRenderer.IControl ctrl = mRadios[i];
					if (ctrl != null)
					{
						HtmlRenderer.IButtonBase rb = ctrl as HtmlRenderer.IButtonBase;
						// Hidden controls still get a Top, but they do not advance currY or change
						// the returned bottom.
						ctrl.Top = currY;

						if (answerIsVisible)
						{
							// top + height + 5pix border + space
							currY += (ctrl.Height + 5 + answerSpace);
							retQuestionBottomY = ctrl.Bottom;
						}
						if (a.IsOtherSpecify)
						{
							if (rb != null)
							{
								if (rb.Checked)
								{
									// A checked other-specify answer puts its box directly below
									// the radio and adds the box height plus 5.
									IBeforeAfterTextBox otherSpec = this.mOtherSpecInputControls[a.ID];
									otherSpec.Top = currY;
									currY += (otherSpec.Height + 5);
									retQuestionBottomY = otherSpec.Bottom;
								}
							}
						}
					}
				}
			}

			return retQuestionBottomY;
		}

		/// <summary>
		/// Uses the same stacking as the radios: hidden links keep their Top but take no space.
		/// </summary>
		private int ReArrangeLinks(ref int inCurrY)
		{
			int retQuestionBottomY = -1;

			LinkLabel l;
			Answer answer;
			List<int> invisibleAnswerIndices = this.InvisibleAnswerIndices;
			int answerSpace = this.EffectiveAnswerSpace;
			for (int i = 0; i < this.Answers.Count; i++)
			{
				answer = this.Answers[i];
				bool answerIsVisible = invisibleAnswerIndices.IndexOf(answer.Index) == -1;
				l = (LinkLabel)this.mLinks[i];
				l.UseMnemonic = false;
				l.Top = inCurrY;
				l.MinimumSize = l.MaximumSize = new Size(MaxWidth, 0);
				if (answerIsVisible)
				{
					inCurrY += (l.Height + 5 + answerSpace);
					retQuestionBottomY = l.Bottom;
				}
			}

			return retQuestionBottomY;
		}

		/// <summary>
		/// The list fills the requested answer height less 5, less the comment link when shown. For
		/// example, a requested height of 200, a text box bottom of 25 and no link give a list of
		/// 195 - 25 - 1 = 169.
		/// </summary>
		private int ReArrangeAutoComplete(int inCurrY)
		{
			int currY = inCurrY;

			int textBoxRequestedSize = QuestionAnswerRequestedSize - 5;

			if (LogicQuestion.ShowAddComment)
			{
				textBoxRequestedSize = textBoxRequestedSize - mClickLabel.Height;
			}

			mTextBoxAutoComplete.Top = currY;
			mTextBoxAutoComplete.Width = this.MaxWidth;
			mList.Top = mTextBoxAutoComplete.Bottom + 1;
			mList.Width = MaxWidth;
			mList.Height = textBoxRequestedSize - mTextBoxAutoComplete.Bottom - 1;
			currY = mList.Bottom;

			return currY;
		}

		/// <summary>
		/// The list takes the requested height less 5, and the comment link height when shown. An
		/// open other-specify box takes its own height plus 5 from the list. For example, 200 with
		/// a box of 20 gives a list of 170 and puts the box 5 pixels below it.
		/// </summary>
		private int ReArrangeList(bool inShowOtherSpecify, int inCurrY)
		{
			int currY = inCurrY;

			int listSize = QuestionAnswerRequestedSize - 5;

			if (LogicQuestion.ShowAddComment)
			{
				listSize = listSize - mClickLabel.Height;
			}

			mList.Width = MaxWidth - (5);
			if (inShowOtherSpecify)
			{
				IBeforeAfterTextBox otherSpecTextBox = OtherSpecTextBox;
				mList.Height = listSize - otherSpecTextBox.Height - (5);
				otherSpecTextBox.Top = mList.Bottom + (5);
				currY = otherSpecTextBox.Bottom;
			}
			else
			{
				mList.Height = listSize;
				currY = mList.Bottom;
			}

			return currY;
		}

		/// <summary>
		/// The next Y is 5 below the combo, or 5 below the other-specify box when it is shown.
		/// </summary>
		private int ReArrangeCombo(bool inShowOtherSpecify, int inCurrY)
		{
			int currY = inCurrY;

			mComboWrapper.Width = this.MaxWidth;
			currY = mComboWrapper.Bottom + (5);
			if (inShowOtherSpecify)
			{
				OtherSpecTextBox.Top = mComboWrapper.Bottom + (5);
				currY = OtherSpecTextBox.Bottom + (5);
			}

			return currY;
		}

		/// <summary>
		/// base.Render runs first. The other-specify boxes must exist before InitTable, which puts
		/// each one into its answer's panel. This is why they go on AnswerPanel only outside table
		/// mode.
		/// </summary>
		private void InitRender()
		{
			base.Render();
			mOtherSpecInputControls = new Dictionary<int, IBeforeAfterTextBox>();

			List<int> invisibleAnswers = InvisibleAnswerIndices;

			if (LogicQuestion.ShowAddComment)
			{
				mClickLabel = new LinkLabel();
				mClickLabel.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsAddComment);
				mClickLabel.TextAlign = RTL ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
				mClickLabel.Click += new EventHandler(mClickLabel_Click);
				mClickLabel.Font = ControlLib.Pocket.FontLib.PCAnswerFonts.Tahoma7BoldUnderLine;
				mClickLabel.Left = 7;
				mClickLabel.Width = MaxWidth - 2;
				mClickLabel.Tag = 0;
				mClickLabel.AutoSize = true;
			}

			// The slider has no other-specify boxes, so mOtherSpecInputControls stays empty in
			// that mode.
			if (!mLogicQuestion.RenderAsSlider)
			{
				#region Other-spec textboxes---

				foreach (Answer answer in mLogicQuestion.Answers)
				{
					if (answer.IsOtherSpecify)
					{
						mOtherSpecInputControls[answer.ID] = UIHelper.CreateOtherSpecTextBox(this, answer, new EventHandler(mOtherAnswer_TextChanged));
						if (!TableRender)
						{
							AnswerPanel.Controls.Add(mOtherSpecInputControls[answer.ID].Ctrl);
						}
					}
				}

				#endregion
			}

			if (mLogicQuestion.RenderCombo)
			{
				InitRenderCombo(invisibleAnswers);
			}
			else if (mLogicQuestion.RenderList)
			{
				InitRenderList(invisibleAnswers);
			}
			else if (mLogicQuestion.AutoComplete)
			{
				InitRenderAutoComplete(invisibleAnswers);
			}
			else if (LogicQuestion.RenderAsLinks)
			{
				InitRenderLinks(invisibleAnswers);
			}
			else if (LogicQuestion.RenderAsSlider)
			{
				// The slider is created in RenderSlider.
			}
			else
			{
				InitRenderRadios(invisibleAnswers);
			}
		}

		/// <summary>
		/// Only visible answers are added. Each is wrapped in an AnswerItem that carries the answer
		/// and its ID for the change handler.
		/// </summary>
		private void InitRenderCombo(List<int> invisibleAnswers)
		{
			// Combo Box
			mCombo = Collector.Create<SimpleComboBox>(new SimpleComboBox());
			mCombo.Visible = true;
			mCombo.Font = AnswerFont;
			if (RTL)
			{
				mCombo.RightToLeft = RightToLeft.Yes;
			}
			mCombo.DropDownStyle = ComboBoxStyle.DropDownList;
			mCombo.DropDown += UIHelper.ComboDropdown_MatchWidth;
			
			// Transparent is both the fallback and the "no colour" value, so a custom back colour
			// and the popup style are applied only when a real colour parses.
			Color comboBackColor = Pocket.UIHelper.TryGetColor(LogicQuestion.ComboBackColor, Color.Transparent);
			if (comboBackColor != Color.Transparent)
			{
				mCombo.FlatStyle = FlatStyle.Popup;
				mCombo.BackColor = comboBackColor;
			}
			Answer answer;
			for (int i = 0; i < Answers.Count; i++)
			{
				answer = Answers[i];
				if (invisibleAnswers.IndexOf(answer.Index) == -1)
				{
					mCombo.Items.Add(new AnswerItem(this, answer));
				}
			}
			
			mCombo.SelectedIndexChanged += new EventHandler(answerChanged_combo);
			mComboWrapper = UIHelper.WrapBeforeAfter((IBeforeAfterControl)mCombo, this, null, false);
			mComboWrapper.Location = new Point(5, 3);
		}

		private void InitRenderList(List<int> invisibleAnswers)
		{
			// List Box:
			mList = Collector.Create(new UIHelper.ColoredListBox());
			mList.Visible = true;
			mList.Location = new Point(5, 3);
			// This is a starting height only. ReArrangeList resets it on each layout.
			mList.Height = 195;
			mList.Font = AnswerFont;
			mList.HorizontalScrollbar = !mLogicQuestion.DoNotShowHScrollInList;
			
			if (RTL)
			{
				mList.RightToLeft = RightToLeft.Yes;
			}

			Answer answer;
			for (int i = 0; i < Answers.Count; i++)
			{
				answer = Answers[i];
				if (invisibleAnswers.IndexOf(answer.Index) == -1)
				{
					mList.Items.Add(new AnswerItem(this, answer));
				}
			}
			mList.SelectedIndexChanged += new EventHandler(answerChanged_list);
		}

		private void InitRenderAutoComplete(List<int> invisibleAnswers)
		{
			// Text Box
			mTextBoxAutoComplete = Collector.Create(new AutoCompleteTextBox(GenInfo.TouchEnabledTextBox));
			mTextBoxAutoComplete.SearchModeStartsWith = mLogicQuestion.AutoCompleteModeStartsWith;
			if (mLogicQuestion.AutoCompleteNotFullList)
			{
				mTextBoxAutoComplete.PartialList = true;
				mTextBoxAutoComplete.FilterAfter = mLogicQuestion.AutoCompleteLongFilterAnswersAfter;
				mTextBoxAutoComplete.PartialListText = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsAutoCompleteLong);
			}
			mTextBoxAutoComplete.Visible = true;
			mTextBoxAutoComplete.Location = new Point(5, 3);
			mTextBoxAutoComplete.Font = AnswerFont;
			mTextBoxAutoComplete.GotFocus += new EventHandler(mTextBox_GotFocus);
			mTextBoxAutoComplete.IndexChanged += new AutoCompleteTextBox.IndexChangedHandler(mTextBox_IndexChanged);
			if (RTL)
			{
				mTextBoxAutoComplete.TextAlign = HorizontalAlignment.Right;
				mTextBoxAutoComplete.Multiline = true;
			}
			// The box is 1.1 times the font's line height tall.
			mTextBoxAutoComplete.Height = (int) (AnswerFont.GetHeight() * 1.1);
			// List Box
			mList = Collector.Create(new UIHelper.ColoredListBox());
			mList.Font = AnswerFont;
			mTimer = new Timer();
			// Ticks every 50 ms once enabled. The tick disables the timer again and focuses the
			// text box.
			mTimer.Interval = 50;
			mTimer.Tick += new EventHandler(mTimer_Tick);
			mList.Location = new Point(5, mTextBoxAutoComplete.Bottom + 1);
			mList.Height = 110;
			// List of items is created again only if needed
			if (mItems == null)
			{
				List<AutoCompleListItem> items = new List<AutoCompleListItem>();
				AutoCompleListItem item;
				foreach (Answer answer in Answers)
				{
					if (invisibleAnswers.IndexOf(answer.Index) == -1)
					{
						item = new AutoCompleListItem(GetIText(answer), answer.ID);
						item.Tag = answer;
						items.Add(item);
					}
				}
				mItems = items.ToArray();
			}

			mTextBoxAutoComplete.SetItemsAndListBox(mItems, mList, false);
			mList.HorizontalScrollbar = !mLogicQuestion.DoNotShowHScrollInList;
		}

		private void InitRenderLinks(List<int> invisibleAnswers)
		{
			// A link is created for every answer, hidden ones too, so mLinks stays index-aligned
			// with Answers. The text is padded with a space on each side.
			mLinks = new ArrayList();
			mLinks.Capacity = Answers.Count;
			Answer answer;
			for (int i = 0; i < Answers.Count; i++)
			{
				answer = Answers[i];
				bool answerIsVisible = invisibleAnswers.IndexOf(answer.Index) == -1;
				LinkLabel ll = null;
				ll = Collector.Create(new LinkLabel());
				ll.UseMnemonic = false;
				ll.Text = String.Format(" {0} ", this.GetIText(answer));
				ll.Click += new EventHandler(answerChanged_Link);
				ll.Visible = answerIsVisible;
				ll.Left = 5;
				ll.TabStop = true;
				ll.Font = AnswerFont;
				ll.AutoSize = true;
				// The answer ID in Tag is what answerChanged_Link stores.
				ll.Tag = answer.ID;
				mLinks.Add(ll);
			}
		}
		
		/// <summary>
		/// Rounds up. For example, 7 visible answers in 3 columns give 7 / 3 = 2 plus 1 = 3 rows,
		/// and 6 answers give exactly 2.
		/// </summary>
		private int VisibleRowCount
		{
			get
			{
				if (VisibleAnswerCount % NumOfColumns > 0)
				{
					return (VisibleAnswerCount/NumOfColumns) + 1;
				}
				else
				{
					return VisibleAnswerCount/NumOfColumns;
				}
			}
		}

		/// <summary>
		/// Builds the table with percent-sized rows and columns and puts one control per visible
		/// answer in its cell. mRadios gets an entry, null for hidden answers, for every answer.
		/// </summary>
		private void InitTable()
		{
			mTableLayoutPanel = new Pocket.UIHelper.DBTableLayout();
			mTableLayoutPanel.AutoSize = true;
			mTableLayoutPanel.Location = new Point(5, 3);
			mTableLayoutPanel.Size = new Size(MaxWidth - 5, QuestionAnswerRequestedSize - 3);
			mTableLayoutPanel.MinimumSize = mTableLayoutPanel.MaximumSize = new Size(MaxWidth, 0);

			if (mLogicQuestion.ShowTableBorders)
			{
				mTableLayoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
			}
			else
			{
				mTableLayoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
			}

			mTableLayoutPanel.ColumnCount = NumOfColumns;
			mTableLayoutPanel.RowCount = VisibleRowCount;
			// This is integer division before the float conversion, e.g. 100 / 3 gives 33.
			// Math.Max keeps a zero row count from dividing by zero.
			float cellPercentageHeight = 100 / Math.Max(1, VisibleRowCount);
			float cellPercentageWidth = 100 / NumOfColumns;

			for (int i = 0; i < NumOfColumns; i++)
			{
				mTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, cellPercentageWidth));
			}

			for (int i = 0; i < VisibleRowCount; i++)
			{
				mTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, cellPercentageHeight));
			}

			// Width is the optimal column width. A height of 0 leaves the height unbounded.
			Size okSize = new Size(mTableLayoutPanel.GetOptimalColumnWidth(), 0);

			int rightPad = 0;

			bool answerIsVisible = true;
			mRadios = new List<HtmlRenderer.IControl>();

			int currCol = -1;
			int currRow = -1;

			int visNum = 0;
			int answerSpace = EffectiveAnswerRowSpace;
			bool firstRadio = true;

			Answer answer;
			for (int i = 0; i < Answers.Count; i++)
			{
				int currLeftPad = 0;

				answer = Answers[i];
				answerIsVisible = InvisibleAnswerIndices.IndexOf(answer.Index) == -1;
				HtmlRenderer.IControl rb = null;
				if (answerIsVisible)
				{
					Control ctrl = null;
					// Non-selectable answers become labels. In basic rendering, non-header labels
					// are indented by the button glyph width so their text lines up with the
					// button captions.
					if (ExecutionProvider.NotSelectable(answer))
					{
						HtmlRenderer.ILabel label = UIHelper.CreateControl<HtmlRenderer.ILabel>(this, answer, null, okSize, HtmlImageLoad, ForceParamsRows);
						rb = label;
						ctrl = label.Control;
						
						label.Tag = answer.ID;

						if (!LogicQuestion.EffectiveUseAdvancedRenderingMode && !answer.IsHeader)
						{
							Size halfSize = Pocket.UIHelper.GetGlyphSize(ctrl, false);
							currLeftPad = halfSize.Width;
						}
					}
					else
					{
						HtmlRenderer.IButtonBase rbb = null;

						// Only the first selectable answer can become a checkbox, and only when
						// ShouldShowSingleAsCheckbox is true.
						if (firstRadio && ShouldShowSingleAsCheckbox)
						{
							HtmlRenderer.ICheckBox cb = UIHelper.CreateControl<HtmlRenderer.ICheckBox>(this, answer, null, okSize, HtmlImageLoad, ForceParamsRows);

							rbb = cb;
							rb = cb;
						}
						else
						{
							HtmlRenderer.IRadioButton r = UIHelper.CreateControl<HtmlRenderer.IRadioButton>(this, answer, null, okSize, HtmlImageLoad, ForceParamsRows);

							rbb = r;
							rb = r;
						}
						
						firstRadio = false; // Yes, one is enough.

						rbb.Click += new EventHandler(answerChanged_Radio);
						rbb.Visible = answerIsVisible;
						rbb.TabStop = true;
						rbb.Tag = answer.ID;
						// An other-specify radio and its text box share a top-down
						// FlowLayoutPanel. The panel is tagged with the answer ID so
						// ReArrangeRadio can resize it.
						if (answer.IsOtherSpecify)
						{
							FlowLayoutPanel panel = Collector.Create(new FlowLayoutPanel());
							panel.AutoSize = true;
							panel.MaximumSize = okSize;
							panel.Tag = answer.ID;
							panel.Controls.Add(rbb.Control);
							panel.FlowDirection = FlowDirection.TopDown;
							rbb.Margin = new Padding(0);
							panel.Controls.Add(this.mOtherSpecInputControls[answer.ID].Ctrl);
							ctrl = panel;
						}
						else
						{
							ctrl = rbb.Control;
						}
					}
					
					// With RenderFirstItemTop the cells fill column by column, so with 3 rows
					// visNum 4 goes to column 1, row 1. Otherwise they fill row by row, so with 2
					// columns visNum 4 goes to column 0, row 2.
					if (LogicQuestion.RenderFirstItemTop)
					{
						currCol = visNum / mTableLayoutPanel.RowCount;
						currRow = visNum % mTableLayoutPanel.RowCount;
					}
					else
					{
						currCol = visNum % mTableLayoutPanel.ColumnCount;
						currRow = visNum / mTableLayoutPanel.ColumnCount;
					}

					// The row spacing is added above and below each control, and the label indent
					// is added on the left.
					ctrl.Margin = new Padding(ctrl.Margin.Left + currLeftPad, answerSpace + ctrl.Margin.Top + rightPad, ctrl.Margin.Right, answerSpace + ctrl.Margin.Bottom);
					mTableLayoutPanel.SuspendLayout();
					mTableLayoutPanel.Controls.Add(ctrl, currCol, currRow);
					mTableLayoutPanel.ResumeLayout(false);
					visNum++;
				}

				mRadios.Add(rb);
			}

			//Check to see if the link should be displayed:
			if (LogicQuestion.ShowAddComment)
			{
				// An extra auto-sized column is added when the comment link is shown.
				mTableLayoutPanel.ColumnCount = mTableLayoutPanel.ColumnCount + 1;
				mTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			}
		}

		private void InitRenderRadios(List<int> inInvisibleAnswers)
		{
			// Use the table only if we have multiple (over 1) columns.
			if (TableRender)
			{
				InitTable();
			}
			else
			{
				mRadios = Pocket.UIHelper.InitRenderRadios(this, Answers, inInvisibleAnswers, new EventHandler(answerChanged_Radio), ForceParamsRows, MaxWidth);
			}
		}

		#endregion

		#region overrides

		/// <summary>
		/// Links always count as answered. So do questions with no answer topics. Otherwise an
		/// answer must be stored and any required other-specify text must be present.
		/// </summary>
		protected override bool SpecificWasAnsweredCorrectly
		{
			get
			{
				// Link answer questions have no concept of 'no answer'.
				return LogicQuestion.RenderAsLinks || this.IsQuestionWithNoAnswersTopics || (WasAnswered && SpecificAllRequiredOtherSpecProvided());
			}
		}

		/// <summary>
		/// Returns false when the ID is not found, e.g. -1 for no answer.
		/// </summary>
		private bool CheckOtherSpec(int inID, out Answer outAnswer)
		{
			Answers.FindByID(inID, out outAnswer);
		    return outAnswer != null && outAnswer.IsOtherSpecify;
		}

		protected override void UpdateErrorMsgNew()
		{
			// An answer whose other-specify text is missing or invalid gets its specific message.
			// Every other failure gets the generic select-an-answer text.
			if (!WasAnsweredCorrectly)
			{
				if (WasAnswered && !SpecificAllRequiredOtherSpecProvided(out IAnswer answer, out eOtherSpecifyError error))
				{
					ErrorMsg = Pocket.UIHelper.GetOtherSpecErrorMessage(this, answer, error);
				}
				else
				{
					ErrorMsg = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsErrMsgSelectAnswer);
				}
			}
		}

		/// <summary>
		/// Fails only when the stored answer is an other-specify one and ValidateChoice rejects it.
		/// If the choices cannot be loaded, the exception is swallowed and the check passes. Slider
		/// mode always passes.
		/// </summary>
		protected override bool SpecificAllRequiredOtherSpecProvided(out IAnswer outAnswer, out eOtherSpecifyError outError)
		{
			bool otherSpecOK = true;
			outError = default(eOtherSpecifyError);

			outAnswer = null;
			if (!this.mLogicQuestion.RenderAsSlider)
			{
				int rawAnswerID = CurrSubjectAnswer.IDAnswer;//should be positive 

				if (CheckOtherSpec(rawAnswerID, out Answer oFound))
				{
					outAnswer = oFound;
					MultiOtherSpecifyDataChoices otherSpecChoices = mOtherSpec;

					otherSpecOK = false;

					if (otherSpecChoices == null)
					{
						try
						{
							otherSpecChoices = this.CurrSubjectAnswer.GetOtherSpecAnswersChoices(this.mLogicQuestion);
						}
						catch { }
					}

					// An answer other specify is mandatory.
					if (otherSpecChoices == null || ExecuteEngine.ValidateChoice(this, outAnswer, otherSpecChoices, out outError))
					{
						otherSpecOK = true;
					}
				}
			}

			return otherSpecOK;
		}

		#endregion

		#region rendering part II

		#region event handlers

		private void mTextBox_GotFocus(object sender, EventArgs e)
		{
			SetKeyBoard(true);
		}

		void mTimer_Tick(object sender, EventArgs e)
		{
			mTimer.Enabled = false;
			if (mLogicQuestion.AutoComplete)
			{
				mTextBoxAutoComplete.Focus();
			}
		}

		
		/// <summary>
		/// Stores the item only when it is selectable, but relays out for any selection so the
		/// other-specify box opens or closes. Only a selectable item auto-advances.
		/// </summary>
		private void answerChanged_list(object sender, EventArgs e)
		{
			if (mRendered == false)
			{
				return;
			}

			bool validAnswer = false;
			ResetSubjectAnswer();
			
			CurrSubjectAnswer.ScaleID = LogicQuestion.ScaleID;
			if (mList.SelectedIndex != -1)
			{
				AnswerItem ai = (AnswerItem) mList.SelectedItem;
				
				if (!ExecutionProvider.NotSelectable(ai.Answer))
				{
					CurrSubjectAnswer.IDAnswer = ai.AnswerId;
					validAnswer = true;
				}

				DoRelayout(null); // We need to show/close the textbox!
			}

			HandleOtherSpec();
			ErrorMsg = string.Empty;

			if (validAnswer)
			{
				AutoAdvance();
			}
		}

		private void answerChanged_Link(object sender, EventArgs e)
		{
			if (!mRendered)
			{
				return;
			}

			// A link's Tag becomes the answer. If reading it throws, the answer stays reset.
			// Auto-advance is forced unless the other-specify box is now visible.
			ResetSubjectAnswer();
			CurrSubjectAnswer.ScaleID = LogicQuestion.ScaleID;

			try
			{
				int id = (int)(sender as LinkLabel).Tag;
				CurrSubjectAnswer.IDAnswer = id;
				DoRelayout(null);
			}
			catch
			{
			}
			ErrorMsg = string.Empty;

			if (OtherSpecTextBox != null && !OtherSpecTextBox.Visible)
			{
				IdxChangeEventArgs iArgs = IdxChangeEventArgs.CreateEmptyArgs();
				iArgs.ForceAutoAdvance = true;
				OnAnswered(iArgs);
			}
		}

		private void answerChanged_Radio(object sender, EventArgs e)
		{
			if (!mRendered)
			{
				return;
			}

			// In table mode the handler itself unchecks every other checked button. mRendered is
			// false meanwhile, so any handler call raised by that change returns at once.
			if (TableRender)
			{
				mRendered = false;
				foreach (HtmlRenderer.IControl control in mRadios)
				{
					if (control is HtmlRenderer.IButtonBase rb)
					{
						if (!sender.Equals(rb) && rb.Checked)
						{
							rb.Checked = false;
						}
					}
				}
				mRendered = true;
			}

			ResetSubjectAnswer();
			CurrSubjectAnswer.ScaleID = LogicQuestion.ScaleID;
			// Only the clicked button, and only if it is now checked, sets the answer. An
			// unchecked checkbox leaves the answer reset.
			foreach (HtmlRenderer.IControl ir in mRadios)
			{
				HtmlRenderer.IButtonBase rb = ir as HtmlRenderer.IButtonBase;

				if (rb != null && sender.Equals(rb) && rb.Checked)
				{
					int id = (int) rb.Tag;
					CurrSubjectAnswer.IDAnswer = id;
					DoRelayout(null);
					break;
				}
			}

			HandleOtherSpec();
			ErrorMsg = string.Empty;

			// When the only control is a checkbox that was just unchecked while its other-specify
			// box is shown, the handler relays out to hide the box and does not advance.
			if (mRadios.Count == 1 && sender is HtmlRenderer.ICheckBox && !((HtmlRenderer.ICheckBox)sender).Checked 
				&& OtherSpecTextBox != null && OtherSpecTextBox.Visible)
			{
				DoRelayout(null);
				return;
			}

			AutoAdvance();
		}

		private void UpdateOtherSpecVisiblity()
		{
			int answerId = GetSafeIDAnswer(-1);
			foreach (KeyValuePair<int, IBeforeAfterTextBox> kvp in mOtherSpecInputControls)
			{
				kvp.Value.Visible = kvp.Key == answerId;
			}
		}

		/// <summary>
		/// Returns the box for the stored answer, or null when that answer has no other-specify box
		/// or nothing is stored.
		/// </summary>
		private IBeforeAfterTextBox OtherSpecTextBox
		{
			get
			{
				int ansID = GetSafeIDAnswer(-1);

				if (mOtherSpecInputControls.Count > 0 && mOtherSpecInputControls.ContainsKey(ansID))
				{
					return mOtherSpecInputControls[ansID];
				}
				return null;
			}
		}

		private void answerChanged_combo(object sender, EventArgs e)
		{
			if (mRendered == false)
			{
				return;
			}

			bool validAnswer = false;
			ResetSubjectAnswer();
			CurrSubjectAnswer.ScaleID = LogicQuestion.ScaleID;
			if (mCombo.SelectedIndex != -1)
			{
				AnswerItem selectedItem = (AnswerItem) mCombo.SelectedItem;
				if (!ExecutionProvider.NotSelectable(selectedItem.Answer))
				{
					CurrSubjectAnswer.IDAnswer = selectedItem.AnswerId;
					validAnswer = true;
				}
				DoRelayout(null);
			}

			HandleOtherSpec();
			ErrorMsg = string.Empty;

			if (validAnswer)
			{
				AutoAdvance();
			}
		}

		/// <summary>
		/// Ignored while mRendered is false, e.g. during HandleOtherSpec. NUL characters are
		/// stripped, and the text is saved under the stored answer ID and pushed back as a whole.
		/// </summary>
		private void mOtherAnswer_TextChanged(object sender, EventArgs e)
		{
			if (mRendered)
			{
				CurrSubjectAnswer.ScaleID = LogicQuestion.ScaleID;
				mOtherSpec[CurrSubjectAnswer.IDAnswer] = ((TextBox) sender).Text.Replace("\0", "");
				CurrSubjectAnswer.SetOtherSpecAnswersChoices(mOtherSpec);
				ErrorMsg = string.Empty;
			}
		}

		private void mClickLabel_Click(object sender, EventArgs e)
		{
			OnSmallEditClick(this.mClickLabel, mAnswerComment, RTL, string.Empty);
		}

		/// <summary>
		/// An other-specify pick opens the small edit popup, filled with the saved text, instead of
		/// auto-advancing.
		/// </summary>
		private void mTextBox_IndexChanged(object sender, AutoCompleteTextBox.AutoCompleteEventArgs inArgs)
		{
			if (mRendered == false)
			{
				return;
			}

			ResetSubjectAnswer();

			bool showOtherSpecify = false;
			int newID = -1;
			if (inArgs.Item != null)
			{
				newID = inArgs.Item.IntID;
				CurrSubjectAnswer.IDAnswer = newID;
				Answer found = null;
				if (CheckOtherSpec(newID, out found))
				{
					showOtherSpecify = true;
				}
				DoRelayout(null);
			}
			ErrorMsg = string.Empty;

			if (showOtherSpecify)
			{
				string currValue = mOtherSpec.GetValueOrDefault(newID);
				OnSmallEditClick(this.mTextBoxAutoComplete, null, newID, currValue, RTL, inArgs.Item.Text, null);
			}
			else
			{
				AutoAdvance();
			}
		}

		/// <summary>
		/// OnAnswered is skipped while an other-specify box is visible so the respondent can still
		/// type. OnAnswerUpdated always runs.
		/// </summary>
		private void AutoAdvance()
		{
			bool hasText = OtherSpecTextBox != null && OtherSpecTextBox.Visible;

			if (!hasText)
			{
				OnAnswered(IdxChangeEventArgs.CreateEmptyArgs());
			}

			OnAnswerUpdated();
		}

		/// <summary>
		/// Clears mRendered while setting the box text, so mOtherAnswer_TextChanged does not write
		/// the same value back. A box without a parent is left alone.
		/// </summary>
		private void HandleOtherSpec()
		{
			this.mRendered = false;
			if (OtherSpecTextBox != null && OtherSpecTextBox.Parent != null)
			{
				CurrSubjectAnswer.SetOtherSpecAnswersChoices(mOtherSpec);
				OtherSpecTextBox.Text = mOtherSpec.GetValueOrDefault(GetSafeIDAnswer(-1));
			}

			this.mRendered = true;
		}

		#endregion

		#region setAnswerComment (from SureyGoGUI)

		/// <summary>
		/// When inIsOtherSpecify is set, the text is saved as the stored answer's other-specify
		/// value. Otherwise it becomes the answer comment on both this control and the subject
		/// answer.
		/// </summary>
		public override void SetAnswerComment(object inSender, int? inTopicID, int? inAnswerID, string inComment, bool inIsOtherSpecify, object inExtra)
		{
			if (inIsOtherSpecify)
			{
				mOtherSpec[CurrSubjectAnswer.IDAnswer] = inComment;
				CurrSubjectAnswer.SetOtherSpecAnswersChoices(mOtherSpec);
			}
			else
			{
				mAnswerComment = inComment;
				CurrSubjectAnswer.AnswerComment = mAnswerComment;
			}
		}

		#endregion

		#region QuestionUI Refresh

		/// <summary>
		/// Unchecks every button. It returns true only when mRadios exists, which is radio mode
		/// after a render.
		/// </summary>
		public override bool DoUIRefresh()
		{
			bool refreshed = false;

			if(this.mRadios != null)
			{
				for(int i=0; i<this.mRadios.Count; i++)
				{
					if(this.mRadios[i] is HtmlRenderer.IButtonBase rb)
					{
						rb.Checked = false;
					}
				}

				refreshed = true;
			}

			return refreshed;
		}

		#endregion

		#endregion
	}
}
