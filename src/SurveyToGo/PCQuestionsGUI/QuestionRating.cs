/*
 * Renders a rating question where the respondent ranks answers, either as a grid of clickable
 * labels in a table layout or as a ListViewRating list, with visible exclusive answers built as
 * separate controls by UIHelper. Render calls InitRender to build the controls, replays the saved
 * choices into them, adds everything to AnswerPanel and relays out. In grid mode each click
 * toggles a rank prefix through SetAnswerInList, then CollectRating writes the answer IDs in rank
 * order into CurrSubjectAnswer; in list mode the list's Tags are copied instead. Checking an
 * exclusive control clears every rank and stores that control's tag as the coded answer. Ranking
 * state is shared between mRunningIndex and each label's Tag.Index, and DetachSpecific resets
 * both.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using HtmlRenderer;

using ListViewRating = SurveyToGo.ControlLib.Pocket.ListViewRating;
using DBTableLayout = SurveyToGo.Pocket.UIHelper.DBTableLayout;

namespace SurveyToGo.PCQuestionsGUI
{
   public sealed class QuestionRating : PocketQuestion
   {
       /// <summary>
       /// Per-label state kept in Control.Tag: the answer ID, whether the label can be ranked, and
       /// its current 1-based rank in Index, where 0 means unranked.
       /// </summary>
       private class Tag
       {
           public int ID;
           public bool Selectable;
           public int Index;

           public Tag(int id, bool selectable)
           {
               ID = id;
               Selectable = selectable;
           }
       }

      private ListViewRating mListViewRating;
      private DBTableLayout mTableLayoutPanel;
      /// <summary>
      /// Count of ranked labels, which is also the highest rank in use; SetAnswerInList keeps it
      /// equal to the largest Tag.Index and never lets it exceed RangeMax.
      /// </summary>
      private int mRunningIndex;

      /// <summary>
      /// Controls for the exclusive answers; each one's Tag holds the answer ID. May be null, so
      /// every use checks it.
      /// </summary>
      private List<IControl> mRadios;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="inBaseQues"></param>
      public QuestionRating(Question inBaseQues) : base(inBaseQues)
      {
         mRunningIndex = 0;
      }

      protected override void DetachSpecific()
      {
         base.DetachSpecific();
         mListViewRating = null;
         mTableLayoutPanel = null;
         // Zeroing the running index lets a later Render rebuild the ranks from 1.
         mRadios = null;
         mRunningIndex = 0;
      }

      /// <summary>
      /// Calculate the visible rows in the table layout.
      /// </summary>
      /// <param name="inExclusiveCount">Exclusive answer count to take out of the Visible count.</param>
      /// <returns></returns>
      private int VisibleRowCount(int inExclusiveCount)
      {
          // Ceiling division of the non-exclusive visible answers by the column count; e.g. 7
          // visible with 1 exclusive and 4 columns gives count 6, 6 % 4 = 2, so 6 / 4 + 1 = 2
          // rows. A count of 0 gives 0 rows.
          int count = base.VisibleAnswerCount - inExclusiveCount;
          if (count % base.NumOfColumns > 0)
          {
              return count / base.NumOfColumns + 1;
          }
          else
          {
              return count / base.NumOfColumns;
          }
      }

      /// <summary>
      /// Create and add objects to controls
      /// </summary>
      private void InitRender()
      {
          //Create Radio Buttons for Exclusive Answers
          List<Answer> exclusiveAnswers = new List<Answer>();
          foreach (Answer answer in this.Answers)
          {
              // Visible exclusive answers are collected here so they are left out of the grid or
              // list and rendered as separate controls below it.
              if (answer.IsExclusive && this.InvisibleAnswerIndices.IndexOf(answer.Index) == -1)
              {
                  exclusiveAnswers.Add(answer);
              }
          }

          if (mLogicQuestion.RenderAsButtons)
          {
              //Create the controls
              mTableLayoutPanel = new DBTableLayout();
              mTableLayoutPanel.AutoSize = true;
              mTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
              mTableLayoutPanel.Location = new Point(5, 3);
              mTableLayoutPanel.Size = new Size(MaxWidth - 5, QuestionAnswerRequestedSize - 3);
              mTableLayoutPanel.MaximumSize = new Size(MaxWidth, 0);

              if (mLogicQuestion.ShowTableBorders)
              {
                  mTableLayoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
              }
              else
              {
                  mTableLayoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
              }

              //Calc rows/cols
              mTableLayoutPanel.ColumnCount = this.NumOfColumns;
              // Rows are sized for the non-exclusive answers only, since exclusive ones are placed
              // outside the table.
              mTableLayoutPanel.RowCount = VisibleRowCount(exclusiveAnswers.Count);

              // Integer division happens before conversion, so 3 rows give 33 each; Math.Max keeps
              // a zero row count from dividing by zero.
              float rowPercent = 100 / Math.Max(1, mTableLayoutPanel.RowCount);
              float colPercent = 100 / this.NumOfColumns;

              for (int col = 0; col < this.NumOfColumns; col++)
              {
                  mTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, colPercent));
              }

              for (int row = 0; row < mTableLayoutPanel.RowCount; row++)
              {
                  mTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, rowPercent));
              }

              //Add the buttons programmatically
              Size maxsize = new Size((int)(this.MaxWidth * (colPercent / 100f)), 0);
              bool answerVisibility = true;
              int col1 = -1, row1 = -1;
              int runningCount = 0;
              // Every answer is walked, but only visible non-exclusive ones are placed;
              // runningCount counts just the placed ones, so hidden answers leave no gaps in the
              // grid.
              for (int i = 0; i < ((SurveyObjectCollection)this.Answers).Count; i++)
              {
                  Answer answer = this.Answers[i];

                  answerVisibility = this.InvisibleAnswerIndices.IndexOf(answer.Index) == -1;
                  
                  Control rButton = null;
                  if (answerVisibility && !answer.IsExclusive)
                  {
                      // Answers the execution provider marks as not selectable are shown as plain
                      // labels with Selectable false and no click handler, so they can never
                      // receive a rank.
                      if (this.ExecutionProvider.NotSelectable(answer))
                      {
                          IControl control = (IControl)UIHelper.CreateControl<ILabel>(this, answer, null, maxsize, HtmlImageLoad);
                          rButton = control.Control;
                          control.Tag = new Tag(answer.ID, false);
                      }
                      else
                      {
                          ILabel btn = null;
                          btn = UIHelper.CreateControl<ILabel>(this, answer, null, maxsize, HtmlImageLoad);
                          rButton = btn.Control;
                          if (btn is HtmlLabel)
                          {
                              ((HtmlLabel)btn).MouseHoverColors = true;
                              ((HtmlLabel)btn).IsSelectionEnabled = false;
                          }
                          else if (btn is Button)
                          {
                              ((Button)btn).FlatAppearance.MouseOverBackColor = Color.WhiteSmoke;
                              ((Button)btn).FlatAppearance.MouseDownBackColor = Color.White;
                          }
                          btn.Padding = new Padding(3);
                          btn.Dock = DockStyle.Fill;
                          btn.Anchor = AnchorStyles.Bottom | AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                          btn.Click += new EventHandler(answerClicked);
                          btn.Visible = answerVisibility;
                          // A new Tag starts with Index 0, so every selectable label begins
                          // unranked.
                          btn.Tag = new Tag(answer.ID, true);
                      }

                      //Add the button to the tablelayout
                      rButton.Margin = new Padding(0);
                      // Column-major fill when the first item goes on top: with 3 rows,
                      // runningCount 4 gives column 1, row 1; otherwise row-major, so with 2
                      // columns, 4 gives column 0, row 2.
                      if (mLogicQuestion.RenderFirstItemTop)
                      {
                          col1 = runningCount / mTableLayoutPanel.RowCount;
                          row1 = runningCount % mTableLayoutPanel.RowCount;
                      }
                      else
                      {
                          col1 = runningCount % mTableLayoutPanel.ColumnCount;
                          row1 = runningCount / mTableLayoutPanel.ColumnCount;
                      }
                      // Layout is suspended around each add and resumed with false, so no layout
                      // pass runs here; sizing is left to ReArrangeAnswerPanel.
                      mTableLayoutPanel.SuspendLayout();
                      mTableLayoutPanel.Controls.Add(rButton, col1, row1);
                      mTableLayoutPanel.ResumeLayout(false);
                      runningCount++;
                  }
              }
          }//end: mLogicQuestion.RenderAsButtons
          else //List
          {
              // List mode needs no per-answer controls here; items are added in Render after the
              // saved choices are known.
              mListViewRating = new ListViewRating();
              mListViewRating.ListView.BorderStyle = BorderStyle.FixedSingle;
              mListViewRating.RightAlign = RTL;
              mListViewRating.Location = new Point(5, 3);
              mListViewRating.Height = QuestionAnswerRequestedSize - 3;
              mListViewRating.Font = this.AnswerFont;
          }           

          //Create Controls for Exclusive Answer Choices - RADIOS
          mRadios = UIHelper.InitRenderRadios(this, exclusiveAnswers, this.InvisibleAnswerIndices, CodesRadioChanged, ForceParamsRows, MaxWidth);
      }

      private void RemovePrefix(ILabel ioBtn)
      {
          // Removes everything up to and including the first space, e.g. "(2) Red" becomes "Red";
          // with no space IndexOf gives -1, so idx is 0 and the text is unchanged. The width
          // shrinks by the same character count, then the unranked colors are restored.
          int idx = ioBtn.Text.IndexOf(' ') + 1;
          ioBtn.Text = ioBtn.Text.Remove(0, idx);
          ioBtn.Width -= idx;
          ioBtn.BackColor = Color.White;
          if (ioBtn is Button)
          {
              ((Button)ioBtn).FlatAppearance.MouseOverBackColor = Color.WhiteSmoke;
              ((Button)ioBtn).FlatAppearance.MouseDownBackColor = Color.White;
          }
      }

      private void AddPrefix(ILabel ioBtn, int inPref)
      {
          // Prefixes the rank in parentheses, e.g. rank 2 turns "Red" into "(2) Red", and marks
          // the label with the ranked colors.
          String num = "(" + inPref.ToString() + ") ";
          ioBtn.Text = num + ioBtn.Text;
          ioBtn.Width += num.Length;
          ioBtn.BackColor = Color.Aqua;
          if (ioBtn is Button)
          {
              ((Button)ioBtn).FlatAppearance.MouseOverBackColor = Color.LightSeaGreen;
              ((Button)ioBtn).FlatAppearance.MouseDownBackColor = Color.Aqua;
          }
      }
      /// <summary>
      /// Add the answer to the list of selected answers
      /// </summary>
      /// <param name="inButton"></param>
      private void SetAnswerInList(ILabel inButton)
      {
          ILabel btn = inButton;

          // Toggles the label: a ranked label is removed and higher ranks close the gap, an
          // unranked one takes the next rank. It does not update the subject answer; callers run
          // CollectRating when needed.
          Tag tag = (Tag)inButton.Tag;

          //This answer has an index > 0, so it is currently in the list,
         //and needs to be removed from it.
          if (tag.Index > 0)
          {
              // Shifts later ranks down by one: with ranks 1, 2, 3 and rank 2 removed, the label
              // holding 3 becomes "(2) ...". The prefix is stripped before Index is decremented so
              // the new number is written cleanly.
              foreach (Control control in mTableLayoutPanel.Controls)
              {
                  Tag otherTag = (Tag)control.Tag;
                  if (otherTag.Selectable)
                  {
                      ILabel aBtn = control as ILabel;
                      if (otherTag.Index > tag.Index)
                      {
                          this.RemovePrefix(aBtn);
                         otherTag.Index--;
                         this.AddPrefix(aBtn, otherTag.Index);
                      }
                  }
              }

              this.RemovePrefix(btn);
              // Decrementing keeps mRunningIndex equal to the highest rank still in use after the
              // shift above.
              --mRunningIndex;
              tag.Index = 0;
          }
          else
          {
              // Below RangeMax the clicked label takes the next rank. At the limit, the label
              // holding the last rank loses it and the clicked label takes that rank; e.g. with
              // RangeMax 3 and three ranked, a fourth click unranks the rank-3 label and gives 3
              // to the new one.
              if (mRunningIndex < RangeMax)
              {
                  ++mRunningIndex;
              }
              else
              {
                  foreach (Control control in mTableLayoutPanel.Controls)
                  {
                      Tag otherTag = (Tag)control.Tag;
                      if (otherTag.Selectable)
                      {
                          ILabel aBtn = control as ILabel;
                          if (otherTag.Index == mRunningIndex)
                          {
                              this.RemovePrefix(aBtn);
                             otherTag.Index = 0;
                             break;
                          }
                      }
                  }
              }

              this.AddPrefix(btn, mRunningIndex);
              tag.Index = mRunningIndex;
          }
      }

      /// <summary>
      /// Event handler for when an answer is clicked in TableLayoutPanel Mode
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void answerClicked(object sender, EventArgs e)
      {
         // Events are ignored until rendering is complete. Ranking an answer unchecks every
         // exclusive control, since a ranked answer and an exclusive code cannot both stand.
         if (mRendered)
         {
             if (mRadios != null)
             {
                 foreach (IControl radio in mRadios)
                 {
                     if (radio is IButtonBase) 
                     {
                         ((IButtonBase)radio).Checked = false;
                     }
                 }
             }

             this.SetAnswerInList(sender as ILabel);

             // The subject answer is rebuilt from the labels' ranks before listeners are told of
             // the change.
             this.CollectRating();
             this.OnAnswerUpdated();
         }
      }
      
      /// <summary>
      /// Renders the Rating
      /// </summary>
      public override void Render()
      {
         base.Render();

         this.InitRender();

         // Saved choices are replayed in their stored order so ranks 1..n come back as they were;
         // unknown, exclusive or hidden answers are skipped.
         int[] answerIDs = base.GetSafeChoicesIDs().UnSortedData;
         if (answerIDs != null)
         {
             foreach (int answerID in answerIDs)
             {
                 Answer answer;
                 Answers.FindByID(answerID, out answer);
                 if (answer != null && !answer.IsExclusive && !this.InvisibleAnswerIndices.Contains(answer.Index))
                 {
                     if (mLogicQuestion.RenderAsButtons)
                     {
                         // The label is found by answer ID and toggled once, which gives it the
                         // next rank.
                         foreach (Control control in mTableLayoutPanel.Controls)
                         {
                             if (((Tag)control.Tag).ID == answer.ID)
                             {
                                 SetAnswerInList(control as ILabel);
                                 break;
                             }
                         }
                     }
                     else
                     {
                        // Saved answers enter the list first, checked and in saved order; the
                        // remaining answers are appended unchecked below.
                        mListViewRating.AddItemChecked(GetIText(answer), answer.ID, ExecutionProvider.NotSelectable(answer));
                     }
                 }
             }
         }

         if (mLogicQuestion.RenderAsButtons)
         {
            this.AnswerPanel.Controls.Add(mTableLayoutPanel);
         }
         else
         {
             foreach (Answer answer in this.Answers)
             {
                 // Only answers not already added as saved choices are appended, so no answer
                 // appears twice.
                 if (!answer.IsExclusive && (answerIDs == null || Array.IndexOf(answerIDs, answer.ID) == -1) && !this.InvisibleAnswerIndices.Contains(answer.Index))
                 {
                     mListViewRating.AddItem(GetIText(answer), answer.ID, ExecutionProvider.NotSelectable(answer));
                 }
             }

            // The order-change handler is subscribed only after the list has been filled.
            mListViewRating.OrderChange += new EventHandler(answerChanged);

            this.AnswerPanel.Controls.Add(mListViewRating);
         }

         //Add radio buttons 
         if (mRadios != null)
         {
             int subAnsID;
             // The stored coded answer ID is turned into a string so it can be compared with each
             // control's tag; without a code it is empty.
             String codeID = CurrSubjectAnswer.HasCode && GetSafeIDAnswer(-1, out subAnsID) ? subAnsID.ToString() : String.Empty;

             foreach (IControl control in mRadios)
             {
                 if (control != null)
                 {
                     if (control is IButtonBase) 
                     {
                        var isSelected = (((IControl)control).Tag.ToString() == codeID);
                        ((IButtonBase)control).Checked = isSelected;
                     }
                     this.AnswerPanel.Controls.Add(control.Control);
                 }
             }
         }

         this.DoRelayout(null);
      }

      #region DoRelayout Logic

      protected override int ReArrangeAnswerPanel(RearrangeArgs inArgs)
      {
         int panelBottom = -1;
         if (mLogicQuestion.RenderAsButtons)
         {
             // Pinning minimum and maximum width to MaxWidth fixes the table width, so the column
             // widths read next match the final layout.
             mTableLayoutPanel.MaximumSize = mTableLayoutPanel.MinimumSize = new Size(MaxWidth, 0);

            int[] columnWidths = mTableLayoutPanel.GetColumnWidths();
            foreach (Control child in mTableLayoutPanel.Controls)
            {
               int width = columnWidths[mTableLayoutPanel.GetColumn(child)];
                // HTML-capable children briefly auto-size with their width capped one pixel under
                // the column, so they wrap to fit, and are then frozen at that size.
                if (child is IControl && ((IControl)child).SupportsHtml)
                {
                   child.AutoSize = true;
                   child.MaximumSize = new Size(width - 1, 0);
                   child.AutoSize = false;
                }
                else
                {
                   child.MaximumSize = new Size(width - 1, 0);
                }               
            }
            panelBottom = mTableLayoutPanel.Bottom;
         }
         else
         {
            mListViewRating.Width = MaxWidth - 5;
            panelBottom = mListViewRating.Bottom;
         }

         // Exclusive controls are placed below the table or list; the bottom edge returned is the
         // one after them.
         panelBottom = UIHelper.ReArrangeRadios(this, mRadios, panelBottom);

         return panelBottom;
      }

      #endregion

      /// <summary>
      /// Event Handler for when the Answer (IE: order) Changes in List Mode
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void answerChanged(Object sender, EventArgs e)
      {
         // Reordering the list clears any checked exclusive control and recollects the ranks;
         // unlike answerClicked, OnAnswerUpdated is raised even before rendering completes.
         if (mRendered)
         {
             if (mRadios != null)
             {
                 foreach (IControl radio in mRadios)
                 {
                     if (radio is IButtonBase) 
                     {
                         ((IButtonBase)radio).Checked = false;
                     }
                 }
             }

            this.CollectRating();
         }
         this.OnAnswerUpdated();
      }

      /// <summary>
      /// Event Handler for when an Exclusive Radio Button is changed.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void CodesRadioChanged(Object sender, EventArgs e)
      {
          // Only changes after rendering count; the restore of checked states in Render does not
          // change the answer here.
          if (mRendered)
          {
              if (sender is IButtonBase)
              {
                  if (((IButtonBase)sender).Checked)
                  {
                      this.ResetSubjectAnswer();
                      this.ErrorMsg = String.Empty;
                      if (mLogicQuestion.RenderAsButtons)
                      {
                          //Clear out the checked RatingButtons
                          foreach (Control control in mTableLayoutPanel.Controls)
                          {
                             // Toggling each ranked label removes it; later labels are shifted
                             // down but keep an Index above 0, so they are still removed in turn,
                             // and mRunningIndex ends at 0. E.g. A at 1 and B at 2: removing A
                             // moves B to 1, then B is removed.
                             if (((Tag)control.Tag).Index > 0)
                             {
                                SetAnswerInList(control as ILabel);
                             }
                          }
                      }
                      else
                      {
                         mListViewRating.ClearChecked();
                      }                      
                      // The checked control's tag is the exclusive answer's ID, stored as the
                      // coded answer in place of any rank choices.
                      CurrSubjectAnswer.IDAnswer = (int)((IControl)(IButtonBase)sender).Tag;
                      CurrSubjectAnswer.HasCode = true;
                      this.OnAnswerUpdated();
                  }
                  else
                  if (ShouldShowSingleAsCheckbox)
                  {
                      // When single answers are shown as checkboxes, unchecking the exclusive one
                      // clears the answer entirely.
                      ResetSubjectAnswer();
                      this.ErrorMsg = String.Empty;
                      this.OnAnswerUpdated();
                  }
              }
          }
      }

      /// <summary>
      /// Collect the control data into the SubjectAnswer
      /// </summary>
      private void CollectRating()
      {
         // The answer is reset first, so earlier choices or codes never linger.
         this.ResetSubjectAnswer();
         CurrSubjectAnswer.ScaleID = LogicQuestion.ScaleID;
         if (mLogicQuestion.RenderAsButtons)
         {
             List<int> choices = new List<int>();

             // Rank by rank, finds the selectable label holding that rank, so the array is ordered
             // by rank: C at 1 and A at 2 gives [C.ID, A.ID].
             for (int i = 1; i <= mRunningIndex; i++)
             {
                 foreach (Control control in mTableLayoutPanel.Controls)
                 {
                     Tag aTag = (Tag)control.Tag;
                     if (aTag.Selectable && aTag.Index == i)
                     {
                         choices.Add(aTag.ID);
                         break;
                     }
                 }
             }
             CurrSubjectAnswer.ChoicesIDs = choices.ToArray();
         }
         else
         {
            // In list mode the list supplies the choice IDs directly, in its current order.
            CurrSubjectAnswer.ChoicesIDs = mListViewRating.Tags;
         }
      }

      /// <summary>
      /// Updates the error message
      /// </summary>
      protected override void UpdateErrorMsgNew()
      {
         if (!WasAnsweredCorrectly)
         {
            String msg;
            msg = UILogic.GetSurveyText(this.PocketSurvey, eUIPartsSubType.QuestionsErrMsgSelectBetween);
            // The upper bound shown is the smaller of the visible answers and RangeMax; e.g.
            // RangeMax 10 with 6 visible answers shows 6.
            int visA = Math.Min(this.VisibleAnswerCount, (int)this.RangeMax);

            try
            {
               // The survey text is a format string with {0} and {1}; if formatting throws, the
               // built-in resource string is used instead.
               ErrorMsg = String.Format(msg, RangeMin, visA);
            }
               //if user language is erroneously set; use general english message 
            catch
            {
               ErrorMsg = String.Format(SurveyToGo.Resources.ResMgr.GetString(eQuestionStrings.QuestionsErrMsgSelectBetween), 
                  RangeMin, visA);
            }
         }
      }

      /// <summary>
      /// Checks to see if WasAnswered is Correct
      /// </summary>
      /// <returns></returns>
      protected override bool SpecificWasAnsweredCorrectly 
      {
          get
          {
              // Valid when the question has no answer topics, or when the number of choices is at
              // most RangeMax and either meets RangeMin or is a single exclusive answer.
              return this.IsQuestionWithNoAnswersTopics || ((CurrSubjectAnswer.NumOfChoices >= RangeMin || this.IsCurrAnswerExclusive) &&
              CurrSubjectAnswer.NumOfChoices <= RangeMax);
          }
      }

      /// <summary>
      /// Checks to see if the current answer is Exclusive
      /// </summary>
      /// <returns></returns>
      private bool IsCurrAnswerExclusive
      {
         get
         {
            // Exclusive only when exactly one choice is stored and that answer is flagged
            // exclusive.
            bool res = false;
            int[] idAnswers = this.GetSafeChoicesIDs().UnSortedData;
            if (idAnswers != null && idAnswers.Length == 1)
            {
               Answer ans = this.Answers.FindByID(idAnswers[0]);
               if (ans != null && ans.IsExclusive)
               {
                  res = true;
               }
            }
            return res;
         }
      }
   }
}
