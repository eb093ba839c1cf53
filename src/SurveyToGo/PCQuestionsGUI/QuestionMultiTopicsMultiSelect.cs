/*
 * Shows a question in which each topic takes several answers, in one of three layouts: a grid of
 * plain check boxes, a rank-scale control, or one stacked panel per topic. The grid can be flipped
 * so that answers become rows and topics become columns. Render first calls InitRender to build
 * the controls for the chosen layout, then checks the boxes from the stored choices, attaches the
 * controls to AnswerPanel and asks for a relayout; ReArrangeControls sizes and positions
 * everything and returns the bottom pixel. A click goes to answerChanged_Radio, or to
 * answerChanged_rankScale for the rank scale. Either handler resets the subject answer and
 * rebuilds every topic's choice array, applying exclusive and check-all rules and carrying over
 * other-specify text. mRadioArrays and mExclusiveChoices are indexed by topic position and shared
 * by building, rendering, layout and click handling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Lorbenix.GenericLib;
using HtmlRenderer;
using HtmlRenderer.Entities;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.Questions.HelperClasses;
using static SurveyToGo.Pocket.UIHelper;
using SurveyToGo.PCQuestionsGUI.RankScale;
using System.Diagnostics;
using System.ComponentModel.Design;
using SurveyToGo.ExecuteEngines;
using static SurveyToGo.ControlLib.Pocket.FontLib;

namespace SurveyToGo.PCQuestionsGUI
{
    ///////////////////////////////////////////////////////////////////////////
    public sealed class QuestionMultiTopicsMultiSelect : PocketQuestion
    {
        /// <summary>
        /// Wraps a standard WinForms CheckBox in ICheckBox so grid cells can use a light control
        /// with no HTML. Each explicit interface member forwards to the CheckBox property of the
        /// same name. HTML, image path, descent fix and text-image relation return fixed values,
        /// and their setters discard what they are given.
        /// </summary>
        private class CheckBoxSimple : CheckBox, ICheckBox
        {
            #region ICheckBox Members

            public Control Control
            {
                get { return this; }
            }

            #pragma warning disable 67
            /// <summary>
            /// Declared only to satisfy ICheckBox; nothing in this class raises it, hence the
            /// suppressed unused-event warning 67.
            /// </summary>
            public event EventHandler<HtmlRenderer.Entities.HtmlImageLoadEventArgs> ImageLoad;
            #pragma warning restore 67

            public bool SupportsHtml
            {
                get { return false; }
            }

            /// <summary>
            /// Always reads false; assignments are ignored.
            /// </summary>
            public bool DescentFix
            {
                get { return false; }
                set { }
            }

            /// <summary>
            /// Always reports image-before-text; the setter ignores the value.
            /// </summary>
            eTextImageRelation IControl.TextImageRelation
            {
                get { return eTextImageRelation.ImageBeforeText; }
                set { }
            }

            public string ImagePath
            {
                get { return string.Empty; }
                set { }
            }

            /// <summary>
            /// Explicit implementations are needed because these interface members share their
            /// names with inherited CheckBox properties, and each one simply reads or writes that
            /// inherited property.
            /// </summary>
            bool ICheckBox.ThreeState
            {
                get
                {
                    return ThreeState;
                }
                set
                {
                    ThreeState = value;
                }
            }

            CheckState ICheckBox.CheckState
            {
                get
                {
                    return CheckState;
                }
                set
                {
                    CheckState = value;
                }
            }

            bool IButtonBase.Checked
            {
                get
                {
                    return Checked;
                }
                set
                {
                    Checked = value;
                }
            }

            ContentAlignment IButtonBase.CheckAlign
            {
                get
                {
                    return CheckAlign;
                }
                set
                {
                    CheckAlign = value;
                }
            }

            bool IButtonBase.AutoCheck
            {
                get
                {
                    return AutoCheck;
                }
                set
                {
                    AutoCheck = value;
                }
            }

            bool IButtonBase.TabStop
            {
                get
                {
                    return TabStop;
                }
                set
                {
                    TabStop = value;
                }
            }

            Control IControl.Parent
            {
                get
                {
                    return Parent;
                }
                set
                {
                    Parent = value;
                }
            }

            event System.EventHandler IControl.Click
            {
                add
                {
                    Click += value;
                }
                remove
                {
                    Click -= value;
                }
            }

            object IControl.Tag
            {
                get
                {
                    return Tag;
                }
                set
                {
                    Tag = value;
                }
            }

            bool IControl.Visible
            {
                get
                {
                    return Visible;
                }
                set
                {
                    Visible = value;
                }
            }

            int IControl.Left
            {
                get
                {
                    return Left;
                }
                set
                {
                    Left = value;
                }
            }

            int IControl.Top
            {
                get
                {
                    return Top;
                }
                set
                {
                    Top = value;
                }
            }

            int IControl.Right
            {
                get { return Right; }
            }

            int IControl.Bottom
            {
                get { return Bottom; }
            }

            Size IControl.Size
            {
                get
                {
                    return Size;
                }
                set
                {
                    Size = value;
                }
            }

            Padding IControl.Padding
            {
                get
                {
                    return Padding;
                }
                set
                {
                    Padding = value;
                }
            }

            Padding IControl.Margin
            {
                get
                {
                    return Margin;
                }
                set
                {
                    Margin = value;
                }
            }

            int IControl.Height
            {
                get
                {
                    return Height;
                }
                set
                {
                    Height = value;
                }
            }

            int IControl.Width
            {
                get
                {
                    return Width;
                }
                set
                {
                    Width = value;
                }
            }

            bool IControl.TabStop
            {
                get
                {
                    return TabStop;
                }
                set
                {
                    TabStop = value;
                }
            }

            Point IControl.Location
            {
                get
                {
                    return Location;
                }
                set
                {
                    Location = value;
                }
            }

            void IControl.SuspendLayout()
            {
                SuspendLayout();
            }

            void IControl.ResumeLayout(bool performLayout)
            {
                ResumeLayout(performLayout);
            }

            void IControl.Invalidate()
            {
                Invalidate();
            }

            Image IControl.Image
            {
                get
                {
                    return Image;
                }
                set
                {
                    Image = value;
                }
            }

            ContentAlignment IControl.ImageAlign
            {
                get
                {
                    return ImageAlign;
                }
                set
                {
                    ImageAlign = value;
                }
            }

            /// <summary>
            /// Write-only through the interface; assigning it sets the control's Bounds in one
            /// step.
            /// </summary>
            Rectangle IControl.Bounds
            {
                set { Bounds = value; }
            }

            #endregion
        }

        /// <summary>
        /// Grid mode only: maps the ID of an other-specify item that is not an answer to every
        /// label showing it. Repeated header rows create several labels for one ID, so
        /// SetTopicLabelsText can rewrite all the copies together.
        /// </summary>
        private Lorbenix.GenericLib.DicOfList<int, HtmlRenderer.ILabel> mGridTopicLabels;
        /// <summary>
        /// Created only in rank-scale mode and unloaded in DetachSpecific.
        /// </summary>
        private RankScaleControl mRankScale;
        /// <summary>
        /// Check-box mode only: one panel per topic position, null for invisible topics.
        /// </summary>
        private DisposablePanel[] mTopicPanels;
        private ILabel[] mTopicLabels;
        /// <summary>
        /// Per-topic extra texts and comments indexed by topic position, loaded in Render and
        /// written back to the subject answer by answerChanged and SetAnswerComment.
        /// </summary>
        private string[] mAddtionalText;
        private string[] mAddtionalComments;
        private LinkLabel[] mCommentLabels;
        /// <summary>
        /// Jagged array, first by topic position and then by answer position. A slot is null for
        /// non-selectable topics, invisible answers and cells with no check box. In check-box mode
        /// a slot can also hold a plain label for an answer that cannot be selected.
        /// </summary>
        private Control[][] mRadioArrays;
        private DBTableLayout mTableLayoutPanel;
        private Panel mTableLayoutPanelWrapper;
        /// <summary>
        /// Estimated content width for horizontal scrolling, computed in Render and reused by
        /// ReArrangeControls.
        /// </summary>
        private int mTableLayoutPanelWrapperWidth;
        /// <summary>
        /// Lazily filled caches behind the Rows and Columns properties, cleared on detach.
        /// </summary>
        private List<IAnswer> mRows;
        private List<IAnswer> mColumns;
        /// <summary>
        /// GDI brushes and pens for grid cell painting, created by GetBrushes and disposed in
        /// DetachSpecific.
        /// </summary>
        private Brush[] mBrushes;
        private Pen[] mBorders;
        /// <summary>
        /// For each topic position, the controls whose answer is exclusive; click handlers use it
        /// to clear the rest of the topic or the exclusive boxes.
        /// </summary>
        private List<Control>[] mExclusiveChoices;
        /// <summary>
        /// Set once any topic has an exclusive answer, so the click handlers can skip exclusivity
        /// work otherwise.
        /// </summary>
        private bool mHasExclusiveChoices;
        /// <summary>
        /// True while answerChanged_Radio changes other boxes itself; the handler returns at once
        /// while it is set.
        /// </summary>
        private bool mUpdatingAnswers;
        private MultiTopicOtherSpecifyHandler mOtherSpec;
        private QuestionMultiTopics.MyScroller mTableLayoutPanelWrapperScroller;

        /// <summary>
        /// Vertical gap in pixels between stacked topic panels and above a comment link.
        /// </summary>
        private const int kTopicDiff = 2;
        /// <summary>
        /// Topic slot of the last clicked comment link; stays -1 until one is clicked, and
        /// SetAnswerComment writes the edited comment into that slot.
        /// </summary>
        private int pcEmuSmallCommentIdx = -1;

        // ---------------------------------------------------------------------
        public QuestionMultiTopicsMultiSelect(Logic.Question inBaseQues)
            : base(inBaseQues)
        {
        }

        protected override void DetachSpecific()
        {
            // Releases the helpers, drops the control references and disposes each brush and pen.
            // The Rows and Columns caches are cleared as well, so a later render recomputes them
            // for the current flip setting. Render must build everything again before any of these
            // fields is used.
            base.DetachSpecific();
            if (mRankScale != null)
            {
                mRankScale.Unload();
                mRankScale = null;
            }
            if (mOtherSpec != null)
            {
                mOtherSpec.Detach();
                mOtherSpec = null;
            }
            if (mTableLayoutPanelWrapperScroller != null)
            {
                mTableLayoutPanelWrapperScroller.DetachSpecific();
                mTableLayoutPanelWrapperScroller = null;
            }
            mGridTopicLabels = null;
            mTopicPanels = null;
            mTopicLabels = null;
            mRadioArrays = null;
            mCommentLabels = null;
            mAddtionalText = null;
            mAddtionalComments = null;
            mTableLayoutPanel = null;
            mTableLayoutPanelWrapper = null;
            mColumns = null;
            mRows = null;
            mExclusiveChoices = null;
            if (mBorders != null)
            {
                for (int i = 0; i < mBorders.Length; i++)
                {
                    if (mBorders[i] != null)
                    {
                        mBorders[i].Dispose();
                        mBorders[i] = null;
                    }
                }
                mBorders = null;
            }
            if (mBrushes != null)
            {
                for (int i = 0; i < mBrushes.Length; i++)
                {
                    if (mBrushes[i] != null)
                    {
                        mBrushes[i].Dispose();
                        mBrushes[i] = null;
                    }
                }
                mBrushes = null;
            }
        }

        bool EffectiveFlip
        {
            get
            {
                // Flipping applies only in table mode; in check-box and rank-scale modes rows are
                // always topics and columns answers.
                return mLogicQuestion.RenderAsTable && mLogicQuestion.FlipTable;
            }
        }

        int VisibleRowCount
        {
            get
            {
                // Example: 3 visible topics and 5 visible answers with a flipped table give 5 rows
                // and 3 columns; without the flip, 3 rows and 5 columns.
                return EffectiveFlip ? VisibleAnswerCount : VisibleTopicCount;
            }
        }

        int VisibleColumnCount
        {
            get
            {
                return EffectiveFlip ? VisibleTopicCount : VisibleAnswerCount;
            }
        }

        List<int> InvisibleRows
        {
            get
            {
                return EffectiveFlip ? InvisibleAnswerIndices : InvisibleTopicIndices;
            }
        }

        List<int> InvisibleColumns
        {
            get
            {
                return EffectiveFlip ? InvisibleTopicIndices : InvisibleAnswerIndices;
            }
        }

        List<IAnswer> Rows
        {
            get
            {
                // Computed on first read from the flip setting at that moment, then reused until
                // DetachSpecific clears it.
                if (mRows == null)
                {
                    mRows = EffectiveFlip ? Answers.GetIAnswerList(false) : Topics.GetIAnswerList(false);
                }
                return mRows;
            }
        }

        List<IAnswer> Columns
        {
            get
            {
                if (mColumns == null)
                {
                    mColumns = EffectiveFlip ? Topics.GetIAnswerList(false) : Answers.GetIAnswerList(false);
                }
                return mColumns;
            }
        }
        void SetRadioButton(int inRow, int inColumn, Control inRadio)
        {
            // Grid cells are built in display order, but mRadioArrays is stored topic first, so
            // the indices are swapped back when flipped. Example: flipped row 2 (an answer) and
            // column 1 (a topic) store into mRadioArrays[1][2]. A null control is skipped, leaving
            // its slot null. Each inner array is sized by Answers.Count.
            if (inRadio != null)
            {
                int rowIndex = EffectiveFlip ? inColumn : inRow;
                int colIndex = EffectiveFlip ? inRow : inColumn;
                if (mRadioArrays[rowIndex] == null)
                {
                    mRadioArrays[rowIndex] = new Control[Answers.Count];
                }
                mRadioArrays[rowIndex][colIndex] = inRadio;
            }
        }

        void HandleTopicOtherSpec(ILabel inControl, IAnswer inAnswer)
        {
            // Only other-specify items are touched. The label keeps its item in Tag for the click
            // handler. Items that are not answers, such as a topic, also become clickable and are
            // registered in mGridTopicLabels so their text can be refreshed later.
            if (inControl != null && inAnswer != null && inAnswer.IsOtherSpecify)
            {
                inControl.Tag = inAnswer;
                inControl.BackColor = Color.Transparent;
                if (!inAnswer.IsAnswer)
                {
                    inControl.Click += new EventHandler(TopicOtherSpec_Click);
                    mGridTopicLabels.AddToList(inAnswer.ID, inControl);
                }
			}
		}

		void TopicOtherSpec_Click(object sender, EventArgs e)
		{
			// The item is read back from the label's Tag, and the label itself is passed on as the
			// sender so the result handling can recognise it as an ILabel.
			IAnswer ans = ((ILabel)sender).Tag as IAnswer;
			MultiTopicOtherSpecifyData data = CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(mLogicQuestion);
			CallOtherSpec(data, ans, null, sender);
		}

		// ---------------------------------------------------------------------
		// Init the panel of each topic-answer combination
		public void InitRender()
		{
            // The other-specify helper is created first because each of the three builders below
            // uses it.
            mOtherSpec = new SurveyToGo.Pocket.Questions.HelperClasses.MultiTopicOtherSpecifyHandler(this);
			if (mLogicQuestion.RenderAsTable)
			{
				InitRenderTable();
			}
			else if (mLogicQuestion.RenderAsRankScale)
			{
                mRankScale = Collector.Create<RankScaleControl>(new RankScaleControl(true, false));
                mRankScale.Location = new Point(5, 3);
                mRankScale.Size = new Size(MaxWidth - 5, QuestionAnswerRequestedSize - 3);
                mRankScale.AutoSize = true;
                // The rank scale receives the visible answer columns and answerChanged_rankScale
                // as its change callback; then each visible topic adds its own control.
                mRankScale.InitRenderRankScale(this, MaxWidth, InvisibleColumns, VisibleColumnCount, Columns, answerChanged_rankScale);
                foreach (IAnswer topic in Rows)
                {
                    if (!InvisibleRows.Contains(topic.Index))
                    {
                        mRankScale.InitTopicControlRankScale(topic, MaxWidth, InvisibleTopicIndices);
                    }
                }
            }
			else
			{
				InitRenderCheckBoxes();
			}
		}

		private void InitRenderCheckBoxes()
		{
			// Builds, for each visible topic, a panel holding an optional label, an other-specify
			// box for the topic, one check box or plain label per visible answer, and an optional
			// comment link. Nothing is positioned vertically here; ReArrangeControls does that
			// later. Rows equals Topics in this mode, so both kinds of array share the same topic
			// positions.
			base.Render();
			int currTopicsCount = Topics.Count;
			int currRowCount = Rows.Count;
			List<int> invisibleColumns = InvisibleColumns;
			bool altRowColors = mLogicQuestion.AltRowColors;

			// config for each topic
			mTopicPanels = new DisposablePanel[currRowCount];
			mAddtionalText = new string[currTopicsCount];
			mAddtionalComments = new string[currTopicsCount];
			mTopicLabels = new ILabel[currRowCount];
			mCommentLabels = new LinkLabel[currTopicsCount];
            mRadioArrays = new Control[currTopicsCount][];

			ILabel labelTopic;
			Size maxSize = new Size(MaxWidth, 0);
			Size maxSizeNoScroll = new Size(MaxWidth - 5, 0);

			Topic tTopic;

            // Counts only visible topics, so shading follows what the user sees: with alternate
            // row colours on, the second, fourth and later even visible topics get a light gray
            // panel.
            int altCounter = -1;
			int topicsCount = Topics.Count;
            mExclusiveChoices = new List<Control>[topicsCount];
            for (int i = 0; i < topicsCount; i++)
            {
                mExclusiveChoices[i] = new List<Control>();
            }
			// Each topic's controls are stored at its position in Topics, so the arrays keep that
			// indexing even when some topics are hidden.
			for ( int iTopic = 0 ; iTopic < Topics.Count ; iTopic++ )
			{
				tTopic = Topics[ iTopic ];
				if ( !InvisibleTopicIndices.Contains( tTopic.Index ) )
				{
					altCounter++;

					//Get the topic label
					labelTopic = null;
					if (tTopic.EffectiveShowLabel)
					{
						labelTopic = UIHelper.CreateControl<ILabel>(this, tTopic, null, maxSize, HtmlImageLoad, ForceParamsColumns);
						labelTopic.Location = new Point(0, 0);
						mTopicLabels[iTopic] = labelTopic;
					}

					mTopicPanels[iTopic] = Collector.Create<DisposablePanel>(new DisposablePanel());
					mTopicPanels[iTopic].Tag = new Tag(tTopic, null);

					if ((altCounter % 2 == 1) && (altRowColors))
					{
						mTopicPanels[iTopic].BackColor = System.Drawing.Color.LightGray;
					}

					if (labelTopic != null)
					{
						labelTopic.Parent = mTopicPanels[iTopic];
					}
					// A topic that cannot be selected gets only its label; its mRadioArrays entry
					// stays null, and later loops check for that.
					if (!ExecutionProvider.NotSelectable(tTopic))
					{
						//Add "other specify" support
						if (tTopic.IsOtherSpecify)
						{
							mOtherSpec.CreateOtherSpecView(mTopicPanels[iTopic], tTopic, null, false, null);
						}

						mRadioArrays[iTopic] = new Control[Answers.Count];
						for (int iAnswer = 0; iAnswer < Answers.Count; iAnswer++)
						{
							bool visible;
							Answer tAnswer = Answers[iAnswer];
							IControl tControl = null;
							visible = invisibleColumns.IndexOf(tAnswer.Index) == -1;
                            if (visible)
                            {
							    // An answer that cannot be picked for this topic is shown as a
							    // plain label. Outside advanced rendering, and for answers that
							    // are not headers, the label is also shifted right by the width of
							    // a check glyph.
							    if ( ExecutionProvider.NotSelectable2(tTopic, tAnswer) )
							    {
								    ILabel labelNoAns = UIHelper.CreateControl<ILabel>(this, tAnswer, null, maxSizeNoScroll, HtmlImageLoad, ForceParamsRows);
								    labelNoAns.Visible = visible;
								    labelNoAns.Left = 5;
                                    if (!LogicQuestion.EffectiveUseAdvancedRenderingMode && !tAnswer.IsHeader)
                                    {
                                        labelNoAns.Left += UIHelper.GetGlyphSize(labelNoAns.Control, true).Width;
                                    }
                                    tControl = labelNoAns;
							    }
							    else
							    {
								    ICheckBox radio = UIHelper.CreateControl<ICheckBox>(this, tAnswer, null, maxSizeNoScroll, HtmlImageLoad, ForceParamsRows);
                                    if (tAnswer.IsExclusive)
                                    {
                                        mExclusiveChoices[iTopic].Add(radio.Control);
                                    }
								    radio.Click += new EventHandler(answerChanged_Radio);
								    radio.Visible = visible;
								    radio.Left = 5;
								    // An other-specify view is requested for every selectable
								    // answer; ReArrangeControls places a checked answer's text box
								    // below its check box.
								    mOtherSpec.CreateOtherSpecView(mTopicPanels[iTopic], tTopic, tAnswer, false, null);

								    tControl = radio;
							    }

							    // Pairs the topic with the answer; the click handlers and layout
							    // read both back from this Tag.
							    tControl.Tag = new Tag(tTopic, Columns[iAnswer]);
							    tControl.Parent = mTopicPanels[iTopic];

                            }
							// Hidden answers leave a null slot, so the answer position still
							// matches Answers.
							mRadioArrays[iTopic][iAnswer] = tControl == null ? null : tControl.Control;
						}
					}

					//comments
                    if (base.LogicQuestion.ShowAddComment && !EffectiveFlip)
                    {
					    // The link's Tag holds the topic's Index, which clickLabel_Click later
					    // uses as the slot in mAddtionalComments.
					    LinkLabel labelComment = new LinkLabel();
					    labelComment.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsAddComment);
					    labelComment.TextAlign = RTL ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
					    labelComment.Click += new EventHandler(clickLabel_Click);
					    labelComment.Font = PCTopicFonts.Tahoma7BoldUnderLine;
					    labelComment.Tag = tTopic.Index;

					    mCommentLabels[iTopic] = labelComment;
					    mTopicPanels[iTopic].Controls.Add(labelComment);
                    }

					mTopicPanels[iTopic].Left = 5;
				}
			}

            // One non-empty exclusive list is enough to turn on exclusivity handling.
            foreach (List<Control> list in mExclusiveChoices)
            {
                if (list.Count > 0)
                {
                    mHasExclusiveChoices = true;
                    break;
                }
            }
        }

		
		public void InitRenderTable()
		{
			// Builds a DBTableLayout. Column 0 holds the row labels, then one column per visible
			// column item, plus an extra comment column when comments are shown. Before the data
			// rows come an optional grouped header row and a column header row; the column headers
			// repeat every RepeatHeaders data rows. radioCounter is the next table row index,
			// shared by header rows and data rows.
			base.Render();
			List<QuestionMultiTopics.HeaderSettings> headersSettings = null;
            // Grouped header settings are built only when headers are shown and not laid out flat.
            if (!ExecutionProvider.DoNotShowGridHeader && !mLogicQuestion.ShowHeadersFlat)
			{
				headersSettings = QuestionMultiTopics.HeaderSettings.GetHeaderSettings(this, Columns, EffectiveFlip);
			}

			int currTopicsCount = Topics.Count;
			int currRowCount = Rows.Count;
			List<int> invisibleColumns = InvisibleColumns;
			bool altRowColors = mLogicQuestion.AltRowColors;

			int radioCounter = 0;
			float topicsPercentage = ExecutionProvider.TopicPercentage;

			mGridTopicLabels = new Lorbenix.GenericLib.DicOfList<int, HtmlRenderer.ILabel>();

			mTableLayoutPanel = new DBTableLayout();
			mTableLayoutPanel.AutoSize = true;
			mTableLayoutPanel.Location = new Point(5, 3);
			mTableLayoutPanel.Size = new Size(MaxWidth - 5, QuestionAnswerRequestedSize - 3);
			mTableLayoutPanel.MaximumSize = new Size(MaxWidth, 0);
			if (Topics.Count > 0 && Answers.Count > 0)
			{
				// Cell painting, and its borders, is hooked up only when there are both topics and
				// answers.
				mTableLayoutPanel.CellPaint += new TableLayoutCellPaintEventHandler(mTableLayoutPanel_CellPaint);
			}

			mBrushes = MultiTopicOtherSpecifyHandler.GetBrushes(mLogicQuestion, out mBorders);

            int visibleColumnCount = VisibleColumnCount;
            mTableLayoutPanel.ColumnCount = visibleColumnCount + 1;
            // Column 0 width: with horizontal scrolling every column gets 100 / ColumnCount
            // percent using integer division, so 4 columns give 25; otherwise column 0 gets the
            // provider's topic percentage.
            mTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, mLogicQuestion.AllowHorizontalScrolling ? (100 / mTableLayoutPanel.ColumnCount) : topicsPercentage));
            mTableLayoutPanel.RowCount = 0;
            if (visibleColumnCount > 0)
            {
                // Example: a topic percentage of 40 and 3 visible columns give 20 percent each. A
                // style is added for every Columns entry, hidden ones included.
                float answersPerc = mLogicQuestion.AllowHorizontalScrolling ? (100 / mTableLayoutPanel.ColumnCount) : (100 - topicsPercentage) / visibleColumnCount;
                for (int iAnswer = 0; iAnswer < Columns.Count; iAnswer++)
                {
                    mTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, answersPerc));
                }
            }


			// When headers are enabled, the grouped header panel, if any, goes in column 1 of the
			// first row and spans every later column, followed by the column header row. RowCount
			// is raised before each row is added.
			if (!ExecutionProvider.DoNotShowGridHeader)
			{
				if (headersSettings != null)
				{
					if (headersSettings.Count > 0)
					{
						QuestionMultiTopics.HeaderPanel hPanel = QuestionMultiTopics.HeaderPanel.CreatePanel(this, headersSettings);

						mTableLayoutPanel.SuspendLayout();
						mTableLayoutPanel.RowCount += 1;
						mTableLayoutPanel.Controls.Add(hPanel, 1, radioCounter++);
						if (mTableLayoutPanel.ColumnCount > 1)
						{
							mTableLayoutPanel.SetColumnSpan(hPanel, mTableLayoutPanel.ColumnCount - 1);
						}
						mTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
						mTableLayoutPanel.ResumeLayout(false);
					}
				}
				mTableLayoutPanel.RowCount += 1;
				AddTableHeader(visibleColumnCount, invisibleColumns, radioCounter++);
			}
			// config for each topic
			mAddtionalText = new string[currTopicsCount];
			mAddtionalComments = new string[currTopicsCount];
			mTopicLabels = new ILabel[currRowCount];
			mCommentLabels = new LinkLabel[currTopicsCount];
			mRadioArrays = new Control[currTopicsCount][];

			ILabel labelTopic;
			int rowStyleCounter = -1;
			// A value of 0 turns repetition off. Example: with 3, a header row is inserted before
			// the fourth and seventh visible data rows, where the count is 3 and 6.
			int headerFrequency = RepeatHeaders == 0 ? -1 : RepeatHeaders;
			// Integer percent per visible row; for example 6 rows give 16.
			int rowStylePerc = VisibleRowCount != 0 ? (100 / VisibleRowCount) : 0;

			int topicsCount = Topics.Count;

			// Row labels may be 6 pixels narrower than the first column's computed width.
			Size maxSize = new Size(mTableLayoutPanel.GetColumnWidths()[0] - 6, 0);
			mExclusiveChoices = new List<Control>[topicsCount];
			for (int i = 0; i < topicsCount; i++)
			{
			    mExclusiveChoices[i] = new List<Control>();
			}
			for (int iTopic = 0; iTopic < Rows.Count; iTopic++)
			{
				IAnswer tTopic = Rows[iTopic];
				if (!InvisibleRows.Contains(tTopic.Index))
				{
					rowStyleCounter++;

					labelTopic = null;

					//apply the header setting every X subject
					if (headerFrequency > -1)
					{
						// The counter is 0 for the first visible row, so no header is repeated
						// above it.
						if (rowStyleCounter > 0 && rowStyleCounter % headerFrequency == 0)
						{
							mTableLayoutPanel.RowCount += 1;
							AddTableHeader(visibleColumnCount, invisibleColumns, radioCounter++);
						}
					}

					// Every visible row gets a label; the null checks below only guard a null
					// result from CreateControl.
					labelTopic = UIHelper.CreateControl<ILabel>(this, tTopic, null, maxSize, HtmlImageLoad, ForceParamsRows);
					labelTopic.TextAlign = QuestionMultiTopics.HeaderSettings.GetAlign(labelTopic, tTopic);
					labelTopic.Location = new Point(0, 0);
					mTopicLabels[iTopic] = labelTopic;
					if (labelTopic != null)
					{
						labelTopic.MaximumSize = maxSize;
						labelTopic.Anchor = AnchorStyles.Left;
						labelTopic.BackColor = Color.Transparent;
						HandleTopicOtherSpec(labelTopic, tTopic);
					}

                    mTableLayoutPanel.RowCount += 1;
                    mTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, rowStylePerc));

					// add comment nd lists to panel
					if (labelTopic != null)
					{
						// The row label goes in column 0 of the current table row.
						MultiTopicOtherSpecifyHandler.AddGridMargin(mLogicQuestion, labelTopic.Control, true);
						mTableLayoutPanel.SuspendLayout();
						mTableLayoutPanel.Controls.Add(labelTopic.Control, 0, radioCounter);
						mTableLayoutPanel.ResumeLayout(false);
					}

					if (!ExecutionProvider.NotSelectable(tTopic))
					{
						// Starts at 1 because column 0 holds the row label, and it advances only
						// for visible columns. A non-selectable cell still advances it, so its
						// grid cell stays empty.
						int visibleCounter = 1;
						for (int iAnswer = 0; iAnswer < Columns.Count; iAnswer++)
						{
							IAnswer tAnswer = Columns[iAnswer];
							bool visible = invisibleColumns.IndexOf(tAnswer.Index) == -1;
                            Control tControl = null;
                            if (visible)
                            {
							    // NotSelectable2 takes the topic and then the answer, so the
							    // arguments are swapped back when the table is flipped.
							    if ( !ExecutionProvider.NotSelectable2( EffectiveFlip ? tAnswer : tTopic, EffectiveFlip ? tTopic : tAnswer ) )
							    {
								    // Check Box
								    ICheckBox radioCopy = new CheckBoxSimple();
                                    // The control is registered as exclusive under the topic's
                                    // position in Topics, where checkChanged looks for it.
                                    tControl = radioCopy.Control;
								    radioCopy.Tag = new Tag(tAnswer, tTopic);
                                    if ((radioCopy.Tag as Tag).Answer.IsExclusive)
                                    {
                                        int index = Topics.IndexOf((radioCopy.Tag as Tag).Topic);
                                        mExclusiveChoices[index].Add(tControl);
                                    }
								    // Only the last column entry gets a 1-pixel right margin and
								    // only the last row entry a 1-pixel bottom margin.
								    radioCopy.Margin = new Padding(0, 0, iAnswer == Columns.Count - 1 ? 1 : 0, iTopic == Rows.Count - 1 ? 1 : 0);
								    radioCopy.BackColor = Color.Transparent;
								    radioCopy.Dock = DockStyle.Fill;
								    radioCopy.CheckAlign = ContentAlignment.MiddleCenter;
								    radioCopy.Click += new EventHandler(answerChanged_Radio);
								    // Other-specify cells get a context menu whose Popup opens the
								    // text editor, so a right-click lets the user edit the text of
								    // a cell.
								    if ((radioCopy.Tag as Tag).Answer.IsOtherSpecify)
								    {
									    ContextMenu menu = new ContextMenu();
									    menu.Popup += new EventHandler(this.checkbox_right_Click);
									    radioCopy.Control.ContextMenu = menu;
								    }

								    MultiTopicOtherSpecifyHandler.AddGridMargin(mLogicQuestion, radioCopy.Control, false);
								    mTableLayoutPanel.SuspendLayout();
								    mTableLayoutPanel.Controls.Add(tControl, visibleCounter, radioCounter);
								    mTableLayoutPanel.ResumeLayout(false);

							    }
							    visibleCounter++;
                            }
							// Called for every column, including null ones, which SetRadioButton
							// ignores.
							SetRadioButton(iTopic, iAnswer, tControl);
						}
					}

                    LinkLabel labelComment = null;
					// The comment link is added at the column index equal to the current
					// ColumnCount, after the answer columns.
					if (base.LogicQuestion.ShowAddComment && !EffectiveFlip)
					{
						labelComment = new LinkLabel();
						labelComment.Text = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsAddComment);
						labelComment.TextAlign = RTL ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
						labelComment.Click += new EventHandler(clickLabel_Click);
						labelComment.Font = PCTopicFonts.Tahoma7BoldUnderLine;
					    labelComment.Tag = tTopic.Index;

						mCommentLabels[iTopic] = labelComment;

						if (!EffectiveFlip)
						{
							MultiTopicOtherSpecifyHandler.AddGridMargin(mLogicQuestion, labelComment, true);
							mTableLayoutPanel.Controls.Add(labelComment, mTableLayoutPanel.ColumnCount, radioCounter);
						}
					}

					// Advances once per visible row, whether or not it had check boxes.
					radioCounter++;
				}
			}
			foreach (List<Control> list in mExclusiveChoices)
			{
				if (list.Count > 0)
				{
				    mHasExclusiveChoices = true;
				    break;
				}
			}


			// Header settings restore their state once every row and label exists.
			if (headersSettings != null)
			{
				foreach (QuestionMultiTopics.HeaderSettings settings in headersSettings)
				{
					settings.RestoreState(this);
				}
			}
		}

		void checkbox_right_Click(object sender, EventArgs e)
		{
			// Popup fires on the context menu, so the clicked cell comes from SourceControl, whose
			// Tag supplies the topic and answer for the editor.
			MultiTopicOtherSpecifyData data = CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(mLogicQuestion);
			Tag tag = (sender as ContextMenu).SourceControl.Tag as Tag;
			CallOtherSpec(data, tag.Topic, tag.Answer, (sender as ContextMenu).SourceControl);
		}

		private void AddTableHeader(int inVisibleAnswerCount, List<int> inInvisibleAnswers, int inRow)
		{
			// Adds one auto-sized row of column labels starting at column 1, each sized to the
			// layout's optimal column width.
			Size labelSize = new Size(mTableLayoutPanel.GetOptimalColumnWidth(), 0);
			mTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			if (inVisibleAnswerCount > 0)
			{
			    ILabel label;
			    int iCounter = 1;
			    for ( int iAnswer = 0 ; iAnswer < Columns.Count ; iAnswer++ )
			    {
				    IAnswer tAnswer = Columns[ iAnswer ];
				    if ( inInvisibleAnswers.IndexOf( tAnswer.Index ) == -1 )
				    {
					    label = UIHelper.CreateControl<ILabel>( this, tAnswer, AnchorStyles.None, labelSize, HtmlImageLoad, ForceParamsColumns );
                        label.TextAlign = QuestionMultiTopics.HeaderSettings.GetAlign(label, tAnswer);
					    label.BackColor = Color.Transparent;
					    HandleTopicOtherSpec(label, tAnswer);

					    MultiTopicOtherSpecifyHandler.AddGridMargin(mLogicQuestion, label.Control, true);
					    mTableLayoutPanel.SuspendLayout();
					    mTableLayoutPanel.Controls.Add( label.Control, iCounter++, inRow );
					    mTableLayoutPanel.ResumeLayout(false);
				    }
			    }
				// The extra comment column is added only while ColumnCount still equals the
				// visible columns plus the label column, so repeated headers do not add more
				// columns.
				if (base.LogicQuestion.ShowAddComment && !EffectiveFlip && mTableLayoutPanel.ColumnCount == inVisibleAnswerCount + 1)
				{
					mTableLayoutPanel.ColumnCount += 1;
					mTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
				}
			}
		}

		//---------------------------------------------------------------------
		public override void Render()
		{
			// Order matters: InitRender creates the controls, then stored choices are read into
			// them, and only afterwards are they attached to AnswerPanel. The rank scale renders
			// itself from the stored data; the other layouts are filled topic by topic below.
			this.InitRender();
			MultiTopicOtherSpecifyData otherSpecData = CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(mLogicQuestion);
			// set data set for each topic
			if (mLogicQuestion.RenderAsRankScale)
			{
				mRankScale.RenderRankScale(this, AnswerPanel, InvisibleTopicIndices, mOtherSpec, otherSpecData);
			}
			else
			{
				Topic tTopic;
				// show current check - if exists
				Choices<int[]> choices = GetSafeChoicesMultiIDs();

                // Loops over Topics rather than Rows, so when flipped the topic position still
                // indexes mRadioArrays and the per-topic string arrays.
                for (int iTopic = 0; iTopic < Topics.Count; iTopic++)
				{
					tTopic = Topics[ iTopic ];

					if ( !InvisibleTopicIndices.Contains( tTopic.Index ) )
					{
						Choices<string> addtionalChoice = CurrSubjectAnswer.GetAdditionalChoices();
						// An empty string is stored when a topic has no extra text or comment.
						mAddtionalText[iTopic] = addtionalChoice.GetProperChoice(tTopic, string.Empty);
						Choices<string> addtionalComments = CurrSubjectAnswer.GetAdditionalComments();
						mAddtionalComments[iTopic] = addtionalComments.GetProperChoice(tTopic, string.Empty);

						if ( !ExecutionProvider.NotSelectable( tTopic ) )
						{
							if (LogicQuestion.RenderAsTable)
							{
								SetTopicLabelsText(tTopic, otherSpecData.GetTopicValue(tTopic.ID));
							}
							else
							{
								mOtherSpec.ShowAndSetOtherSpec(otherSpecData, tTopic, null, false, true);
							}
							int currParam;
							// Returns this topic's stored answer IDs, and through currParam its
							// position in the choices. A box is checked only when that position is
							// in range and its answer ID is among the stored IDs; any exception
							// leaves it unchecked.
							int[] arr = choices.GetProperChoice(tTopic, out currParam);
							for (int iAnswer = 0; mRadioArrays[iTopic] != null && iAnswer < mRadioArrays[iTopic].Length; iAnswer++)
							{
								ICheckBox check = mRadioArrays[iTopic][iAnswer] as ICheckBox;
								if (check != null)
								{
									Tag tag = check.Tag as Tag;
									try
									{
										check.Checked = currParam < choices.Length && 
											CurrSubjectAnswer.ExistChoiceInChoices(arr, tag.Answer.ID);
									}
									catch (Exception exc)
									{
                                        exc.ToString();
                                        check.Checked = false;
									}
									// The grid shows other-specify state as cell colour; the panel
									// layout shows or hides an inline text box instead, visible
									// only for a checked other-specify answer.
									if (LogicQuestion.RenderAsTable)
									{
										mOtherSpec.SetButtonColor(otherSpecData, check);
									}
									else
									{
										mOtherSpec.ShowAndSetOtherSpec(otherSpecData, tTopic, tag.Answer, false, check.Checked && tag.Answer.IsOtherSpecify);
									}
								}
							}
						}
						if (!LogicQuestion.RenderAsTable)
						{
							// In panel mode each topic panel is attached here; the grid itself is
							// attached after the loop.
							AnswerPanel.Controls.Add(mTopicPanels[iTopic]);
						}
					}
				}

                Control panelToAdd = mTableLayoutPanel;
                if (mLogicQuestion.AllowHorizontalScrolling && mTableLayoutPanel != null)
                {
        			// horizontal scroll:
                    // Get Max Chars for Words
                    int charsCount = 0;
                    // Horizontal scrolling: the widest word measure over visible rows and columns
                    // decides the column width. A character is estimated as a quarter of the width
                    // of "www". Example: 10 characters, "www" measuring 24 and 4 columns give 10 *
                    // 6 * 4 = 240, plus the scroll bar width and 1.
                    foreach (IAnswer answer in Columns)
                    {
                        if (!InvisibleColumns.Contains(answer.Index))
                        {
                            charsCount = Math.Max(charsCount, QuestionMultiTopics.MeasureWords(answer.TranslatedText));
                        }
                    }
                    foreach (IAnswer answer in Rows)
                    {
                        if (!InvisibleRows.Contains(answer.Index))
                        {
                            charsCount = Math.Max(charsCount, QuestionMultiTopics.MeasureWords(answer.TranslatedText));
                        }
                    }
                    // Measure Text Width
                    Font font = UIHelper.GetAnswerFont(this, false, false, false);
                    mTableLayoutPanelWrapperWidth = ((charsCount * (TextRenderer.MeasureText("www", font).Width / 4)) * mTableLayoutPanel.ColumnCount) + SystemInformation.VerticalScrollBarWidth + 1;

                    // Only a table wider than MaxWidth is placed in an auto-scrolling wrapper
                    // panel capped at MaxWidth.
                    if (mTableLayoutPanelWrapperWidth > MaxWidth)
                    {
                        mTableLayoutPanelWrapper = new Panel();
                        mTableLayoutPanelWrapper.AutoScroll = true;
                        mTableLayoutPanelWrapper.MaximumSize = new Size(MaxWidth, 0);
                        if (mQControl != null && mQControl.ParentPanel != null)
                        {
                            // Create a scroll panel that will move when scroll is needed
                            mTableLayoutPanelWrapperScroller = new QuestionMultiTopics.MyScroller(mQControl.ParentPanel, mTableLayoutPanelWrapper);
                            // The scroller is added only when the parent panel is known.
                            mTableLayoutPanelWrapper.Controls.Add(mTableLayoutPanelWrapperScroller);
                        }
                        mTableLayoutPanelWrapper.Controls.Add(mTableLayoutPanel);
                        panelToAdd = mTableLayoutPanelWrapper;
                    }
                }
                AnswerPanel.Controls.Add(panelToAdd);
			}
			DoRelayout(null);
		}

		void CallOtherSpec(MultiTopicOtherSpecifyData inData, IAnswer inTopic, IAnswer inAnswer, object inButton)
		{
			// In grid and rank-scale modes, other-specify text is edited in a small editor. Its
			// caption is the topic text, then, when an answer is given, a new line and the answer
			// text. The current value is looked up with answer ID -1 when only a topic is
			// involved. inTopic must be non-null because its ID is read unconditionally. Panel
			// mode has inline text boxes, so it only relayouts.
			if (mLogicQuestion.RenderAsTable || mLogicQuestion.RenderAsRankScale)
			{
				StringBuilder sb = new StringBuilder();
				int answerID = -1;
				if (inTopic != null)
				{
					sb.Append(GetIText(inTopic));
				}
				if (inAnswer != null)
				{
					answerID = inAnswer.ID;
					sb.AppendLine();
					sb.Append(GetIText(inAnswer));
				}
				string val = inData.GetValue(inTopic.ID, answerID);
				OnSmallEditClick(inButton, inTopic.ID, answerID, val, RTL, sb.ToString(), inData);
			}
			else
			{
				DoRelayout(null);
			}
		}

		public override void SetAnswerComment(object inSender, int? inTopicID, int? inAnswerID, string inComment, bool inIsOtherSpecify, object inExtra)
		{
			// A plain comment goes into the slot of the last clicked comment link; once rendered,
			// all comments are saved and the error text cleared. answerChanged then saves both
			// arrays again. Other-specify text uses the data passed in inExtra when it has the
			// right type, otherwise the stored data.
			if (!inIsOtherSpecify)
			{
			    if (pcEmuSmallCommentIdx != -1) { mAddtionalComments[pcEmuSmallCommentIdx] = inComment; }
				if (mRendered)
				{
					CurrSubjectAnswer.AdditionalComments = mAddtionalComments;
					ErrorMsg = string.Empty;
				}
				answerChanged(null, EventArgs.Empty);
			}
			else
			{
				MultiTopicOtherSpecifyData data = 
					inExtra != null && inExtra is MultiTopicOtherSpecifyData ? 
					inExtra as MultiTopicOtherSpecifyData : 
					CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(mLogicQuestion);
				HandleOtherSpecResult(data, inTopicID, inAnswerID, inComment, inSender);
			}
		}

		void HandleOtherSpecResult(MultiTopicOtherSpecifyData inData, int? inTopicID, int? inAnswerID, string inComment, object inSender)
		{
			// A missing ID becomes -1, the same key CallOtherSpec uses for a topic-level value.
			int topicID = inTopicID == null ? -1 : (int)inTopicID;
			int answerID = inAnswerID == null ? -1 : (int)inAnswerID;
			inData.SetValue(topicID, answerID, inComment);
			CurrSubjectAnswer.SetOtherSpecAnswersTopicChoices(inData);
			// After saving, the sender's display is updated. A check box is recoloured. A label
			// for a non-answer item is rewritten: in the grid every copy changes through
			// SetTopicLabelsText, otherwise this single label shows "text: value" and the panel is
			// relaid out.
			if (inSender is IButtonBase)
			{
				mOtherSpec.SetButtonColor(inData, inSender as IButtonBase);
			}
			else if (inSender is ILabel)
			{
				IAnswer answer = (inSender as ILabel).Tag as IAnswer;
				if (answer != null && answer.IsAnswer == false)
				{
					if (base.LogicQuestion.RenderAsTable)
					{
						SetTopicLabelsText(answer, inComment);
					}
					else
					{
						(inSender as ILabel).Control.Text = string.Format("{0}: {1}", GetITextAsHtml(answer), inComment);
						DoRelayout(null);
					}
				}
			}
		}

        void SetTopicLabelsText(IAnswer inTopic, string inValue)
        {
            List<ILabel> list;
            // Only other-specify items registered by HandleTopicOtherSpec are updated; each copy
            // shows the "[*] " prefix, the item's HTML text and the entered value.
            if(inTopic != null && inTopic.IsOtherSpecify && mGridTopicLabels.TryGetValue(inTopic.ID, out list))
            {
                string text = string.Format("[*] {0}: {1}", GetITextAsHtml(inTopic), inValue);
                foreach (ILabel label in list)
                {
                    label.Text = text;
                }
            }
        }

		protected override int ReArrangeAnswerPanel(RearrangeArgs inArgs)
		{
			return ReArrangeControls();
		}

		// ---------------------------------------------------------------------
		/// <summary>
		/// Repositions elements in answer panel
		/// </summary>
		private int ReArrangeControls()
		{
			// Returns the bottom pixel of the laid-out content, or -1 when nothing was placed. The
			// first pass refreshes other-specify colours or views from stored data for every
			// existing check box; the layout for the active mode follows.
			int bottom = -1;
			int top = 3;
			int currY = 0;

			Tag tag;
		    MultiTopicOtherSpecifyData otherSpecData = CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(mLogicQuestion);
            if (mRadioArrays != null)
            {
                for (int row = 0; row < Topics.Count; row++)
                {
                    if (mRadioArrays[row] != null)
                    {
                        for (int col = 0; col < mRadioArrays[row].Length; col++)
                        {
                            ICheckBox but = mRadioArrays[row][col] as ICheckBox;
                            if (but != null)
                            {
								tag = but.Tag as Tag;
								if (mLogicQuestion.RenderAsTable)
								{
									mOtherSpec.SetButtonColor(otherSpecData, but);
								}
								else
								{
									if (but.Checked)
									{
										mOtherSpec.ShowAndSetOtherSpec(otherSpecData, tag.Topic, tag.Answer, false, tag.Answer.IsOtherSpecify);
									}
								}
                            }
                        }
                    }
                }
            }

			if (mLogicQuestion.RenderAsTable)
			{
				if (mTableLayoutPanelWrapper != null)
				{
					// The wrapper and table are first sized to the full estimated width, with a
					// minimum height of 31 pixels per table row (5 rows give 155), so the table
					// lays out at that width.
					int maxHorizontalWidth = Math.Max(MaxWidth, mTableLayoutPanelWrapperWidth);
					mTableLayoutPanelWrapper.MaximumSize = new Size(maxHorizontalWidth, 0);
					mTableLayoutPanelWrapper.MinimumSize = new Size(maxHorizontalWidth, (mTableLayoutPanel.RowCount * 31) + SystemInformation.HorizontalScrollBarHeight + 3);
					mTableLayoutPanel.MaximumSize = new Size(maxHorizontalWidth, 0);
					mTableLayoutPanel.MinimumSize = new Size(maxHorizontalWidth, (mTableLayoutPanel.RowCount * 31));
				}
				else
				{
					mTableLayoutPanel.MaximumSize = new Size(MaxWidth, 0);
					mTableLayoutPanel.MinimumSize = new Size(MaxWidth, (mTableLayoutPanel.RowCount * 31));
				}
                mTableLayoutPanel.ReArrangeTable(this);
                ForceParamsColumns.HandleViews();
                ForceParamsRows.HandleViews();
				// After the table is arranged, the wrapper shrinks back to MaxWidth and is given
				// the table's real height plus a horizontal scroll bar and 3 pixels, so the wider
				// table scrolls inside it.
				if (mTableLayoutPanelWrapper != null)
				{
					mTableLayoutPanelWrapper.MaximumSize = new Size(MaxWidth, 0);
					mTableLayoutPanelWrapper.MinimumSize = new Size(MaxWidth, mTableLayoutPanel.Size.Height + SystemInformation.HorizontalScrollBarHeight + 3);
				}
				bottom = mTableLayoutPanelWrapper == null ? mTableLayoutPanel.Bottom : mTableLayoutPanelWrapper.Bottom;
			}
			else if (mLogicQuestion.RenderAsRankScale)
			{
				mRankScale.ReArrangeControls(MaxWidth);
				bottom = mRankScale.Bottom;
			}
			else if (mTopicPanels != null && mTopicPanels.Length > 0)
			{
				//refresh size
				List<int> invisible = InvisibleColumns;
				// Panel mode works in two passes: this one fixes widths so labels and check boxes
				// wrap at MaxWidth - 5, then the views are handled, and the second pass stacks
				// everything vertically using the resulting heights.
				for (int i = 0; i < mTopicPanels.Length; i++)
				{
					if (!InvisibleRows.Contains(Rows[i].Index))
					{
						mTopicPanels[i].Width = MaxWidth;
						if (mTopicLabels[i] != null)
						{
							mTopicLabels[i].AutoSize = true;
							mTopicLabels[i].MinimumSize = mTopicLabels[i].MaximumSize = new Size(MaxWidth - 5, 0);
						}
						if (!ExecutionProvider.NotSelectable(Rows[i]))
						{
							for (int j = 0; j < Columns.Count; j++)
							{
								Control but = mRadioArrays[i][j];
								if (but != null)
								{
									but.MinimumSize = but.MaximumSize = new Size(MaxWidth - 5, 0);
								}
							}
						}
					}
				}
                ForceParamsColumns.HandleViews();
                ForceParamsRows.HandleViews();
				int spacer = EffectiveAnswerSpace;
				for (int i = 0; i < mTopicPanels.Length; i++)
				{
					if (!InvisibleRows.Contains(Rows[i].Index))
					{
						tag = mTopicPanels[i].Tag as Tag;
						mTopicPanels[i].Top = top;
						// Content starts just below the topic label, or at 0 when the topic has no
						// label.
						int currTop = mTopicLabels[i] == null ? 0 : mTopicLabels[i].Bottom;
						int currRight = mTopicLabels[i] == null ? 0 : mTopicLabels[i].Right;
						if (ExecutionProvider.NotSelectable(Rows[i]))
						{
							mTopicPanels[i].Height = currTop + kTopicDiff;
						}
						else
						{
							// A topic's own other-specify box sits under its label and is as wide
							// as the label's right edge; the content below starts 5 pixels lower.
							if (tag.Topic.IsOtherSpecify)
							{
								IBeforeAfterTextBox tb = mOtherSpec.GetOtherSpecifyView(tag.Topic, null);
								tb.Width = currRight;
								tb.Top = currTop;
								mTopicPanels[i].Height = tb.Bottom;
								currTop = tb.Bottom + 5;
							}
							// Check boxes are stacked starting 5 pixels below, each step being its
							// height plus 5 plus the answer spacing. Example: label bottom 20 and
							// a 17-pixel box with no spacing put the first box at 25 and the next
							// at 47.
							currY = currTop + 5;
							for (int j = 0; j < Columns.Count; j++)
							{
								Tag radioTag;
								IControl radio = mRadioArrays[i][j] as IControl;
								if (radio != null)
								{
									radioTag = radio.Tag as Tag;
									bool visible = invisible.IndexOf(radioTag.Answer.Index) == -1;
									radio.Top = currY;
									if (visible)
									{
										currY += radio.Height + 5 + spacer;
										bottom = radio.Bottom;
										// A checked other-specify answer gets its text box just
										// below, indented 25 pixels and ending at the check box's
										// right edge.
										if (radio is ICheckBox && (radio as ICheckBox).Checked && radioTag.Answer.IsOtherSpecify)
										{
											IBeforeAfterTextBox otherSpecText = mOtherSpec.GetOtherSpecifyView(radioTag.Topic, radioTag.Answer);
											otherSpecText.Visible = true;
											otherSpecText.Top = currY;
											otherSpecText.Left = 25;
											otherSpecText.Width = radio.Width - otherSpecText.Left;
											currY += otherSpecText.Height + 5 + spacer;
											bottom = otherSpecText.Bottom;
										}
									}
								}
							}
							mTopicPanels[i].Height = currY;
						}

						// The comment link sits kTopicDiff below the last control, and the panel
						// grows to include it.
						if (base.LogicQuestion.ShowAddComment && !EffectiveFlip)
						{
							//comments
							mCommentLabels[i].Width = MaxWidth - 3;
							mCommentLabels[i].Top = currY + kTopicDiff;
							mTopicPanels[i].Height = mCommentLabels[i].Bottom;
						}

						// The next panel starts kTopicDiff below this one.
						top += mTopicPanels[i].Height + kTopicDiff;
						bottom = mTopicPanels[i].Bottom + kTopicDiff;
					}
				}
			}
			return bottom;
		}
		// ---------------------------------------------------------------------
		// On Rd_TextChanged - save data
		private void answerChanged(object sender, EventArgs e)
		{
			// Nothing is saved before rendering finishes, so filling in controls during Render
			// does not write back.
			if (mRendered)
			{
				CurrSubjectAnswer.AdditionalChoices = mAddtionalText;
				CurrSubjectAnswer.AdditionalComments = mAddtionalComments;
				ErrorMsg = string.Empty;
				OnAnswerUpdated();
			}
		}

		private void checkChanged(bool isChecked, TableLayoutPanelCellPosition pos, ICheckBox inCheckBox, List<int> inChoicesOrigOrder)
		{
			// Grid-mode exclusivity, using cell positions. The line scanned is the clicked row
			// when unflipped, or the clicked column when flipped, starting at index 1; cells that
			// are not check boxes are skipped.
			bool flip = EffectiveFlip;
			int length = flip ? mTableLayoutPanel.RowCount : mTableLayoutPanel.ColumnCount;
			Control c = inCheckBox.Control;
			Tag tag = inCheckBox.Tag as Tag;
			int index = Topics.IndexOf(tag.Topic);
		    // Clicking an exclusive answer unchecks every other box in its line and empties the
		    // topic's ID list. Example: unflipped, with the exclusive box at column 3 of row 2,
		    // columns 1, 2, 4 and on in row 2 are cleared. Clicking any other answer unchecks only
		    // the topic's checked exclusive boxes and removes their IDs.
		    if (mExclusiveChoices[index].Contains(c))
		    {
					// deselect all others
					for (int i = 1; i < length; i++)
					{
						ICheckBox checker = null;
						if (flip && i != pos.Row)
						{
							checker = mTableLayoutPanel.GetControlFromPosition(pos.Column, i) as ICheckBox;
						}
						else if (!flip && i != pos.Column)
						{
							checker = mTableLayoutPanel.GetControlFromPosition(i, pos.Row) as ICheckBox;
						}
						if (checker != null)
						{
						    checker.Checked = false;
						    checker.BackColor = Color.Transparent;
						}
					}
					inChoicesOrigOrder.Clear();
			}
			else
			{
				foreach (Control c2 in mExclusiveChoices[index])
				{
					ICheckBox checker = c2 as ICheckBox;
					if (checker != null && checker.Checked)
					{
					    checker.Checked = false;
					    checker.BackColor = Color.Transparent;
						inChoicesOrigOrder.Remove((checker.Tag as Tag).Answer.ID);
					}
				}
			}
			OnAnswerUpdated();
		}

		private void answerChanged_rankScale(bool inIsChanged, bool inIsChecked, ExtendedWrappingButton inChangedControl, IAnswer inSourceAnswer, IAnswer inDestinationAnswer)
		{
		    // Nothing happens before rendering. A drop onto an answer first opens the editor for
		    // other-specify answers and recolours the moved control. When no choice actually
		    // changed, nothing more is done.
		    if (!mRendered)
		    {
				return;
		    }
		    MultiTopicOtherSpecifyData newData = new MultiTopicOtherSpecifyData(mLogicQuestion);
			MultiTopicOtherSpecifyData data = CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(mLogicQuestion);
			if (inDestinationAnswer != null)
			{
				if (inDestinationAnswer.IsOtherSpecify)
				{
					CallOtherSpec(data, inChangedControl.Topic, inDestinationAnswer, inChangedControl);
				}
				mOtherSpec.SetButtonColor(data, inChangedControl);
			}
			if (!inIsChanged)
			{
				return;
			}
            // The old choices are read before the subject answer is reset and re-initialised, and
            // list starts as the moved topic's previous IDs.
            Choices<int[]> choices = GetSafeChoicesMultiIDs();
            ResetSubjectAnswer();
            CurrSubjectAnswer.InitChoicesMultiIDs(Topics.Count, GetTopicsOrder());
            CurrSubjectAnswer.ScaleID = LogicQuestion.ScaleID;
            CurrSubjectAnswer.TopicScaleID = mLogicQuestion.TopicScaleID;
            int currParam;
            int[] tempChoices = choices.GetProperChoice((Topic)inChangedControl.Topic, null, out currParam);
            List<int> list = tempChoices == null ? new List<int>() : new List<int>(tempChoices);
            Dictionary<int, global::SurveyToGo.PCQuestionsGUI.RankScale.TopicsDropControl> ddlTopics = mRankScale.ExclusiveChoices;
            // inDestinationAnswer must be non-null when inIsChecked is true, since its ID is read.
            // Dropping onto an exclusive target clears every other target for that topic. Dropping
            // elsewhere pulls the topic out of any exclusive target and drops those IDs.
            if (inIsChecked)
            {
                if (ddlTopics.Count > 0)
                {
                    if (ddlTopics.ContainsKey(inDestinationAnswer.ID))
                    {
                        mRankScale.RemoveAllButTopic(inChangedControl, inDestinationAnswer.ID);
                        list.Clear();
                    }
                    else
                    {
                        foreach (TopicsDropControl ddlTemp in ddlTopics.Values)
                        {
                            if (ddlTemp != null && ddlTemp.RemoveTopic(inChangedControl))
                            {
                                list.Remove(ddlTemp.Answer.ID);
                            }
                        }
                    }
                }
                list.Add(inDestinationAnswer.ID);
            }
            // Removing the source ID makes a move from one answer to another replace the old
            // choice.
            if (inSourceAnswer != null)
            {
                list.Remove(inSourceAnswer.ID);
            }
            Dictionary<int, List<int>> rankAnswers = mRankScale.getAnswerIDByTopicIndex();
            // With KeepClickOrder the moved topic takes the edited list and other topics keep
            // their stored order; otherwise each topic takes the rank control's answers for its
            // Index, or none.
            for (int i = 0; i < Topics.Count; i++)
            {
				int[] topicChoices;
				if (base.LogicQuestion.KeepClickOrder)
				{
					topicChoices = currParam == i ? list.ToArray() : choices.GetProperChoice(Topics[i], null);
				}
				else if (rankAnswers.ContainsKey(Topics[i].Index))
				{
					topicChoices = rankAnswers[Topics[i].Index].ToArray();
				}
				else
				{
					topicChoices = new int[0];
				}
				CurrSubjectAnswer.SetChoiceMultiID(Topics[i].Index, topicChoices);

				if (topicChoices != null && topicChoices.Length > 0)
				{
					// Only other-specify answers that are still chosen keep their text; text for
					// answers no longer chosen is not copied to the new data.
					foreach (int id in topicChoices)
					{
						Answer answer = Answers.FindByID(id);
						if (answer != null && answer.IsOtherSpecify)
						{
							newData.SetValue(Topics[i].ID, id, data.GetValue(Topics[i].ID, id));
						}
					}
				}
            }
            CurrSubjectAnswer.SetOtherSpecAnswersTopicChoices(newData);
            ErrorMsg = string.Empty;
            DoRelayout(null);
            OnAnswerUpdated();
		}

		private void answerChanged_Radio(object sender, EventArgs e)
		{
			// The handler runs only after rendering, and not while it is changing other boxes
			// itself. When an other-specify answer is checked, its editor opens before the choices
			// are rebuilt.
			if (mRendered && !mUpdatingAnswers)
			{
				ICheckBox radio = sender as ICheckBox;
				if (radio != null)
				{
				    Tag tag;
					MultiTopicOtherSpecifyData newData = new MultiTopicOtherSpecifyData(mLogicQuestion);
				    MultiTopicOtherSpecifyData data = CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(mLogicQuestion);
				    tag = radio.Tag as Tag;
					if (radio.Checked && tag.Answer.IsOtherSpecify)
					{
						//call smal edit to take data from the user
						CallOtherSpec(data, tag.Topic, tag.Answer, radio);
					}

					Choices<int[]> choices = GetSafeChoicesMultiIDs();
					Trace.WriteLine("");
					// The old state is traced, then the answer is reset and re-initialised; every
					// topic's choices are written again below from the snapshot or from the boxes.
					Trace.WriteLine("MultiTopicsMultiSelect: old MultiChoices: " + CurrSubjectAnswer.ToString().Replace(";", "; "));
					ResetSubjectAnswer();
					CurrSubjectAnswer.InitChoicesMultiIDs(Topics.Count, GetTopicsOrder());
					CurrSubjectAnswer.ScaleID = LogicQuestion.ScaleID;
					CurrSubjectAnswer.TopicScaleID = mLogicQuestion.TopicScaleID;

					// =========================================================
					Control[] arr;
					// list starts with this topic's stored IDs in click order, and currParam
					// receives the topic's choice position.
					List<int> list;
					bool isChecked = radio != null && radio.Checked;
					Control origCheck = radio.Control;
					int currParam;
					int[] tempChoices = choices.GetProperChoice(tag.Topic, null, out currParam);
					list = tempChoices == null ? new List<int>() : new List<int>(tempChoices);

					if (mLogicQuestion.RenderAsTable)
					{
						// The grid recolours the clicked cell and applies exclusivity through
						// checkChanged; either way the clicked answer is added to or removed from
						// the list.
						mOtherSpec.SetButtonColor(data, radio);
						
						TableLayoutPanelCellPosition pos = mTableLayoutPanel.GetCellPosition(origCheck);
						
						if (isChecked)
						{
							if (mHasExclusiveChoices)
							{
							    checkChanged(isChecked, pos, radio, list);
							}
							list.Add(tag.Answer.ID);
						}
						else
						{
							list.Remove(tag.Answer.ID);
						}
					}
					else
					{
						if (isChecked)
						{
						    if (mHasExclusiveChoices)
						    {
							    //find index of topic
							    int index = Topics.IndexOf(tag.Topic);
                                // Panel mode does the same through mRadioArrays: an exclusive
                                // answer unchecks every other box of the topic and empties the
                                // list, while any other answer unchecks only checked exclusive
                                // boxes and drops their IDs.
                                List<Control> items = mExclusiveChoices[index];
                                if (items.Contains(origCheck))
                                {
                                    // if this is exclusive, uncheck all other choices
                                    foreach (Control rad in mRadioArrays[index])
                                    {
                                        ICheckBox checker = rad as ICheckBox;
                                        if (checker != null && checker != radio)
                                        {
                                            checker.Checked = false;
                                        }
                                    }
                                    list.Clear();
                                }
                                else
                                {
                                    // if this is other item - uncheck all exclusive
                                    foreach (Control c in items)
                                    {
                                        ICheckBox checker = c as ICheckBox;
                                        if (checker != null && checker.Checked)
                                        {
                                            checker.Checked = false;
                                            list.Remove((checker.Tag as Tag).Answer.ID);
                                        }
                                    }
                                }
						    }
							list.Add(tag.Answer.ID);
						}
						else
						{
							list.Remove(tag.Answer.ID);
						}
					}
					
					// Check-all handling changes other boxes, so the guard stays set until it
					// ends.
					mUpdatingAnswers = true;
					Answer clickedAnswer = tag.Answer;
					arr = mRadioArrays[Topics.IndexOf(tag.Topic)];
					// Checking a check-all answer checks every selectable box of the topic and
					// adds their IDs; unchecking it clears them all. Example: answers A, B, C and
					// All; checking All selects all four.
					if (clickedAnswer.IsCheckAll)
					{
						foreach (Control c in arr)
						{
							ICheckBox checkBox = c as ICheckBox;
							if (checkBox != null)
							{
								Answer ans = (checkBox.Tag as Tag).Answer;
								if (ans != null && !ExecutionProvider.NotSelectable2((checkBox.Tag as Tag).Topic, ans))
								{
									checkBox.Checked = isChecked;
									if (isChecked)
									{
										if (!list.Contains(ans.ID))
										{
											list.Add(ans.ID);
										}
									}
									else
									{
										list.Remove(ans.ID);
									}
									if (mLogicQuestion.RenderAsTable)
									{
										mOtherSpec.SetButtonColor(data, checkBox);
									}
								}
							}
						}
					}
					else if (isChecked)
					{
						// Checking the last remaining ordinary box also checks the check-all
						// answers.
						bool checkedAll = true;
						foreach (Control c1 in arr)
						{
							ICheckBox checkBox = c1 as ICheckBox;
							if (checkBox != null)
							{
								Answer ans = (checkBox.Tag as Tag).Answer;
								checkedAll &= ans.IsCheckAll || checkBox.Checked;
							}
						}

						if (checkedAll)
						{
							foreach (Control c in arr)
							{
								ICheckBox checkBox = c as ICheckBox;
								if (checkBox != null)
								{
									Answer ans = (checkBox.Tag as Tag).Answer;
									if (ans.IsCheckAll)
									{
										checkBox.Checked = true;
										if (!list.Contains(ans.ID))
										{
											list.Add(ans.ID);
										}

										if (mLogicQuestion.RenderAsTable)
										{
											mOtherSpec.SetButtonColor(data, checkBox);
										}
									}
								}
							}
						}
					}
					else
					{
						// Unchecking any box also clears the check-all answers of that topic.
						foreach (Control c in arr)
						{
							ICheckBox checkBox = c as ICheckBox;
							if (checkBox != origCheck && checkBox != null)
							{
								Answer ans = (checkBox.Tag as Tag).Answer;
								if (ans.IsCheckAll)
								{
									checkBox.Checked = false;
								    checkBox.BackColor = Color.Transparent;
									list.Remove(ans.ID);
								}
							}
						}
					}
					mUpdatingAnswers = false;
					// =========================================================

					for (int i = 0; i < Topics.Count; i++)
					{
					    // Every topic is rebuilt, and a topic's own other-specify value is carried
					    // over when present. With KeepClickOrder only the clicked topic takes the
					    // edited list and the rest keep their stored order; otherwise the IDs of
					    // checked boxes are taken in answer order.
					    Topic topic = Topics[i];
						if (topic.IsOtherSpecify && data.HasTopicValue(topic.ID))
						{
							newData.SetTopicValue(topic.ID, data.GetTopicValue(topic.ID));
						}
						int[] topicChoices;
						if (base.LogicQuestion.KeepClickOrder)
						{
							topicChoices = currParam == topic.Index ? list.ToArray() : choices.GetProperChoice(topic, null);
						}
						else
						{
							List<int> checkedIDs = new List<int>();
							arr = mRadioArrays[i];
							if (arr != null)
							{
								for (int j = 0; j < arr.Length; j++)
								{
									ICheckBox answerCheckBox = arr[j] as ICheckBox ;
									if (answerCheckBox != null && answerCheckBox.Checked)
									{
										tag = answerCheckBox.Tag as Tag;
										checkedIDs.Add(tag.Answer.ID);
									}
								}
							}
							topicChoices = checkedIDs.ToArray();
						}
						CurrSubjectAnswer.SetChoiceMultiID(topic.Index, topicChoices);

						// In the grid, other-specify text survives only for answers that are still
						// chosen and is saved as a whole afterwards; panel mode refreshes each
						// topic's views and saves through the helper.
						if (mLogicQuestion.RenderAsTable)
						{
							if (topicChoices != null && topicChoices.Length > 0)
							{
								foreach (int id in topicChoices)
								{
									Answer answer = Answers.FindByID(id);
									if (answer != null)
									{
										if (answer.IsOtherSpecify)
										{
											newData.SetValue(topic.ID, id, data.GetValue(topic.ID, id));
										}
										if (topic.IsOtherSpecify)
										{
											newData.SetTopicValue(topic.ID, data.GetTopicValue(topic.ID));
										}
									}
								}
							}
						}
						else
						{
							mOtherSpec.ShowAndSetOtherSpec(data, topic, null, false, true);
						}
					}
					if (mLogicQuestion.RenderAsTable)
					{
					    CurrSubjectAnswer.SetOtherSpecAnswersTopicChoices(newData);
					}
					else
					{
						mOtherSpec.SaveOtherSpecAnswers();
					}
					Trace.WriteLine("MultiTopicsMultiSelect: New MultiChoices: " + CurrSubjectAnswer.ToString().Replace(";", "; "));
				}
				// The error text is cleared and the update reported for any click after rendering;
				// panel mode also relayouts because text boxes may appear or disappear.
				ErrorMsg = string.Empty;
				if (!mLogicQuestion.RenderAsTable)
				{
					DoRelayout(null);
				}
				OnAnswerUpdated();
			}
		}


		protected override void UpdateErrorMsgNew()
		{
			// Runs only when the answer is not yet valid. When other-specify input is complete,
			// the generic topics message is shown, replaced by the select-between message with
			// RangeMin and RangeMax when ranges fail; otherwise the other-specify error is shown.
			if (!WasAnsweredCorrectly)
			{
				eOtherSpecifyError errorType;
				IAnswer specAnswer;
				if (MultiTopicOtherSpecifyHandler.AllRequiredOtherSpecProvided(this, InvisibleTopicIndices, out specAnswer, out errorType))
				{
					ErrorMsg = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsErrMsgAnswerTopics);

					if (!ValidateRanges())
					{
						ErrorMsg = string.Format(UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsErrMsgTopicsSelectBetween), RangeMin, RangeMax);
					}
				}
				else
				{
					ErrorMsg = UIHelper.GetOtherSpecErrorMessage(this, specAnswer, errorType);
				}
			}
		}

		bool ValidateRanges()
		{
			// Choices are read in topic order, and counter serves as the topic index for each
			// array.
			int[][] arrs = CurrSubjectAnswer.GetChoicesMultiIDs().GetSortedData(Topics, null);
			bool answered = true;
		    int counter = 0;
			int globalItems = int.MaxValue;
			Topic t;
			foreach (int[] arr in arrs)
			{
				t = Topics.GetTopicByIndex(counter);

				// A visible, selectable topic without other-specify and with no choices fails the
				// question and forces the item count to 0.
				if ( arr == null && t != null && !t.IsOtherSpecify && InvisibleTopicIndices.IndexOf( counter ) == -1 && Array.IndexOf( UnselecableTopicIndices, counter ) == -1 )
				{
					answered = false;
					globalItems = 0;
					break;
				}
				else if (arr != null)
				{
					// globalItems becomes the smallest number of choices in any answered topic,
					// but a single exclusive choice does not lower it. Example: topics with 2 and
					// 3 choices and RangeMin 2 pass; a topic with one ordinary choice gives 1 and
					// fails.
					if (arr.Length == 1)
					{
						Answer answer = Answers.FindByID(arr[0]);
						if (answer == null || !answer.IsExclusive)
						{
							globalItems = Math.Min(globalItems, 1);
						}
					}
					else
					{
						globalItems = Math.Min(globalItems, arr.Length);
					}
				}
				counter++;
			}
			// When every topic is empty or unanswered without failing, globalItems stays
			// int.MaxValue and the minimum check passes. RunAsDimensions skips the unanswered
			// check, but a failing topic has already set the count to 0.
			return 
				(Survey.RunAsDimensions || answered) && 
				globalItems >= RangeMin &&
				CurrSubjectAnswer.HighestNumOfMultiChoices <= RangeMax;
		}

	    /// <summary>
		/// Property that determines whether question was answered as required. This property should be overriden
		/// by each GUI control depending on the type of question answers
		/// </summary>
		protected override bool SpecificWasAnsweredCorrectly
		{
			get
			{
				eOtherSpecifyError errorType;
				IAnswer specAnswer;
				// Questions with no answers or topics, or that allow null, pass at once; otherwise
				// both ranges and required other-specify text must hold.
				return IsQuestionWithNoAnswersTopics || AllowNull
                    || (ValidateRanges() && MultiTopicOtherSpecifyHandler.AllRequiredOtherSpecProvided(this, InvisibleTopicIndices, out specAnswer, out errorType));
			}
		}

		protected override bool SpecificAllRequiredOtherSpecProvided(out IAnswer outAnswer, out eOtherSpecifyError outError)
		{
			return MultiTopicOtherSpecifyHandler.AllRequiredOtherSpecProvided(this, InvisibleTopicIndices, out outAnswer, out outError);
		}

		void clickLabel_Click(object sender, EventArgs e)
		{
			LinkLabel control = sender as LinkLabel;
			if (control != null)
			{
			    // The link's Tag is the slot whose comment will be edited; it is remembered for
			    // SetAnswerComment before the editor opens with the current comment.
			    int index = (int)control.Tag;
                pcEmuSmallCommentIdx = index;
				OnSmallEditClick(sender, mAddtionalComments[index], RTL, string.Empty);
			}
		}
		
		void mTableLayoutPanel_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
		{
			// Borders and cell backgrounds come from the shared grid painter, using the brushes
			// and pens from InitRenderTable.
			QuestionMultiTopics.PaintTableLayoutBorders(mLogicQuestion, mTableLayoutPanel, mBrushes, mBorders, e);
		}
    }
}
