/*
 * Computes survey scores for each subject from that subject's answers. Init does its work once per
 * model. It rewrites the survey's score tree in place, adding per-chapter copies of scores and
 * per-chapter category scores. It then orders all non-QA scores so that each one comes after the
 * sub scores it depends on, and records the highest possible score. CalcSubjectScores then walks
 * that order for one subject: CalcQuestion turns each answered question into a number, each score
 * becomes a weighted average of its parts, and the results are appended to the subject.
 * CalcQAScores and CreateChapterScores are static and work on a survey directly.
 */
using System;
using System.Collections.Generic;
using Lorbenix.GenericLib;

namespace SurveyToGo.Logic
{
    public class ScoreModel
    {
        /// <summary>
        /// Non-QA scores in an order where every Score-type part's child comes before its parent.
        /// Init fills it and CalculateScore walks it.
        /// </summary>
        private List<Score> mScoresCalculateOrder   = null;
        private Scores      mSurveyScores           = null;
        private Survey      mSurvey                 = null;

        /// <summary>
        /// The root score's ID, or -1 when the survey has none. Subject bonuses are credited to
        /// this ID.
        /// </summary>
        private int         mRootScoreID            = -1;
        /// <summary>
        /// The highest GetMaxScore among the ordered scores. Every computed score is clamped to it.
        /// </summary>
        private decimal     mMaxScore               = decimal.Zero;
        /// <summary>
        /// Lower clamp for computed scores. Init does not set it, so it stays at zero.
        /// </summary>
        private decimal     mMinScore               = decimal.Zero;

        /// <summary>
        /// Adds one chapter-restricted copy of the root score tree per scoring chapter to the
        /// survey's score list, when a root score exists. Returns true whenever there are scoring
        /// chapters, even when there is no root score and nothing was added.
        /// </summary>
        public static bool CreateChapterScores(Survey inSurvey)
        {
            bool        retVal = false;

            var         chapters = inSurvey.RootChapter.GetAllScoringChapters();

            if ((inSurvey.RootScore != null))
            {
               foreach (var chapter in chapters)
               {
                  BuildScoresForChapter(inSurvey, chapter, inSurvey.RootScore, inSurvey.Scores);
               }
            }

            retVal = (chapters.Length > 0);

            return retVal;
        }

        /// <summary>
        /// Weighted average, for one subject, of the first QA score's active question parts. It
        /// uses the parts' stored weights with no bonus or weight modifiers. Questions that are
        /// unanswered or cannot be scored return -1 from CalcQuestion and drop out of both sums.
        /// Example: weights 2 and 1 with question scores 8 and 5 give (16 + 5) / 3 = 7. Returns NaN
        /// when there is no QA score or no part contributed.
        /// </summary>
        public static double CalcQAScores(Survey inSurvey, Subject inSubject)
        {
          double retVal = double.NaN;

          var scores = inSurvey.Scores.GetQAScores();

          if ((scores != null) && (scores.Length > 0))
          {
             // Only the first QA score is used; any others are ignored.
             var score = scores[0];

             decimal scoreSum = 0, scoreWeight = 0;
             foreach (var part in score.ScoreParts)
             {
                if (!part.mNotActive)
                {
                   // -1 marks no usable value. Score-type parts keep -1 here, so they never
                   // contribute.
                   decimal questionScore = -1;
                   if (part.ScorePartType == eScorePartType.Question)
                   {
                      var question = inSurvey.Questions.GetQuestionByID(part.ChildID);
                      // The bonus and weight outputs are computed but not used in this average.
                      int scoreBonus, subjectBonus, questionWeightMod, scoreWeightMod;

                      questionScore = CalcQuestion(question, inSubject.SubjectAnswers.GetAnswerByQuestionID(part.ChildID), out scoreBonus, out subjectBonus, out questionWeightMod, out scoreWeightMod);
                   }

                   if (questionScore != -1)
                   {
                      scoreSum += part.Weight * questionScore;
                      scoreWeight += part.Weight;
                   }
                }
             }

             if (scoreWeight > 0)
             {
                retVal = (double)(scoreSum / scoreWeight);
             }
          }

          return retVal;
        }

        /// <summary>
        /// Appends this subject's scores to inSubject.SubjectScores using the state prepared by
        /// Init. The returned value comes from CalculateScore, which returns true once the scores are computed.
        /// </summary>
        public bool CalcSubjectScores(Subject inSubject)
        {
            bool retVal = true;

            // Depends on Init having run. Before Init, mSurvey is null and reading its Questions
            // throws.
            retVal &= CalculateScore(mMinScore, mMaxScore, mRootScoreID, inSubject, mSurvey.Questions, mScoresCalculateOrder);

            return retVal;
        }

