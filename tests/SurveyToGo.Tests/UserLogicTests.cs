using System;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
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

        [Fact]
        public void DVar_FromAFloatIsADecimal()
        {
            Assert.Equal(1.5m, DVar.Create((object)1.5f).ToDec());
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
                AddJumpHandler(ULConsts.kGeneralJumpIdx, new QuestionJumpEvalHandler(JumpToChapter), null, null, null, null, null, eULSkipBehavior.ecsbDefault);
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

        #region Answers in iterations
        /// <summary>A survey whose question 1 is a multi-select in a loop: choice 1 now, choice 2 in iteration "1:1;".</summary>
        private class LoopSurvey : RealProxy
        {
            public LoopSurvey() : base(typeof(IUserLogicSurveyInterface)) { }

            public override IMessage Invoke(IMessage inMsg)
            {
                IMethodCallMessage call = (IMethodCallMessage)inMsg;
                object ret = null;
                switch (call.MethodName)
                {
                    case "GetAllPossibleIterations": ret = new[] { "1:0;", "1:1;" }; break;
                    case "GetSubjectAnswerData": ret = "data"; break;
                    case "GetQuestionType": ret = eULQuestionType.eqtMultiSelect; break;
                    case "GetResponseType": ret = eQResponseType.MultiIDs; break;
                    case "SubjectAnswerChoicesIDs": ret = new[] { (string)call.Args[1] == "1:1;" ? 1 : 0 }; break;
                }
                return new ReturnMessage(ret, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void Script_EqualsAnyIterComparesTheChoicesOfEachIteration()
        {
            UserLogicImpl script = new QuotaAndJumpScript();
            script.Init((IUserLogicSurveyInterface)new LoopSurvey().GetTransparentProxy());

            Assert.True(script.EqualsAnyIter(1, new[] { 2 }));
        }
        #endregion
    }
}
