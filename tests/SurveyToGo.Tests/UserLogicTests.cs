using System;
using SurveyToGo.UserLogic.Impl;
using SurveyToGo.UserLogic.Interfaces;
using Xunit;

namespace SurveyToGo.Tests
{
    public class UserLogicTests
    {
        [Fact]
        public void DVar_ComparingUncomparableValuesIsNeitherLessNorGreaterNorEqual()
        {
            DVar number = DVar.Create(1);
            DVar date = DVar.Create(new DateTime(2020, 1, 1));

            bool isBad;
            DVar.Compare(number, date, out isBad);
            Assert.True(isBad);
            Assert.False(number < date);
            Assert.False(number >= date);
            Assert.False(number == date);
            Assert.True(number != date);
        }

        [Fact]
        public void DVar_SerializesAndDeserializesWithItsType()
        {
            DVar loaded = DVar.Deserialize(DVar.Serialize(DVar.Create(42.25m)));
            Assert.Equal(DVar.eVT.Deci, loaded.Type);
            Assert.Equal(42.25m, loaded.ToDec());
        }

        #region Script base class
        /// <summary>A compiled script as the designer writes it: handlers registered in AddHandlers.</summary>
        private class QuotaAndJumpScript : UserLogicImpl
        {
            protected override bool AddHandlers()
            {
                AddHandler(eSnippetType.estBucket, 5, new BucketCalcHandler(() => 1), null, null);
                AddHandler(eSnippetType.estBucket, 5, new BucketCalcHandler(() => 0), null, null);
                AddJumpHandler(2, new QuestionJumpEvalHandler(JumpFromSecond), null, null, null, null, null, eULSkipBehavior.ecsbDefault);
                return true;
            }

            private eJumpQuestionResult JumpFromSecond(out int outIdx)
            {
                outIdx = 7;
                return eJumpQuestionResult.ejqrIndex;
            }
        }

        private class GlobalJumpScript : QuotaAndJumpScript
        {
            protected override bool AddHandlers()
            {
                AddJumpHandler(-1977, new QuestionJumpEvalHandler(JumpToChapter), null, null, null, null, null, eULSkipBehavior.ecsbDefault);
                return base.AddHandlers();
            }

            private eJumpQuestionResult JumpToChapter(out int outIdx)
            {
                outIdx = 5;
                return eJumpQuestionResult.ejqrChapter;
            }
        }

        [Fact]
        public void Script_HandlersRegisteredInAddHandlersAnswerTheEngine()
        {
            IUserLogic script = new QuotaAndJumpScript();
            Assert.True(script.Init(null));

            Assert.Equal(1, script.CalcBucket(5));
            Assert.Equal(-1, script.CalcBucket(6));
            Assert.Equal(new[] { 5 }, script.GetBuckets());

            int idx;
            string error;
            Assert.Equal(eJumpQuestionResult.ejqrIndex, script.JumpQuestion(2, out idx, out error));
            Assert.Equal(7, idx);
            Assert.Equal(eJumpQuestionResult.ejqrNone, script.JumpQuestion(3, out idx, out error));
            Assert.Equal(-1, idx);
        }

        [Fact]
        public void Script_GlobalJumpRuleDecidesFirstWithAOneBasedIndex()
        {
            IUserLogic script = new GlobalJumpScript();
            script.Init(null);

            int idx;
            string error;
            Assert.Equal(eJumpQuestionResult.ejqrChapter, script.JumpQuestion(2, out idx, out error));
            Assert.Equal(4, idx);
        }
        #endregion
    }
}