        /// <summary>
        /// Prepares the model for one survey. Only the first call does anything; later calls return
        /// false and keep the earlier state. It requires the survey's scores to be loaded, rewrites
        /// the score tree through InitScores, and returns whether every non-QA score could be
        /// ordered by its dependencies.
        /// </summary>
        public bool Init(Survey inSurvey)
        {
           bool retVal = false;

           if (mSurvey == null)
           {
              mSurvey = inSurvey;

              if (inSurvey.ScoresIfLoaded != null)
              {
                  mRootScoreID = (mSurvey.RootScore != null) ? mSurvey.RootScore.ScoreID : -1;
                  InitScores(inSurvey, inSurvey.MainScoreIsFromSubScores, inSurvey.SubScoresAreFlat, out mSurveyScores);

                  // The order and maximum must come after InitScores, because InitScores adds the
                  // chapter and category scores that are ordered here.
                  retVal = InitScoresOrder(mSurvey.Questions, mSurveyScores, out mScoresCalculateOrder, out mMaxScore);
              }
           }

          return retVal;
        }

       /// <summary>
       /// Returns the score list that Init rewrote. It is null until Init has reached InitScores.
       /// </summary>
       public Scores GetScores()
       {
         return mSurveyScores;
       }

       /// <summary>
       /// Rewrites the survey's score tree in place. First, every scoring chapter gets a
       /// chapter-restricted copy of the root score tree. In regular mode, root questions in
       /// weighted chapters are then grouped into category scores. In by-chapter mode, the root
       /// score's own parts are replaced by parts pointing to the chapter copies, each weighted by
       /// its chapter's CatWeight. With flattening on, each copy's parts are also replaced by its
       /// leaf question parts.
       /// </summary>
       private static void InitScores(Survey inSurvey, bool inCalcMainScoreByChapter, bool inFlattenChapterQuestions, out Scores surveyScores)
        {
          surveyScores = inSurvey.Scores;

           var chapters = inSurvey.RootChapter.GetAllScoringChapters();

           if ((chapters.Length > 0) && (inSurvey.RootScore != null))
           {
              foreach (var chapter in chapters)
              {
                 BuildScoresForChapter(inSurvey, chapter, inSurvey.RootScore, surveyScores);
              }
           }

          if (!inCalcMainScoreByChapter) // regular Calc
          {
             if (inSurvey.RootScore != null)
             {
                BuildCatScore(inSurvey, inSurvey.RootScore, surveyScores);
             }
          }
          else // calc by chapter
          {
             var rootScore = inSurvey.RootScore;

             if (rootScore != null)
             {
                var originalScoreParts = new List<ScorePart>();

                foreach(var part in rootScore.ScoreParts)
                {
                   originalScoreParts.Add(part);
                }

                // From here the root score depends only on the chapter copies matched below. If
                // none match, it is left with no parts.
                rootScore.ScoreParts.Clear();

                if (chapters.Length > 0)
                {
                   foreach(var score in inSurvey.Scores)
                   {
						 // Matches copies made by BuildScoresForChapter, whose names are the
						 // chapter name, a dash and the copied score's name. The copies of the
						 // root score therefore end with the root's name.
						 if ((score.mCatagoryID != -1) && score.Name.EndsWith(rootScore.Name))
						 {
							// root score has scorePart pointing to its new sibling child score.
							ScorePart newScorePart    = new ScorePart(rootScore);
							newScorePart.ChildID      = score.ScoreID;
							newScorePart.mTempPart    = true;
							newScorePart.ScorePartType = eScorePartType.Score;
							newScorePart.Weight       = score.mCatagory.CatWeight;
							rootScore.ScoreParts.Add(newScorePart);

							// if flattenning the chapter-score hierarchy, sibling child score should
							// have scorePart pointing to each question in the chapter
							if (inFlattenChapterQuestions)
							{
							  // The parts are collected before the copy's parts are cleared,
							  // because FlattenScore reads them.
							  var parts = FlattenScore(inSurvey, surveyScores, score);

							  score.ScoreParts.Clear();
							  foreach(var part in parts)
							  {
								 var newPart      = new ScorePart(score);
								 newPart.ChildID  = part.ChildID;
								 newPart.mTempPart = true;
								 newPart.ScorePartType = eScorePartType.Question;
								 // Only the leaf part's own weight is kept. The weights of the
								 // nested Score parts it came through are dropped.
								 newPart.Weight   = part.Weight;
								 score.ScoreParts.Add(newPart);
							  }
							}
						 }
                   }
                }
             }
          }
        }

