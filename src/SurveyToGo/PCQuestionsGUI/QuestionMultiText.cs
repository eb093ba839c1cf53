using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using SurveyToGo.Logic;
using SurveyToGo.UserLogic;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.Storing;
using SurveyToGo.Pocket;

using SurveyToGo.ControlLib.Pocket;
using static SurveyToGo.ControlLib.Pocket.FontLib;
using SurveyToGo.ExecuteEngines;

namespace SurveyToGo.PCQuestionsGUI
{
	public sealed class QuestionMultiText : PocketQuestion
	{
		IBeforeAfterTextBox[] mTextBoxes;
		DisposablePanel[] mTopicPanels;

		// Need to store the labels for the topics
		//        because OnConditionSatisfied event passes logic topic object
		//        which is not the same object as is in [mTopicPanels]
		HtmlRenderer.ILabel[] mTopicLabels;

		// constants
		const int kTopicDiff = 2;

		public QuestionMultiText(Question inBaseQues)
			: base(inBaseQues)
		{
			mUsesSIP = true;
		}

		protected override void DetachSpecific()
		{
			base.DetachSpecific();
			mTextBoxes = null;
			mTopicPanels = null;
			mTopicLabels = null;
		}

		#region PocketQuestion Members
		public override void Render()
		{
			InitRender();

			string lTextValue = null;
			int lWhichText = 0;			
			Topic lCurrTopic;
			Choices<string> lTextChoices = GetSafeChoicesString();
			for(int i=0; i<Topics.Count; i++)
			{
				lCurrTopic = Topics[i];
				
				//Not show invisible topics
				if(!InvisibleTopicIndices.Contains(lCurrTopic.Index))
				{
					lTextValue = lTextChoices.GetProperChoice(lCurrTopic, out lWhichText);

					if(mTextBoxes[i] != null && lWhichText >=0 && lWhichText < lTextChoices.Length)
					{
						mTextBoxes[i].Text = lTextValue;
					}

					AnswerPanel.Controls.Add(mTopicPanels[i]);
				}
			}

			DoRelayout(null);
		}

		private void InitRender()
		{
			base.Render();			
		
			int lNumTopics = Topics.Count;
			bool altRowColors = mLogicQuestion.AltRowColors;
			mTextBoxes = new IBeforeAfterTextBox[lNumTopics];
			mTopicPanels = new DisposablePanel[lNumTopics];
			mTopicLabels = new HtmlRenderer.ILabel[lNumTopics];

			HtmlRenderer.ILabel lTopicLabel;
			IBeforeAfterTextBox lTextbox;
			Topic lTopic;

			int lNumCount = -1;

			bool forceNumInput = false;
			if( this.mLogicQuestion.OnlyNumericInput || this.mLogicQuestion.OnlyIntegerInput )
			{
				forceNumInput = true;
			}

			// create panels, labels, and textboxes and add question choices
			for (int i = 0; i < Topics.Count; i++)
			{
				lTopic = Topics[i];

				//Not create invisible topics
				if(!InvisibleTopicIndices.Contains(lTopic.Index))
				{
					// Panel
					mTopicPanels[i] = Collector.Create<DisposablePanel>(new DisposablePanel());
					lNumCount++;
					if (lNumCount % 2 == 1 & altRowColors) mTopicPanels[i].BackColor = Color.LightGray;

					// Label
					lTopicLabel = null;
					if (lTopic.EffectiveShowTopicLabel)
					{
						lTopicLabel = UIHelper.CreateControl<HtmlRenderer.ILabel>(this, (IAnswer)lTopic, null, null, HtmlImageLoad, ForceParamsRows);
						lTopicLabel.Location = new Point(4, 0); 	// may overlap textbox
						lTopicLabel.Parent = mTopicPanels[i];
						mTopicLabels[i] = lTopicLabel;
					}

					// textbox for answer
					if (!ExecutionProvider.NotSelectable(lTopic))
					{
						lTextbox = QuestionFreeText.CreateBox(this);
						lTextbox.BorderStyle = BorderStyle.FixedSingle;
						lTextbox.TextChanged += new EventHandler(this.answerChanged);
						lTextbox.KeyPress += new KeyPressEventHandler(this.mTextBox_KeyPress);
						lTextbox.GotFocus += new EventHandler(this.mTextBox_GotFocus);

						lTextbox.ReadOnly = ExecutionProvider.ReadOnly(lTopic);

						lTextbox.Left = 5;
						lTextbox.Font = this.AnswerFont;
						lTextbox.Parent = mTopicPanels[i];
						if (!(this.mLogicQuestion.SingleLineTextBox))
						{
							if (this.mLogicQuestion.MediumSizeTextBox)
							{
								lTextbox.Height = (int) AnswerFont.GetHeight() * 4;
							}
							else
							{
								lTextbox.Height = (int) AnswerFont.GetHeight() * 10;
							}
						}

						mTextBoxes[i] = lTextbox;
					}
				}
			} // for
		}

