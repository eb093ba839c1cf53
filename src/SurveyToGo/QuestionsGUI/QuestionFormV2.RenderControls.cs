/*
 * Builds the controls for one survey page and handles the form's cancel, submit and filter
 * commands. RenderControls first builds a table when the render mode needs one, then walks every
 * question on the page. For each question it decides whether to show it, creates and renders a
 * QuestionControl, and places it in one of three layouts: a plain vertical stack, a fixed table,
 * or a SuperGrid whose rows are chapter iterations and whose columns are questions. A column/row
 * cursor moved by AdvanceIndex decides where each table cell goes. Grid cells sit inside "Wrapper"
 * panels that follow their child's height, and ReArrangeHeights uses that tag to resize them
 * later. Submit and filter run on a one-shot 200 ms timer instead of running at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic.Net20;
using System.Drawing;
using System.Net20;
using System.Windows.Forms;
using HtmlRenderer;
using SurveyToGo;
using SurveyToGo.ControlLib.Pocket;
using static SurveyToGo.ControlLib.Pocket.FontLib;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.PCQuestionsGUI;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.Controls;
using SurveyToGo.Pocket.Forms;
using SurveyToGo.Pocket.FormsV2;
using SurveyToGo.Resources;
using SurveyToGo.UserLogic;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.QuestionsGUI
{
	public partial class QuestionFormV2 : BaseForm, ISTGForm, IUIMgr, IExecutionProvider
	{
		/// <summary>
		/// Page-level flags (hideNavBack, outHideShowAttach, outTakeScreenshot) are only OR-ed to
		/// true inside the loop, so any single shown question can set them. Focus entry and the
		/// chapter label are done only for the primary screen.
		/// </summary>
		static void RenderControls(RenderSettings inSettings, int inMaxQuestionHeight, ref bool hideNavBack, out string outLabelChapterText, out QuestionControl outAutoShowAttachmentsControl, out bool outHideShowAttach, out bool outIsSuperGrid, out bool outTakeScreenshot)
		{
			outAutoShowAttachmentsControl = null;
			outHideShowAttach = false;
			outLabelChapterText = null;
			outTakeScreenshot = false;
			QuestionControl ques = null;
			QuestionControl quesFirst = null;
			inSettings.ParentPanel.AutoScroll = true;
			Panel panel = null;
			int tabIdx = 0;
			outIsSuperGrid = inSettings.RenderMode == eRenderMode.SuperGrid;
			// In SuperGrid, column 0 holds the iteration row labels and row 0 holds the column
			// headers, so the cursor starts at cell (1,1); other modes start at (0,0).
			int tableColIdx = (outIsSuperGrid) ? 1 : 0;
			int tableRowIdx = (outIsSuperGrid) ? 1 : 0;
			bool hasTotalTop = false;
			bool hasTotalBottom = false;
			RenderGridParams gridParams = null;
			switch (inSettings.RenderMode)
			{
			case eRenderMode.Table:
				QuestionFormV2.CreateTableFlowPanel(inSettings);
				break;
			case eRenderMode.SuperGrid:
				// The first original question is passed as the chapter header; its entered
				// iterations decide the grid's rows.
				QuestionFormV2.CreateTableFlowPanelSuperGrid(inSettings, inSettings.QuestionsOrig[0], out gridParams, out hasTotalTop, out hasTotalBottom);
				if (hasTotalTop)
				{
					// A top totals row sits under the header, so data starts one row lower, e.g.
					// at row 2 instead of row 1.
					tableRowIdx++;
				}
				break;
			case eRenderMode.Regular:
				break;
			}
			inSettings.PocketSurvey.SendRenderCurrPage();
			bool visibleChapterInterrupt = false;
			foreach (ExecuteQuestion execQuestion in inSettings.QuestionsAll)
			{
				PocketQuestion orig = execQuestion as PocketQuestion;
				// On a secondary screen the question is swapped for its extend-screen copy in
				// inSettings.LanguageID, while orig is kept for the visibility checks below.
				PocketQuestion que = ((!inSettings.IsPrimary) ? ((PocketQuestion)orig.GetExtendScreenExecuteQuestion(inSettings.LanguageID)) : orig);
				outTakeScreenshot = (outTakeScreenshot || (que.IsChapterIntro && que.LogicChapter.SilentScreenshot));
				bool shouldAdvance = false;
				bool shouldRender = QuestionFormV2.ShowQuestion(inSettings, que, outIsSuperGrid, out shouldAdvance);
				if (!shouldRender)
				{
					if (outIsSuperGrid && shouldAdvance)
					{
						// A hidden cell still takes up its grid cell when the question is visible
						// or was shown in some iteration. This keeps later questions under the
						// columns built for them.
						if (orig.EffectiveVisible || inSettings.IsQuestionDisplayedInAnyIteration(orig.ID))
						{
							QuestionFormV2.AdvanceIndex(inSettings, outIsSuperGrid, que, ref tableColIdx, ref tableRowIdx);
						}
					}
					continue;
				}
				// Once a chapter intro has been placed in the SuperGrid, any later chapter intro
				// is skipped.
				if (outIsSuperGrid && visibleChapterInterrupt && orig.IsChapterIntro)
				{
					continue;
				}
				int columnWidth = QuestionFormV2.GetColumnWidth(inSettings, que.IsChapterIntro, tableColIdx);
				// Questions with attachment text go into the page attachment list, on the primary
				// screen or when the question allows attachments on the extended screen. Questions
				// with HasAttachments are added in any case.
				if (((inSettings.IsPrimary || que.LogicQuestion.EffectiveExtendScreenShowAttachments) && que.LogicQuestion.Attachments != null && que.LogicQuestion.Attachments != string.Empty) || que.HasAttachments)
				{
					inSettings.Form.mPageAttachmentQuestions.Add(que);
				}
				outHideShowAttach = (que.LogicQuestion.DoNotShowShowAttachButton || outHideShowAttach);
				outTakeScreenshot = (outTakeScreenshot || que.LogicQuestion.SilentScreenshot);
				hideNavBack = (que.LogicQuestion.HideNavBack || hideNavBack);
				QuestionControl controlQues = new QuestionControl(que, inSettings.Form, inSettings);
				controlQues.BackColor = inSettings.Form.pBaseForm.BackColor;
				// In Regular mode the control starts at the previous separator's bottom. In the
				// table modes panel stays null, so Y is 0 and the table does the placement.
				controlQues.Bounds = new Rectangle(0, (panel != null) ? panel.Bottom : 0, columnWidth, inSettings.Form.GetMaxQuestionHeight());
				controlQues.Init(inSettings.PocketSurvey.PCProps, (inSettings.QuestionFont != null) ? inSettings.QuestionFont : PCQuestionFonts.Tahoma975Bold, (inSettings.InstructionFont != null) ? inSettings.InstructionFont : PCInstructionFonts.Tahoma975Bold, (inSettings.ErrorFont != null) ? inSettings.ErrorFont : PCQuestionFonts.Tahoma925UnderLine);
				orig.SetFonts(null, inSettings.AnswerFont, inSettings.TopicFont);
				// Answer, keyboard and height events are wired only for the primary screen's
				// controls.
				if (inSettings.IsPrimary)
				{
					controlQues.QuestionAnswered += question_Answered;
					controlQues.ShowKeyboard += inSettings.Form.quesControl_ShowKeyboard;
					controlQues.HeightChanged += quesControl_HeightChanged;
					controlQues.PocketQuestion.AnswersUpdated += inSettings.Form.question_UpdateAnswered_DisableAutoAdvance;
					if (inSettings.PocketSurvey.Survey.ExtendScreenEnable)
					{
						controlQues.PocketQuestion.AnswersUpdated += inSettings.Form.question_UpdateAnswered;
					}
					// Numeric questions that feed a top or bottom total recompute the grid totals
					// each time their answers change.
					if (controlQues.PocketQuestion.QuestionType == eQuestionType.eqtNumeric && (controlQues.PocketQuestion.LogicQuestion.ShowTotalNumeric || controlQues.PocketQuestion.LogicQuestion.ShowTotalNumericBottom))
					{
						controlQues.PocketQuestion.AnswersUpdated += inSettings.CalculateSuperGridNumericTotal;
					}
				}
				controlQues.TabStop = false;
				inSettings.QuestionControls.Add(controlQues);
				// Only real questions use up a tab position; eqtNoQuestion items keep TabIndex at
				// its default.
				if (que.QuestionType != eQuestionType.eqtNoQuestion)
				{
					controlQues.TabIndex = tabIdx++;
				}
				switch (inSettings.RenderMode)
				{
				case eRenderMode.Table:
					inSettings.TablePanel.Controls.Add(controlQues, tableColIdx, tableRowIdx);
					QuestionFormV2.AdvanceIndex(inSettings, outIsSuperGrid, que, ref tableColIdx, ref tableRowIdx);
					break;
				case eRenderMode.SuperGrid:
					if (que.IsChapterIntro)
					{
						visibleChapterInterrupt = true;
						inSettings.ParentPanel.Controls.Add(controlQues);
						// Moves the intro just ahead of the child that was last before it.
						// ReArrangeHeights stacks children in collection order, so this places the
						// intro above that child, for example the grid table.
						inSettings.ParentPanel.Controls.SetChildIndex(controlQues, inSettings.ParentPanel.Controls.Count - 2);
					}
					else
					{
						QuestionFormV2.WrapAndAddControl(inSettings, controlQues, tableColIdx, tableRowIdx, gridParams.CellAlignment, false);
						QuestionFormV2.AdvanceIndex(inSettings, outIsSuperGrid, que, ref tableColIdx, ref tableRowIdx);
					}
					break;
				case eRenderMode.Regular:
				default:
					inSettings.ParentPanel.Controls.Add(controlQues);
					break;
				}
				bool autoShowAttachments;
				if (!inSettings.IsPrimary)
				{
					// Renders using the extend-screen language, then restores the survey's prior
					// language so the primary screen's texts stay unchanged.
					int priorLanguageID = que.Survey.CurrentLanguageID;
					que.Survey.SetCurrentLanguageByID(inSettings.LanguageID);
					controlQues.Render(out autoShowAttachments);
					que.Survey.SetCurrentLanguageByID(priorLanguageID);
				}
				else
				{
					controlQues.Render(out autoShowAttachments);
					if (inSettings.PocketSurvey.IsReadOnly(que))
					{
						controlQues.Enabled = false;
					}
				}
				// Grid cells sit in wrapper panels. Each wrapper is resized to its rendered
				// control, and the control is anchored by the grid alignment. Chapter intros sit
				// directly on ParentPanel and are skipped here.
				if (outIsSuperGrid && controlQues.Parent != inSettings.ParentPanel && controlQues.Parent != null)
				{
					controlQues.Parent.Size = controlQues.Size;
					controlQues.Anchor = QuestionFormV2.GetStyle(gridParams.CellAlignment);
				}
				// Only the first control that asks to show its attachments automatically is
				// reported.
				if (autoShowAttachments && outAutoShowAttachmentsControl == null)
				{
					outAutoShowAttachmentsControl = controlQues;
				}
				// ques keeps the first real question and quesFirst the first rendered control of
				// any kind. ques is preferred when focus is entered below.
				if (ques == null && que.QuestionType != eQuestionType.eqtNoQuestion)
				{
					ques = controlQues;
				}
				if (quesFirst == null)
				{
					quesFirst = controlQues;
				}
				if (inSettings.RenderMode == eRenderMode.Regular)
				{
					// The separator is 1x9 and starts one pixel above the control's bottom, so its
					// Bottom is control bottom + 8. The next control therefore starts 8 px lower.
					panel = new Panel();
					panel.TabStop = false;
					panel.BackColor = Color.Transparent;
					panel.Bounds = new Rectangle(0, controlQues.Bottom - 1, 1, 9);
					panel.Text = "separator";
					panel.Visible = true;
					inSettings.ParentPanel.Controls.Add(panel);
					if (controlQues.Bottom > inSettings.ParentPanel.Height)
					{
						quesFirst.Width = columnWidth;
					}
				}
			}
			// Once every control exists, the total cells are filled a first time with a null
			// sender.
			if (hasTotalTop || hasTotalBottom)
			{
				inSettings.CalculateSuperGridNumericTotal(null, System.EventArgs.Empty);
			}
			// The last separator has nothing after it, so it is removed and disposed.
			if (panel != null)
			{
				inSettings.ParentPanel.Controls.Remove(panel);
				panel.Dispose();
			}
			// A secondary screen stops here, so focus is never entered from it.
			if (!inSettings.IsPrimary)
			{
				return;
			}
			// Errors from Enter are swallowed. The chapter label is set only in the fallback
			// branch, so it stays null when a real question was entered.
			try
			{
				if (ques != null && ques.PocketQuestion != null)
				{
					ques.PocketQuestion.Enter();
				}
				else if (quesFirst != null && quesFirst.PocketQuestion != null)
				{
					quesFirst.PocketQuestion.Enter();
					outLabelChapterText = ((quesFirst.PocketQuestion.Chapter != null) ? quesFirst.PocketQuestion.Chapter.GetChapterFullPath() : string.Empty);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// A question gets a grid column when it is not a chapter intro, not silent and not marked
		/// never-shown. It must also be visible (checked only when the flag is true) or shown in
		/// some iteration. On a secondary screen it must also be extend-enabled and categorical.
		/// With the flag false, a visible question never shown in any iteration returns false.
		/// </summary>
		private static bool ShowQuestionInGrid(RenderSettings inSettings, ExecuteQuestion inQues, bool inDoesQuestionEffectivelyKnowIfRulesVisible)
		{
			return (!inQues.IsChapterIntro && !inQues.IsSilent && !inQues.QuestionWillNeverBeShown && ((inDoesQuestionEffectivelyKnowIfRulesVisible && inQues.EffectiveVisible) || inSettings.IsQuestionDisplayedInAnyIteration(inQues.ID)) && (inSettings.IsPrimary || (inQues.LogicQuestion.EffectiveExtendScreenEnable && inQues.LogicQuestion.IsCategorical)));
		}

		/// <summary>
		/// The base rule is visibility plus the screen check. In SuperGrid, chapter intros keep
		/// that result but never move the cursor. Other questions are hidden and do not move the
		/// cursor when their preset iteration was not entered or they fail the grid test.
		/// </summary>
		private static bool ShowQuestion(RenderSettings inSettings, PocketQuestion inQuestion, bool inIsSuperGrid, out bool outShouldAdvance)
		{
			bool show = inQuestion.EffectiveVisible && (inSettings.IsPrimary || (inQuestion.LogicQuestion.EffectiveExtendScreenEnable && inQuestion.LogicQuestion.IsCategorical));
			outShouldAdvance = true;
			if (inIsSuperGrid)
			{
				if (inQuestion.IsChapterIntro)
				{
					outShouldAdvance = false;
				}
				else if (!inQuestion.EnteredIterations.Contains(inQuestion.PreSetIterationValue) || !QuestionFormV2.ShowQuestionInGrid(inSettings, inQuestion, true))
				{
					show = (outShouldAdvance = false);
				}
			}
			return show;
		}

		/// <summary>
		/// With table layout or SuperGrid, the cursor fills rows left to right, e.g. with 3 columns
		/// in SuperGrid (2,1) becomes (1,2). Otherwise it fills columns top to bottom, e.g. with 4
		/// rows (0,3) becomes (1,0).
		/// </summary>
		private static void AdvanceIndex(RenderSettings inSettings, bool inIsSuperGrid, PocketQuestion inQuestion, ref int tableColIdx, ref int tableRowIdx)
		{
			if (inSettings.PocketSurvey.GetPCProp(ePCInstancePropFlags.IsTableLayout) || inIsSuperGrid)
			{
				tableColIdx++;
				if (tableColIdx == inSettings.TablePanel.ColumnCount)
				{
					tableColIdx = ((inIsSuperGrid) ? 1 : 0);
					tableRowIdx++;
				}
				return;
			}
			tableRowIdx++;
			if (tableRowIdx == inSettings.TablePanel.RowCount)
			{
				tableRowIdx = ((inIsSuperGrid) ? 1 : 0);
				tableColIdx++;
			}
		}

		/// <summary>
		/// A SuperGrid data cell gets its column's percentage of the question width minus a 20 px
		/// margin, e.g. 800 px at 25% gives 180. The column style for inTableColIdx must already
		/// exist.
		/// </summary>
		private static int GetColumnWidth(RenderSettings inSettings, bool inIsChapterIntro, int inTableColIdx)
		{
			if (inSettings.RenderMode == eRenderMode.SuperGrid && !inIsChapterIntro)
			{
				return (int)(QuestionFormV2.GetQuestionWidth(inSettings) * inSettings.TablePanel.ColumnStyles[inTableColIdx].Width / 100f) - 20;
			}
			return QuestionFormV2.GetQuestionWidth(inSettings);
		}

		/// <summary>
		/// Center and any value not listed map to Left. inControl_SizeChanged treats Left as
		/// vertical centring.
		/// </summary>
		private static AnchorStyles GetStyle(eRenderGridAlignment inAlign)
		{
			AnchorStyles anchorStyles = AnchorStyles.Left;
			switch (inAlign)
			{
			case eRenderGridAlignment.Bottom:
				anchorStyles = AnchorStyles.Bottom;
				break;
			case eRenderGridAlignment.Top:
				anchorStyles = AnchorStyles.Top;
				break;
			case eRenderGridAlignment.Center:
				anchorStyles = AnchorStyles.Left;
				break;
			}
			return anchorStyles;
		}

		/// <summary>
		/// Header wrappers take the label's size at once, while data wrappers are resized after
		/// Render. The "Wrapper" tag is how ReArrangeHeights finds them.
		/// </summary>
		private static void WrapAndAddControl(RenderSettings inSettings, Control inControl, int inColIndex, int inRowIndex, eRenderGridAlignment inAlign, bool inIsHeader)
		{
			Panel panel = new Panel();
			if (inIsHeader)
			{
				panel.Size = inControl.Size;
			}
			inControl.Anchor = QuestionFormV2.GetStyle(inAlign);
			panel.Controls.Add(inControl);
			panel.Dock = DockStyle.Fill;
			panel.Tag = "Wrapper";
			inControl.SizeChanged += new EventHandler(inControl_SizeChanged);
			inSettings.TablePanel.Controls.Add(panel, inColIndex, inRowIndex);
		}

		/// <summary>
		/// The wrapper's height follows its child. Only numeric-total labels (Tag true) are moved
		/// vertically: Left centres them, e.g. a 40 px wrapper and a 20 px label give Top 10. Any
		/// exception is swallowed.
		/// </summary>
		private static void inControl_SizeChanged(object sender, EventArgs e)
		{
			try
			{
				Control control = sender as Control;
				if (control != null)
				{
					control.Parent.Height = control.Height;
					if (control is ILabel && control.Tag is bool && (bool)control.Tag)
					{
						switch (control.Anchor)
						{
						case AnchorStyles.Left:
							control.Top = (control.Parent.Height - control.Height) / 2;
							break;
						case AnchorStyles.Top:
							control.Top = 0;
							break;
						case AnchorStyles.Bottom:
							control.Top = control.Parent.Height - control.Height;
							break;
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// One-shot timer: it is disabled and disposed before the attachments are shown.
		/// </summary>
		private void t_ShowAttachments(object sender, EventArgs e)
		{
			(sender as Timer).Enabled = false;
			(sender as Timer).Dispose();
			if (this.mShowAttachmentsControl != null)
			{
				this.mShowAttachmentsControl.ShowAttachments();
			}
		}

		/// <summary>
		/// Rows are the count of visible questions divided by NumOfColumns, rounded up, e.g. 7
		/// visible in 3 columns gives 3 rows. FixedSize stops the table from adding cells beyond
		/// this.
		/// </summary>
		private static void CreateTableFlowPanel(RenderSettings inSettings)
		{
			inSettings.TablePanel = new TableLayoutPanel();
			inSettings.TablePanel.Location = new Point(0, 0);
			inSettings.TablePanel.AutoSize = true;
			inSettings.TablePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			inSettings.TablePanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
			int numOfColumns = inSettings.PocketSurvey.PCProps.NumOfColumns;
			inSettings.TablePanel.ColumnCount = numOfColumns;
			int visibleCount = 0;
			foreach (ExecuteQuestion orig in inSettings.QuestionsOrig)
			{
				PocketQuestion pocketQuestion = (PocketQuestion)orig;
				if (pocketQuestion.EffectiveVisible)
				{
					visibleCount++;
				}
			}
			int rowCount = (int)Math.Ceiling((float)visibleCount / inSettings.PocketSurvey.PCProps.NumOfColumns);
			inSettings.TablePanel.RowCount = rowCount;
			inSettings.ParentPanel.Controls.Add(inSettings.TablePanel);
		}

		/// <summary>
		/// Rows are a header row plus one per iteration entered for the current parent iteration,
		/// plus optional top and bottom total rows. Columns are a row-label column plus one per
		/// question passing ShowQuestionInGrid(false). Width percentages come from RenderGridParams
		/// and are scaled so they add up to 100.
		/// </summary>
		private static void CreateTableFlowPanelSuperGrid(RenderSettings inSettings, ExecuteQuestion inChapterHeader, out RenderGridParams outGridParams, out bool outHasNumericTotalsTop, out bool outHasNumericTotalsBottom)
		{
			int totalWidthPercentage = 0;
			float widthFactor = 1f;
			List<ExecuteQuestion> questions = inSettings.QuestionsOrig;
			// The first question after the chapter header supplies the formatting for the row
			// labels.
			PocketQuestion firstQuestion = (PocketQuestion)questions[1];
			LinkedHashSet<string> enteredIterationsForCurrentParentIteration = inChapterHeader.EnteredIterationsForCurrentParentIteration;
			int count = enteredIterationsForCurrentParentIteration.Count + 1;
			int columnCount = 1;
			int idx = 0;
			int rowOffset = 0;
			outHasNumericTotalsTop = false;
			outHasNumericTotalsBottom = false;
			Dictionary<int, float> columnWidths = new Dictionary<int, float>();
			RightToLeft rightToLeft = (inChapterHeader.LogicQuestion.EffectiveRTL ? RightToLeft.Yes : RightToLeft.No);
			// Takes questions from index 1 until an ID repeats, so a list that repeats per
			// iteration gives one copy of each, e.g. IDs 5,6,5,6 give 5,6.
			if (inSettings.PocketSurvey.Survey.RunAsDimensions)
			{
				int questionIdx = 1;
				HashSet20<int> addedIDs = new HashSet20<int>();
				questions = new List<ExecuteQuestion>();
				while (questionIdx < inSettings.QuestionsOrig.Count)
				{
					if (addedIDs.Contains(inSettings.QuestionsOrig[questionIdx].ID))
					{
						break;
					}
					questions.Add(inSettings.QuestionsOrig[questionIdx]);
					addedIDs.Add(inSettings.QuestionsOrig[questionIdx].ID);
					questionIdx++;
				}
			}
			foreach (ExecuteQuestion ques in questions)
			{
				if (QuestionFormV2.ShowQuestionInGrid(inSettings, ques, false))
				{
					columnCount++;
					outHasNumericTotalsTop = (outHasNumericTotalsTop || ques.LogicQuestion.ShowTotalNumeric);
					outHasNumericTotalsBottom = (outHasNumericTotalsBottom || ques.LogicQuestion.ShowTotalNumericBottom);
				}
			}
			rowOffset += (outHasNumericTotalsTop ? 1 : 0);
			// This is integer division before the float conversion, so 3 columns give 33, not
			// 33.33.
			float defaultColumnWidth = 100 / columnCount;
			inSettings.TablePanel = new TableLayoutPanel();
			inSettings.TablePanel.Location = new Point(0, 0);
			inSettings.TablePanel.AutoSize = true;
			inSettings.TablePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			inSettings.TablePanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
			inSettings.TablePanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
			inSettings.TablePanel.ColumnCount = columnCount;
			inSettings.TablePanel.RowCount = count + (outHasNumericTotalsTop ? 1 : 0) + (outHasNumericTotalsBottom ? 1 : 0);
			outGridParams = new RenderGridParams(columnCount + (questions.Count + inSettings.PocketSurvey.SuperGridColumnOffset - inSettings.QuestionsDisplayedInAnyIteration.Count), count);
			outGridParams.Columns[0] = new RenderGridParams.Column(-1, (int)defaultColumnWidth, string.Empty, true);
			outGridParams.Rows[0] = new RenderGridParams.Row(-1, string.Empty);
			idx = 1;
			foreach (ExecuteQuestion orig in questions)
			{
				// Entries are also added for questions never shown in any iteration. Because of
				// this, the header text lookup below adds skippedColumns to idx.
				if (QuestionFormV2.ShowQuestionInGrid(inSettings, orig, false) || !inSettings.IsQuestionDisplayedInAnyIteration(orig.ID))
				{
					outGridParams.Columns[idx++] = new RenderGridParams.Column(orig.mIdx + 1, (int)defaultColumnWidth, orig.ColumnTextForSuperGrid, inSettings.IsQuestionDisplayedInAnyIteration(orig.ID));
				}
			}
			idx = 1;
			IAnswer[] iterationAnswers = new IAnswer[outGridParams.Rows.Length];
			foreach (string iterationValue in enteredIterationsForCurrentParentIteration)
			{
				int iterationID = ChapterIterationValueBase.GetLastIterationIDFromIterationValue(iterationValue);
				int iterationIndex = inChapterHeader.LogicChapter.GetIterationIndex(iterationID, true);
				iterationAnswers[idx] = inChapterHeader.LogicChapter.GetIterationAnswer(iterationID);
				outGridParams.Rows[idx++] = new RenderGridParams.Row(iterationIndex, inChapterHeader.ExecutionProvider.GetIterationName(iterationValue));
			}
			// This runs before widths are read, so anything it changes in outGridParams shapes the
			// layout below.
			inSettings.PocketSurvey.OnRenderGridInit(inChapterHeader.LogicChapter.Idx + 1, outGridParams);
			if (inSettings.PocketSurvey.Survey.RunAsDimensions && inChapterHeader.LogicChapter.IterateToMax)
			{
				outGridParams.Columns[0].WidthPercentage = 0;
			}
			RenderGridParams.Column[] columns = outGridParams.Columns;
			for (int i = 0; i < columns.Length; i++)
			{
				RenderGridParams.Column column = columns[i];
				if (column.Visible)
				{
					totalWidthPercentage += column.WidthPercentage;
					columnWidths[column.QuestionIndex] = column.WidthPercentage;
				}
			}
			// Scales the visible widths so they add up to 100, e.g. 33+33+33 = 99 gives a factor
			// of about 1.0101.
			widthFactor = 100f / totalWidthPercentage;
			idx = 1;
			int skippedColumns = 0;
			inSettings.TablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, outGridParams.Columns[0].WidthPercentage * widthFactor));
			foreach (ExecuteQuestion orig in questions)
			{
				if (!QuestionFormV2.ShowQuestionInGrid(inSettings, orig, false))
				{
					if (!inSettings.IsQuestionDisplayedInAnyIteration(orig.ID))
					{
						skippedColumns++;
					}
					continue;
				}
				// columnWidths is keyed by QuestionIndex, which was built as mIdx + 1.
				inSettings.TablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, columnWidths[orig.mIdx + 1] * widthFactor));
				if (!inSettings.DoNotShowGridHeader)
				{
					QuestionFormV2.CreateHeaderLabel(inSettings, outGridParams, idx, 0, rightToLeft, orig, ((PocketQuestion)orig).HtmlImageLoad, outGridParams.Columns[idx + skippedColumns].Name, false);
				}
				if (outHasNumericTotalsBottom || outHasNumericTotalsTop)
				{
					// The top and bottom total labels are stored by question ID so the totals can
					// be written into them later.
					Tuple20<ILabel, ILabel> tuple = inSettings.GridTotalHeaders[orig.ID] = new Tuple20<ILabel, ILabel>(null, null);
					if (orig.LogicQuestion.ShowTotalNumeric)
					{
						tuple.Item1 = QuestionFormV2.CreateHeaderLabel(inSettings, outGridParams, idx, 1, rightToLeft, orig, null, string.Empty, true);
					}
					if (orig.LogicQuestion.ShowTotalNumericBottom)
					{
						// Bottom totals go in the last table row.
						tuple.Item2 = QuestionFormV2.CreateHeaderLabel(inSettings, outGridParams, idx, inSettings.TablePanel.RowCount - 1, rightToLeft, orig, null, string.Empty, true);
					}
				}
				idx++;
			}
			// Row labels go in column 0, shifted down by rowOffset when a top totals row exists.
			// iterationAnswers uses the same index as Rows.
			for (int i = 1; i <= enteredIterationsForCurrentParentIteration.Count; i++)
			{
				int widthForNewLabels = QuestionFormV2.GetColumnWidth(inSettings, false, 0);
				ILabel label = UIHelper.CreateControl<ILabel>(firstQuestion, iterationAnswers[i], null, new Size(widthForNewLabels, 0), firstQuestion.HtmlImageLoad);
				label.RightToLeft = rightToLeft;
				label.Text = outGridParams.Rows[i].Name;
				UIHelper.SetTextPropsPC(inSettings.PocketSurvey.PCProps, firstQuestion, label.Control);
				QuestionFormV2.WrapAndAddControl(inSettings, label.Control, 0, i + rowOffset, outGridParams.RowHeaderAlignment, true);
			}
			inSettings.ParentPanel.Controls.Add(inSettings.TablePanel);
		}

		/// <summary>
		/// Tag holds inNumericTotal, so inControl_SizeChanged moves only total labels.
		/// </summary>
		private static ILabel CreateHeaderLabel(RenderSettings inSettings, RenderGridParams inGridParams, int inColumn, int inRow, RightToLeft isRTL, ExecuteQuestion ques, UIHelper.HtmlImageLoad inHtmlImageLoad, string inText, bool inNumericTotal = false)
		{
			int columnWidth = QuestionFormV2.GetColumnWidth(inSettings, false, inColumn);
			ILabel label = UIHelper.CreateControl<ILabel>(ques, null, null, new Size(columnWidth, 0), inHtmlImageLoad);
			label.RightToLeft = isRTL;
			label.Text = inText;
			label.Tag = inNumericTotal;
			UIHelper.SetTextPropsPC(inSettings.PocketSurvey.PCProps, ques, label.Control);
			QuestionFormV2.WrapAndAddControl(inSettings, label.Control, inColumn, inRow, inGridParams.ColumnHeaderAlignment, true);
			return label;
		}

		/// <summary>
		/// Resets the scroll position so Top values are absolute. It then stacks QuestionControls
		/// and Panels, the table panel among them, in collection order 6 px apart. Last, each
		/// wrapper is resized to its question, with Dock cleared while the size is set.
		/// </summary>
		private static void ReArrangeHeights(RenderSettings inSettings)
		{
			Control previous = null;
			inSettings.ParentPanel.AutoScrollPosition = new Point(0, 0);
			foreach (Control control in inSettings.ParentPanel.Controls)
			{
				if (control is QuestionControl || control is Panel)
				{
					control.Top = ((previous != null) ? (previous.Bottom + 6) : 0);
					previous = control;
				}
			}
			if (inSettings.TablePanel != null)
			{
				inSettings.TablePanel.SuspendLayout();
				IEnumerator<QuestionControl> enumerator = inSettings.QuestionControls.GetEnumerator();
				while (enumerator.MoveNext())
				{
					QuestionControl que = enumerator.Current;
					if (que.Parent != null && (string)que.Parent.Tag == "Wrapper")
					{
						que.Parent.Dock = DockStyle.None;
						que.Parent.Size = que.Size;
						que.Location = new Point(0, 0);
						que.Parent.Dock = DockStyle.Fill;
					}
				}
				inSettings.TablePanel.ResumeLayout();
			}
		}

		/// <summary>
		/// Resets the idle timer before stopping the interview.
		/// </summary>
		private void mitCancelSurvey_Click(object sender, EventArgs e)
		{
			DlgUtil.ResetIdleTime();
			this.OnStop(true, false, "User pressed menu option Cancel");
		}

		/// <summary>
		/// When saving is hidden, an OK/Cancel box (Cancel as default) always sets outCancel.
		/// Otherwise Yes/No/Cancel is shown: No sets outCancel, and Yes may ask for a stop comment
		/// that is saved only on OK. The method returns false only for Cancel.
		/// </summary>
		protected bool ShouldClose(out bool outCancel)
		{
			string text = string.Empty;
			string strCaptionSureToCancel = ResMgr.GetString(eResStringsQuestionForm.msg_ttl_QuestionForm_SureToCancel);
			DialogResult dialogResult;
			if (this.mPocketSurvey.Survey.HideSaveButton)
			{
				text = UILogic.GetSurveyText(this.mPocketSurvey, eUIPartsSubType.QuestionFormSureToCancelNoSave);
				dialogResult = DBLMessageBox.Show(this, text, strCaptionSureToCancel, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				outCancel = true;
			}
			else
			{
				text = UILogic.GetSurveyText(this.mPocketSurvey, eUIPartsSubType.QuestionFormSureToCancel);
				dialogResult = DBLMessageBox.Show(this, text, strCaptionSureToCancel, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button3);
				outCancel = (dialogResult == DialogResult.No);
				if (dialogResult == DialogResult.Yes && this.mPocketSurvey.Survey.RequestStopComment)
				{
					SubjectCustomColumns.eInterviewExtraField column = SubjectCustomColumns.eInterviewExtraField.InterviewStopComment;

					SmallEditV2 stopCommentEdit = new SmallEditV2(this.mPocketSurvey.CurrentSubject.CustomColumns.GetString<SubjectCustomColumns.eInterviewExtraField>(column), this.mPocketSurvey.RTL, UILogic.GetSurveyText(this.mPocketSurvey, eUIPartsSubType.InterviewStopComment));
					if (stopCommentEdit.ShowDialog() == DialogResult.OK)
					{
						this.mPocketSurvey.CurrentSubject.CustomColumns.SetString<SubjectCustomColumns.eInterviewExtraField>(column, stopCommentEdit.Comment);
					}
				}
			}
			return dialogResult != DialogResult.Cancel;
		}

		/// <summary>
		/// Stores the pending-submit flag, ignoring any failure, and defers the submit to a 200 ms
		/// one-shot timer. The flag is cleared in the tick.
		/// </summary>
		public void DoSubmit()
		{
			try
			{
				this.mIsSubmitPending = this.mPocketSurvey.UseSubmitPending;
			}
			catch
			{
			}
			Timer t = new Timer
			{
				Interval = 200
			};
			t.Tick += submitTimer_Tick;
			t.Enabled = true;
		}

		/// <summary>
		/// A logging failure is swallowed so it never stops OnFinish.
		/// </summary>
		private void submitTimer_Tick(object sender, EventArgs e)
		{
			(sender as Timer).Enabled = false;
			(sender as Timer).Dispose();
			this.mIsSubmitPending = false;
			Subject subject = this.mPocketSurvey.CurrentSubject;
			try
			{
				string contents = "UL Submit() called, QuestionIndex[" + this.mPocketSurvey.GetCurrentSurveyQuestionDisplayIdx().ToString() + "], QuestionID[" + this.mPocketSurvey.GetCurrentSurveyQuestionID().ToString() + "]";
				SubjectLogManager.AddLog(eSubjectLogAction.Submitted, this.mPocketSurvey, subject, contents);
			}
			catch
			{
			}
			this.OnFinish(true, true, "Submit");
		}

		/// <summary>
		/// Defers the filter to a 200 ms one-shot timer, as DoSubmit does.
		/// </summary>
		public void DoFilter()
		{
			Timer t = new Timer
			{
				Interval = 200
			};
			t.Tick += filterTimer_Tick;
			t.Enabled = true;
		}
	}
}