        /// <summary>
        /// Collects, depth first, every non-Score part under a score, following Score parts through
        /// surveyScores. Inactive parts are included, and the result keeps the parts' order.
        /// Example: S with q1 and a sub score T holding q2 and q3 yields q1, q2, q3.
        /// </summary>
        private static List<ScorePart> FlattenScore(Survey inSurvey, Scores surveyScores, Score score)
        {
          List<ScorePart> parts = new List<ScorePart>();

          foreach(var part in score.ScoreParts)
          {
             if (part.ScorePartType == eScorePartType.Score)
             {
                parts.AddRange(FlattenScore(inSurvey, surveyScores, surveyScores.GetScoreByID(part.ChildID)));
             }
             else
             {
                parts.Add(part);
             }
          }

          return parts;
        }

        /// <summary>
        /// Recursively copies inScore and its sub scores, keeping only question parts whose scoring
        /// chapter is inChapter. Sub score copies are built and added to scores before their
        /// parent, and a Score part is kept only when its copy survived. A copy with no parts is
        /// discarded and -1 is returned; otherwise it is added and its new ID is returned. Example:
        /// score S with q1 in chapter A and q2 in chapter B gives, for A, a score named A-S holding
        /// only q1.
        /// </summary>
        private static int BuildScoresForChapter(Survey inSurvey, Chapter inChapter, Score inScore, Scores scores)
        {
           Score buildScore = new Score(inSurvey);
           // An ID is taken even when the copy is later discarded.
           buildScore.ScoreID              = inSurvey.GetNextScoreID();
           buildScore.ReportName           = inScore.ReportName;
           buildScore.IsRoot               = inScore.IsRoot;
           // Links the copy to the score it came from. CalculateScore reports results under this
           // ID.
           buildScore.mOriginalScoreID     = inScore.ScoreID;
           buildScore.mCatagoryID          = inChapter.ID;
           buildScore.mCatagory            = inChapter;
           buildScore.mCatagoryName        = inChapter.ReportCategory;
           buildScore.Name                 = inChapter.Name + "-" + inScore.Name;

           foreach(var part in inScore.ScoreParts)
           {
              if (part.ScorePartType == eScorePartType.Score)
              {
                 var copyScore        = scores.GetScoreByID(part.ChildID);
                 var newScoreID       = BuildScoresForChapter(inSurvey, inChapter, copyScore, scores);

                 // if this score absolutely can not be calculated into a score,
                 // newScoreID will be set to -1, in which case we do not copy this score.
                 if (newScoreID != -1)
                 {
                    var newPart       = new ScorePart(buildScore);
                    newPart.ChildID   = newScoreID;
                    newPart.mTempPart = true;
                    newPart.ScorePartType = part.ScorePartType;
                    newPart.Weight    = part.Weight;
                    buildScore.ScoreParts.Add(newPart);
                 }
              }
              else
              {
                 var question = inSurvey.Questions.GetQuestionByID(part.ChildID);
                 if (question.ScoringChapter == inChapter)
                 {
                    var newPart     = new ScorePart(buildScore);
                    newPart.mTempPart = true;
                    newPart.ChildID = question.ID;
                    newPart.ScorePartType = part.ScorePartType;
                    newPart.Weight  = part.Weight;
                    buildScore.ScoreParts.Add(newPart);
                 }
              }
           }

           // nneds to happen after subscores are processed and copied..
           int retVal = -1;

           // Only copies with at least one part are added, so a parent never points to a score
           // that can never produce a value.
           if (buildScore.ScoreParts.Count > 0)
           {
              retVal = buildScore.ScoreID;
              scores.Add(buildScore);
           }

           return retVal;
        }