		protected override int ReArrangeAnswerPanel(RearrangeArgs inArgs)
		{			
			return ReArrangeControls();
		}

		private int ReArrangeControls()
		{
			int panelBottom = -1;
			int panelTop = 3;

			var topicPercentage = ExecutionProvider.TopicPercentage;
			// side by side work here
			int topicWidth = MaxWidth; //Label width to be set later
			int textBoxWidth = MaxWidth;
			int textboxLeft = 0;

			if (this.LogicQuestion.TopicInline)
			{
				topicWidth = (int)((float)MaxWidth * (topicPercentage / 100));
				textBoxWidth = MaxWidth - topicWidth;
				textboxLeft = MaxWidth - textBoxWidth - 4; //4 pix per above in CreateControls => [textbox.Left = 5]
			}			

			if (mTopicPanels != null)
			{
				for (int i = 0; i < mTopicPanels.Length; i++)
				{
					if (!InvisibleTopicIndices.Contains(Topics[i].Index) && mTopicLabels[i] != null)
					{
						mTopicLabels[i].MaximumSize = mTopicLabels[i].MinimumSize = new Size(topicWidth - 8, 0);
						mTopicLabels[i].AutoSize = true;
					}
				}

				// html values can affect the layout
				// so rearrange the labels before we 
				// align anything else. 
				ForceParamsRows.HandleViews();

				for (int i = 0; i < mTopicPanels.Length; i++)
				{
					if (!InvisibleTopicIndices.Contains(Topics[i].Index))
					{
						// bottom of this panel
						int questionHeight = 0;

						// get the tops and lefts of the controls
						// which are relative to the panel.
						// these tops and lefts should all be within
						// MaxWidth
						int textBoxTop = mTopicLabels[i] == null ? 0 : mTopicLabels[i].Bottom;
						int textBoxLeft = mTopicLabels[i] == null ? textboxLeft : mTopicLabels[i].Right;

						// adjust left here based on what is on top
						if (ExecutionProvider.NotSelectable(Topics[i]))
						{
							questionHeight = textBoxTop + 5;
						}
						else
						{
							// set defaults
							mTextBoxes[i].Width = textBoxWidth - 8;

							if (this.LogicQuestion.TopicInline)
							{
								mTextBoxes[i].Top = 0;             //According design, as above should be flush top
								mTextBoxes[i].Left = textBoxLeft + 5;
							}
							else
							{
								mTextBoxes[i].Top = textBoxTop;
							}

							if (mTopicLabels[i] != null)
							{
								questionHeight = ControlUtil.GetMaxBottom(mTopicLabels[i].Control, mTextBoxes[i].Ctrl) + 5;
							}
							else
							{
								questionHeight = mTextBoxes[i].Ctrl.Bottom + PCAnswerFonts.ScaleByFont(5);
							}
						}

						// adjust panels
						mTopicPanels[i].Top = panelTop;
						mTopicPanels[i].Width = MaxWidth;
						mTopicPanels[i].Height = questionHeight;

						// subtract
						panelTop += mTopicPanels[i].Height + kTopicDiff;

						// bottom of this panel								  
						panelBottom = mTopicPanels[i].Bottom + kTopicDiff;
					} // if visible
				} // for
			} // if panels != null

			return panelBottom;
		}

		private int GetMaxBottom(HtmlRenderer.ILabel inTopicLabel, SPNumEditWrapper inTexbox)
		{
			int max = inTexbox.Bottom;
			if (inTopicLabel.Bottom > inTexbox.Bottom)
			{
				max = inTopicLabel.Bottom;
			}
			return max;
		}

		private void answerChanged(Object sender, EventArgs e)
		{
			if (this.mRendered)
			{
				this.ResetSubjectAnswer();
				this.CurrSubjectAnswer.InitStringChoices(Topics.Count, String.Empty, this.GetTopicsOrder());
				//If topic scale exists, set topic scale id to answer
				this.CurrSubjectAnswer.TopicScaleID = this.mLogicQuestion.TopicScaleID;
				for (int i = 0; i < this.Topics.Count; i++)
				{
					IBeforeAfterTextBox tb = this.mTextBoxes[i];
					if (tb != null)
					{
						this.CurrSubjectAnswer.SetStringChoice(this.Topics[i].Index, tb.Text.Substring(0, tb.Text.Length));
					}
				}

				try
				{
					mRendered = false;

					//Getting the current answer text for each topic
					DVar[] lCurrChoices = DVar.ToDVar(CurrSubjectAnswer.GetChoicesString().GetSortedData(this.Topics, String.Empty));

					//Calling MultiTopicDynamicContentRefresh event 
					if(PocketSurvey.OnMultiTopicDynamicContentRefresh(mIdx+1, lCurrChoices ))
					{
						//Update the answers and change the answer in the text box based on the result
						int lWhichIdx;
						for (int i = 0; i < this.Topics.Count; i++)
						{
							lWhichIdx = this.Topics[i].Index;
							this.CurrSubjectAnswer.SetStringChoice(lWhichIdx, lCurrChoices[lWhichIdx].ToStr());

							IBeforeAfterTextBox lTextbox = this.mTextBoxes[i];
							if (lTextbox != null)
							{
								lTextbox.Text  = lCurrChoices[lWhichIdx].ToStr();
							}
						}
					}
				}
				catch(Exception ex)
				{
					DoEmulatorMessage(string.Format("Failed to run OnMultiTopicDynamicContentRefresh, Exception[{0}]", ex));
				}
				finally
				{
					mRendered = true;
				}

				this.OnAnswerUpdated();
				this.ErrorMsg = String.Empty;
			}
		}

