/*
 * Renders a question in which each topic gets one answer, using one of five layouts: a grid built
 * on a TableLayoutPanel, a rank-scale control, one slider per topic, one combo box per topic, or
 * stacked radio buttons in one panel per topic. Render first calls InitRender to build the
 * controls for the chosen layout, then loads the saved choices from CurrSubjectAnswer into them,
 * adds them to AnswerPanel and relayouts; ReArrangeAnswerPanel later positions everything and
 * reports the bottom edge. Whenever a control changes, the event handlers rebuild the whole choice
 * list from the current UI state and carry other-specify texts over through
 * MultiTopicOtherSpecifyHandler. Rows and Columns are topics and answers swapped when a table is
 * flipped, but mRadioArrays is always indexed topic first. Nested types provide a floating
 * horizontal scroll bar for wide tables, a plain radio button that satisfies IRadioButton, and the
 * grouped column header panel with its settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using HtmlRenderer;
using Lorbenix.GenericLib;
using SurveyToGo.Logic;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.Questions.HelperClasses;

namespace SurveyToGo.PCQuestionsGUI
{
	public sealed class QuestionMultiTopics : PocketQuestion
	{
		/// <summary>
		/// Extra height, in pixels, given to the panel of a topic that cannot be answered, below
		/// its label.
		/// </summary>
		private const int kTopicDiff = 2;
		/// <summary>
		/// Grid labels of topic-level other-specify rows, keyed by topic ID; a list is kept because
		/// repeated headers and flipped tables can show the same topic in several labels, and
		/// SetTopicLabelsText updates all of them.
		/// </summary>
		private DicOfList<int, ILabel> mGridTopicLabels;
		/// <summary>
		/// One combo per row in the combo layout, indexed by row position; slots of hidden rows
		/// stay null.
		/// </summary>
		private ComboBox[] mCombos;
		private SurveyToGo.PCQuestionsGUI.RankScale.RankScaleControl mRankScale;
		/// <summary>
		/// One panel per row in the slider, combo and radio-list layouts; null in the table and
		/// rank-scale layouts, which ReArrangeControls and RearrangeRadios rely on.
		/// </summary>
		private DisposablePanel[] mTopicPanels;
		private ILabel[] mTopicLabels;
		/// <summary>
		/// Free-text comments per topic position; copied into CurrSubjectAnswer.AdditionalComments
		/// whenever the answer is rebuilt.
		/// </summary>
		private string[] mAddtionalComments;
		private LinkLabel[] mCommentLabels;
		/// <summary>
		/// Jagged array indexed by topic position, then answer position, in every layout; it holds
		/// radio buttons, plus labels for non-selectable cells in the list layout. It has one slot
		/// more than there are topics, and that last slot is the one the table layout hands to
		/// RearrangeRadios.
		/// </summary>
		private Control[][] mRadioArrays;
		/// <summary>
		/// The grid used when the question renders as a table; the wrapper panel below only exists
		/// when the grid is too wide and needs horizontal scrolling.
		/// </summary>
		private UIHelper.DBTableLayout mTableLayoutPanel;
		private Panel mTableLayoutPanelWrapper;
		/// <summary>
		/// Estimated width the grid needs, computed in Render; ReArrangeControls uses it to size
		/// the grid before letting it shrink back into the wrapper.
		/// </summary>
		private int mTableLayoutPanelWrapperWidth;
		/// <summary>
		/// Counts the header rows (grouped header panel and answer header row) added to the grid
		/// before the first topic row.
		/// </summary>
		private int mTableLayoutPanelFirstRowIndex;
		/// <summary>
		/// Lazily filled caches behind the Rows and Columns properties; cleared only in
		/// DetachSpecific.
		/// </summary>
		private List<IAnswer> mRows;
		private List<IAnswer> mColumns;
		/// <summary>
		/// Pens and brushes from MultiTopicOtherSpecifyHandler.GetBrushes, owned by this instance
		/// and disposed in DetachSpecific; PaintTableLayoutBorders reads pens 0 and 1 and brushes 0
		/// to 4.
		/// </summary>
		private Pen[] mBorders;
		private Brush[] mBrushes;
		private SurveyToGo.Pocket.Controls.AnswerSlider[] mSliders;
		private MultiTopicOtherSpecifyHandler mOtherSpec;
		private MyScroller mTableLayoutPanelWrapperScroller;
		/// <summary>
		/// Topic index of the comment link clicked last, or -1 before any click; SetAnswerComment
		/// writes a returned free comment into that slot.
		/// </summary>
		private int pcEmuSmallCommentIdx = -1;

		/// <summary>
		/// Releases everything InitRender built so the question can be rendered again or dropped:
		/// the rank-scale control is unloaded, the other-specify handler and the scroller are
		/// detached, the GDI pens and brushes are disposed, and the cached row and column lists are
		/// cleared so the next render recomputes them.
		/// </summary>
		protected override void DetachSpecific()
		{
			base.DetachSpecific();

			mCombos = null;
			mTopicPanels = null;
			if (mRankScale != null) {mRankScale.Unload(); mRankScale = null;}
			if (mOtherSpec != null) { mOtherSpec.Detach(); mOtherSpec = null; }

			// The scroller subscribes to events of the parent panel, which lives longer than this
			// question, so it must unsubscribe here.
			if (mTableLayoutPanelWrapperScroller != null) { mTableLayoutPanelWrapperScroller.DetachSpecific(); mTableLayoutPanelWrapperScroller = null; }

			mGridTopicLabels = null; mTopicLabels = null; mRadioArrays = null; mCommentLabels = null;
			mAddtionalComments = null; mTableLayoutPanel = null; mColumns = null; mRows = null;

			if (mBorders != null)
			{
				for (int i = 0; i < mBorders.Length; i++)
				{
					if (mBorders[i] != null) { mBorders[i].Dispose(); mBorders[i] = null; }
				}
				mBorders = null;
			}
			if (mBrushes != null)
			{
				for (int i = 0; i < mBrushes.Length; i++)
				{
					if (mBrushes[i] != null) { mBrushes[i].Dispose(); mBrushes[i] = null; }
				}
				mBrushes = null;
			}

			mSliders = null;
		}

		public QuestionMultiTopics(Question inBaseQues)
			: base(inBaseQues)
		{
		}

		/// <summary>
		/// Flipping only applies to the table layout; in every other layout rows are topics and
		/// columns are answers.
		/// </summary>
		private bool EffectiveFlip { get { return mLogicQuestion.RenderAsTable && mLogicQuestion.FlipTable; } }
		/// <summary>
		/// The next four properties map rows and columns to topics or answers depending on the
		/// flip, so the table code can be written once for both orientations.
		/// </summary>
		private int VisibleRowCount { get { return (EffectiveFlip ? this.VisibleAnswerCount : VisibleTopicCount); } }
		private int VisibleColumnCount { get { return (EffectiveFlip ? VisibleTopicCount : VisibleAnswerCount); } }
		private List<int> InvisibleRows { get { return (EffectiveFlip ? InvisibleAnswerIndices : InvisibleTopicIndices); } }
		private List<int> InvisibleColumns { get { return (EffectiveFlip ? InvisibleTopicIndices : InvisibleAnswerIndices); } }
		/// <summary>
		/// Cached on first use; because the cache is only cleared in DetachSpecific, the
		/// orientation seen at first access holds for the rest of the render.
		/// </summary>
		private List<IAnswer> Rows { get { return (mRows ?? (mRows = (EffectiveFlip ? Answers.GetIAnswerList(false) : Topics.GetIAnswerList(false)))); } }
		private List<IAnswer> Columns { get { return (mColumns ?? (mColumns = (EffectiveFlip ? Topics.GetIAnswerList(false) : Answers.GetIAnswerList(false)))); } }

		/// <summary>
		/// Stores a grid cell topic first whatever the orientation. Example: in a flipped table,
		/// row 2 (answer 2) and column 0 (topic 0) go to mRadioArrays[0][2]. The inner array is
		/// created on first use with one slot per answer; a null control leaves its slot untouched.
		/// </summary>
		private void SetRadioButton(int inRow, int inColumn, Control inRadio)
		{
			if (inRadio == null) return;
			int lRow = (EffectiveFlip ? inColumn : inRow);
			int lColumn = (EffectiveFlip ? inRow : inColumn);
			if (mRadioArrays[lRow] == null) mRadioArrays[lRow] = new Control[Answers.Count];
			mRadioArrays[lRow][lColumn] = inRadio;
		}

		/// <summary>
		/// In the max-diff layout, swaps grid columns 0 and 1 so the label column sits between the
		/// first answer column and the rest: 0 maps to 1, 1 maps to 0, and 2 and above stay.
		/// PaintTableLayoutBorders uses the same mapping to find the label column while painting.
		/// </summary>
		private static int EffectiveColumn(Question inQuestion, int inColumn)
		{
			return (inQuestion.RenderAsMaxDiff && inColumn <= 1 ? (inColumn == 1 ? 0 : 1) : inColumn);
		}
		private int EffectiveColumn(int inColumn)
		{
			return EffectiveColumn(mLogicQuestion, inColumn);
		}


		/// <summary>
		/// Builds the controls of the chosen layout but loads no values; Render fills them
		/// afterwards. The header settings are computed first because GetHeaderSettings hides
		/// header columns, so the visible counts and invisible lists read below already leave them
		/// out; their visibility is restored at the end of this method.
		/// </summary>
		public void InitRender()
		{
			base.Render();

			List<HeaderSettings> lHeaderSettings = null;
			if (mLogicQuestion.RenderAsTable && !ExecutionProvider.DoNotShowGridHeader && !mLogicQuestion.ShowHeadersFlat)
				lHeaderSettings = HeaderSettings.GetHeaderSettings(this, Columns, EffectiveFlip);

			mOtherSpec = new MultiTopicOtherSpecifyHandler(this);

			// Topic count and row count differ in a flipped table, so the per-topic arrays and the
			// per-row arrays below get different sizes.
			int lcTopic = Topics.Count;
			int lcRows = Rows.Count;

			List<int> lInvisibleColumns = InvisibleColumns;
			bool lAltRowsColors = mLogicQuestion.AltRowColors;
			int lCount = VisibleColumnCount;

			// Share of the width, in percent, given to the label column; the rest is split among
			// the visible answer columns.
			float lTopicPercentage = ExecutionProvider.TopicPercentage;
			int lTableRowIndex = 0;

			if (mLogicQuestion.RenderAsTable)
			{
				mBrushes = MultiTopicOtherSpecifyHandler.GetBrushes(mLogicQuestion, out mBorders);
				mGridTopicLabels = new DicOfList<int, ILabel>();
				mTableLayoutPanel = new UIHelper.DBTableLayout();
				mTableLayoutPanel.AutoSize = true;
				mTableLayoutPanel.Location = new Point(5, 3);
				mTableLayoutPanel.Size = new Size(this.MaxWidth - 5, this.QuestionAnswerRequestedSize - 3);
				mTableLayoutPanel.MaximumSize = new Size(this.MaxWidth, 0);
				// Cell painting is only hooked up when there are both topics and answers to draw.
				if (this.Topics.Count > 0 && this.Answers.Count > 0) mTableLayoutPanel.CellPaint += new TableLayoutCellPaintEventHandler(mTableLayoutPanel_CellPaint);

				// One label column, one column per visible answer and, for two-statement tables, a
				// second label column on the right.
				mTableLayoutPanel.ColumnCount = lCount + (mLogicQuestion.RenderAsTwoStatementsTable ? 2 : 1);
				mTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, lTopicPercentage));
				mTableLayoutPanel.RowCount = 0;

				if (lCount > 0)
				{
					// Example: a topic share of 30 and 4 visible columns gives each answer column
					// 17.5 percent.
					float lAnswerPercentage = (100 - lTopicPercentage) / lCount;
					for (int i = 0; i < Columns.Count; i++)
					{
						mTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, lAnswerPercentage));
					}
				}
				// The two-statement table gets a right label column as wide as the left one; the
				// max-diff table instead moves the label column style to index 1, matching
				// EffectiveColumn.
				if (mLogicQuestion.RenderAsTwoStatementsTable)
				{
					mTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, lTopicPercentage));
				}
				else if (mLogicQuestion.RenderAsMaxDiff)
				{
					ColumnStyle lStyle = mTableLayoutPanel.ColumnStyles[0];
					mTableLayoutPanel.ColumnStyles.RemoveAt(0);
					mTableLayoutPanel.ColumnStyles.Insert(1, lStyle);
				}

				// Up to two header rows: the grouped header panel when header settings exist, then
				// the row of answer labels.
				if (!ExecutionProvider.DoNotShowGridHeader)
				{
					if (lHeaderSettings != null && lHeaderSettings.Count > 0)
					{
						HeaderPanel lHeaderPanel = HeaderPanel.CreatePanel(this, lHeaderSettings);

						mTableLayoutPanel.SuspendLayout();
						mTableLayoutPanel.RowCount++;
						mTableLayoutPanel.Controls.Add(lHeaderPanel, 1, lTableRowIndex++);
						// The header panel spans all answer columns, starting at column 1 after
						// the label column and stopping before the right statement column of a
						// two-statement table.
						int lSpanCount = mTableLayoutPanel.ColumnCount - (mLogicQuestion.RenderAsTwoStatementsTable ? 2 : 1);
						if (lSpanCount > 0) mTableLayoutPanel.SetColumnSpan(lHeaderPanel, lSpanCount);
						mTableLayoutPanel.ResumeLayout(false);

						mTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
						mTableLayoutPanelFirstRowIndex++;
					}
					// The answer header row is added even when there is no grouped header panel.
					mTableLayoutPanel.RowCount++;
					AddTableHeader(lCount, lInvisibleColumns, lTableRowIndex++);
					mTableLayoutPanelFirstRowIndex++;
				}

				// The comment links get an extra column after all others; flipped tables have no
				// comment column because comments belong to topics, which are then columns.
				if (base.LogicQuestion.ShowAddComment && !EffectiveFlip)
				{
					mTableLayoutPanel.ColumnCount += 1;
					mTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
				}
			}
			else if (mLogicQuestion.RenderAsRankScale || mLogicQuestion.RenderAsRankScaleGrid)
			{
				// The rank-scale control builds its own answer area; topics are added to it row by
				// row in the loop below.
				mRankScale = Collector.Create(new SurveyToGo.PCQuestionsGUI.RankScale.RankScaleControl(false, mLogicQuestion.RenderAsRankScaleGrid));
				mRankScale.Location = new Point(5, 3);
				mRankScale.Size = new Size(this.MaxWidth - 5, this.QuestionAnswerRequestedSize - 3);
				mRankScale.AutoSize = true;
				mRankScale.InitRenderRankScale(this, MaxWidth, InvisibleColumns, VisibleColumnCount, Columns, answerChanged_rankScale);
			}
			else if (mLogicQuestion.RenderAsSlider)
			{
				// Sliders and combos are indexed by row position like the panels, so hidden rows
				// leave null slots.
				mTopicPanels = new DisposablePanel[lcRows];
				mSliders = new SurveyToGo.Pocket.Controls.AnswerSlider[lcRows];
			}
			else
			{
				// Both the combo layout and the radio-list layout land here, so the combo array
				// also exists in radio mode.
				mCombos = new ComboBox[lcRows];
				mTopicPanels = new DisposablePanel[lcRows];
			}

			mAddtionalComments = new string[lcTopic];
			mTopicLabels = new ILabel[lcRows];
			mCommentLabels = new LinkLabel[lcTopic];
			// Topic count plus one, see mRadioArrays.
			mRadioArrays = new Control[lcTopic + 1][];

			#region Init renders
			// Zero-based count of visible rows processed so far; drives repeated headers and
			// alternating row colors.
			int pCurrRadioGroupQuestionIndex = -1;
			// -1 turns header repetition off. Example: with RepeatHeaders 3, the answer header is
			// inserted again before the visible rows numbered 3, 6, 9 and so on.
			int pRepeatAnswers = (RepeatHeaders == 0) ? -1 : RepeatHeaders;
			// Each visible row gets an equal percent of the grid height; for example 4 visible
			// rows get 25 each. Zero rows give 0 instead of a division by zero.
			int pTopicHeight = (VisibleRowCount != 0) ? 100 / VisibleRowCount : 0;
			var pMaxSize = new Size(MaxWidth, 0);
			var pSize = new Size(MaxWidth - 5, 0);

			// Table labels are limited to the width of the first column, less a small inset.
			if (mLogicQuestion.RenderAsTable) { pMaxSize = new Size(mTableLayoutPanel.GetColumnWidths()[0] - 6, 0); }

			for (int currRow = 0; currRow < Rows.Count; currRow++)
			{
				IAnswer lCurrentRow = Rows[currRow];

				// Hidden rows are skipped, but currRow still advances, so every per-row array
				// keeps a null slot for them.
				if (InvisibleRows.Contains(lCurrentRow.Index)) continue;

				pCurrRadioGroupQuestionIndex++;

				ILabel lLabel = null;
				if (mLogicQuestion.RenderAsTable)
				{
					// Repeats the answer header every pRepeatAnswers visible rows, never before
					// the first one.
					if (pRepeatAnswers > -1 && pCurrRadioGroupQuestionIndex > 0 && pCurrRadioGroupQuestionIndex % pRepeatAnswers == 0)
					{
						mTableLayoutPanel.RowCount += 1;
						AddTableHeader(lCount, lInvisibleColumns, lTableRowIndex++);
					}

					lLabel = UIHelper.CreateControl<ILabel>(this, lCurrentRow, null, pMaxSize, HtmlImageLoad, ForceParamsRows);
					lLabel.TextAlign = HeaderSettings.GetAlign(lLabel, lCurrentRow);
					lLabel.Anchor = AnchorStyles.Left;
					lLabel.BackColor = System.Drawing.Color.Transparent;
					// Makes topic-level other-specify labels clickable and registers them for
					// later text updates.
					HandleTopicOtherSpec(lLabel, lCurrentRow);
					mTableLayoutPanel.RowCount += 1;
					mTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, pTopicHeight));
					if (lLabel != null)
					{
						// In a two-statement table the left label shows only the text before the
						// delimiter.
						lLabel.Text = HandleTwoStatementsText(lLabel.Text, true);
						MultiTopicOtherSpecifyHandler.AddGridMargin(mLogicQuestion, lLabel.Control, true);
						// Goes to grid column 0, or to column 1 in the max-diff layout.
						mTableLayoutPanel.Controls.Add(lLabel.Control, EffectiveColumn(0), lTableRowIndex);
					}

					// A row that cannot be selected gets no radios at all, only its label.
					if (!ExecutionProvider.NotSelectable(lCurrentRow))
					{
						// Grid columns start at 1 after the label column and advance only for
						// visible answers, so hidden answers leave no gaps; a visible but
						// non-selectable cell still takes a column and stays empty.
						int lControlColumn = 1;
						for (int i = 0; i < Columns.Count; i++)
						{
							IAnswer lCol = Columns[i];
							bool lVisible = (lInvisibleColumns.IndexOf(lCol.Index) == -1);
							Control lRadio = null;
							if (lVisible)
							{
								// NotSelectable2 always takes topic first, so the pair is swapped
								// back in a flipped table.
								if (!ExecutionProvider.NotSelectable2((EffectiveFlip ? lCol : lCurrentRow), (EffectiveFlip ? lCurrentRow : lCol)))
								{
									IRadioButton lRb = new RadioButtonSimple();
									lRadio = lRb.Control;
									lRb.BackColor = System.Drawing.Color.Transparent;
									// AutoCheck is off because WinForms would otherwise treat
									// every radio in the one grid container as a single group;
									// answerChanged_Radio checks the clicked button and unchecks
									// the others in its row or column by hand.
									lRb.AutoCheck = false;
									lRb.Dock = DockStyle.Fill;
									lRb.CheckAlign = ContentAlignment.MiddleCenter;
									lRb.TabStop = true;
                                    // Gives the last column a one-pixel right margin and the last
                                    // row a one-pixel bottom margin.
                                    lRb.Margin = new Padding(0, 0, (i == Columns.Count - 1) ? 1 : 0, (currRow == Rows.Count - 1) ? 1 : 0);
									lRb.Tag = new Tag(lCurrentRow, lCol);
									lRb.Click += new EventHandler(answerChanged_Radio);
									MultiTopicOtherSpecifyHandler.AddGridMargin(mLogicQuestion, lRb.Control, false);
									mTableLayoutPanel.SuspendLayout();
									mTableLayoutPanel.Controls.Add(lRb.Control, EffectiveColumn(lControlColumn), lTableRowIndex);
									mTableLayoutPanel.ResumeLayout(false);
								}

								lControlColumn++;
							}
							// Called for every column, hidden ones included, so the stored array
							// positions match answer positions.
							SetRadioButton(currRow, i, lRadio);
						}
					}
					// The right statement of a two-statement table goes into the last grid column,
					// with the text after the delimiter.
					if (mLogicQuestion.RenderAsTwoStatementsTable && lCurrentRow.EffectiveShowLabel)
					{
						lLabel = UIHelper.CreateControl<ILabel>(this, lCurrentRow, null, pMaxSize, HtmlImageLoad, ForceParamsRows);
						lLabel.Anchor = AnchorStyles.Left;
						lLabel.BackColor = System.Drawing.Color.Transparent;
						lLabel.Text = HandleTwoStatementsText(lLabel.Text, false);
						if (base.LogicQuestion.ShowRightStatementAligned) lLabel.TextAlign = ContentAlignment.MiddleRight;
						MultiTopicOtherSpecifyHandler.AddGridMargin(mLogicQuestion, lLabel.Control, true);
						mTableLayoutPanel.Controls.Add(lLabel.Control, mTableLayoutPanel.ColumnCount - 1, lTableRowIndex);
					}
				}
				else if (mLogicQuestion.RenderAsRankScale)
				{
					mRankScale.InitTopicControlRankScale(lCurrentRow, MaxWidth, base.InvisibleTopicIndices);
				}
				else
				{
					// In the list layouts the label and the answer controls share one panel per
					// row; ReArrangeControls stacks them later.
					if (lCurrentRow.EffectiveShowLabel)
					{
						lLabel = UIHelper.CreateControl<ILabel>(this, lCurrentRow, null, pMaxSize, HtmlImageLoad, ForceParamsColumns);
						mTopicLabels[currRow] = lLabel;
					}
					mTopicPanels[currRow] = Collector.Create(new DisposablePanel());
					mTopicPanels[currRow].Tag = new Tag(lCurrentRow, null);
					// Odd visible rows get a gray background when alternate row colors are on.
					if (pCurrRadioGroupQuestionIndex % 2 == 1 & lAltRowsColors) mTopicPanels[currRow].BackColor = Color.LightGray;
					if (lLabel != null) lLabel.Parent = mTopicPanels[currRow];
					if (!ExecutionProvider.NotSelectable(lCurrentRow))
					{
						// The other-specify text boxes of the topic and of every visible
						// selectable answer are created up front; Render and the change handlers
						// only show, hide and fill them.
						if (lCurrentRow.IsOtherSpecify) mOtherSpec.CreateOtherSpecView(mTopicPanels[currRow], lCurrentRow, null, false, null);
						foreach (Answer lCol in Columns)
						{
							if (lInvisibleColumns.Contains(lCol.Index) || ExecutionProvider.NotSelectable(lCol)) continue;
							mOtherSpec.CreateOtherSpecView(mTopicPanels[currRow], lCurrentRow, lCol, false, null);
						}

						if (mLogicQuestion.RenderCombo)
						{
							ComboBox lCombo = Collector.Create(new ComboBox());
							lCombo.Visible = true;
							lCombo.Font = AnswerFont;
							lCombo.SelectedIndexChanged += new EventHandler(answerChanged);
							lCombo.Parent = mTopicPanels[currRow];
							lCombo.DropDown += UIHelper.ComboDropdown_MatchWidth;
							// Only when a combo color is configured does the combo switch to the
							// popup flat style together with that color.
							Color lBackColor = Pocket.UIHelper.TryGetColor(base.LogicQuestion.ComboBackColor, Color.Transparent);
							if (lBackColor != Color.Transparent)
							{
								lCombo.FlatStyle = FlatStyle.Popup;
								lCombo.BackColor = lBackColor;
							}
							if (RTL) lCombo.RightToLeft = RightToLeft.Yes;
							// DropDownList lets the user pick items only, never type free text.
							lCombo.DropDownStyle = ComboBoxStyle.DropDownList;
							mCombos[currRow] = lCombo;
							// Only visible answers become items, so an item index is not an answer
							// position; Render therefore matches items by answer ID.
							foreach (Answer lCol in Columns)
							{
								if (lInvisibleColumns.Contains(lCol.Index)) continue;
								lCombo.Items.Add(new AnswerItem(this, lCol));
							}
						}
						else if (mLogicQuestion.RenderAsSlider)
						{
							SurveyToGo.Pocket.Controls.AnswerSlider lSlider = Collector.Create(new SurveyToGo.Pocket.Controls.AnswerSlider(AnswerFont));
							// The topic is kept in the slider's Tag; slider_TextualAnswerChanged
							// reads it back as a Topic.
							lSlider.Tag = lCurrentRow;
							lSlider.InitTextual(this, null);

							lSlider.TextualAnswerChanged += slider_TextualAnswerChanged;
							mSliders[currRow] = lSlider;
							mTopicPanels[currRow].Controls.Add(lSlider);
						}
						else
						{
							mRadioArrays[currRow] = new Control[Columns.Count];
							for (int i = 0; i < Columns.Count; i++)
							{
								IAnswer lCol = Columns[i];
								IControl lRadio = null;
								bool lVisible = (lInvisibleColumns.IndexOf(lCol.Index) == -1);
								if (lVisible)
								{
									// A non-selectable answer is shown as a plain label; outside
									// advanced rendering it is shifted right by the radio glyph
									// width so its text lines up with the radio texts.
									if (ExecutionProvider.NotSelectable2(lCurrentRow, lCol))
									{
										lRadio = UIHelper.CreateControl<ILabel>(this, lCol, null, pSize, HtmlImageLoad, ForceParamsRows);
										lRadio.Visible = lVisible;
										lRadio.Left = 5;
										lRadio.TabStop = true;
										if (!base.LogicQuestion.EffectiveUseAdvancedRenderingMode && !lCol.IsHeader)
											lRadio.Left += UIHelper.GetGlyphSize(lRadio.Control, false).Width;
									}
									else
									{
										lRadio = UIHelper.CreateControl<IRadioButton>(this, lCol, null, pSize, HtmlImageLoad, ForceParamsRows);
										lRadio.Click += new EventHandler(answerChanged_Radio);
										lRadio.Visible = lVisible;
										lRadio.Left = 5;
										lRadio.TabStop = true;
									}
									lRadio.Tag = new Tag(lCurrentRow, Columns[i]);
									lRadio.Parent = mTopicPanels[currRow];
								}
								// Hidden answers store null, so later loops must check each entry.
								mRadioArrays[currRow][i] = lRadio == null ? null : lRadio.Control;
							}
						}
					}
				}
				// Adds a comment link per topic; flipped tables never get one.
				if (base.LogicQuestion.ShowAddComment && !EffectiveFlip)
				{
					LinkLabel lLinkLabel = new LinkLabel();
					lLinkLabel.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsAddComment);
					lLinkLabel.TextAlign = RTL ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
					lLinkLabel.Click += new EventHandler(clickLabel_Click);
					lLinkLabel.Font = ControlLib.Pocket.FontLib.PCTopicFonts.Tahoma7BoldUnderLine;
					// The topic index in the Tag is how clickLabel_Click finds the comment slot.
					lLinkLabel.Tag = lCurrentRow.Index;
					mCommentLabels[currRow] = lLinkLabel;

					if (base.LogicQuestion.RenderAsTable)
					{
						if (!EffectiveFlip)
						{
							MultiTopicOtherSpecifyHandler.AddGridMargin(mLogicQuestion, lLinkLabel, true);
							mTableLayoutPanel.Controls.Add(lLinkLabel, mTableLayoutPanel.ColumnCount, lTableRowIndex);
						}
					}
					else
					{
						mTopicPanels[currRow].Controls.Add(lLinkLabel);
					}
				}

				// Counts only visible rows, because hidden rows leave the loop before reaching
				// this line.
				if (!mLogicQuestion.RenderAsTable && mTopicPanels != null) mTopicPanels[currRow].Left = 5;
				lTableRowIndex++;
			}
			// Makes the header columns hidden by GetHeaderSettings visible again, now that all
			// grid columns have been built without them.
			if (lHeaderSettings != null)
			{
				for (int i = 0; i < lHeaderSettings.Count; i++)
				{
					lHeaderSettings[i].RestoreState(this);
				}
			}
			#endregion
		}

		/// <summary>
		/// Adds one auto-sized grid row of answer labels at the given row index, one label per
		/// visible column, placed through EffectiveColumn from column 1 on; the label column of
		/// that row stays empty. Labels are limited to the grid's optimal column width.
		/// </summary>
		private void AddTableHeader(int inVisibleAnswerCount, List<int> inInvisibleAnswers, int inRow)
		{
			Size lMaxSize = new Size(mTableLayoutPanel.GetOptimalColumnWidth(), 0);

			mTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			if (inVisibleAnswerCount > 0)
			{
				int pColumn = 1;
				for (int i = 0; i < Columns.Count; i++)
				{
					IAnswer lCol = Columns[i];
					if (inInvisibleAnswers.IndexOf(lCol.Index) != -1) continue;

					ILabel lLabel = UIHelper.CreateControl<ILabel>(this, lCol, AnchorStyles.Bottom, lMaxSize, HtmlImageLoad, ForceParamsColumns);
					lLabel.TextAlign = HeaderSettings.GetAlign(lLabel, lCol);
					lLabel.BackColor = System.Drawing.Color.Transparent;

					HandleTopicOtherSpec(lLabel, lCol);
					MultiTopicOtherSpecifyHandler.AddGridMargin(mLogicQuestion, lLabel.Control, true);
					mTableLayoutPanel.SuspendLayout();
					mTableLayoutPanel.Controls.Add(lLabel.Control, this.EffectiveColumn(pColumn++), inRow);
					mTableLayoutPanel.ResumeLayout(false);
				}
			}
		}

		/// <summary>
		/// Splits a two-statement label at ExecutionProvider.TwoStatementsDelimiter and returns the
		/// left or right part trimmed. Example with a delimiter of "||": "Cold || Hot" gives "Cold"
		/// for the first part and "Hot" for the second. Without a delimiter the first part is the
		/// whole text and the second is empty; when nothing follows the delimiter the second part
		/// keeps the full text. Outside two-statement tables the text comes back unchanged and
		/// untrimmed.
		/// </summary>
		private string HandleTwoStatementsText(string inText, bool inFirstPart)
		{
			string retVal = inText;
			if (mLogicQuestion.RenderAsTwoStatementsTable)
			{
				int lcDelimiter = ExecutionProvider.TwoStatementsDelimiter.Length;
				int lDelimiterIndex = inText.IndexOf(ExecutionProvider.TwoStatementsDelimiter);
				if (lDelimiterIndex > -1)
				{
					if (inFirstPart) retVal = inText.Substring(0, lDelimiterIndex);
					else if (inText.Length > lDelimiterIndex + lcDelimiter) retVal = inText.Substring(lDelimiterIndex + lcDelimiter);
				}
				else if(!inFirstPart)
				{
					retVal = string.Empty;
				}

				if (retVal != null) retVal = retVal.Trim();
			}
			return retVal;
		}

		/// <summary>
		/// Only other-specify rows and columns are touched. Topic labels (not answer labels) open
		/// the other-specify editor on click and are registered by topic ID so every copy can be
		/// updated later.
		/// </summary>
		private void HandleTopicOtherSpec(ILabel inControl, IAnswer inAnswer)
		{
			if (inControl == null || inAnswer == null || !inAnswer.IsOtherSpecify) return;

			inControl.Tag = inAnswer;
			inControl.BackColor = Color.Transparent;
			if (!inAnswer.IsAnswer)
			{
                inControl.Click += new EventHandler(TopicOtherSpec_Click);
				mGridTopicLabels.AddToList(inAnswer.ID, inControl);
			}
		}

		/// <summary>
		/// Opens the other-specify editor for a topic label, with no answer attached and the saved
		/// topic texts as starting data.
		/// </summary>
		private void TopicOtherSpec_Click(object sender, EventArgs e)
		{
			var pTopic = (((ILabel)sender).Tag as IAnswer);
			MultiTopicOtherSpecifyData pData = CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(mLogicQuestion);
			CallOtherSpec(pData, pTopic, null, sender);
		}


		/// <summary>
		/// Returns the length of the longest run of characters without a space, tab or line break.
		/// Example: "a bb\tccc" gives 3; an empty string gives 0.
		/// </summary>
		public static int MeasureWords(string inText)
		{
			int lcBiggestWord = 0;
			int lCurrentWordCount = 0;
			foreach (char ch in inText)
			{
				switch (ch)
				{
					case '\t':
					case '\n':
					case '\r':
					case ' ':
						lcBiggestWord = Math.Max(lcBiggestWord, lCurrentWordCount);
						lCurrentWordCount = 0;
						break;
					default:
						lCurrentWordCount++;
						break;
				}
			}
			return Math.Max(lcBiggestWord, lCurrentWordCount);
		}

		/// <summary>
		/// Saved other-specify texts are read before InitRender builds the controls, then applied
		/// to them while choices are loaded.
		/// </summary>
		public override void Render()
		{
			MultiTopicOtherSpecifyData lOtherSpecAnswers = CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(mLogicQuestion);
			InitRender();

            if (mLogicQuestion.RenderAsRankScale)
            {
                mRankScale.RenderRankScale(this, AnswerPanel, base.InvisibleTopicIndices, mOtherSpec, lOtherSpecAnswers);
            }
            else
            {
                #region Render Choices
                // The loop runs over topics, not rows; that still works for flipped tables because
                // mRadioArrays is always topic first.
                Choices<int> lTopicsChoices = base.GetSafeChoicesIDs();
                Topic lCurrentTopic; Answer lAnswer;
                
                for (int currTopic = 0; currTopic < Topics.Count; currTopic++)
                {
                    bool lIsChoiceOtherSpec = false;

                    lCurrentTopic = base.Topics[currTopic];
                    if (base.InvisibleTopicIndices.Contains(lCurrentTopic.Index)) continue;

                    Choices<string> lAddtionalComment = CurrSubjectAnswer.GetAdditionalComments();
                    mAddtionalComments[currTopic] = lAddtionalComment.GetProperChoice(lCurrentTopic, string.Empty);

                    if (!ExecutionProvider.NotSelectable(lCurrentTopic))
                    {
                        int lIndex;
                        // Returns the chosen answer ID, or -1 when the topic has none, and the
                        // position of that choice in lIndex.
                        int pActualAnswerID = lTopicsChoices.GetProperChoice(lCurrentTopic, -1, out lIndex);
                        // In the list layouts the topic-level other-specify box is shown and
                        // filled first.
                        if (!mLogicQuestion.RenderAsTable) mOtherSpec.ShowAndSetOtherSpec(lOtherSpecAnswers, lCurrentTopic, null, false, true);

                        if (mLogicQuestion.RenderCombo)
                        {
                            if (mCombos != null && mCombos.Length > currTopic)
                            {
                                // Clears the selection, then selects the item with the saved
                                // answer ID; when nothing is saved and the first item is a header,
                                // that header is selected as a placeholder.
                                mCombos[currTopic].SelectedIndex = -1;
                                for (int currIndex = 0; currIndex < mCombos[currTopic].Items.Count; currIndex++)
                                {
                                    AnswerItem lAnsItem = (AnswerItem)mCombos[currTopic].Items[currIndex];
                                    if (lTopicsChoices.Length > lIndex && lAnsItem.AnswerId == pActualAnswerID || ((currIndex == 0 && lAnsItem.Answer.IsHeader && pActualAnswerID == -1)))
                                    {
                                        mCombos[currTopic].SelectedIndex = currIndex;
                                        lAnswer = lAnsItem.Answer;
                                        lIsChoiceOtherSpec = lAnswer.IsOtherSpecify;
                                        mOtherSpec.ShowAndSetOtherSpec(lOtherSpecAnswers, lCurrentTopic, lAnswer, false, lIsChoiceOtherSpec);
                                        break;
                                    }
                                }
                            }
                        }
                        else if (mLogicQuestion.RenderAsSlider)
                        {
                            if (mSliders != null && mSliders.Length > currTopic)
                            {
                                // The slider is reset before selecting, so an unanswered topic (ID
                                // -1) shows no selection.
                                mSliders[currTopic].resetValue();
                                mSliders[currTopic].SelectAnswerByID(pActualAnswerID);
                                if (mSliders[currTopic].GetSelectedAnswer() != null)
                                {
                                    lIsChoiceOtherSpec = mSliders[currTopic].GetSelectedAnswer().IsOtherSpecify;
                                    mOtherSpec.ShowAndSetOtherSpec(lOtherSpecAnswers, lCurrentTopic, mSliders[currTopic].GetSelectedAnswer(), false, lIsChoiceOtherSpec);
                                }
                            }
                        }
                        else
                        {
                            // Updates the label of a topic-level other-specify row;
                            // SetTopicLabelsText only acts in the table layout.
                            SetTopicLabelsText(lCurrentTopic, lOtherSpecAnswers.GetTopicValue(lCurrentTopic.ID));
                            for (int pAnswer = 0; mRadioArrays[currTopic] != null && pAnswer < (mRadioArrays[currTopic]).Length; pAnswer++)
                            {
                                IRadioButton lCurrRadioButton = (mRadioArrays[currTopic])[pAnswer] as IRadioButton;
                                if (lCurrRadioButton != null)
                                {
                                    Tag lTag = (lCurrRadioButton.Tag as Tag);
                                    try
                                    {
                                        // Any exception while comparing the saved choice with the
                                        // button's tag leaves that button unchecked.
                                        lCurrRadioButton.Checked = (lIndex < lTopicsChoices.Length && pActualAnswerID == lTag.Answer.ID);
                                    }
                                    catch (Exception)
                                    {
                                        lCurrRadioButton.Checked = false;
                                    }
                                    if (mLogicQuestion.RenderAsTable)
                                    {
                                        // In the table the cell color shows other-specify state;
                                        // in the list layout the answer's text box is shown only
                                        // for the checked other-specify answer.
                                        mOtherSpec.SetButtonColor(lOtherSpecAnswers, lCurrRadioButton);
                                    }
                                    else
                                    {
                                        lIsChoiceOtherSpec = lCurrRadioButton.Checked && lTag.Answer.IsOtherSpecify;
                                        mOtherSpec.ShowAndSetOtherSpec(lOtherSpecAnswers, lCurrentTopic, lTag.Answer, false, lIsChoiceOtherSpec);
                                    }
                                }
                            }
                        }

                    }

                    // List-layout panels are added to the answer area in topic order; their
                    // positions are set in ReArrangeControls.
                    if (!mLogicQuestion.RenderAsTable && mTopicPanels != null)
                        AnswerPanel.Controls.Add(mTopicPanels[currTopic]);
                }
                #endregion
            }

			if (mLogicQuestion.RenderAsTable)
			{
				Control lControl = mTableLayoutPanel;
				// Estimates the width the grid needs from the longest word in any visible row or
				// column label. Example: a longest word of 10 characters, "www" measuring 40
				// pixels (10 per character after integer division) and 5 grid columns give 10 × 10
				// × 5 = 500, plus the scroll bar width and 1.
				if (mLogicQuestion.AllowHorizontalScrolling)
				{
                    int maxWordLength = 0; // gets changed in the foreach loop bellow
					foreach (IAnswer lAnswer in Columns)
					{
						if (!InvisibleColumns.Contains(lAnswer.Index))
						{
							maxWordLength = Math.Max(maxWordLength, MeasureWords(lAnswer.TranslatedText));
						}
					}
					foreach (IAnswer lTopic in Rows)
					{
						if (!InvisibleRows.Contains(lTopic.Index))
						{
							maxWordLength = Math.Max(maxWordLength, MeasureWords(lTopic.TranslatedText));
						}
					}

					var lFont = UIHelper.GetAnswerFont(this, false, false, false);
					mTableLayoutPanelWrapperWidth = maxWordLength
                        * (TextRenderer.MeasureText("www", lFont).Width / 4)
                        * mTableLayoutPanel.ColumnCount
                        + SystemInformation.VerticalScrollBarWidth + 1;
					// Only a grid wider than the available width is wrapped in an auto-scrolling
					// panel; the floating scroller is only added when the question has a parent
					// panel to follow.
					if (mTableLayoutPanelWrapperWidth > MaxWidth)
					{
						mTableLayoutPanelWrapper = new Panel();
						mTableLayoutPanelWrapper.AutoScroll = true;
						mTableLayoutPanelWrapper.MaximumSize = new Size(MaxWidth, 0);
						if (mQControl?.ParentPanel != null)
						{
							mTableLayoutPanelWrapperScroller = new MyScroller(mQControl.ParentPanel, mTableLayoutPanelWrapper);
							mTableLayoutPanelWrapper.Controls.Add(mTableLayoutPanelWrapperScroller);
						}
						mTableLayoutPanelWrapper.Controls.Add(mTableLayoutPanel);
						lControl = mTableLayoutPanelWrapper;
					}
				}

				AnswerPanel.Controls.Add(lControl);
				// Moves the grid, or its wrapper, to the front of the answer area's child order.
				AnswerPanel.Controls.SetChildIndex(lControl, 0);
			}

			DoRelayout(null);
		}

		/// <summary>
		/// In the table and rank-scale layouts, opens the small edit dialog for an other-specify
		/// value. Its caption is the topic text (first statement only) plus the answer text on a
		/// new line; answer -1 means a topic-level value, and a null topic falls back to the first
		/// topic with no caption line. The list layouts have inline text boxes, so there only a
		/// relayout happens.
		/// </summary>
		private void CallOtherSpec(MultiTopicOtherSpecifyData inData, IAnswer inTopic, IAnswer inAnswer, object inSender)
		{
			if (mLogicQuestion.RenderAsTable || mLogicQuestion.RenderAsRankScale)
			{
				var lTempStr = new System.Text.StringBuilder();

				int lAnswerId = -1;
				if (inTopic != null)
				{
					lTempStr.Append(HandleTwoStatementsText(GetIText(inTopic), true));
				}
				else
				{
					inTopic = Topics[0];
				}
				if (inAnswer != null)
				{
					lAnswerId = inAnswer.ID;
					lTempStr.AppendLine();
					lTempStr.Append(GetIText(inAnswer));
				}

				string lInitialComment = inData.GetValue(inTopic.ID, lAnswerId);

				OnSmallEditClick(
					inSender,
					inTopic.ID,
					lAnswerId,
					lInitialComment,
					RTL,
					lTempStr.ToString(),
					inData
				);
			}
			else
			{
				DoRelayout(null);
			}
		}

		/// <summary>
		/// Stores the edited text, saves the data to the subject answer, then refreshes whatever
		/// showed it: the color of a grid button tied to a topic, or the text of a topic label.
		/// </summary>
		private void HandleOtherSpecResult(MultiTopicOtherSpecifyData inData, int? inTopicID, int? inAnswerID, string inComment, object inSender)
		{
			inData.SetValue((int)inTopicID, (int)inAnswerID, inComment);
			CurrSubjectAnswer.SetOtherSpecAnswersTopicChoices(inData);

			if (inSender is IButtonBase)
			{
				if ((((IButtonBase)inSender).Tag as Tag).Topic != null)
				{
					mOtherSpec.SetButtonColor(inData, inSender as IButtonBase);
				}
			}
			else if (inSender is ILabel)
			{
                IAnswer label = (inSender as ILabel).Tag as IAnswer;
				if (label != null && !label.IsAnswer)
				{
					if (base.LogicQuestion.RenderAsTable) SetTopicLabelsText(label, inComment);
					else (inSender as ILabel).Control.Text = string.Format("{0}: {1}", GetITextAsHtml(label), inComment);
					DoRelayout(null);
				}
			}
		}

		#region test
		/// <summary>
		/// Receives the text returned by the small edit dialog. Plain comments go to the slot
		/// remembered by clickLabel_Click; other-specify texts go into the data object passed to
		/// the dialog by CallOtherSpec, or into freshly read data when none came back.
		/// </summary>
		public override void SetAnswerComment(object inSender, int? inTopicID, int? inAnswerID, string inComment, bool inIsOtherSpecify, object inExtra)
		{
			if (!inIsOtherSpecify)
			{
				if (pcEmuSmallCommentIdx != -1) mAddtionalComments[pcEmuSmallCommentIdx] = inComment;
				DoAnswerChangedForComments();
			}
			else
			{
				var lOtherSpecData = inExtra != null && inExtra is MultiTopicOtherSpecifyData
					? (MultiTopicOtherSpecifyData)inExtra
					: CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(mLogicQuestion);

				HandleOtherSpecResult(lOtherSpecData, inTopicID, inAnswerID, inComment, inSender);
			}
		}

		/// <summary>
		/// Table layout only: every registered label of a topic-level other-specify row gets the
		/// text "[*] topic: value", using the first statement of the topic text.
		/// </summary>
		private void SetTopicLabelsText(IAnswer inTopic, string inValue)
		{
			if (inTopic != null && !inTopic.IsAnswer && inTopic.IsOtherSpecify && mLogicQuestion.RenderAsTable)
			{
				List<ILabel> lLabels;
				if (mGridTopicLabels.TryGetValue(inTopic.ID, out lLabels))
				{
					string lText = string.Format("[*] {0}: {1}", HandleTwoStatementsText(GetITextAsHtml(inTopic), true), inValue);
					foreach (ILabel v in lLabels)
					{
						v.Text = lText;
					}
				}
			}
		}
		#endregion

		protected override int ReArrangeAnswerPanel(RearrangeArgs inArgs)
		{
			return ReArrangeControls();
		}

		/// <summary>
		/// Positions all controls and returns the bottom edge of the answer area, or -1 when
		/// nothing was laid out.
		/// </summary>
		private int ReArrangeControls()
		{
			int retVal = -1; int currentTop = 3; int lCommentTop = 0;
            Tag lControlTag;
			if (mLogicQuestion.RenderAsTable)
			{
				// The grid is first forced to at least the estimated width, with 31 pixels per row
				// as minimum height, so the wrapper can size its scroll bars. Example: 6 rows give
				// a grid minimum height of 186 and a wrapper minimum of 186 plus the scroll bar
				// height plus 3.
				if (mTableLayoutPanelWrapper != null)
				{
					// This is the only way I could find to make the panel into the minimum size the scrollbars need
					// This was a huge pain- don't mess with sizes unless you're sure about it
					int lWidth = Math.Max(MaxWidth, mTableLayoutPanelWrapperWidth);
					mTableLayoutPanelWrapper.MaximumSize = new Size(lWidth, 0);
					mTableLayoutPanelWrapper.MinimumSize = new Size(lWidth,
						mTableLayoutPanel.RowCount * 31 + SystemInformation.HorizontalScrollBarHeight + 3);
					mTableLayoutPanel.MaximumSize = new Size(lWidth, 0);
					mTableLayoutPanel.MinimumSize = new Size(lWidth, mTableLayoutPanel.RowCount * 31);
				}
				else
				{
					mTableLayoutPanel.MaximumSize = new Size(MaxWidth, 0);
					mTableLayoutPanel.MinimumSize = new Size(MaxWidth, mTableLayoutPanel.RowCount * 31);
				}
				mTableLayoutPanel.ReArrangeTable(this);
				ForceParamsColumns.HandleViews();
				ForceParamsRows.HandleViews();
				// After the grid is arranged, the wrapper goes back to the available width and
				// takes the real grid height plus room for the scroll bar.
				if (mTableLayoutPanelWrapper != null)
				{
					// This is to return to the properly desired size
					mTableLayoutPanelWrapper.MaximumSize = new Size(MaxWidth, 0);
					mTableLayoutPanelWrapper.MinimumSize = new Size(MaxWidth, mTableLayoutPanel.Size.Height + SystemInformation.HorizontalScrollBarHeight + 3);
				}

				// SetRadioButton never fills the extra last slot of mRadioArrays and the table
				// layout has no row panels, so RearrangeRadios returns the given bottom unchanged:
				// the bottom of the wrapper or of the grid.
				retVal = RearrangeRadios(mRadioArrays.Length - 1, mTableLayoutPanelWrapper != null ? mTableLayoutPanelWrapper.Bottom : mTableLayoutPanel.Bottom);
			}
			else if (mLogicQuestion.RenderAsRankScale)
			{
                mRankScale.ReArrangeControls(MaxWidth);
                retVal = mRankScale.Bottom;
			}
			else if (mTopicPanels != null && mTopicPanels.Length > 0)
			{
				// First pass: fixes widths so labels wrap at the available width; the second pass
				// can then read real heights.
				for (int currControl = 0; currControl < mTopicPanels.Length; currControl++)
				{
					if (InvisibleRows.Contains(Rows[currControl].Index)) continue;

					mTopicPanels[currControl].Width = MaxWidth;
					if (mTopicLabels[currControl] != null)
					{
						mTopicLabels[currControl].AutoSize = true;
						mTopicLabels[currControl].MaximumSize = mTopicLabels[currControl].MinimumSize = new Size(MaxWidth - 5, 0);
					}
					if (!ExecutionProvider.NotSelectable(Rows[currControl]))
					{
						if (mLogicQuestion.RenderCombo)
							mCombos[currControl].Width = MaxWidth - 5;
						else if (mLogicQuestion.RenderAsSlider)
							mSliders[currControl].Width = MaxWidth - 5;
						else
						{
							for (int currAnswer = 0; currAnswer < Columns.Count; currAnswer++)
							{
								Control lControl = mRadioArrays[currControl][currAnswer];
								if (lControl != null) lControl.MaximumSize = lControl.MinimumSize = new Size(MaxWidth - 5, 0);
							}
						}
					}
				}
				ForceParamsColumns.HandleViews();
				ForceParamsRows.HandleViews();
				// Second pass: stacks the visible panels top to bottom with a 2-pixel gap and lays
				// out each panel's label, topic text box and answer controls inside it.
				for (int currPanel = 0; currPanel < mTopicPanels.Length; currPanel++)
				{
					if (InvisibleRows.Contains(Rows[currPanel].Index)) continue;
					lControlTag = mTopicPanels[currPanel].Tag as Tag;

					mTopicPanels[currPanel].Top = currentTop;

					// Content inside the panel starts under the label; rows without a label start
					// at 0.
					int lPanelHeight = mTopicLabels[currPanel] == null ? 0 : mTopicLabels[currPanel].Bottom;
					int lTopicOtherSpecControlsLeft = mTopicLabels[currPanel] == null ? 0 : mTopicLabels[currPanel].Right;

					if (ExecutionProvider.NotSelectable(Rows[currPanel]))
					{
						mTopicPanels[currPanel].Height = lPanelHeight + kTopicDiff;
					}
					else
					{
						// The topic's own other-specify box sits under the label and is as wide as
						// the label's right edge; the answer controls follow 5 pixels below it.
						if (lControlTag.Topic.IsOtherSpecify)
						{
							IBeforeAfterTextBox lTopicOtherSpecBox = mOtherSpec.GetOtherSpecifyView(lControlTag.Topic, null);
							lTopicOtherSpecBox.Width = lTopicOtherSpecControlsLeft;
							lTopicOtherSpecBox.Top = lPanelHeight;
							mTopicPanels[currPanel].Height = lTopicOtherSpecBox.Bottom;
							lPanelHeight = lTopicOtherSpecBox.Bottom + 5;
						}

						if (mLogicQuestion.RenderCombo)
						{
							mCombos[currPanel].Top = lPanelHeight;
							// When the selected item is an other-specify answer, its text box
							// appears 5 pixels below the combo and the panel grows to include it.
							if (mCombos[currPanel].SelectedItem != null && ((AnswerItem)mCombos[currPanel].SelectedItem).Answer.IsOtherSpecify)
							{
								IBeforeAfterTextBox lBot = mOtherSpec.GetOtherSpecifyView(lControlTag.Topic, ((AnswerItem)mCombos[currPanel].SelectedItem).Answer);
								lBot.Width = mCombos[currPanel].Width;
                                lBot.Top = mCombos[currPanel].Bottom + 5;
                                mTopicPanels[currPanel].Height = lBot.Bottom;
                            }
							else
							{
								mTopicPanels[currPanel].Height = mCombos[currPanel].Bottom;
							}
						}
						else if (mLogicQuestion.RenderAsSlider)
						{
							mSliders[currPanel].Top = lPanelHeight;
							if (mSliders[currPanel].GetSelectedAnswer() != null && mSliders[currPanel].GetSelectedAnswer().IsOtherSpecify)
							{
								IBeforeAfterTextBox lBot = mOtherSpec.GetOtherSpecifyView(lControlTag.Topic, mSliders[currPanel].GetSelectedAnswer());
                                // The slider's other-specify box is indented 50 pixels and ends at
                                // the slider's right edge.
                                lBot.Left = 50;
								lBot.Width = mSliders[currPanel].Width - lBot.Left;
                                lBot.Top = mSliders[currPanel].Bottom + 5;
                                mTopicPanels[currPanel].Height = lBot.Bottom;
                            }
							else
							{
								mTopicPanels[currPanel].Height = mSliders[currPanel].Bottom;
							}
						}
						else
						{
							retVal = RearrangeRadios(currPanel, lPanelHeight);
						}
					}

					// The comment link goes under the panel's content and the panel grows to
					// include it; in the combo layout it is placed right under the combo.
					if (base.LogicQuestion.ShowAddComment && !EffectiveFlip)
					{
						lCommentTop = mTopicPanels[currPanel].Height;
						mCommentLabels[currPanel].Width = MaxWidth - 3;

						if (mLogicQuestion.RenderCombo)
						{
							mCommentLabels[currPanel].Top = mCombos[currPanel].Bottom + 2;
						}
						else
						{
							mCommentLabels[currPanel].Top = (lCommentTop + 2);
						}
						mTopicPanels[currPanel].Height = mCommentLabels[currPanel].Bottom;
					}

					// The returned bottom is that of the last visible panel plus the 2-pixel gap.
					currentTop += mTopicPanels[currPanel].Height + 2;
					retVal = mTopicPanels[currPanel].Bottom + 2;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Stacks the controls of one topic vertically, starting 5 pixels below inTop, each
		/// followed by 5 pixels plus EffectiveAnswerSpace. Hidden answers get a position but do not
		/// advance the stack. A checked other-specify answer in the list layout gets its text box
		/// indented 25 pixels below it. Example: inTop 20, spacing 0 and 17-pixel radios give tops
		/// 25, 47, 69. Returns the bottom of the last visible control, or inTop when there is none.
		/// </summary>
		private int RearrangeRadios(int inRow, int inTop)
		{
			int lCurrentTop = inTop + 5;
			int lRetVal = inTop;

			if (mRadioArrays[inRow] != null)
			{
				Tag lTag;
				int lPartition = this.EffectiveAnswerSpace;
				List<int> lInvisAnswers = InvisibleAnswerIndices;
				for (int i = 0; i < Columns.Count; i++)
				{
					IControl lRadioButton = mRadioArrays[inRow][i] as IControl;
					if (lRadioButton == null) continue;
					lTag = lRadioButton.Tag as Tag;
					bool lVisible = (lInvisAnswers.IndexOf(lTag.Answer.Index) == -1);
					lRadioButton.Top = lCurrentTop;
					if (!lVisible) continue;
					lCurrentTop += lRadioButton.Height + 5 + lPartition;
					lRetVal = lRadioButton.Bottom;
					if (lRadioButton is IRadioButton && (lRadioButton as IRadioButton).Checked)
					{
						if (lTag.Answer.IsOtherSpecify && !base.LogicQuestion.RenderAsTable)
						{
							IBeforeAfterTextBox lAfterBefore = mOtherSpec.GetOtherSpecifyView(lTag.Topic, lTag.Answer);
							lAfterBefore.Visible = true;
							lAfterBefore.Top = lCurrentTop;
							lAfterBefore.Left = 25;
							lAfterBefore.Width = lRadioButton.Width - lAfterBefore.Left;
							lCurrentTop += lAfterBefore.Height + 5 + lPartition;
							lRetVal = lAfterBefore.Bottom;
						}
					}
				}
			}
			if (mTopicPanels != null)
			{
				// The panel height is the running top, so it includes the trailing gap after the
				// last control.
				mTopicPanels[inRow].Height = lCurrentTop;
			}
			return lRetVal;
		}


		#region Events

		/// <summary>
		/// Combo change handler: resets the answer and rebuilds every topic's choice from all
		/// combos, not just the one that changed. Nothing happens before the first render
		/// completes.
		/// </summary>
		private void answerChanged(object sender, EventArgs e)
		{
			if (mRendered)
			{
				MultiTopicOtherSpecifyData lPrevData = CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(mLogicQuestion);
				ResetSubjectAnswer();
				CurrSubjectAnswer.InitChoicesIds(Topics.Count, GetTopicsOrder());
				CurrSubjectAnswer.ScaleID = LogicQuestion.ScaleID;
				CurrSubjectAnswer.TopicScaleID = mLogicQuestion.TopicScaleID;
				for (int currTopic = 0; currTopic < Topics.Count; currTopic++)
				{
					// Combos are indexed by topic position here, which matches row position
					// because combos only exist in the unflipped list layout.
					if (mCombos[currTopic] != null && mCombos[currTopic].SelectedIndex != -1)
					{
						AnswerItem lAnswer = (AnswerItem)mCombos[currTopic].SelectedItem;
						if (lAnswer != null && !ExecutionProvider.NotSelectable2(Topics[currTopic], lAnswer.Answer))
						{
							CurrSubjectAnswer.SetChoiceID(Topics[currTopic].Index, lAnswer.AnswerId);
							// The flag is true only for the combo that raised the event.
							mOtherSpec.ShowAndSetOtherSpec(lPrevData, Topics[currTopic], lAnswer.Answer, sender == mCombos[currTopic], true);
						}
						// The topic-level other-specify box is refreshed for every topic with a
						// selection.
						mOtherSpec.ShowAndSetOtherSpec(lPrevData, Topics[currTopic], null, false, true);
					}
				}
				CurrSubjectAnswer.AdditionalComments = mAddtionalComments;
				mOtherSpec.SaveOtherSpecAnswers();
				ErrorMsg = string.Empty;
				DoRelayout(null);
				OnAnswerUpdated();
			}
		}

		/// <summary>
		/// Rank-scale change handler. A drop on an other-specify answer first opens its editor and
		/// recolors the moved button; when the ranking changed, the choices are rebuilt from the
		/// rank scale's topic-to-answers map, using the first answer of each topic.
		/// </summary>
		private void answerChanged_rankScale(bool inIsChanged, bool inIsChecked, SurveyToGo.PCQuestionsGUI.RankScale.ExtendedWrappingButton inChangedControl, IAnswer inSourceAnswer, IAnswer inDestinationAnswer)
		{
			if (mRendered)
			{
				// Starts from empty other-specify data and copies over only the texts of answers
				// that are still chosen, so texts for dropped choices are not kept.
				var lEmptyOtherSpec = new MultiTopicOtherSpecifyData(mLogicQuestion);
				var lPreviousAnswer = CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(mLogicQuestion);

				if (inDestinationAnswer != null)
				{
					if (inDestinationAnswer.IsOtherSpecify)
					{
						CallOtherSpec(lPreviousAnswer, inChangedControl.Topic, inDestinationAnswer, inChangedControl);
					}
					mOtherSpec.SetButtonColor(lPreviousAnswer, inChangedControl);
				}

				if (inIsChanged == true)
				{
					ResetSubjectAnswer();
					CurrSubjectAnswer.InitChoicesIds(Topics.Count, GetTopicsOrder());
					CurrSubjectAnswer.ScaleID = LogicQuestion.ScaleID;
					CurrSubjectAnswer.TopicScaleID = mLogicQuestion.TopicScaleID;
					foreach (KeyValuePair<int, List<int>> lEntry in mRankScale.getAnswerIDByTopicIndex())
					{
						CurrSubjectAnswer.SetChoiceID(lEntry.Key, lEntry.Value[0]);
						Answer lAnswer = Answers.FindByID(lEntry.Value[0]);
						if (lAnswer != null && lAnswer.IsOtherSpecify)
						{
							lEmptyOtherSpec.SetValue(Topics[lEntry.Key].ID, lEntry.Value[0], lPreviousAnswer.GetValue(Topics[lEntry.Key].ID, lEntry.Value[0]));
						}
					}
					CurrSubjectAnswer.SetOtherSpecAnswersTopicChoices(lEmptyOtherSpec);
					ErrorMsg = string.Empty;
					DoRelayout(null);

					OnAnswerUpdated();
				}

			}
		}

		/// <summary>
		/// Slider change handler: rebuilds every topic's choice from all sliders, using the topic
		/// stored in each slider's Tag.
		/// </summary>
		private void slider_TextualAnswerChanged(object sender, EventArgs selectedAnswer)
		{
			if (mRendered)
			{
				MultiTopicOtherSpecifyData lPrevData = CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(mLogicQuestion);
				ResetSubjectAnswer();
				CurrSubjectAnswer.InitChoicesIds(Topics.Count, GetTopicsOrder());
				CurrSubjectAnswer.ScaleID = LogicQuestion.ScaleID; 
				CurrSubjectAnswer.TopicScaleID = mLogicQuestion.TopicScaleID;
				foreach (var lSlider in mSliders)
				{
					if (lSlider != null)
					{
						var lClickedAnswer = lSlider.GetSelectedAnswer();
                        Topic lTopic = lSlider.Tag as Topic;

						// A selected answer that cannot be chosen is not recorded, but the
						// topic-level box is still refreshed.
						if (lClickedAnswer != null && !ExecutionProvider.NotSelectable(lClickedAnswer))
						{
							CurrSubjectAnswer.SetChoiceID(lTopic.Index, lClickedAnswer.ID);
							mOtherSpec.ShowAndSetOtherSpec(lPrevData, lTopic, lClickedAnswer, sender == lSlider, true);
						}
						mOtherSpec.ShowAndSetOtherSpec(lPrevData, lTopic, null, false, true);
					}
				}
				mOtherSpec.SaveOtherSpecAnswers();
				ErrorMsg = string.Empty;
				DoRelayout(null);
				OnAnswerUpdated();
			}
		}

		/// <summary>
		/// Saves comments after the comment dialog. Combos re-run their full rebuild; in the other
		/// layouts the comments are written here, because answerChanged_Radio with a null sender
		/// skips the rebuild and only clears the error, relayouts and raises the update.
		/// </summary>
		private void DoAnswerChangedForComments()
		{
			if (mLogicQuestion.RenderCombo) answerChanged(null, EventArgs.Empty);
			else
			{
				if (mRendered) CurrSubjectAnswer.AdditionalComments = mAddtionalComments;
				answerChanged_Radio(null, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Radio click handler for both the grid and the list layout. A click on an other-specify
		/// answer opens its editor first; then the answer is rebuilt from every topic's first
		/// checked button.
		/// </summary>
		private void answerChanged_Radio(object sender, EventArgs e)
		{
			if (mRendered)
			{
				IRadioButton lRb = sender as IRadioButton;
				if (lRb != null)
				{
					MultiTopicOtherSpecifyData lEmptyOtherSpec = new MultiTopicOtherSpecifyData(mLogicQuestion);
					MultiTopicOtherSpecifyData lPrevData = CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(mLogicQuestion);

					Tag lTag = null ;
					lTag = lRb.Tag as Tag;
					if (lTag.Answer.IsOtherSpecify)
					{
						CallOtherSpec(lPrevData, lTag.Topic, lTag.Answer, lRb);
					}
					ResetSubjectAnswer();
					CurrSubjectAnswer.InitChoicesIds(Topics.Count, GetTopicsOrder());
					CurrSubjectAnswer.ScaleID = LogicQuestion.ScaleID;
					CurrSubjectAnswer.TopicScaleID = mLogicQuestion.TopicScaleID;
					if (mLogicQuestion.RenderAsTable)
					{
						// With AutoCheck off, exclusivity is done here: unflipped, the other
						// radios in the same grid row are cleared; flipped, the other radios in
						// the same grid column. Loops start at 1 to skip the label column or the
						// first header row.
						TableLayoutPanelCellPosition lCell = mTableLayoutPanel.GetCellPosition(lRb.Control);
						if (EffectiveFlip)
						{
							for (int i = 1; i < mTableLayoutPanel.RowCount; i++)
							{
								if (i == lCell.Row) continue;
								RadioButton lClear = mTableLayoutPanel.GetControlFromPosition(lCell.Column, i) as RadioButton;
								if (lClear != null)
								{
									lClear.Checked = false;
									lClear.BackColor = Color.Transparent;
								}
							}
							// In a flipped max-diff grid the two answer columns sit at 0 and at
							// the last index, so a click in one clears the radio in the other
							// column of the same row and an item cannot be both choices.
							if (mLogicQuestion.RenderAsMaxDiff)
							{
								RadioButton lClear = mTableLayoutPanel.GetControlFromPosition(lCell.Column > 0 ? 0 : mTableLayoutPanel.ColumnCount - 1, lCell.Row) as RadioButton;
								if (lClear != null)
								{
									lClear.Checked = false;
									lClear.BackColor = Color.Transparent;
								}
							}
						}
						else
						{
							for (int i = 1; i < mTableLayoutPanel.ColumnCount; i++)
							{
								if (i == lCell.Column) continue;
								RadioButton lClear = mTableLayoutPanel.GetControlFromPosition(i, lCell.Row) as RadioButton;
								if (lClear != null)
								{
									lClear.Checked = false;
									lClear.BackColor = Color.Transparent;
								}
							}
						}
						lRb.Checked = true;
						mOtherSpec.SetButtonColor(lPrevData, lRb);
					}

					for (int i = 0; i < Topics.Count; i++)
					{
						Control[] lRadioArray = mRadioArrays[i];
						if (lRadioArray == null) continue;
						// A topic-level other-specify text is carried into the new data even when
						// no answer is checked.
						if (Topics[i].IsOtherSpecify && lPrevData.HasTopicValue(Topics[i].ID))
						{
							lEmptyOtherSpec.SetTopicValue(Topics[i].ID, lPrevData.GetTopicValue(Topics[i].ID));
						}
						IRadioButton lCurrentClick = null;
						for (int j = 0; j < lRadioArray.Length; j++)
						{
							lCurrentClick = lRadioArray[j] as IRadioButton;
							if (lCurrentClick != null && lCurrentClick.Checked)
							{
								lTag = (lCurrentClick.Tag as Tag);
								CurrSubjectAnswer.SetChoiceID(Topics[i].Index, lTag.Answer.ID);
								// The list layout needs only the choice; the grid also keeps the
								// checked answer's other-specify text and recolors the button.
								if (!mLogicQuestion.RenderAsTable) break;
								if (lTag.Answer.IsOtherSpecify)
								{
									lEmptyOtherSpec.SetValue(lTag.Topic.ID, lTag.Answer.ID, lPrevData.GetValue(lTag.Topic.ID, lTag.Answer.ID));
								}
								mOtherSpec.SetButtonColor(lEmptyOtherSpec, lCurrentClick);
								break;
							}
						}
						if (!mLogicQuestion.RenderAsTable)
						{
							// After the inner loop lCurrentClick is either the checked button or
							// the last entry, so the Checked test decides whether an answer box is
							// shown.
							if (lCurrentClick != null && lCurrentClick.Checked) mOtherSpec.ShowAndSetOtherSpec(lPrevData, lTag.Topic, lTag.Answer, sender == lCurrentClick, true);
							mOtherSpec.ShowAndSetOtherSpec(lEmptyOtherSpec, Topics[i], null, false, true);
						}
					}

					CurrSubjectAnswer.AdditionalComments = mAddtionalComments;
					// The grid stores the rebuilt data directly; the list layout saves through the
					// handler that owns the inline text boxes.
					if (mLogicQuestion.RenderAsTable)
					{
						CurrSubjectAnswer.SetOtherSpecAnswersTopicChoices(lEmptyOtherSpec);
					}
					else
					{
						mOtherSpec.SaveOtherSpecAnswers();
					}
				}
				ErrorMsg = string.Empty;
				// Only the list layout relayouts, since only there do text boxes appear or vanish
				// under a click.
				if (!mLogicQuestion.RenderAsTable) DoRelayout(null);
				OnAnswerUpdated();
			}
		}

		/// <summary>
		/// Same rebuild as answerChanged_Radio without the grid exclusivity step: collects each
		/// topic's first checked button, keeps other-specify texts only for checked answers, stores
		/// the data and always relayouts.
		/// </summary>
		private void answerChanged_global(object sender, EventArgs e)
		{
			if (mRendered)
			{
				IRadioButton lRb = sender as IRadioButton;
				if (lRb != null)
				{
					MultiTopicOtherSpecifyData lEmptyOtherSpec = new MultiTopicOtherSpecifyData(mLogicQuestion);
					MultiTopicOtherSpecifyData lPrevData = CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(mLogicQuestion);
					Tag lTag = null;
					lTag = lRb.Tag as Tag;
					if (lTag.Answer.IsOtherSpecify)
					{
						CallOtherSpec(lPrevData, lTag.Topic, lTag.Answer, lRb);
					}
					ResetSubjectAnswer();

					CurrSubjectAnswer.InitChoicesIds(Topics.Count, GetTopicsOrder());
					CurrSubjectAnswer.ScaleID = LogicQuestion.ScaleID;
					CurrSubjectAnswer.TopicScaleID = mLogicQuestion.TopicScaleID;
					for (int i = 0; i < Topics.Count; i++)
					{
						Topic lCurTopic = Topics[i];

						Control[] lRadioArray = mRadioArrays[i];
						if (lRadioArray == null) continue;
						if (lCurTopic.IsOtherSpecify && lPrevData.HasTopicValue(lCurTopic.ID)) lEmptyOtherSpec.SetTopicValue(lCurTopic.ID, lPrevData.GetTopicValue(lCurTopic.ID));
						IRadioButton lCurrentClick = null;
						for (int j = 0; j < lRadioArray.Length; j++)
						{
							lCurrentClick = lRadioArray[j] as IRadioButton;
							if (lCurrentClick != null && lCurrentClick.Checked)
							{
								lTag = (lCurrentClick.Tag as Tag);
								CurrSubjectAnswer.SetChoiceID(lCurTopic.Index, lTag.Answer.ID);
								if (!lTag.Answer.IsOtherSpecify) break;
								lEmptyOtherSpec.SetValue(lTag.Topic.ID, lTag.Answer.ID, lPrevData.GetValue(Topics[0].ID, lTag.Answer.ID));
								break;
							}
						}
					}
					CurrSubjectAnswer.SetOtherSpecAnswersTopicChoices(lEmptyOtherSpec);
				}
				ErrorMsg = string.Empty;
				DoRelayout(null);
				OnAnswerUpdated();
			}
		}

		/// <summary>
		/// When the answer fails validation, the message points at missing topics if every required
		/// other-specify text is present, otherwise at the specific other-specify problem.
		/// </summary>
		protected override void UpdateErrorMsgNew()
		{
			if (!WasAnsweredCorrectly)
			{
				eOtherSpecifyError lError;
				IAnswer lAnswer;
				if (MultiTopicOtherSpecifyHandler.AllRequiredOtherSpecProvided(this, InvisibleTopicIndices, out lAnswer, out lError))
				{
					ErrorMsg = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsErrMsgAnswerTopics);
				}
				else
				{
					ErrorMsg = UIHelper.GetOtherSpecErrorMessage(this, lAnswer, lError);
				}
			}
		}

		/// <summary>
		/// A topic counts as unanswered when its choice is -1 and it is visible, selectable and not
		/// itself an other-specify topic; a short choice list also fails. Example: 3 topics with
		/// choices [5, -1, 7] pass when the second topic is hidden. A failure returns AllowNull, so
		/// optional questions still pass; questions without answers always pass.
		/// </summary>
		protected override bool SpecificWasAnsweredCorrectly
		{
			get
			{
				int[] lChoices = (CurrSubjectAnswer.GetChoicesIDs().GetSortedData(Topics, -1));
				bool lAllAnswered = lChoices.Length == Topics.Count;
				int lTopicIndex = 0;
				Topic lCurrentTopic;
				foreach (int pValue in lChoices)
				{
					lCurrentTopic = Topics.GetTopicByIndex(lTopicIndex);
					if (pValue == -1 && InvisibleTopicIndices.IndexOf(lTopicIndex) == -1 && Array.IndexOf(UnselecableTopicIndices, lTopicIndex) == -1 && lCurrentTopic != null && !lCurrentTopic.IsOtherSpecify)
					{
						lAllAnswered = false; break;
					}
					lTopicIndex++;
				}

				if (!IsQuestionWithNoAnswersTopics && (!lAllAnswered || !MultiTopicOtherSpecifyHandler.AllRequiredOtherSpecProvided(this, InvisibleTopicIndices, out IAnswer outAns, out eOtherSpecifyError outErr)) && Answers.Count > 0)
				{
					return AllowNull;
				}

				return true;
			}
		}

		protected override bool SpecificAllRequiredOtherSpecProvided(out IAnswer outAnswer, out eOtherSpecifyError outError)
		{
			return MultiTopicOtherSpecifyHandler.AllRequiredOtherSpecProvided(this, InvisibleTopicIndices, out outAnswer, out outError);
		}

		/// <summary>
		/// Remembers which topic's comment is being edited and opens the small edit dialog with its
		/// current text.
		/// </summary>
		private void clickLabel_Click(object sender, EventArgs e)
		{
			LinkLabel lLabel = sender as LinkLabel;
			if(lLabel != null)
			{
				int lIndex = (int)lLabel.Tag;
				pcEmuSmallCommentIdx = lIndex;
				OnSmallEditClick(sender, mAddtionalComments[lIndex], RTL, string.Empty);
			}
		}

		private void mTableLayoutPanel_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
		{
			PaintTableLayoutBorders(mLogicQuestion, mTableLayoutPanel, mBrushes, mBorders, e);
		}
		/// <summary>
		/// Paints one grid cell. Cells holding a button get the row brush, alternating when row
		/// colors alternate. Row 0 is styled as header, the last row closes the table's bottom, the
		/// label column gets its own fill and vertical lines, and other cells get top and bottom
		/// lines. Finally every cell gets an outline with pen 0. Needs at least two pens and five
		/// brushes.
		/// </summary>
		public static void PaintTableLayoutBorders(Question inLogicQuestion, TableLayoutPanel inTableLayoutPanel, Brush[] inBrushes, Pen[] inBorders, TableLayoutCellPaintEventArgs e)
		{
			if (inTableLayoutPanel != null)
			{
				// Half the pen widths, rounded up, keep lines inside the cell. Example: a 3-pixel
				// pen gives 2.
				int lPaintSize = (int)Math.Ceiling(inBorders[0].Width / 2.0);
				int lPaintBorder = (int)Math.Ceiling(inBorders[1].Width / 2.0);

				// Uses the max-diff mapping so the label column is detected even when it sits at
				// grid column 1.
				int lVirtualColumn = EffectiveColumn(inLogicQuestion, e.Column);

				if (inTableLayoutPanel.GetControlFromPosition(e.Column, e.Row) is IButtonBase)
				{
					e.Graphics.FillRectangle((inLogicQuestion.AltRowColors && e.Row % 2 == 1) ? inBrushes[1] : inBrushes[0], e.CellBounds);
				}
				else if (e.Row == 0)
				{
					if (lVirtualColumn == 0)
					{
						e.Graphics.FillRectangle(inBrushes[4], e.CellBounds);
						e.Graphics.DrawLine(inBorders[1], e.CellBounds.Left, e.CellBounds.Top + lPaintBorder, e.CellBounds.Right, e.CellBounds.Top + lPaintBorder);
						// The vertical header line goes on the leading edge: left, or right when
						// the question reads right to left.
						e.Graphics.DrawLine(inBorders[1], (inLogicQuestion.EffectiveRTL ? e.CellBounds.Right - lPaintBorder : e.CellBounds.Left + lPaintBorder), e.CellBounds.Top + lPaintBorder, (inLogicQuestion.EffectiveRTL ? e.CellBounds.Right - lPaintBorder : e.CellBounds.Left + lPaintBorder), e.CellBounds.Bottom);
					}
					else if (lVirtualColumn == inTableLayoutPanel.ColumnCount - 1)
					{
						e.Graphics.FillRectangle(inLogicQuestion.RenderAsTwoStatementsTable ? inBrushes[4] : inBrushes[3], e.CellBounds);
						e.Graphics.DrawLine(inBorders[1], e.CellBounds.Left, e.CellBounds.Top + lPaintBorder, e.CellBounds.Right, e.CellBounds.Top + lPaintBorder);
						e.Graphics.DrawLine(inBorders[1], (inLogicQuestion.EffectiveRTL ? e.CellBounds.Left + lPaintBorder : e.CellBounds.Right - lPaintBorder), e.CellBounds.Top + lPaintBorder, (inLogicQuestion.EffectiveRTL ? e.CellBounds.Left + lPaintBorder : e.CellBounds.Right - lPaintBorder), e.CellBounds.Bottom);
						if (!inLogicQuestion.RenderAsTwoStatementsTable) e.Graphics.DrawLine(inBorders[1], e.CellBounds.Left, e.CellBounds.Bottom - lPaintBorder, e.CellBounds.Right, e.CellBounds.Bottom - lPaintBorder);
					}
					else
					{
						e.Graphics.FillRectangle(inBrushes[3], e.CellBounds);
						e.Graphics.DrawLine(inBorders[1], e.CellBounds.Left, e.CellBounds.Top + lPaintBorder, e.CellBounds.Right, e.CellBounds.Top + lPaintBorder);
						e.Graphics.DrawLine(inBorders[1], e.CellBounds.Left, e.CellBounds.Bottom - lPaintBorder, e.CellBounds.Right, e.CellBounds.Bottom - lPaintBorder);
					}
				}
				else if (e.Row == inTableLayoutPanel.RowCount - 1)
				{
					if (lVirtualColumn == 0)
					{
						e.Graphics.FillRectangle(inBrushes[2], e.CellBounds);
						e.Graphics.DrawLine(inBorders[1], e.CellBounds.Left + lPaintBorder, e.CellBounds.Top, e.CellBounds.Left + lPaintBorder, e.CellBounds.Bottom);
						e.Graphics.DrawLine(inBorders[1], e.CellBounds.Left, e.CellBounds.Bottom - lPaintBorder, e.CellBounds.Right, e.CellBounds.Bottom - lPaintBorder);
						e.Graphics.DrawLine(inBorders[1], e.CellBounds.Right - lPaintBorder, e.CellBounds.Top, e.CellBounds.Right - lPaintBorder, e.CellBounds.Bottom);
					}
					else if (lVirtualColumn == inTableLayoutPanel.ColumnCount - 1 && inLogicQuestion.RenderAsTwoStatementsTable)
					{
						e.Graphics.FillRectangle(inBrushes[2], e.CellBounds);
						e.Graphics.DrawLine(inBorders[1], e.CellBounds.Left, e.CellBounds.Bottom - lPaintBorder, e.CellBounds.Right, e.CellBounds.Bottom - lPaintBorder);
						e.Graphics.DrawLine(inBorders[1], e.CellBounds.Right - lPaintBorder, e.CellBounds.Top, e.CellBounds.Right - lPaintBorder, e.CellBounds.Bottom);
						e.Graphics.DrawLine(inBorders[1], e.CellBounds.Left, e.CellBounds.Top, e.CellBounds.Left, e.CellBounds.Bottom);
					}
				}
				else if (lVirtualColumn == 0)
				{
					e.Graphics.FillRectangle(inBrushes[2], e.CellBounds);
					e.Graphics.DrawLine(inBorders[1], e.CellBounds.Left + lPaintBorder, e.CellBounds.Top, e.CellBounds.Left + lPaintBorder, e.CellBounds.Bottom);
					e.Graphics.DrawLine(inBorders[1], e.CellBounds.Right - lPaintBorder, e.CellBounds.Top, e.CellBounds.Right - lPaintBorder, e.CellBounds.Bottom);
				}
				else if (lVirtualColumn == inTableLayoutPanel.ColumnCount - 1)
				{
					if (inLogicQuestion.RenderAsTwoStatementsTable)
					{
						e.Graphics.FillRectangle(inBrushes[2], e.CellBounds);
						e.Graphics.DrawLine(inBorders[1], e.CellBounds.Left, e.CellBounds.Top, e.CellBounds.Left, e.CellBounds.Bottom);
					}
					else
					{
						e.Graphics.DrawLine(inBorders[1], e.CellBounds.Left, e.CellBounds.Top, e.CellBounds.Right, e.CellBounds.Top);
						e.Graphics.DrawLine(inBorders[1], e.CellBounds.Left, e.CellBounds.Bottom - lPaintBorder, e.CellBounds.Right, e.CellBounds.Bottom - lPaintBorder);
					}
					e.Graphics.DrawLine(inBorders[1], e.CellBounds.Right - lPaintBorder, e.CellBounds.Top, e.CellBounds.Right - lPaintBorder, e.CellBounds.Bottom);
				}
				else
				{
					e.Graphics.FillRectangle(inBrushes[4], e.CellBounds);
					e.Graphics.DrawLine(inBorders[1], e.CellBounds.Left, e.CellBounds.Top, e.CellBounds.Right, e.CellBounds.Top);
					e.Graphics.DrawLine(inBorders[1], e.CellBounds.Left, e.CellBounds.Bottom - lPaintBorder, e.CellBounds.Right, e.CellBounds.Bottom - lPaintBorder);
				}
				Rectangle lRect = e.CellBounds;
				// The outline of last-row cells is shortened so the bottom line stays inside the
				// grid.
				if (e.Row == inTableLayoutPanel.RowCount - 1) lRect.Height -= lPaintSize;
				// The trailing cell is narrowed by half the pen width, or in right-to-left layout
				// the label column's outline is shifted 2 pixels right, so the outer border is not
				// clipped.
				if ((inLogicQuestion.EffectiveRTL ? (lVirtualColumn == 0 && e.Row != 0) : lVirtualColumn == inTableLayoutPanel.ColumnCount - 1))
				{
					if (!inLogicQuestion.EffectiveRTL) lRect.Width -= lPaintSize;
					else lRect.Location = new Point(lRect.Location.X + 2, lRect.Location.Y);
				}
				e.Graphics.DrawRectangle(inBorders[0], lRect);
			}
		}
		#endregion

		/// <summary>
		/// A horizontal scroll bar placed inside the wrapper panel and moved so it stays at the
		/// visible bottom of the parent scroll panel, letting the user scroll a wide grid sideways
		/// without scrolling down to its end. It copies the wrapper's horizontal scroll range and
		/// pushes its own value back to the wrapper.
		/// </summary>
		public class MyScroller : HScrollBar
		{
			private Panel mWrapper;
			private PocketQuestion mQues;
			private Panel mParentPanel;
			/// <summary>
			/// Top of the wrapper in the parent panel's content coordinates, computed in
			/// HandleScrollResize.
			/// </summary>
			private int mScrollTop;

			/// <summary>
			/// Subscribes to the parent panel and the wrapper; DetachSpecific must be called to
			/// unsubscribe, since the parent panel lives longer.
			/// </summary>
			public MyScroller(Panel parentPanel, Panel mTableLayoutPanelWrapper)
			{
				mParentPanel = parentPanel;
				mWrapper = mTableLayoutPanelWrapper;

				mParentPanel.Scroll += OnParentPanelScroll;
				mParentPanel.MouseWheel += OnParentPanelScrollWheel;
				mWrapper.Resize += OnResize;
			}

			public void DetachSpecific()
			{
				mParentPanel.Scroll -= OnParentPanelScroll;
				mParentPanel.MouseWheel -= OnParentPanelScrollWheel;
				mWrapper.Resize -= OnResize;
			}

			protected override void OnScroll(ScrollEventArgs se)
			{
				base.OnScroll(se);
				HandleHorizontalScroll();
			}

			private void OnResize(object sender, EventArgs e)
			{
				HandleScrollResize();
			}

			private void OnParentPanelScrollWheel(object sender, MouseEventArgs e)
			{
				HandleScroll();
			}

			private void OnParentPanelScroll(object sender, ScrollEventArgs args)
			{
				HandleScroll();
			}

			private void mTableLayoutPanelWrapperScroller_Scroll(object sender, ScrollEventArgs e)
			{
				HandleHorizontalScroll();
			}

			/// <summary>
			/// Places the bar relative to the wrapper's top so it shows at the bottom of the
			/// visible part of the parent panel. Example: client height 400, wrapper height 600 and
			/// effective top 100 give a threshold of 200 and a low limit of -203, so the last
			/// branch puts the bar 283 pixels below the wrapper top (400 - 100 - 17 with a 17-pixel
			/// bar).
			/// </summary>
			private void HandleScroll()
			{

				// DisplayRectangle.Y is negative once the parent is scrolled, so this is the
				// wrapper's top within the visible client area.
				int effectiveTop = this.mScrollTop + this.mParentPanel.DisplayRectangle.Y;
				// The bar shows only while the wrapper's top is above the client bottom by at
				// least 200 pixels or half the wrapper height, whichever is smaller.
				int lAboveVisiblePart = mParentPanel.ClientRectangle.Height - Math.Min(200, mWrapper.Height / 2);

				if (effectiveTop < lAboveVisiblePart)
				{
					int lMaxLow = mParentPanel.ClientRectangle.Height - mWrapper.Height - 3;
					if (effectiveTop < lMaxLow)
					{ // onscreen- scrolled out of visible lower area
						// The wrapper's bottom is already on screen, so the bar sits at the
						// wrapper's own bottom: wrapper height plus 3, minus the bar height.
						this.Location = new Point(-DisplayRectangle.X, mParentPanel.ClientRectangle.Height - lMaxLow - SystemInformation.HorizontalScrollBarHeight);
					}
					else if (lAboveVisiblePart - effectiveTop < SystemInformation.HorizontalScrollBarHeight)
					{ // onscreen- within proper zone
						this.Location = new Point(-DisplayRectangle.X, mParentPanel.ClientRectangle.Height - lAboveVisiblePart);
					}
					else
					{ // offscreen- display the proper value
						this.Location = new Point(-DisplayRectangle.X, mParentPanel.ClientRectangle.Height - effectiveTop - SystemInformation.HorizontalScrollBarHeight);
					}
					this.Visible = true;
				}
				else
				{ // scrolled out of visible upper area
					this.Visible = false;
				}

			}

			/// <summary>
			/// Re-syncs the bar with the wrapper after a resize: AutoScroll is turned on briefly so
			/// the wrapper's horizontal scroll values cover its content, those values are copied,
			/// the bar's vertical anchor is recomputed, and AutoScroll is turned off again so only
			/// this bar is shown.
			/// </summary>
			private void HandleScrollResize()
			{
				// force the wrapper to update its scrollbar
				mWrapper.AutoScroll = true;
				// reset all scrollbar properties
				this.Minimum = mWrapper.HorizontalScroll.Minimum;
				this.Maximum = mWrapper.HorizontalScroll.Maximum;
				this.SmallChange = mWrapper.HorizontalScroll.SmallChange;
				this.LargeChange = mWrapper.HorizontalScroll.LargeChange;
				this.Size = new Size(mParentPanel.ClientRectangle.Width - 2 * SystemInformation.VerticalScrollBarWidth, SystemInformation.HorizontalScrollBarHeight);
				this.Value = mWrapper.HorizontalScroll.Value; // prevents any scroll difference issues
				// Sums the tops of the wrapper and its two parents, then subtracts
				// AutoScrollPosition.Y (negative when scrolled) to get a position independent of
				// the current scroll; this relies on the wrapper being nested two levels inside
				// the parent panel's content.
				mScrollTop = this.mWrapper.Top + this.mWrapper.Parent.Top + this.mWrapper.Parent.Parent.Top - this.mParentPanel.AutoScrollPosition.Y;
				HandleScroll();
				mWrapper.AutoScroll = false;
				HandleHorizontalScroll();
			}

			private void HandleHorizontalScroll()
			{
				mWrapper.HorizontalScroll.Value = this.Value;
				// Scrolling the wrapper also shifts its children, this bar included, so its X
				// position is reset to stay at the visible left edge.
				this.Location = new Point(-this.DisplayRectangle.X, this.Location.Y);
			}
		}

		/// <summary>
		/// A standard WinForms radio button adapted to IRadioButton for grid cells. Every member
		/// forwards to the base control, except the image and HTML members, which do nothing;
		/// SupportsHtml is false and ImageLoad is never raised.
		/// </summary>
		private class RadioButtonSimple : RadioButton, IRadioButton
		{
			#region IControl Members
			public Control Control { get { return this; } }
			#endregion

			#region IImageControl Members

			public event EventHandler<HtmlRenderer.Entities.HtmlImageLoadEventArgs> ImageLoad;

			public bool SupportsHtml { get { return false; } }

			public bool DescentFix { get { return false; } set { } }

			eTextImageRelation IControl.TextImageRelation { get { return default(eTextImageRelation); } set { } }

			public string ImagePath { get { return string.Empty; } set { } }

			#endregion

			#region IRadioButton Members

			#region IButtonBase Members

			bool IButtonBase.Checked { get { return Checked; } set { Checked = value; } }

			ContentAlignment IButtonBase.CheckAlign { get { return CheckAlign; } set { CheckAlign = value; } }

			bool IButtonBase.AutoCheck { get { return AutoCheck; } set { AutoCheck = value; } }

			bool IButtonBase.TabStop { get { return TabStop; } set { TabStop = value; } }
			#endregion

			#region IControl Members

			Control IControl.Parent { get { return Parent; } set { Parent = value; } }

			event EventHandler IControl.Click
			{
				add { Click += value; }
				remove { Click -= value; }
			}

			object IControl.Tag { get { return Tag; } set { Tag = value; } }

			bool IControl.Visible { get { return Visible; } set { Visible = value; } }

			int IControl.Left { get { return Left; } set { Left = value; } }

			int IControl.Top { get { return Top; } set { Top = value; } }

			int IControl.Right { get { return Right; } }

			int IControl.Bottom { get { return Bottom; } }

			Size IControl.Size { get { return Size; } set { Size = value; } }

			Padding IControl.Padding { get { return Padding; } set { Padding = value; } }

            Padding IControl.Margin { get { return Margin; } set { Margin = value; } }

			int IControl.Height { get { return Height; } set { Height = value; } }

			int IControl.Width { get { return Width; } set { Width = value; } }

			bool IControl.TabStop { get { return TabStop; } set { TabStop = value; } }

			Point IControl.Location { get { return Location; } set { Location = value; } }

			void IControl.SuspendLayout() { SuspendLayout(); }

			void IControl.ResumeLayout(bool performLayout) { ResumeLayout(performLayout); }

			void IControl.Invalidate() { Invalidate(); }

			Image IControl.Image { get { return Image; } set { Image = value; } }

			ContentAlignment IControl.ImageAlign { get { return ImageAlign; } set { ImageAlign = value; } }

			#endregion

			#region IControl Members

			Rectangle IControl.Bounds { set { Bounds = value; } }

			#endregion
			#endregion
		}
		/// <summary>
		/// One cell of the grouped header panel: the header answer, its alignment, a text override
		/// (null keeps the answer text), the visibility to restore afterwards, its share of the
		/// width, and the number of visible plain columns under it. Children hold sub-cells keyed
		/// by zero-based column number.
		/// </summary>
		public class HeaderSettings
		{
			public string Text;
			public ContentAlignment Align;
			public IAnswer Answer;
			public float WidthPercentage;
			public bool Visible;
			public int AnswerChildCount;

			public SortedDictionary<int, HeaderSettings> Children;

			public HeaderSettings(IAnswer inAnswer, ContentAlignment inAlign, string inText, bool inVisible)
			{
				Answer = inAnswer;
				Align = inAlign;
				Text = inText;
				WidthPercentage = 0;
				AnswerChildCount = 0;
				Visible = inVisible;
				Children = new SortedDictionary<int, HeaderSettings>();
			}

			/// <summary>
			/// Builds the header cells for the grid's columns. As a side effect, every header
			/// column is hidden so it does not become a grid column; callers must call RestoreState
			/// on each returned entry afterwards, as InitRender does.
			/// </summary>
			public static List<HeaderSettings> GetHeaderSettings(PocketQuestion inQuestion, List<IAnswer> inColumns, bool inFlip)
			{
				HeaderSettings lCurSettings;
				// used to locate headers by ID
				SortedDictionary<int, HeaderSettings> lAnsMap = new SortedDictionary<int, HeaderSettings>();
				List<HeaderSettings> lRetVal = new List<HeaderSettings>();

				// app dimensions need to have a ParentAnswer set to the last header seen before it
				if (!inQuestion.Survey.RunAsDimensions)
				{
					// Assigns each plain answer the ID of the last header before it, -1 before the
					// first header, and stops at the first answer that already has a parent. This
					// changes the answers themselves.
					int lCurIndex = -1;
					foreach (IAnswer lAnswer in inColumns)
					{
						if (lAnswer.IsHeader)
						{
							lCurIndex = lAnswer.ID;
						}
						else
						{
							if (lAnswer.ParentAnswerID != -1) break;
							lAnswer.ParentAnswerID = lCurIndex;
						}
					}
				}

				try
				{
					bool lCurVis;
					foreach (IAnswer lAnswer in inColumns)
					{
						// Header- add a visible setting for it and make it invisible
						if (lAnswer.IsHeader)
						{
							// In a flipped grid the columns are topics, so topic visibility is
							// read and changed instead of answer visibility.
							if(inFlip)
							{
								lCurVis = inQuestion.IsTopicVisible(lAnswer.Index);
								inQuestion.SetVisibleTopic(lAnswer.Index, false, false);
							}
							else
							{
								lCurVis = inQuestion.IsAnswerVisible(lAnswer.Index);
								inQuestion.SetVisibleAnswer(lAnswer.Index, false, false);
							}
							lCurSettings = new HeaderSettings(lAnswer, ContentAlignment.MiddleCenter, null, lCurVis);
							lRetVal.Add(lCurSettings);
							lAnsMap[lAnswer.ID] = lCurSettings;
						}
						else if (lRetVal.Count > 0)
						{
							// if this answer is visible, increment a counter that keeps track of how many regular
							// (non-header) answers exist for each level. this is the count used in calculating
							// width percentage for each header
							if (inFlip ? inQuestion.IsTopicVisible(lAnswer.Index) : inQuestion.IsAnswerVisible(lAnswer.Index))
							{
								if (lAnswer.ParentAnswerID != -1)
								{
									// Visible plain columns under a header raise that header's
									// count; one without a parent gets a blank cell of its own,
									// one column wide.
									lAnsMap[lAnswer.ParentAnswerID].AnswerChildCount++;
								}
								else
								{
									lCurSettings = new HeaderSettings(lAnswer, ContentAlignment.MiddleCenter, string.Empty, true);
									lCurSettings.AnswerChildCount = 1;
									lRetVal.Add(lCurSettings);
									lAnsMap[lAnswer.ID] = lCurSettings;
								}
							}
						}
					}

					// search for headers and handle their CustomProperties
					foreach (HeaderSettings lSettings in lRetVal)
					{
						if (lSettings.Answer.IsHeader && lSettings.Answer.Properties.Count > 0)
						{
							foreach (KeyValuePair<string, object> lPair in lSettings.Answer.Properties)
							{
								// check that we're dealing with a data_header_row_export property
								if (lPair.Key.StartsWith(Logic.DimensionsLogic.eDimProps_AnswerRuntime.DataHeaderRowExport.ToString(), StringComparison.InvariantCultureIgnoreCase))
								{
									// figure out which column of the header we're going to apply the property to
									string[] lParts = lPair.Key.Remove(0, 19).TrimStart('_').ToLower().Split('_');
									if (lParts.Length > 1)
									{
										int lColNo = int.Parse(lParts[1]) - 1;
										if (!lSettings.Children.TryGetValue(lColNo, out lCurSettings))
										{
											lSettings.Children[lColNo] = lCurSettings = new HeaderSettings(lSettings.Answer, ContentAlignment.MiddleCenter, null, true);
										}
									}
									else
									{
										lCurSettings = lSettings;
									}

									// actually assign the property
									switch (lParts[0])
									{
										case "align":
											lCurSettings.Align = GetAlign(lPair.Value.ToString());
											break;
										case "text":
											lCurSettings.Text = inQuestion.ExecutionProvider.Format(lPair.Value.ToString());
											break;
									}
								}
							}
						}
					}

					// now calculate width percentage for each header
					{
						// Each cell's share is its column count over all visible columns, read
						// after the headers were hidden; 0 visible columns is treated as 1.
						// Example: 3 of 6 columns give 0.5, split into 0.25 each across two child
						// cells.
						int lVisibleCols = inFlip ? inQuestion.VisibleTopicCount : inQuestion.VisibleAnswerCount;
						// to prevent nan
						lVisibleCols = lVisibleCols == 0 ? 1 : lVisibleCols;
						foreach (HeaderSettings lSettings in lRetVal)
						{
							lSettings.WidthPercentage = (float)lSettings.AnswerChildCount / lVisibleCols;
							if (lSettings.Children.Count > 0)
							{
								foreach (HeaderSettings lChild in lSettings.Children.Values)
								{
									lChild.WidthPercentage = lSettings.WidthPercentage / lSettings.Children.Count;
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Any failure is reported and the cells built so far are returned, so the
					// headers hidden up to that point can still be restored.
					inQuestion.DoEmulatorMessage(string.Format("Exception in GetHeaderSettings, Exception[{0}]", ex));
				}

				return lRetVal;
			}

			/// <summary>
			/// A per-answer align property overrides the label's alignment; max-diff questions are
			/// centered; otherwise the label keeps its alignment.
			/// </summary>
			public static ContentAlignment GetAlign(ILabel inLabel, IAnswer inAnswer)
			{
				ContentAlignment lRetVal = inLabel.TextAlign;
				object lProp;
				if (inAnswer.SourceProperties.TryGetValue(Logic.DimensionsLogic.eDimProps_AnswerRuntime.DataHeaderRowExport.ToString() + "_align", out lProp))
				{
					lRetVal = GetAlign(lProp.ToString());
				}
				else if(inAnswer.Question.EffectiveRenderAsMaxDiff)
				{
					lRetVal = ContentAlignment.MiddleCenter;
				}
				return lRetVal;
			}

			/// <summary>
			/// Case-insensitive; any value other than left, center or right gives center.
			/// </summary>
			private static ContentAlignment GetAlign(string inProp)
			{
				ContentAlignment lRetVal = ContentAlignment.MiddleCenter;
				switch (inProp.ToLower())
				{
					case "left":
						lRetVal = ContentAlignment.MiddleLeft;
						break;
					case "center":
						lRetVal = ContentAlignment.MiddleCenter;
						break;
					case "right":
						lRetVal = ContentAlignment.MiddleRight;
						break;
				}
				return lRetVal;
			}

			/// <summary>
			/// Restores the saved visibility, treating the entry as an answer or a topic according
			/// to IsAnswer, since a flipped grid hides topics; child cells repeat the call.
			/// </summary>
			public void RestoreState(PocketQuestion inQuestion)
			{
				if (Answer != null)
				{
					if (Answer.IsAnswer)
					{
						inQuestion.SetVisibleAnswer(Answer.Index, Visible, false);
					}
					else
					{
						inQuestion.SetVisibleTopic(Answer.Index, Visible, false);
					}
				}
				if (Children != null)
				{
					foreach (HeaderSettings lChild in Children.Values)
					{
						lChild.RestoreState(inQuestion);
					}
				}
			}
		}

		/// <summary>
		/// Panel of header labels, one per cell or per child cell, laid out side by side by width
		/// share whenever the panel is resized.
		/// </summary>
		public class HeaderPanel : Panel
		{
			private int mSubHeaderCount;

			public static HeaderPanel CreatePanel(PocketQuestion inQues, List<HeaderSettings> inSettings)
			{
				HeaderPanel retVal = new HeaderPanel();
				retVal.mSubHeaderCount = inQues.VisibleAnswerCount;
				// Starting size only; docking then makes the panel fill its grid cell.
				retVal.Size = new Size(50, 30);
				retVal.SuspendLayout();
				retVal.Dock = DockStyle.Fill;
				retVal.RightToLeft = inQues.RTL ? RightToLeft.Yes : RightToLeft.No;

				foreach (HeaderSettings lSetting in inSettings)
				{
					if (lSetting.Children.Count > 0)
					{
						foreach (HeaderSettings lChild in lSetting.Children.Values)
						{
							CreateLabel(inQues, lChild, retVal);
						}
					}
					else
					{
						CreateLabel(inQues, lSetting, retVal);
					}
				}
				retVal.ResumeLayout();
				MultiTopicOtherSpecifyHandler.AddGridMargin(inQues.LogicQuestion, retVal, true);
				return retVal;
			}

			private static void CreateLabel(PocketQuestion inQues, HeaderSettings inSetting, HeaderPanel retVal)
			{
				ILabel lLabel = UIHelper.CreateControl<ILabel>(inQues, inSetting.Answer, AnchorStyles.Bottom, default(Nullable<Size>), inQues.HtmlImageLoad, null);
				lLabel.TextAlign = inSetting.Align;
				if (inSetting.Text != null) lLabel.Text = inSetting.Text;
				lLabel.Visible = inSetting.Visible;

				retVal.Controls.Add(lLabel.Control);
				// In right-to-left questions each new label is moved to the front of the control
				// order, so the first cell ends up rightmost in OnSizeChanged's left-to-right
				// walk.
				if (inQues.RTL) retVal.Controls.SetChildIndex(lLabel.Control, 0);

				// The settings in the Tag give OnSizeChanged each label's width share.
				lLabel.Control.Tag = inSetting;
			}

			/// <summary>
			/// Gives each label its share of the panel width, from left to right in control order,
			/// centers it vertically and then fits the panel height to the tallest label. Example:
			/// width 400 and shares 0.5, 0.25, 0.25 give widths 200, 100, 100 at lefts 0, 200, 300.
			/// A share of -1 means an equal split.
			/// </summary>
			protected override void OnSizeChanged(EventArgs e)
			{
				base.OnSizeChanged(e);

				int count = Controls.Count;
				if (count > 0)
				{
					int lMaxHeight = 0;
					int lCurLeft = 0;
					foreach (Control lCell in Controls)
					{
						float lWidthPercentage = ((HeaderSettings)lCell.Tag).WidthPercentage;
						int lCurWidth = (int)(lWidthPercentage != -1 ? Width * lWidthPercentage : Width / count);
						lMaxHeight = Math.Max(lMaxHeight, lCell.Height);
						lCell.MinimumSize = lCell.MaximumSize = new Size(lCurWidth, 0);
						lCell.Top = (Height - lCell.Height) / 2;
						lCell.Left = lCurLeft;
						lCurLeft += lCurWidth;
					}

					// Changing Height raises this event again; the second pass finds the height
					// already matching and stops.
					if (lMaxHeight != Height) Height = lMaxHeight;
				}
			}
		}
	}
}