        /// <summary>
        /// Moves each active question part of inScore whose scoring chapter has ScoreCatHasWeight
        /// into a temporary per-chapter category score, and makes inScore point to those scores
        /// instead. Sub scores that are not chapter copies are handled recursively, each with its
        /// own chapter grouping. Example: a root with q1 and q2 in chapter A (CatWeight 3) and q3
        /// in an unweighted chapter ends with q1 and q2 inactive, a new score named WIDE - A-Root
        /// holding them, and a new part of weight 3 pointing to it next to q3.
        /// </summary>
        private static void BuildCatScore(Survey inSurvey, Score inScore, Scores surveyScores)
        {
          // One category score per chapter ID, within this inScore only.
          Dictionary<int /*pchapterID*/, Score> cdic = new Dictionary<int,Score>();

          if (inScore != null)
          {
             foreach(var part in inScore.ScoreParts)
             {
                if (!part.mNotActive)
                {
                   if (part.ScorePartType == eScorePartType.Score)
                   {
                      var score = surveyScores.GetScoreByID(part.ChildID);
                      // Chapter copies are skipped, since their questions already belong to a
                      // single chapter.
                      if (score.mCatagoryID == -1)
                      {
                         BuildCatScore(inSurvey, score, surveyScores);
                      }
                   }
                   else
                   {
                      var question    = inSurvey.Questions.GetQuestionByID(part.ChildID);
                      var chapter     = question.ScoringChapter;

                      if ((chapter != null) && chapter.ScoreCatHasWeight)
                      {
                         Score catScore  = null;
                         // TryGetValue leaves catScore null when this chapter has no category
                         // score yet, so the score below is created once per chapter.
                         cdic.TryGetValue(chapter.ID, out catScore);

                         if (catScore == null)
                         {
                            catScore                  = new Score(inSurvey);
                            catScore.ScoreID          = inSurvey.GetNextScoreID();
                            catScore.IsRoot           = inScore.IsRoot;
                            catScore.mOriginalScoreID = inScore.ScoreID;
                            catScore.mCatagoryID      = chapter.ID; // this is the link to survey chapter definition.
                            catScore.mCatagoryName    = chapter.ReportCategory;
                            catScore.mCatagory        = chapter;

                            catScore.Name             = "WIDE - " + chapter.Name + "-" + inScore.Name;
                            // Temp scores are calculated, but CalculateScore gives them no
                            // SubjectScore of their own.
                            catScore.mTempScore      = true;

                            surveyScores.Add(catScore);

                            cdic.Add(chapter.ID, catScore);
                         }

                         // mark this part as handled, so it will be omitted from future calcs
                         part.mNotActive         = true;

                         // create a part, add it to the cat score...
                         var newPart       = new ScorePart(catScore);
                         newPart.mTempPart = true;
                         newPart.ChildID   = part.ChildID;
                         newPart.Flags     = part.Flags;
                         newPart.Weight    = part.Weight;
                         newPart.ScorePartType = eScorePartType.Question;

                         catScore.ScoreParts.Add(newPart);
                      }
                   }
                }
             }

             // build parts for the first (flat) main score
             foreach(var catScore in cdic.Values)
             {
                // These parts are added after the loop over inScore.ScoreParts has ended, so the
                // collection is not changed while it is being enumerated.
                var part  = new ScorePart(inScore);
                part.mTempPart = true;
                part.ChildID = catScore.ScoreID;
                part.ScorePartType = eScorePartType.Score;

                // Each category score is weighted by its chapter's CatWeight. The moved questions
                // keep their own weights inside the category score.
                part.Weight  = catScore.mCatagory.CatWeight;
                inScore.ScoreParts.Add(part);
             }
          }
        }

        /// <summary>
        /// Orders the non-QA scores so that every score comes after all the scores its Score parts
        /// point to. It does this in repeated passes, each moving every score whose children are
        /// already ordered. It also returns the highest GetMaxScore among them. Returns false on a
        /// dependency cycle, on a child that is never among these scores, or on any exception; the
        /// partial order is still handed back.
        /// </summary>
        private static bool InitScoresOrder(Questions inQuestions, Scores inScores, out List<Score> scoresCalculateOrder, out decimal outMaxScore)
        {
            scoresCalculateOrder    = new List<Score>();
            outMaxScore             = 0;
            bool failed             = false;

            try
            {
                Dictionary<int, Score> scoresPart = new Dictionary<int, Score>();

                var scoreTodoProcess = inScores.GetNonQAScores();
                var scoreProcesing   = new List<Score>();

                foreach (var scr in scoreTodoProcess)
                    scoreProcesing.Add(scr);

                while ((scoreProcesing.Count > 0) && !failed)
                {
                    var cntStart = scoreProcesing.Count;

                    // Scanning from the end lets RemoveAt run without skipping items. Example:
                    // with [A, B] where A has a Score part to B, the pass visits B first and
                    // orders it, then A, so one pass is enough. A cycle such as A to B to A
                    // removes nothing, and failed is set.
                    for (int idx = scoreProcesing.Count - 1; idx >= 0; idx--)
                    {
                        Score processingScore = scoreProcesing[idx];

                        bool finished = true;

                        foreach (var scorePart in processingScore.ScoreParts)
                        {
                            if (scorePart.ScorePartType == eScorePartType.Score)
                            {
                                // A child counts as done only once it has already been placed in
                                // the order.
                                if (!scoresPart.ContainsKey(scorePart.ChildID))
                                {
                                    finished = false; // score dependencies not finished break...
                                    break;
                                }
                            }
                        }

                        if (finished)
                        {// all dependants are finished. omove it to finished, remove from todo, calc max, calc pertinent scores
                            var maxScoreForCurrScore = processingScore.GetMaxScore(inQuestions);
                            if (maxScoreForCurrScore > outMaxScore)
                            {
                                outMaxScore = maxScoreForCurrScore;
                            }

                            // Recording the score lets its parents, in this pass or later ones,
                            // see it as done.
                            scoresPart.Add(processingScore.ScoreID, processingScore);
                            scoresCalculateOrder.Add(processingScore);
                            scoreProcesing.RemoveAt(idx);
                        }
                    }

                    // A pass that removes nothing means the rest cannot resolve, and the loop
                    // stops with failed set.
                    failed = (cntStart == scoreProcesing.Count);   // nothing was removed, break...
                }
            }
            catch
            {
                failed = true;
            }

            return !failed;
        }