		private void mTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			TextBox lTextbox = sender as TextBox; 	

			if(this.LimitFreeText && lTextbox.Text.Length >= this.FreeTextLimit)
			{
				// These are the punctuation characters inside the keyboard layout and are not allowed to input.
				string PunctuationStr = "~!@#$%^&*()_+|`-=\\<>?/;:'\"{}[]";

				// Alphanumeric characters are not allowed to input
				if(char.IsPunctuation(e.KeyChar)||char.IsLetterOrDigit(e.KeyChar)||char.IsWhiteSpace(e.KeyChar))
				{
					e.Handled=true;
				}
				//Punctuation characters are not allowed to input
				else if(PunctuationStr.IndexOf(e.KeyChar)!=-1) 
				{
					e.Handled=true;
				}
			}

			if(mLogicQuestion.OnlyNumericInput)
			{
				if(!char.IsDigit(e.KeyChar) && e.KeyChar != 8)	// 8 MAGIC! - backspace
				{
					if(e.KeyChar == CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator[0] )
					{
						if(lTextbox.Text.Contains( CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator ) )
						{
							e.Handled = true;
							return;
						}
					}
					else if( e.KeyChar == CultureInfo.CurrentUICulture.NumberFormat.NegativeSign[0] )
					{
						if( lTextbox.Text.Length > 0 )
						{
							e.Handled = true;
							return;
						}
					}
					else
					{
						e.Handled = true;
						return;
					}
				}
			}
			else if(mLogicQuestion.OnlyIntegerInput)
			{
				if(!char.IsDigit(e.KeyChar) && e.KeyChar != 8)	// 8 MAGIC! - backspace
				{
					if( e.KeyChar == CultureInfo.CurrentUICulture.NumberFormat.NegativeSign[0] )
					{
						if( lTextbox.Text.Length > 0 )
						{
							e.Handled = true;
							return;
						}
					}
					else
					{
						e.Handled = true;
					}
				}
			}
		}

		private void mTextBox_GotFocus(object sender, EventArgs e)
		{
			SetKeyBoard(true);
		}

		#region ________Validation____________

		protected override void UpdateErrorMsgNew()
		{
			if(!this.WasAnsweredCorrectly)
			{
				this.ErrorMsg = UILogic.GetSurveyText(PocketSurvey, eUIPartsSubType.QuestionsErrMsgAnswerTopics);
			}
		}	

		protected override bool SpecificWasAnsweredCorrectly
		{
			get
			{
				Choices<string> lTextAnswerTemp = CurrSubjectAnswer.GetChoicesString();
				bool lRetVal = (lTextAnswerTemp.Length == Topics.Count);
				string lCurrAnswer;
				foreach(Topic lTopic in Topics)
				{
					lCurrAnswer = lTextAnswerTemp.GetProperChoice(lTopic, String.Empty);

					if( InvisibleTopicIndices.IndexOf(lTopic.Index) == -1 &&
						Array.IndexOf<int>( UnselecableTopicIndices, lTopic.Index ) == -1 )
					{
						if (lCurrAnswer == null || 
						    (String.IsNullOrEmpty(lCurrAnswer.Trim()) && !ExecutionProvider.ReadOnly(lTopic)) || 
						    (this.LimitFreeText && lCurrAnswer.Length > this.FreeTextLimit) ||
						    (this.LimitFreeTextMin && lCurrAnswer.Length < this.FreeTextLimitMin))
						{
							lRetVal = false;
						}
					}
				}
				
				return lRetVal || AllowNull;
			}
		}
		#endregion
		
		public override void Enter()
		{
			base.Enter();
			// make the input panel jump to the keyboard 
			// because I can't figure out another way to 
			// do it via code and this is an ok solution
			// given the slowness of the InputPanel.
			for (int i = 0; i < this.Topics.Count; i++)
			{
				if (this.mRendered && this.mTextBoxes[i] != null)
				{
					// focus closes the keyboard
					this.mTextBoxes[i].Focus();

					// set the cursor to the end of the text
					// which *should* cause the input panel to open
					this.mTextBoxes[i].Select(this.mTextBoxes[i].Text.Length, this.mTextBoxes[i].Text.Length);

					// it's possible with code like the queries above
					// that the UsesSip gets set to false without the
					// user having context
					mUsesSIP = true;

					return;
				}
			}
		}		
		#endregion		
	}
}
