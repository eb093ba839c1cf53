/*
 * Manages the other-specify text boxes of a multi-topic question and the grid helpers used to draw
 * it. Boxes are kept per topic ID under a key from GetAnswerIDForSpecViews. CreateOtherSpecView
 * builds them, ShowAndSetOtherSpec shows or hides them as choices change, and every user edit
 * calls SaveOtherSpecAnswers, which rebuilds the other-specify data from the current choices and
 * box texts and stores it on the current subject answer. Static helpers give grid brushes, pens,
 * margins and button colors, and check required other-specify text. Detach unhooks the boxes, and
 * Tag records which topic and answer a control belongs to.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.PCQuestionsGUI;
using HtmlRenderer;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SurveyToGo.Pocket.Questions.HelperClasses
{
	public class MultiTopicOtherSpecifyHandler
	{
		/// <summary>
		/// Key of the one box shared by all other-specify answers of a topic in a single-answer
		/// question.
		/// </summary>
		private const int kOtherSpecSharedKey = -1;
		/// <summary>
		/// Key of a topic's own other-specify box, as opposed to one for an answer.
		/// </summary>
		private const int kOtherSpecTopicKey = -2;
		private static readonly int[] kEmptyChoices = new int[]{};

		private PocketQuestion mQuestion;
		/// <summary>
		/// Set while code writes a box's text, so the TextChanged that follows does not save or
		/// clear the error.
		/// </summary>
		private bool mDoNotSaveOtherSpec;
		/// <summary>
		/// Outer key is topic ID. Created only when the handler is enabled, and set to null by
		/// Detach.
		/// </summary>
		private Dictionary<int, Dictionary<int, IBeforeAfterTextBox>> mOtherSpecViews;
		private bool mEnabled;

		public MultiTopicOtherSpecifyHandler(PocketQuestion inQuestion)
		{
			mQuestion = inQuestion;

			mEnabled = (inQuestion.LogicQuestion.HasOtherSpecify || inQuestion.LogicQuestion.HasTopicOtherSpecify)
						&& (!inQuestion.LogicQuestion.RenderAsRankScale);

			if (mEnabled) {
				mOtherSpecViews = new Dictionary<int, Dictionary<int, IBeforeAfterTextBox>>();

				// Each topic gets an empty inner map, so later lookups by topic ID always find
				// one.
				foreach (Topic iTopic in inQuestion.Topics) {
					mOtherSpecViews[iTopic.ID] = new Dictionary<int, IBeforeAfterTextBox>();
				}
			}
		}

		private void mOtherAnswer_TextChanged(object sender, EventArgs e)
		{
			// Saves and clears the error only for edits the user makes.
			if (!mDoNotSaveOtherSpec) {
				SaveOtherSpecAnswers();
				mQuestion.ClearErrorMsg();
			}
		}

		public void SetButtonColor(MultiTopicOtherSpecifyData inData, IButtonBase inButton)
		{
			if (inButton != null) {
				Tag tag = (Tag)inButton.Tag;

				// Rank-scale buttons are colored on the border and always as if checked; other
				// buttons get a back color from their checked state.
				if (mQuestion.LogicQuestion.RenderAsRankScale) {
					((Button)inButton).FlatAppearance.BorderColor = GetButtonColor(mQuestion, inData, true, tag.Answer.IsOtherSpecify, tag.Topic.ID, tag.Answer);
				} else {
					inButton.BackColor = GetButtonColor(mQuestion, inData, inButton.Checked, tag.Answer.IsOtherSpecify, tag.Topic.ID, tag.Answer);
				}
			}
		}

		/// <summary>
		/// Returns two border pens, one at the grid border width and one a pixel wider, and five
		/// brushes in this order: cell, alternate cell, header column, header row, corner, each
		/// with a fallback color.
		/// </summary>
		public static Brush[] GetBrushes(Question inQuestion, out Pen[] outBorder)
		{
			outBorder = new Pen[2];
			outBorder[0] = new Pen(UIHelper.TryGetColor(inQuestion.GridBorderColor, Color.Black), inQuestion.GridBorderWidth);
			outBorder[1] = new Pen(UIHelper.TryGetColor(inQuestion.GridBorderColor, Color.Black), inQuestion.GridBorderWidth + 1);
			outBorder[0].Alignment = PenAlignment.Center;
			outBorder[1].Alignment = PenAlignment.Center;

			return new Brush[5] {
				new SolidBrush(UIHelper.TryGetColor(inQuestion.GridCellBGColor, Color.White)),
				new SolidBrush(UIHelper.TryGetColor(inQuestion.GridCellAltBGColor, Color.LightGray)),
				new SolidBrush(UIHelper.TryGetColor(inQuestion.GridHeaderColumnBGColor, Color.White)),
				new SolidBrush(UIHelper.TryGetColor(inQuestion.GridHeaderRowBGColor, Color.White)),
				new SolidBrush(UIHelper.TryGetColor(inQuestion.GridHeaderCornerBGColor, Color.White))
			};
		}

		public static Control AddGridMargin(Question inQuestion, Control inControl, bool inHeader = true)
		{
			// For example, a border width of 2 with a header adds 3 on each side of the existing
			// margin.
			int margin = inQuestion.GridBorderWidth + (inHeader ? 1 : 0);
			inControl.Margin = new Padding(inControl.Margin.Left + margin, inControl.Margin.Top + margin,
			                               inControl.Margin.Right + margin, inControl.Margin.Bottom + margin);

			return inControl;
		}

		/// <summary>
		/// Unchecked is transparent. Checked non-other-specify is the selected color. Checked
		/// other-specify is the OS color when its typed text validates, otherwise the error color.
		/// </summary>
		public static Color GetButtonColor(ExecuteQuestion inQuestion, MultiTopicOtherSpecifyData inData, bool inChecked, bool inIsOtherSpecify, int inTopicID, IAnswer inAnswer)
		{
			Color result = Color.Transparent;

			if (inChecked) {
				if (inIsOtherSpecify) {
					eOtherSpecifyError error;

					if (ExecuteEngine.ValidateChoice(inQuestion, inAnswer, inData.GetValue(inTopicID, inAnswer.ID), out error)) {
						result = UIHelper.TryGetColor(inQuestion.LogicQuestion.GridCellOSBGColor, Color.LemonChiffon);
					} else {
						result = UIHelper.TryGetColor(inQuestion.LogicQuestion.GridCellOSErrorBGColor, Color.Salmon);
					}
				} else {
					result = UIHelper.TryGetColor(inQuestion.LogicQuestion.GridCellSelectedBGColor, Color.LightBlue);
				}
			} else {
				result = Color.Transparent;
			}

			return result;
		}

		public void CreateOtherSpecView(DisposablePanel inParent, IAnswer inTopic, IAnswer inAnswer, bool inChosen, string inValue)
		{
			if (mEnabled) {
				// A null answer means the box is the topic's own.
				int answerID = GetAnswerIDForSpecViews(inAnswer ?? inTopic);

				// Only one box is made per key, so in a single-answer question only the first
				// other-specify answer in a topic creates the shared box.
				if (!mOtherSpecViews[inTopic.ID].ContainsKey(answerID)) {
					if ((inAnswer == null) || (inAnswer.IsOtherSpecify)) {
						IBeforeAfterTextBox textbox = UIHelper.CreateOtherSpecTextBox(mQuestion, inAnswer ?? inTopic, mOtherAnswer_TextChanged);
						inParent.Controls.Add(textbox.Ctrl);
						mOtherSpecViews[inTopic.ID][answerID] = textbox;
						// The topic's own box is always visible. An answer box shows, and gets its
						// text, only when chosen.
						textbox.Visible = inChosen || (inAnswer == null);

						if (inChosen) {
							textbox.Text = inValue;
						}

						textbox.TextChanged += mOtherAnswer_TextChanged;
						textbox.Ctrl.Tag = new Tag(inTopic, inAnswer);
					}
				}
			}
		}

		/// <summary>
		/// Returns false at the first failure, with outAnswer set to the failing answer or topic
		/// and outError from that validation. Topics whose Index is listed as invisible are
		/// skipped.
		/// </summary>
		public static bool AllRequiredOtherSpecProvided(ExecuteQuestion inQuestion, List<int> inInvisibleTopicIndices, out IAnswer outAnswer, out eOtherSpecifyError outError)
		{
			MultiTopicOtherSpecifyData specifyData = inQuestion.CurrSubjectAnswer.GetOtherSpecAnswersTopicChoices(inQuestion.LogicQuestion);
			int[][] choices = GetChoices(inQuestion);
			outError = eOtherSpecifyError.None;
			outAnswer = null;

			int index = 0;

			foreach (Topic iTopic in inQuestion.Topics) {
				if (inInvisibleTopicIndices.IndexOf(iTopic.Index) == -1) {
					// Choices are indexed by topic Index. A topic with no choices is treated as
					// having none rather than failing.
					int[] answersToTopic = choices[iTopic.Index] ?? kEmptyChoices;
					bool answerFound = false;

					foreach (int iAnswer in answersToTopic) {
						if (iAnswer != -1) {
							Answer answer = inQuestion.LogicQuestion.Answers.FindByID(iAnswer);
							
							if (answer != null) {
								answerFound = true;
								if (answer.IsOtherSpecify && !ExecuteEngine.ValidateChoice(inQuestion, answer,
								                                                           specifyData.GetValue(iTopic.ID, iAnswer),
								                                                           out outError)) {
									outAnswer = answer;
									return false;
								}
							}
						}
					}

					// The XOR fails when the topic's text validity differs from whether the topic
					// has an answer. For example, if an answer is chosen but the topic text does
					// not validate, false ^ true is true, so it fails. Valid text with no answer
					// fails too.
					if (iTopic.IsOtherSpecify && !inQuestion.LogicQuestion.Survey.RunAsDimensions
					                          && !inQuestion.LogicQuestion.RenderAsRankScale) {
						string value = specifyData.GetTopicValue(iTopic.ID);

						if (ExecuteEngine.ValidateChoice(inQuestion, iTopic, value, out outError) ^ answerFound) {
							outAnswer = iTopic;
							return false;
						}
					}
				}

				index++;
			}

			return true;
		}

		public IBeforeAfterTextBox GetOtherSpecifyView(Topic inTopic, Answer inAnswer)
		{
			Dictionary<int, IBeforeAfterTextBox> viewsForTopic = mOtherSpecViews[inTopic.ID];
			// The Dictionary indexers throw KeyNotFoundException if no box exists for the topic or
			// key.
			return viewsForTopic[GetAnswerIDForSpecViews(inAnswer ?? (IAnswer)inTopic)];
		}

		public void ShowAndSetOtherSpec(MultiTopicOtherSpecifyData inData, Topic inTopic, Answer inAnswer, bool inFocus, bool inChecked)
		{
			if (mEnabled) {
				bool otherSpec = false;
				int answerID = -1;
				int specViewKey = -1;

				if (inAnswer != null) {
					answerID = inAnswer.ID;
					otherSpec = inAnswer.IsOtherSpecify;
					specViewKey = GetAnswerIDForSpecViews(inAnswer);
				} else {
					otherSpec = inTopic.IsOtherSpecify;
					specViewKey = GetAnswerIDForSpecViews(inTopic);
				}

				IBeforeAfterTextBox textbox;
				mOtherSpecViews[inTopic.ID].TryGetValue(specViewKey, out textbox);

				// On checking an answer, every other box of the topic except the topic's own is
				// hidden. In a multi-topics-select question this covers all of them; otherwise it
				// covers only those with no saved value.
				if (inChecked && inAnswer != null) {
					foreach (KeyValuePair<int, IBeforeAfterTextBox> kvp in mOtherSpecViews[inTopic.ID]) {
						if ((textbox == null) || (kvp.Value != textbox)) {
							if (kvp.Key != kOtherSpecTopicKey) {
								if ((mQuestion.QuestionType == eQuestionType.eqtMultiTopicsSelect) || (!inData.HasValue(inTopic.ID, kvp.Key))) {
									kvp.Value.Visible = false;
								}
							}
						}
					}
				}

				if (textbox != null) {
					// Restores the saved text without saving, then shows the box. Unchecking hides
					// it but keeps its text.
					if (otherSpec && inChecked) {
						mDoNotSaveOtherSpec = true;
						textbox.Text = inData.GetValue(inTopic.ID, answerID);
						mDoNotSaveOtherSpec = false;
						textbox.Visible = true;
					} else {
						textbox.Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// For example, answer 7 maps to 7 in a multi-answer question and to -1 otherwise, and any
		/// topic maps to -2.
		/// </summary>
		private int GetAnswerIDForSpecViews(IAnswer inAnswer)
		{
			if (inAnswer.IsAnswer) {
				//Shared Other Specify for Single-Answer type questions
				if (mQuestion.LogicQuestion.IsMultiAnswers) {
					return inAnswer.ID;
				}

				return kOtherSpecSharedKey;
			}

			return kOtherSpecTopicKey;
		}

		/// <summary>
		/// In multi-topics-select each topic has one chosen ID, which is wrapped in a one-element
		/// array so both question types give one array per topic.
		/// </summary>
		private static int[][] GetChoices(ExecuteQuestion inQuestion)
		{
			int[][] result;

			if (inQuestion.LogicQuestion.QuestionType == eQuestionType.eqtMultiTopicsSelect) {
				int[] sortedChoices = inQuestion.CurrSubjectAnswer.GetChoicesIDs().GetSortedData(inQuestion.Topics, kOtherSpecSharedKey);
				result = new int[sortedChoices.Length][];

				for (int i = 0; i < sortedChoices.Length; i++) {
					result[i] = new int[]{sortedChoices[i]};
				}
			} else {
				result = inQuestion.CurrSubjectAnswer.GetChoicesMultiIDs().GetSortedData(inQuestion.Topics, null);
			}

			return result;
		}

		/// <summary>
		/// Same per-topic shape as GetChoices, but for a single topic.
		/// </summary>
		private static int[] GetProperChoices(ExecuteQuestion inQuestion, Topic inTopic)
		{
			int[] result;

			if (inQuestion.LogicQuestion.QuestionType == eQuestionType.eqtMultiTopicsSelect) {
				result = new int[]{inQuestion.CurrSubjectAnswer.GetChoicesIDs().GetProperChoice(inTopic, kOtherSpecSharedKey)};
			} else {
				result = inQuestion.CurrSubjectAnswer.GetChoicesMultiIDs().GetProperChoice(inTopic, null);
			}

			return result;
		}

		public void SaveOtherSpecAnswers()
		{
			if (mEnabled) {
				// A new object replaces the stored data, so text in boxes for answers that are not
				// currently chosen is dropped.
				MultiTopicOtherSpecifyData specifyData = new MultiTopicOtherSpecifyData(mQuestion.LogicQuestion);

				foreach (Topic topic in mQuestion.Topics) {
					if (topic.IsOtherSpecify && mOtherSpecViews[topic.ID].ContainsKey(kOtherSpecTopicKey)) {
						specifyData.SetTopicValue(topic.ID,
						                          mOtherSpecViews[topic.ID][kOtherSpecTopicKey].Text);
					}

					int[] choices = GetProperChoices(mQuestion, topic);

					if (choices != null) {
						foreach (int iChoice in choices) {
							if (iChoice != -1) {
								Answer answer = mQuestion.LogicQuestion.Answers.FindByID(iChoice);

								if ((answer != null) && (answer.IsOtherSpecify)) {
									int specViewKey = GetAnswerIDForSpecViews(answer);

									// In a single-answer question the shared box's text is stored
									// under the chosen answer's ID.
									if (mOtherSpecViews[topic.ID].ContainsKey(specViewKey)) {
										specifyData.SetValue(topic.ID,
										                     iChoice,
										                     mOtherSpecViews[topic.ID][specViewKey].Text);
									}
								}
							}
						}
					}
				}

				mQuestion.CurrSubjectAnswer.SetOtherSpecAnswersTopicChoices(specifyData);
			}
		}

		/// <summary>
		/// Unsubscribes every box so later edits no longer save into the question, then drops the
		/// map. The boxes stay in their parent controls.
		/// </summary>
		public void Detach()
		{
			if (mOtherSpecViews != null) {
				foreach (Dictionary<int, IBeforeAfterTextBox> iTopicXAnswers in mOtherSpecViews.Values) {
					foreach (IBeforeAfterTextBox iTextbox in iTopicXAnswers.Values) {
						iTextbox.TextChanged -= mOtherAnswer_TextChanged;
					}
				}

				mOtherSpecViews.Clear();
				mOtherSpecViews = null;
			}
		}
	}

	/// <summary>
	/// Sorts each non-null item by IsAnswer into Answer or Topic.
	/// </summary>
	public class Tag
	{
		public Answer Answer;
		public Topic Topic;

		public Tag(IAnswer inTopic, IAnswer inAnswer)
		{
			SetItem(inTopic);
			// The answer is set after the topic, so if both are topics the second one wins.
			SetItem(inAnswer);
		}

		private void SetItem(IAnswer inAnswer)
		{
			if (inAnswer != null) {
				if (inAnswer.IsAnswer) {
					Answer = (Answer)inAnswer;
				} else {
					Topic = (Topic)inAnswer;
				}
			}
		}
	}
}