        /// <summary>
        /// Adds inValue to the entry for inKey, creating the entry when it is missing. It totals
        /// bonuses and weight modifiers coming from several questions. Example: adding 2 and then 3
        /// for one key leaves 5.
        /// </summary>
        private static void AddOrSet(Dictionary<int, int> ioDic, int inKey, int inValue)
        {
            if (ioDic.ContainsKey(inKey))
            {
                ioDic[inKey] = ioDic[inKey] + inValue;
            }
            else
            {
                ioDic[inKey] = inValue;
            }
        }

        /// <summary>
        /// Computes every score in inScoreOrder for one subject and appends a SubjectScore for each
        /// non-temp score. Each score is the weighted average of its active parts plus any score
        /// bonus, clamped to inMinScore..inMaxScore. Score parts read results from earlier in the
        /// order; question parts come from CalcQuestion. Returns false when the subject has no
        /// answers, when InitSubjectScores fails, or when an exception is thrown; in that case the
        /// scores already appended stay on the subject.
        /// </summary>
        private static bool CalculateScore(decimal inMinScore, decimal inMaxScore, int inRootScoreID, Subject inSubject, Questions questions, List<Score> inScoreOrder)
        {
            bool retVal = false;

            try
            {
                Dictionary<int, decimal> subScores   = new Dictionary<int,decimal>();                 // <scoreID, score>
                // Caches each question's score so that its bonuses and weight modifiers are
                // counted once per subject, even when several scores include the question.
                Dictionary<int, decimal> procQuestions = new Dictionary<int,decimal>();               // <questionID, calculated question score
                Dictionary<int, int> scoreBonuses = new Dictionary<int,int>();                        // <scoreID, bonus to add>
                Dictionary<int, int> scoreWeightMod = new Dictionary<int, int>();                      // <scoreID, weight mod>
                Dictionary<int, int> questionScoreMod = new Dictionary<int, int>();                   // <questionID, weight mod>

                if ((inSubject.SubjectAnswers.Count > 0) && inSubject.InitSubjectScores())
                {
                    foreach (var score in inScoreOrder)
                    {
                        decimal sumOfScores         = 0;            // sum( weight_i * score_i) where i = scorepart
                        decimal sumOfWeights        = 0;            // sum(weight_i) where i = scorepart

                        bool scoreSet               = false;
                        // Stays -1 when no part contributed, and parent scores read -1 as no
                        // value.
                        decimal sumOfmaxForCurrScore      = -1;

                        foreach (var scorePart in score.ScoreParts)
                        {
                            if (!scorePart.mNotActive)
                            {
                                decimal scorePartScore  = -1;
                                int scorePartMod        = 0;

                                if (scorePart.ScorePartType == eScorePartType.Score)
                                {
                                    // This relies on the order placing each child before its
                                    // parent. A child with no value reads as -1 and is skipped
                                    // below.
                                    scorePartScore      = subScores.ContainsKey(scorePart.ChildID)?subScores[scorePart.ChildID]:-1;
                                    // Score weight modifiers are stored under the child score's
                                    // own ID by that child's question parts.
                                    scoreWeightMod.TryGetValue(scorePart.ChildID, out scorePartMod);
                                }
                                else if (scorePart.ScorePartType == eScorePartType.Question )
                                {
                                    if (!procQuestions.ContainsKey(scorePart.ChildID))
                                    {
                                        var question    = questions.GetQuestionByID(scorePart.ChildID);
                                        int questionBonus;
                                        int subjectBonus;
                                        int QuestionWeightMod;
                                        int ScoreWeightMod;

                                        scorePartScore  = CalcQuestion(question, inSubject.SubjectAnswers.GetAnswerByQuestionID(scorePart.ChildID),
                                                            out questionBonus, out subjectBonus, out QuestionWeightMod, out ScoreWeightMod);

                                        procQuestions.Add(scorePart.ChildID, scorePartScore);

                                        if (subjectBonus != 0)
                                        {
                                            // Subject bonuses go to the root score. They take
                                            // effect only if the root score is reached in the
                                            // order after this question is processed.
                                            AddOrSet(scoreBonuses, inRootScoreID, subjectBonus);
                                        }

                                        if (questionBonus != 0)
                                        {
                                            // scorePart.ScoreID is the owning score's ID, stamped
                                            // by ScoreParts.Add, so the bonus lands on the score
                                            // now being computed.
                                            AddOrSet(scoreBonuses, scorePart.ScoreID, questionBonus);
                                        }

                                        if (ScoreWeightMod != 0)
                                        {
                                            AddOrSet(scoreWeightMod, scorePart.ScoreID, ScoreWeightMod);
                                        }

                                        if (QuestionWeightMod != 0)
                                        {
                                            // The modifier applies to this part at once and is
                                            // stored for later scores that reuse the cached
                                            // question.
                                            scorePartMod = QuestionWeightMod;
                                            AddOrSet(questionScoreMod, scorePart.ChildID, QuestionWeightMod);
                                        }
                                    }
                                    else
                                    {
                                        scorePartScore  = procQuestions[scorePart.ChildID];
                                        questionScoreMod.TryGetValue(scorePart.ChildID, out scorePartMod);
                                    }
                                }

                                if (scorePartScore != -1)
                                {
                                    // A modifier can lower a weight but never below zero. Example:
                                    // weight 2 with modifier -3 gives 0, so the part adds nothing.
                                    decimal scoreWeight = Math.Max((scorePart.Weight + scorePartMod),0);

                                    // weighted sum
                                    sumOfScores += scoreWeight * scorePartScore;
                                    sumOfWeights += scoreWeight;
                                }
                            }
                        }

                        if (sumOfWeights > 0)
                        {
                            int tmpVal = 0;
                            scoreBonuses.TryGetValue(score.ScoreID, out tmpVal);

                            // Example: parts with weights 2 and 1 scoring 80 and 50 give 210 / 3 =
                            // 70. A score bonus of 5 makes it 75, and the two lines below then
                            // clamp it to the range.
                            sumOfmaxForCurrScore = Convert.ToDecimal(tmpVal) + sumOfScores / sumOfWeights;
                            sumOfmaxForCurrScore = Math.Min(sumOfmaxForCurrScore, inMaxScore);
                            sumOfmaxForCurrScore = Math.Max(sumOfmaxForCurrScore, inMinScore);

                            scoreSet = true;
                        }

                         // Stored even when no value was set, so every ordered score has an entry
                         // for its parents to read.
                         subScores.Add(score.ScoreID, sumOfmaxForCurrScore);

                         // do not create a SubjectScore for temp-created scores...
                         if (!score.mTempScore)
                         {
                            SubjectScore subscore = new SubjectScore();

                            // Chapter copies report under the original score's ID together with
                            // their chapter, so results from several chapters share one score ID.
                            if (score.mCatagoryID != -1)
                            {
                               subscore.ChapterID     = score.mCatagoryID;
                               subscore.ScoreName     = score.mCatagoryName;
                               subscore.ScoreID       = score.mOriginalScoreID;
                            }
                            else
                            {
                               subscore.ScoreID = score.ScoreID;
                            }

                            subscore.SubjectID = inSubject.ID;
                            subscore.Score = sumOfmaxForCurrScore;
                            // IsValid is false when no part contributed, and Score is then -1.
                            subscore.IsValid = scoreSet;

                            inSubject.SubjectScores.Add(subscore);
                         }
                    }

                    retVal = true;
                }
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Turns one answer into a numeric score. It also adds answer bonuses to the out totals
        /// according to each answer's ScoreBonus kind, using the answer's Weight as the amount.
        /// Returns -1 when the question or answer is missing, when the answer is null, empty or
        /// excluded from scoring, for types without scoring (yes/no, GPS, list source, or any type
        /// not handled), or when nothing scorable was chosen. Exceptions inside a type's branch are
        /// swallowed, leaving whatever value had been set before.
        /// </summary>
        private static decimal CalcQuestion(Question inQuestion, SubjectAnswer inSubjectAnswer, out int outScoreBonus, out int outSubjectBonus,
            out int outQuestionWeight, out int outScoreWeight)
        {
            decimal retVal      = -1;
            outScoreBonus       = 0;
            outSubjectBonus     = 0;
            outQuestionWeight   = 0;
            outScoreWeight      = 0;

            if ((inQuestion != null) && (inSubjectAnswer != null) && !inSubjectAnswer.IsNullAnswer && !inSubjectAnswer.IsEmpty() && !inSubjectAnswer.DoNotUseForScore)
            {
                Answer      lAnswer;
                int         answerID;
                decimal     lScore;
                bool        lSet        = false;

                switch (inQuestion.QuestionType)
                {
                    case eQuestionType.eqtYesNo:
                    case eQuestionType.eqtGPSQuestion:
                    case eQuestionType.eqtListSource:
                        break;
                    // Returns the sum of the scores of all chosen answers that have a score. Every
                    // chosen answer that is found adds its bonus, whether it is scored or not.
                    // Example: chosen answers scoring 3 and 4 give 7.
                    case eQuestionType.eqtMultiSelect:
                        try
                        {
                            var answerIDs   = inSubjectAnswer.GetClearedChoiceIDsMSONLY();
                            decimal answerScore = 0;
                            bool valueSet   = false;

                            foreach (var ansID in answerIDs)
                            {
                                if (inQuestion.Answers.FindByID(ansID, inSubjectAnswer.ScaleID, out lAnswer) != -1)
                                {
                                    if (lAnswer.Score != -1)
                                    {
                                        answerScore += lAnswer.Score;
                                        valueSet = true;
                                    }

                                    switch (lAnswer.ScoreBonus)
                                    {
                                        case eScoreBonus.SubjectBonus: outSubjectBonus  += lAnswer.Weight; break;
                                        case eScoreBonus.ScoreBonus:   outScoreBonus    += lAnswer.Weight; break;
                                        case eScoreBonus.QuestionWeight : outQuestionWeight += lAnswer.Weight; break;
                                        case eScoreBonus.ScoreWeight:  outScoreWeight   += lAnswer.Weight; break;
                                        default: break;
                                    }
                                }
                            }

                            if (valueSet)
                            {
                                retVal = answerScore;
                            }
                        }
                        catch
                        {
                        }
                        break;
                    // Single choice. The found answer's score is returned as is, including -1 for
                    // an unscored answer.
                    case eQuestionType.eqtAmerican:
                        try
                        {
                            answerID = inSubjectAnswer.IDAnswer;
                            if (inQuestion.Answers.FindByID(answerID, inSubjectAnswer.ScaleID, out lAnswer) != -1)
                             {
                                retVal          = lAnswer.Score;
                                switch (lAnswer.ScoreBonus)
                                {
                                    case eScoreBonus.SubjectBonus: outSubjectBonus  += lAnswer.Weight; break;
                                    case eScoreBonus.ScoreBonus: outScoreBonus      += lAnswer.Weight; break;
                                    case eScoreBonus.QuestionWeight : outQuestionWeight += lAnswer.Weight; break;
                                    case eScoreBonus.ScoreWeight: outScoreWeight    += lAnswer.Weight; break;
                                    default: break;
                                }
                            }
                            else
                            {
                                retVal = -1;
                            }
                        }
                        catch
                        {
                        }
                        break;
                    case eQuestionType.eqtExpression:
                        try
                        {
                            // If parsing throws, the result stays -1.
                            retVal = Utils.MultiParseDec(inSubjectAnswer.TextAnswer);
                        }
                        catch
                        {
                        }
                        break;
                    case eQuestionType.eqtNumeric:
                        try
                        {
                            retVal          = inSubjectAnswer.DecAnswer;
                        }
                        catch
                        {
                        }
                        break;
                    case eQuestionType.eqtScale:
                        try
                        {
                            retVal          = inSubjectAnswer.NumAnswer;
                        }
                        catch
                        {
                        }
                        break;
                    // The chosen number itself supplies the value instead of an answer ID, so this
                    // branch does no answer lookup and adds no bonus.
                    case eQuestionType.eqtMatrix:
                        try
                        {
                            decimal val     = 0;
                            int totalWeight = 0;
                            Choices<int> chs= inSubjectAnswer.GetChoicesNums();

                            for (int i = 0; i < inQuestion.Topics.Count; ++i)
                            {
                                var topicWasSet = lSet;

                                if (inQuestion.Topics[i].IsActive)
                                {
                                    answerID       = chs.GetProperChoice(inQuestion.Topics[i], -1);

                                    if (answerID > -1)
                                    {
                                        topicWasSet = true;
                                        val = answerID * inQuestion.Topics[i].Weight;
                                    }

                                    // do not look at answers from non-selected topics. their weight is present.
                                    if (topicWasSet)
                                    {
                                        totalWeight    = inQuestion.Topics[i].Weight;
                                    }
                                }
                            }

                            if (totalWeight != 0)
                            {
                                retVal = val / totalWeight;
                            }
                        }
                        catch
                        {
                        }
                        break;
                    // Weighted average over active topics whose chosen answer has a score. Topics
                    // left unanswered, or answered with an unscored answer, count in neither sum.
                    // Example: topic weights 2 and 1 scoring 10 and 4 give (20 + 4) / 3 = 8.
                    case eQuestionType.eqtMultiTopics:
                        try
                        {
                            var chs             = inSubjectAnswer.GetChoicesIDs();
                            decimal val         = 0;

                            int totalWeight     = 0;
                            for (int i = 0; i < inQuestion.Topics.Count; ++i)
                            {
                                // lSet is never changed, so each topic starts as not set.
                                var topicWasSet = lSet;

                                if (inQuestion.Topics[i].IsActive)
                                {
                                    answerID    = chs.GetProperChoice(inQuestion.Topics[i], -1); // alywas only one choice...
                                    if (answerID != -1)
                                    {
                                        try
                                        {
                                            if (inQuestion.Answers.FindByID(answerID, inSubjectAnswer.ScaleID, out lAnswer) != -1)
                                            {
                                                lScore          = lAnswer.Score;

                                                if (lScore != -1)
                                                {
                                                    val         =  val + lScore * inQuestion.Topics[i].Weight;
                                                    topicWasSet = true;
                                                }
                                                else
                                                {
                                                    topicWasSet = false; // topic is null-ansnwered, continue...
                                                }

                                                switch (lAnswer.ScoreBonus)
                                                {
                                                    case eScoreBonus.SubjectBonus: outSubjectBonus  += lAnswer.Weight; break;
                                                    case eScoreBonus.ScoreBonus:   outScoreBonus    += lAnswer.Weight; break;
                                                    case eScoreBonus.QuestionWeight: outQuestionWeight += lAnswer.Weight; break;
                                                    case eScoreBonus.ScoreWeight:  outScoreWeight   += lAnswer.Weight; break;
                                                    default: break;
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    // do not look at answers from non-selected topics. their weight is present.
                                    if (topicWasSet)
                                    {
                                        totalWeight    = totalWeight + inQuestion.Topics[i].Weight;
                                    }
                                }
                            }

                            if (totalWeight != 0)
                            {
                                retVal  = val / totalWeight;
                            }
                        }
                        catch
                        {
                        }
                        break;
                    // Works like the single-choice topics case, except that each topic's value is
                    // the sum of its chosen answers' scores, and a topic counts only when at least
                    // one of those answers has a score. Example: topic weight 2 with answers 3 and
                    // 4, and topic weight 1 with answer 5, give (14 + 5) / 3, about 6.33.
                    case eQuestionType.eqtMultiTopicsSelect:
                        try
                        {
                            var chs             = inSubjectAnswer.GetChoicesMultiIDs();
                            decimal val         = 0;

                            int totalWeight     = 0;
                            for (int i = 0; i < inQuestion.Topics.Count; ++i)
                            {
                                var topicWasSet = lSet;
                                bool anyAnswerSet = false;

                                if (inQuestion.Topics[i].IsActive)
                                {
                                    var curranswerIDs   = chs.GetProperChoice(inQuestion.Topics[i], null);

                                    if (curranswerIDs != null)
                                    {
                                        decimal topicScore = 0;

                                        foreach(var ansID in curranswerIDs)
                                        {
                                           try
                                           {
                                              if (inQuestion.Answers.FindByID(ansID, inSubjectAnswer.ScaleID, out lAnswer) != -1)
                                              {
                                                  lScore          = lAnswer.Score;

                                                  if (lScore != -1)
                                                  {
                                                     anyAnswerSet   = true;
                                                     topicScore    += lScore;
                                                  }

                                                  switch (lAnswer.ScoreBonus)
                                                  {
                                                      case eScoreBonus.SubjectBonus: outSubjectBonus  += lAnswer.Weight; break;
                                                      case eScoreBonus.ScoreBonus:   outScoreBonus    += lAnswer.Weight; break;
                                                      case eScoreBonus.QuestionWeight: outQuestionWeight += lAnswer.Weight; break;
                                                      case eScoreBonus.ScoreWeight:  outScoreWeight   += lAnswer.Weight; break;
                                                      default: break;
                                                  }
                                              }
                                           }
                                           catch
                                           {
                                           }
                                        }

                                        if (anyAnswerSet)
                                        {
                                            val = val + topicScore * inQuestion.Topics[i].Weight;
                                        }
                                    } // answers set

                                    // do not look at answers from non-selected topics. their weight is present.
                                    if ((topicWasSet) || (anyAnswerSet))
                                    {
                                        totalWeight    = totalWeight + inQuestion.Topics[i].Weight;
                                    }
                                }
                            }

                            if (totalWeight != 0)
                            {
                                retVal  = val / totalWeight;
                            }
                        }
                        catch
                        {
                        }
                        break;


                }
            }

            return retVal;
        }
    }
}
