/*
 * Renders survey data as text through caller-supplied composite format templates. GetResultText
 * produces one subject's answers, header fields and score table, and GetSurveyText produces the
 * questionnaire with its answer options. Both walk the chapter tree recursively, first from the
 * root and then over the QA-only chapters, appending chapter headings and question rows into one
 * shared StringBuilder and expanding each iterated chapter once per iteration. Flags in the params
 * filter chapters and questions. A format's StringEncoder, or an identity encoder when it is null,
 * is applied to question, topic, instruction and answer text, but not to chapter names or header
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic.Net20;
using System.Text;
using System.Data;

namespace SurveyToGo.Logic
{
    public static class SurveyOutput
    {
        /// <summary>
        /// Lets the caller transform each piece of question, topic, instruction and answer text
        /// before it goes into a template.
        /// </summary>
        public delegate string EncodeString(string inString);

        /// <summary>
        /// Identity encoder, used whenever a format's StringEncoder is null.
        /// </summary>
        private static string DefaultEncoder(string inString)
        {
            return inString;
        }

		/// <summary>
		/// Given a subject, outputs the survey text
		/// </summary>
		/// <param name="inSubjectIDToShow">An optional subject id to display instead of the subject's own id</param>
		/// <param name="inSurvey">The survey object</param>
		/// <param name="inSubject">The subject object</param>
		/// <param name="inFormat">The format for processing the output</param>
		/// <param name="inParams">Processing parameters</param>
		/// <param name="inSurveyorName">An overriden surveyor name</param>
		/// <param name="inAdditionalData">Allows access to data stored on the device, like the SD card</param>
		/// <returns>A string containing the output</returns>
		public static string GetResultText(int? inSubjectIDToShow, Survey inSurvey, Subject inSubject, ObservationFormat inFormat, ResultOutputParams inParams, string inSurveyorName, ISubjectAdditionalData inAdditionalData)
		{
			string retVal = string.Empty;
			string strObservationHeader = string.Empty;
			string strScores = string.Empty;
			string strMainSurveyAnswers = string.Empty;
			string strQASurveyAnswers = string.Empty;
			string strPhotos = string.Empty;

			// The subject's own ID is used unless an override is given; an ID of -1 is later
			// printed as "-".
			int subjectID = (!inSubjectIDToShow.HasValue || inSubjectIDToShow.HasValue == false)
				                 ? inSubject.ID
				                 : inSubjectIDToShow.Value;

			// When we're going to hide unused iterations, we can't just look at the iteration value,
			// since it doesn't tell us whether the iteration is filled out correctly or not.
			HashSet20<string> answeredIterations = new HashSet20<string>();
			// Every semicolon-terminated prefix of each answer's iteration value is recorded, so a
			// chapter iteration counts as answered when an answer lies in it or in an iteration
			// nested under it. For "3;7;" the set receives "3;" and "3;7;", and the empty segment
			// after the trailing separator is skipped. The set stays empty when hiding is off, and
			// the recursion only consults it when hiding is on.
			if (inParams.HideUnusedIterations)
			{
				foreach (SubjectAnswer answer in inSubject.SubjectAnswers)
				{
					if (!String.IsNullOrEmpty(answer.IterationValue))
					{
						// An iteration value already in the set has had its prefixes recorded, so
						// it is not split again.
						if (!answeredIterations.Contains(answer.IterationValue))
						{
							string[] iterValues = answer.IterationValue.Split(';');
							StringBuilder sb = new StringBuilder();
							foreach (string iterValue in iterValues)
							{
								if (iterValue.Length > 0)
								{
									sb.Append(iterValue + ";");
									answeredIterations.Add(sb.ToString());
								}
							}
						}
					}
				}
			}

			try
			{
				EncodeString strEncoder = (inFormat.StringEncoder == null) ? new EncodeString(SurveyOutput.DefaultEncoder) : inFormat.StringEncoder;
				string strAnswerType;

				// Put together the main survey output
				if (inSurvey != null && inSurvey.RootChapter != null)
				{
					Chapter rootChapter = inSurvey.RootChapter;
					// The deepest chapter level sets the spacing of the gray heading shades.
					int maxDepth = rootChapter.GetMaxChildDepth();
					StringBuilder sbMainAnswers = new StringBuilder();
					// The main pass excludes QA-only chapters and starts outside any iteration,
					// with ID -1 and an empty iteration value.
					SurveyOutput.BuildChapterQuestionsAndAnswers(inParams, inSubject, sbMainAnswers, inFormat.QuestionTable, rootChapter, false, -1, string.Empty, strEncoder, maxDepth, inAdditionalData, answeredIterations);
					sbMainAnswers.ToString();

					// MainAnswerTable receives all accumulated chapter and question rows as {0}.
					strMainSurveyAnswers = string.Format(inFormat.MainAnswerTable, sbMainAnswers.ToString());
				}

				// Put together the QA survey - if the params say so
				if (inParams.ShowQASection && inSurvey != null)
				{
					int maxDepth;
					// QA chapters are rendered with QA-only chapters allowed, and their heading
					// shades scale to the maxDepth returned for this set, not to the main tree.
					Chapter[] chapters = inSurvey.RootChapter.GetAllQAChapters(true, out maxDepth);

					if (chapters != null && chapters.Length > 0)
					{
						StringBuilder sbQAAnswers = new StringBuilder();
						for (int index = 0; index < chapters.Length; index++)
						{
							SurveyOutput.BuildChapterQuestionsAndAnswers(inParams, inSubject, sbQAAnswers, inFormat.QuestionTable, chapters[index], true, -1, string.Empty, strEncoder, maxDepth, inAdditionalData, answeredIterations);
						}
						// The QA section stays empty when ShowQASection is off or no QA chapters
						// exist.
						strQASurveyAnswers = string.Format(inFormat.QAAnswerTable, sbQAAnswers.ToString());
					}
					else
					{
						strQASurveyAnswers = string.Empty;
					}
				}
				else
				{
					strQASurveyAnswers = string.Empty;
				}

				// Put together the scores - if the params say so
				if (inParams.ShowScores)
				{
					// Scores appear only when ShowScores is on and the matrix has rows; ScoreTable
					// receives the header cells as {0} and the body rows as {1}.
					DataTable scorestable = Subject.GetScoresAsMatrix(inSurvey, inSubject);
					if (scorestable != null && scorestable.Rows.Count > 0)
					{
						StringBuilder sbScoreHeader = new StringBuilder();
						StringBuilder sbScoreBody = new StringBuilder();
						SurveyOutput.BuildScoreTable(
							inFormat.ScoresTable,
							sbScoreHeader,
							sbScoreBody, 
							scorestable);

						strScores = string.Format(
							inFormat.ScoreTable,
							sbScoreHeader.ToString(),
							sbScoreBody.ToString());
					}
					else
					{
						strScores = string.Empty;
					}
				}

                strAnswerType = string.Empty;

                // An empty localized status falls back to "-".
                strAnswerType = inSubject.Status.GetEnumDescriptionLocalized();

				if (strAnswerType == string.Empty)
				{
					strAnswerType = "-";
				}

				// ObservationHeaderTable receives thirteen values, {0} to {12}, in the order
				// annotated below. The UTC offset goes from minutes to whole hours by integer
				// division, so 330 becomes 5 and -330 becomes -5. Location is shown only when
				// positive and task only when not -1; otherwise each is empty. A non-empty
				// surveyor name overrides the subject's own.
				strObservationHeader = string.Format(inFormat.ObservationHeaderTable,
					// eAnswerType
					strAnswerType,
					// mStartTimeUTCMins
					inSubject.VisitStartOrTimeStamp,
					// Survey Name
					inSurvey != null ? inSurvey.mName : string.Empty,
					// mEndTimeUTCMins
					inSubject.VisitEndOrSubmit,
					// mUTCOffsetMins/60
					inSubject.OrigUTCMins / 60,
					// Upload Time
					inSubject.UploadTime,
					// extRefNum
					inSubject.ExtRefNum,
					// SurveyorName
					string.IsNullOrEmpty(inSurveyorName) ? inSubject.SurveyorName : inSurveyorName,
					// Device Name
					inSubject.GetDisplayDeviceIndex(),

					// Survey deployment device
					inSubject.GetSurveyDisplayDeviceIndex(),
				
					// LocationID
				    (inSubject.LocationID > 0 ? inSubject.LocationID.ToString() : string.Empty),
				
					// TaskID
				    (inSubject.TaskID != -1 ? inSubject.TaskID.ToString() : string.Empty),
				
					// SubmitTime,
				    inSubject.SubmitTime
				    );

				// Observation receives {0} the subject ID text, {1} the header, {2} the scores,
				// {3} the main answers, {4} the QA answers and {5} the footer.
				string strSubjectTmp = subjectID == -1 ? "-" : subjectID.ToString();

				retVal = string.Format(inFormat.Observation, strSubjectTmp, strObservationHeader, strScores, strMainSurveyAnswers, strQASurveyAnswers, inFormat.Footer);
			}
			catch (Exception e)
			{
				e.ToString();
				// Any exception propagates with its original stack, including a FormatException
				// from a template that references more placeholders than are supplied.
				throw;
			}
			return retVal;
		}

		/// <summary>
		/// Builds the questionnaire without subject data, listing the main chapters and then, when
		/// ShowQASection is set, the QA-only chapters. Survey combines them as {0} the survey name,
		/// {1} the main questions, {2} the QA questions and {3} the footer.
		/// </summary>
		public static string GetSurveyText(Survey inSurvey, SurveyFormat inFormat, SurveyOutputParams inParams)
		{
			string retVal = string.Empty;
			string strSurvey = string.Empty;
			string strSurveyParams = string.Empty;
			string strMainSurveyQuestions = string.Empty;
			string strQASurveyQuestions = string.Empty;

			try
			{
				EncodeString strEncoder = (inFormat.StringEncoder == null) ? new EncodeString(SurveyOutput.DefaultEncoder) : inFormat.StringEncoder;

				// Put together the formatted survey output
				if (inSurvey != null && inSurvey.RootChapter != null)
				{
					Chapter rootChapter = inSurvey.RootChapter;
					int maxDepth = rootChapter.GetMaxChildDepth();
					StringBuilder sbMainQuestions = new StringBuilder();
					// Same walk as the result output, but each question lists its answer options
					// instead of a subject's answers.
					SurveyOutput.BuildChapterQuestions(sbMainQuestions, inFormat.QuestionTable, rootChapter, false, inParams.ShowDoNotReview, inParams.ShowDoNotShowSurveyor, -1, inParams.TextType, strEncoder, string.Empty, maxDepth);
					sbMainQuestions.ToString();
					strMainSurveyQuestions = string.Format(inFormat.MainAnswerTable, sbMainQuestions.ToString());
				}

				// Put together the params and QA survey - if the params say so
				if (inParams.ShowQASection && inSurvey != null)
				{
					int maxDepth;
					Chapter[] chapters = inSurvey.RootChapter.GetAllQAChapters(true, out maxDepth);

					if (chapters != null && chapters.Length > 0)
					{
						StringBuilder sbQAQuestions = new StringBuilder();
						for (int index = 0; index < chapters.Length; index++)
						{
							SurveyOutput.BuildChapterQuestions(sbQAQuestions, inFormat.QuestionTable, chapters[index], true, inParams.ShowDoNotReview, inParams.ShowDoNotShowSurveyor, -1, inParams.TextType, strEncoder, string.Empty, maxDepth);
						}
						strQASurveyQuestions = string.Format(inFormat.QAAnswerTable, sbQAQuestions.ToString());
					}
					else
					{
						strQASurveyQuestions = string.Empty;
					}
				}
				else
				{
					strQASurveyQuestions = string.Empty;
				}

				// Put together the main survey output
				retVal = string.Format(inFormat.Survey, inSurvey.mName, strMainSurveyQuestions,
					strQASurveyQuestions, inFormat.Footer);
			}
			catch (Exception e)
			{
				e.ToString();
				throw;
			}

			return retVal;
		}

		/// <summary>
		/// Templates and encoder for GetResultText. ScoresTable shapes the individual score cells,
		/// while ScoreTable wraps the finished header and body.
		/// </summary>
		public class ObservationFormat
		{
			public QuestionTableFormat QuestionTable;
			public ScoresTableFormat ScoresTable;
            public EncodeString StringEncoder;
			public string Observation;
			public string ObservationHeaderTable;
			public string ScoreTable;
			public string QAAnswerTable;
			public string MainAnswerTable;
			public string Footer;
		}

		/// <summary>
		/// Templates and encoder for GetSurveyText. Survey is the outer template, and
		/// MainAnswerTable and QAAnswerTable wrap the question rows of each section.
		/// </summary>
		public class SurveyFormat
		{
			public QuestionTableFormat QuestionTable;
			public EncodeString StringEncoder;
			public string QAAnswerTable;
			public string MainAnswerTable;
			public string Survey;
			public string Footer;
		}

		/// <summary>
		/// Fragments for BuildScoreTable. HeaderColumn is a format that takes a column name, and
		/// CellFormat is a format that takes a double. The rest are literal markers placed around
		/// rows and cells, and the Last variants are used for the final row or column.
		/// </summary>
		public class ScoresTableFormat
		{
			public string HeaderColumn = string.Empty;
			public string LastBodyRowStart = string.Empty;
			public string LastBodyRowEnd = string.Empty;
			public string BodyRowStart = string.Empty;
			public string BodyRowEnd = string.Empty;
			public string LastBodyColumnStart = string.Empty;
			public string LastBodyColumnEnd = string.Empty;
			public string BodyColumnStart = string.Empty;
			public string BodyColumnEnd = string.Empty;
			public string CellFormat = string.Empty;
		}

		/// <summary>
		/// In survey output, QuestionFormat and QuestionFormatWithInstructions receive question text,
		/// instructions or empty, and answers; in result output, QuestionFormat receives question
		/// text and answer. TopicFormat receives topic text and result. ChapterFormat receives a
		/// gray hex color and the chapter name.
		/// </summary>
		public class QuestionTableFormat
		{
			public string ChapterFormat = string.Empty;
			public string TopicFormat = string.Empty;
			public string QuestionFormat = string.Empty;
			public string QuestionFormatWithInstructions = string.Empty;
			public string AnswerDelimiter = string.Empty;
		}
		
		/// <summary>
		/// Switches for GetResultText. ShowDoNotReview and ShowDoNotShowSurveyor include chapters
		/// and questions carrying those flags. OnlyRenderQuestionWithAnswers drops questions whose
		/// answer is missing, null or empty. HideUnusedIterations drops iterations with no recorded
		/// answer. Unless AllowPII is set, questions flagged as holding personally identifiable
		/// information are built with the PII flag and without a topic breakdown.
		/// </summary>
		public class ResultOutputParams
		{
			public bool UseHebrew;
			public bool OnlyRenderQuestionWithAnswers;
			public bool ShowScores;
			public bool ShowQASection;
			public eTextType TextType;
			public bool ShowDoNotReview;
			public bool ShowDoNotShowSurveyor;
			public bool HideUnusedIterations;
			public bool AllowPII;
		}

		/// <summary>
		/// Switches for GetSurveyText, with the same meaning as in ResultOutputParams.
		/// </summary>
		public class SurveyOutputParams
		{
			public bool UseHebrew;
			public bool ShowQASection;
			public eTextType TextType;
			public bool ShowDoNotReview;
			public bool ShowDoNotShowSurveyor;
		}

		#region BuildChapterQuestionsAnsers
		/// <summary>
		/// Appends a chapter's heading and its questions with the subject's answers, then recurses
		/// into its child chapters. A chapter that fails any visibility test is skipped together
		/// with its whole subtree. inIterationID and inIterationValue identify the enclosing
		/// iteration, -1 and empty at the top, and feed both the question text and the answer
		/// lookup.
		/// </summary>
		private static void BuildChapterQuestionsAndAnswers(ResultOutputParams inParams, Subject inSubject, StringBuilder inSB, QuestionTableFormat inFormat, Chapter inChapter, bool inShowQAChapters, int inIterationID, string inIterationValue, EncodeString inEncoder, int inMaxDepth, ISubjectAdditionalData inAdditionalData, HashSet20<String> inAnsweredIterations)
		{
			if (inChapter != null)
			{
				if (inShowQAChapters == true || !inChapter.QAOnly)
				{
					if (inParams.ShowDoNotReview || !inChapter.DoNotReview)
					{
						if (inParams.ShowDoNotShowSurveyor || !inChapter.DoNotShowToSurveyor)
						{
							SubjectAnswer answer;
							Question question;
							string strQuestionText;
							string result;
							string strIterationText = string.Empty;
							int iterationLimit = -1;
							Chapter.GetIterationDetails(inChapter, inIterationID, out strIterationText, out iterationLimit);

							// ignore the root chapter
							if (!inChapter.IsRoot)
							{
								// Shade trace: a chapter at Depth 2 in a tree of max depth 3 gives
								// depth 1, so 100 + (150/3)*1 = 150, hex "96", color "969696". The
								// value is capped at 0xFA, so no heading goes past "fafafa".
								int depth = inChapter.Depth - 1;
								int colorVal = System.Math.Min(0xFA, 100 + ((int)(150d / inMaxDepth) * (depth)));
								string colorHex = colorVal.ToString("x2");
								string strBKColor = string.Format("{0}{1}{2}", colorHex, colorHex, colorHex);

								// An iterated chapter shows "Name[iteration name]", while a
								// non-iterated chapter inside an iteration shows only its name.
								inSB.AppendFormat(
									inFormat.ChapterFormat,
									strBKColor, (inIterationID == -1 || !inChapter.HasIteration) ? inChapter.Name : string.Format("{0}[{1}]", inChapter.Name, inChapter.GetIterationName(inIterationID, string.Empty))
								);

								inSB.Append("\r\n");
							}

							for (int questionIndex = 0; questionIndex < inChapter.Questions.Count; questionIndex++)
							{
								question = inChapter.Questions[questionIndex];

								if (inParams.ShowDoNotReview || !question.DoNotReview)
								{
									if (inParams.ShowDoNotShowSurveyor || !question.DoNotShowToSurveyor)
									{
										strQuestionText = string.Empty;
										result = string.Empty;

										// Get the answer
										if (inIterationID == -1)
										{
											// Outside any iteration an answer is found by question
											// ID alone; inside one it must also match the full
											// iteration value.
											answer = inSubject.SubjectAnswers.GetAnswerByQuestionID(question.ID);
										}
										else
										{
											answer = inSubject.SubjectAnswers.GetAnswerByQuestionIDAndIteration(question.ID, inIterationValue);
										}
										bool containsPII = question.ContainsPersonallyIdentifiableInformation && !inParams.AllowPII;

										//we need to calc the answer only if we are requested to show no answer where the answer is null or empty
										if (inParams.OnlyRenderQuestionWithAnswers == false || ((answer != null) && (!answer.IsNullAnswer) && (!answer.IsEmpty())))
										{
											ShortSubjectAnswer[] sanswers = null;

											if (answer != null)
											{
												sanswers = question.GetShortSubjectAnswers(false, inParams.TextType,
													answer, true, true, false, inIterationID, inAdditionalData, containsPII: containsPII);
											}
											else if (inAdditionalData != null && question.QuestionType == eQuestionType.eqtMultimedia)
											{
												// A multimedia question with no stored answer gets a
												// blank answer tied to this subject and iteration,
												// so its short answers can still be built from the
												// device data.
												answer = new SubjectAnswer();
												answer.mSubjectID = inSubject.ID;
												answer.IterationValue = inIterationValue;

												sanswers = question.GetShortSubjectAnswers(false, inParams.TextType,
													answer, true, true, false, inIterationID, inAdditionalData, containsPII: containsPII);
											}

											// Questions are numbered from mIdx + 1, so mIdx 0
											// prints "(1) ".
											strQuestionText = string.Format("({0}) {1}", question.mIdx + 1, inEncoder(Question.GetQuestionText(inParams.TextType, question, strIterationText, iterationLimit, inIterationID)));

											// A topic question writes its own row with an empty
											// answer, then one TopicFormat row per topic. A
											// question that counts as PII falls through to a
											// single joined row instead.
											if (question.IsTopicsQuestion && question.Topics.Count > 0 && !containsPII)
											{
												inSB.AppendFormat(inFormat.QuestionFormat, strQuestionText, string.Empty);
												Dictionary<int, List<ShortSubjectAnswer>> topicDictionary = ShortSubjectAnswer.GetDictionaryByTopicID(sanswers);
												List<ShortSubjectAnswer> topicAnswers = null;
												foreach (Topic topic in question.Topics)
												{
													string topicOtherSpec = string.Empty;
													// A topic with no answers gets an encoded empty
													// result, and the first answer's TopicOtherSpec is
													// passed into the topic text.
													if (topicDictionary != null && topicDictionary.TryGetValue(topic.ID, out topicAnswers) && topicAnswers.Count > 0)
													{
														topicOtherSpec = topicAnswers[0].TopicOtherSpec;
														// A multi-select topic joins all answers given for
														// it; other topic types show only the first.
														if (question.QuestionType == eQuestionType.eqtMultiTopicsSelect)
														{
															result = inEncoder(ShortSubjectAnswer.JoinAnswers(topicAnswers.ToArray()));
														}
														else
														{
															result = inEncoder(topicAnswers[0].AnswerText);
														}
													}
													else
													{
														result = inEncoder(string.Empty);
													}

													strQuestionText = string.Format("({0}) {1}", topic.Index + 1, inEncoder(Question.GetTopicText(inParams.TextType, topic, inIterationID, !string.IsNullOrEmpty(topicOtherSpec), topicOtherSpec)));
													inSB.AppendFormat(inFormat.TopicFormat, strQuestionText, result);
												}
											}
											else
											{
												result = inEncoder(ShortSubjectAnswer.JoinAnswers(sanswers));
												inSB.AppendFormat(inFormat.QuestionFormat, strQuestionText, result);
											}

											inSB.Append("\r\n");
										}
									}
								}
							}

							// Chapters
							foreach (Chapter childChapter in inChapter.Chapters)
							{
								// Each iteration of an iterated child is rendered on its own, with
								// the iteration value extended by the child's ID and iteration
								// number. When HideUnusedIterations is set, that value must be
								// among the prefixes collected in GetResultText. A non-iterated
								// child inherits the current iteration, so its questions still
								// read answers of the enclosing iteration.
								if (childChapter.HasIteration)
								{
									foreach (int iteration in childChapter.GetIterations())
									{
										string iterValue = ChapterIterationValueBase.AddIterationToIterationValue(inIterationValue, childChapter.ID, iteration);
										if (!inParams.HideUnusedIterations || inAnsweredIterations.Contains(iterValue))
										{
											BuildChapterQuestionsAndAnswers(inParams, inSubject, inSB, inFormat, childChapter, inShowQAChapters, iteration, iterValue, inEncoder, inMaxDepth, inAdditionalData, inAnsweredIterations);
										}
									}
								}
								else
								{
									BuildChapterQuestionsAndAnswers(inParams, inSubject, inSB, inFormat, childChapter, inShowQAChapters, inIterationID, inIterationValue, inEncoder, inMaxDepth, inAdditionalData, inAnsweredIterations);
								}
							}
						}
					}
				}
			}
		}
		#endregion

		#region BuildChapterQuestions
		/// <summary>
		/// Survey-text counterpart of BuildChapterQuestionsAndAnswers, with the same filtering,
		/// shading and recursion. Questions list their answer options instead of a subject's
		/// answers, and question templates get a third argument.
		/// </summary>
		private static void BuildChapterQuestions(StringBuilder inSB, QuestionTableFormat inFormat, Chapter inChapter, bool inShowQAChapters, bool inShowDoNotReview, bool inShowDoNotShowSurveyor, int inIterationID, eTextType inTextType, EncodeString inEncoder, string inIterationValue, int inMaxDepth)
		{
			if (inChapter != null)
			{
				if (inShowQAChapters == true || !inChapter.QAOnly)
				{
					if (inShowDoNotReview || !inChapter.DoNotReview)
					{
						if (inShowDoNotShowSurveyor || !inChapter.DoNotShowToSurveyor)
						{
							Question question;
							string strQuestionText;
							string result;
							string strIterationText = string.Empty;
							int iterationLimit = -1;
							Chapter.GetIterationDetails(inChapter, inIterationID, out strIterationText, out iterationLimit);
	
							// ignore the root chapter
							if (!inChapter.IsRoot)
							{
								int depth = inChapter.Depth - 1;
								int colorVal = System.Math.Min(0xFA, 100 + ((int)(150d / inMaxDepth) * (depth)));
								string colorHex = colorVal.ToString("x2");
								string strBKColor = string.Format("{0}{1}{2}", colorHex, colorHex, colorHex);
								
								// Unlike the result output, an iterated chapter's heading shows
								// only the iteration name.
								inSB.AppendFormat(
									inFormat.ChapterFormat,
									strBKColor, (inIterationID == -1 || !inChapter.HasIteration) ? inChapter.Name : inChapter.GetIterationName(inIterationID, string.Empty)
									);

								inSB.Append("\r\n");
							}
	
							for (int questionIndex = 0; questionIndex < inChapter.Questions.Count; questionIndex++)
							{
								question = inChapter.Questions[questionIndex];

								if (inShowDoNotReview || !question.DoNotReview)
								{
									if (inShowDoNotShowSurveyor || !question.DoNotShowToSurveyor)
									{
										strQuestionText = string.Empty;
										result = string.Empty;

										// Answers
										if (question.IsAnswersQuestion && question.Answers.Count > 0)
										{
											// Each option is followed by AnswerDelimiter, the last
											// one included; options Yes and No with delimiter ", "
											// give "Yes, No, ".
											StringBuilder sbAnswers = new StringBuilder();

											foreach (Answer answer in question.Answers)
											{
												sbAnswers.Append(inEncoder(Question.GetAnswerText(inTextType, answer, null, false, inIterationID)));
												sbAnswers.Append(inFormat.AnswerDelimiter);
											}

											result = sbAnswers.ToString();
										}

										strQuestionText = string.Format("({0}) {1}", question.mIdx + 1, inEncoder(Question.GetQuestionText(inTextType, question, strIterationText, iterationLimit, inIterationID)));

										// QuestionFormat and QuestionFormatWithInstructions
										// receive {0} the question text, {1} the instructions or
										// empty, and {2} the options. A topic question's own row
										// carries no options, and every topic row repeats the
										// question's full option list.
										if (question.IsTopicsQuestion && question.Topics.Count > 0)
										{
											if (String.IsNullOrEmpty(question.Instructions))
											{
												inSB.AppendFormat(inFormat.QuestionFormat, strQuestionText, string.Empty, string.Empty);
											}
											else
											{
												inSB.AppendFormat(inFormat.QuestionFormatWithInstructions, strQuestionText, inEncoder(question.Instructions), string.Empty);
											}
											foreach (Topic topic in question.Topics)
											{
												strQuestionText = string.Format("({0}) {1}", topic.Index + 1, inEncoder(Question.GetTopicText(inTextType, topic, inIterationID)));
												inSB.AppendFormat(inFormat.TopicFormat, strQuestionText, result);
											}
										}
										else if (String.IsNullOrEmpty(question.Instructions))
										{
											inSB.AppendFormat(inFormat.QuestionFormat, strQuestionText, string.Empty, result);
										}
										else
										{
											inSB.AppendFormat(inFormat.QuestionFormatWithInstructions, strQuestionText, inEncoder(question.Instructions), result);
										}

										inSB.Append("\r\n");
									}
								}
							}

							// Chapters
							foreach (Chapter childChapter in inChapter.Chapters)
							{
								if (childChapter.HasIteration)
								{
									foreach (int iteration in childChapter.GetIterations())
									{
										string iterValue = ChapterIterationValueBase.AddIterationToIterationValue(inIterationValue, childChapter.ID, iteration);
										BuildChapterQuestions(inSB, inFormat, childChapter, inShowQAChapters, inShowDoNotReview, inShowDoNotShowSurveyor, iteration, inTextType, inEncoder, iterValue, inMaxDepth);
									}
								}
								else
								{
									BuildChapterQuestions(inSB, inFormat, childChapter, inShowQAChapters, inShowDoNotReview, inShowDoNotShowSurveyor, inIterationID, inTextType, inEncoder, inIterationValue, inMaxDepth);
								}
							}
						}
					}
				}
			}
		}
		#endregion

		#region BuildScoreTable
		/// <summary>
		/// Writes one HeaderColumn per DataTable column and one body row per data row. The Last
		/// markers mark the final row and the final column, so templates can close them
		/// differently.
		/// </summary>
		private static void BuildScoreTable(ScoresTableFormat inFormat, StringBuilder inSBHeader, StringBuilder inSBScores, DataTable inData)
		{
			int lastRowIndex = inData.Rows.Count-1;
			int lastColumnIndex = inData.Columns.Count-1;
			double scorevalue;
			
			// build header
			foreach (DataColumn column in inData.Columns)
			{
				inSBHeader.AppendFormat(inFormat.HeaderColumn, column.ColumnName);
			}
			
			// build body
			for (int rowIndex=0; rowIndex<inData.Rows.Count; rowIndex++)
			{
				if (rowIndex==lastRowIndex)
				{
					inSBScores.Append(inFormat.LastBodyRowStart);
				}
				else
				{
					inSBScores.Append(inFormat.BodyRowStart);
				}
				
				for(int colIndex=0; colIndex<inData.Rows[rowIndex].ItemArray.Length; colIndex++)
				{
					if (colIndex==lastColumnIndex)
					{
						inSBScores.Append(inFormat.LastBodyColumnStart);
					}
					else
					{
						inSBScores.Append(inFormat.BodyColumnStart);
					}
					
					// The first column is a row label written as is; other non-empty cells are
					// parsed as double with the current culture and written through CellFormat.
					if (colIndex==0)
					{
						inSBScores.Append(inData.Rows[rowIndex].ItemArray[colIndex].ToString());
					}
					else if (inData.Rows[rowIndex].ItemArray[colIndex].ToString()!=string.Empty)
					{
						// A value that fails to parse leaves the cell empty between its markers
						// rather than failing the whole table.
						try
						{
							scorevalue = double.Parse(inData.Rows[rowIndex].ItemArray[colIndex].ToString());
							inSBScores.AppendFormat(inFormat.CellFormat, scorevalue);
						}
						catch
						{
						}
					}
					
					if (colIndex==lastColumnIndex)
					{
						inSBScores.Append(inFormat.LastBodyColumnEnd);
					}
					else
					{
						inSBScores.Append(inFormat.BodyColumnEnd);
					}
				}
				
				if (rowIndex==lastRowIndex)
				{
					inSBScores.Append(inFormat.LastBodyRowEnd);
				}
				else
				{
					inSBScores.Append(inFormat.BodyRowEnd);
				}
			}
		}
		#endregion
	}
}
