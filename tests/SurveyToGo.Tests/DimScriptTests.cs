using System;
using System.Collections.Generic;
using System.Data;
using DimRunner.BaseObjects.MDM;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.Dimensions.Runner;
using SurveyToGo.Dimensions.Script;
using SurveyToGo.UserLogic.Interfaces;
using Xunit;
using static SurveyToGo.Tests.TestSettings;

namespace SurveyToGo.Tests
{
    /// <summary>The compiled Dimensions script document (004) and its runner (003).</summary>
    public class DimScriptTests
    {
        private static DimScriptDocument NewDocument()
        {
            DimScriptDocument doc = new DimScriptDocument();
            doc.MainScript = new DimScript();
            Op(doc.MainScript, eDimOpCode.scPushNumeric, 5);
            Op(doc.MainScript, eDimOpCode.scPushCategorical, Codes(1, 3));
            Op(doc.MainScript, eDimOpCode.scFunction, "Len", 1, true);
            Op(doc.MainScript, eDimOpCode.scBranchOnFalse, 0);
            doc.MainScript.LabelPositions.Add(new DimLabelPosition("Again", 3));

            DimFunction sub = new DimFunction { FunctionName = "CheckAge", Parameters = new[] { "Age" }, Variables = new[] { "x" } };
            Op(sub, eDimOpCode.scPushLiteral, "adult");
            doc.AddFunction(sub);

            doc.Questions.Add("Q1");
            doc.Chapters.Add("Block1");
            DimPage page = new DimPage("P1");
            page.Questions.Add("Q1");
            page.Texts.Add(new CompoundLanguageText { LangID = 9, Text = "Intro", TextHTML = "<b>Intro</b>" });
            doc.Pages.Add(page);
            doc.CategoriesMap.Add(new DimCategoryMapItem { Name = "Yes", Value = 1 });
            doc.CategoriesMap.Add(new DimCategoryMapItem { Name = "No", Value = 2 });
            doc.CategoriesMap.Add(new DimCategoryMapItem { Name = "DontKnow", Value = 3 });
            doc.CustomActions.Add(new DimCustomAction { ID = 4, ActionFunction = "Act", CheckFunction = "Chk" });
            return doc;
        }

        private static ScriptableDvar Val(object inValue)
        {
            return new ScriptableDvar(null, DVar.Create(inValue));
        }

        private static ScriptableCategories Cats(params int[] inCodes)
        {
            List<ScriptableDvar> codes = new List<ScriptableDvar>();
            foreach (int code in inCodes)
                codes.Add(Val(code));
            return new ScriptableCategories(null, codes.ToArray());
        }

        [Fact]
        public void CompiledDocumentSurvivesTheCompressedXmlRoundTrip()
        {
            int length;
            byte[] bytes = NewDocument().SerializeB(false, out length);

            DimScriptDocument doc = DimScriptDocument.CreateFromCompressedBytes(bytes);

            Assert.NotNull(doc);
            Assert.Equal(4, doc.MainScript.Operations.Count);
            DimScriptOp call = doc.MainScript.Operations[2];
            Assert.Equal(eDimOpCode.scFunction, call.OpCode);
            Assert.Equal(3, call.Line);
            Assert.Equal("Len", call.Operands[0].Value);
            Assert.Equal(1, call.Operands[1].Value);
            Assert.Equal(true, call.Operands[2].Value);
            Assert.Equal("{1, 3}", doc.MainScript.Operations[1].Operands[0].ToString());
            int pos;
            Assert.True(doc.TryGetLabelPosition("AGAIN", out pos));
            Assert.Equal(3, pos);
            Assert.True(doc.HasFunc("checkage"));
            Assert.Equal(new[] { "Age" }, doc.FindFunc("CheckAge").Parameters);
            Assert.Equal("adult", doc.FindFunc("CheckAge").Operations[0].Operands[0].Value);
            Assert.Equal(new[] { "Q1" }, doc.Questions.ToArray());
            Assert.Equal("<b>Intro</b>", doc.Pages[0].Texts[0].TextHTML);
            Assert.Equal(2, doc.CatMap.get_NameToValue("no"));
            DimCustomAction action;
            Assert.True(doc.TryGetCustomAction(4, out action));
            Assert.Equal("Chk", action.CheckFunction);
        }

        [Fact]
        public void CategoryTextIsReadThroughTheDocumentsMap()
        {
            DimCategoryMap map = new DimCategoryMap(null, NewDocument().CatMap);

            ScriptableCategories cats = map.FromGeneralString("{yes, 7, DONTKNOW}", true);

            Assert.Equal("{1, 7, 3}", cats.ToString());
            Assert.Equal(0, map.FromGeneralString("", true).Count);
        }

        [Fact]
        public void UnknownCategoryNameIsLeftOutOrRejected()
        {
            DimCategoryMap map = new DimCategoryMap(null, NewDocument().CatMap);

            Assert.Equal("{2}", map.FromGeneralString("{Maybe, No}", true).ToString());
            Assert.Throws<KeyNotFoundException>(() => map.FromGeneralString("{Maybe, No}", false));
        }

        [Fact]
        public void CategorySetsCompareAsTheirNamesSay()
        {
            DimGlobalFunctions functions = new DimGlobalFunctions(null);
            ScriptableCategories answer = Cats(1, 3);

            Assert.True(functions.ContainsAll(answer, Cats(3)));
            Assert.False(functions.ContainsAll(answer, Cats(3), true));
            Assert.True(functions.ContainsAll(answer, Cats(3, 1), true));
            Assert.False(functions.ContainsAll(answer, Cats(1, 2)));
            Assert.True(functions.ContainsAny(answer, Cats(2, 3)));
            Assert.False(functions.ContainsAny(answer, Cats(2, 3), true));
            Assert.True(functions.ContainsAny(answer, Cats(1, 2, 3), true));
            Assert.False(functions.ContainsAny(answer, Cats(2)));
            Assert.True(functions.DBLContainsAllAndAnother(answer, Cats(1)));
            Assert.False(functions.DBLContainsAllAndAnother(answer, Cats(1, 3)));
            Assert.True(functions.DBLContainsSomeButNoOthers(answer, Cats(1, 2, 3)));
            Assert.False(functions.DBLContainsSomeButNoOthers(answer, Cats(1, 3)));
        }

        [Fact]
        public void PlainValueComparedWithSetIsTakenAsItsCode()
        {
            DimGlobalFunctions functions = new DimGlobalFunctions(null);

            Assert.True(functions.ContainsAll(Val(3), Cats(3), true));
            Assert.True(functions.ContainsAny(Val("3"), Cats(2, 3)));
            Assert.True(functions.IsEmpty(Cats()));
            Assert.True(functions.IsEmpty(new ScriptableDvar(null, null)));
            Assert.True(functions.IsEmpty(Val("")));
            Assert.False(functions.IsEmpty(Val(0)));
        }

        [Fact]
        public void ScriptValuesActAcrossValueTypes()
        {
            Assert.Equal(5, Val("2").Act(DVar.eAction.Add, Val(3)).ToDvar().ToInt());
            Assert.Equal(3.5m, Val(7).Act(DVar.eAction.Divide, Val(2m)).ToDvar().ToDec());
            Assert.Equal(1, Val(7).Act(DVar.eAction.Modulo, Val(3)).ToDvar().ToInt());
            Assert.Equal("ab", Val("a").Act(DVar.eAction.Add, Val("b")).ToString());
            Assert.Equal("12", Val(12).Act(DVar.eAction.AnythingToString, null).ToString());
            Assert.Throws<NotSupportedException>(() => Val(1).Act(DVar.eAction.Add, Cats(1)));
        }

        [Fact]
        public void ScriptValuesCompareAcrossValueTypes()
        {
            Assert.Equal(0, Val(5).CompareTo(Val("5")));
            Assert.Equal(0, Val(5).CompareTo(Val(5m)));
            Assert.Equal(-1, Val(2).CompareTo(Val(10)));
            Assert.Equal(0, Val("Yes").CompareTo(Val("yes")));
            Assert.Equal(-1, new ScriptableDvar(null, DVar.Create()).CompareTo(Val(1)));
            Assert.NotEqual(0, Val(new DateTime(2020, 1, 2)).CompareTo(Val(1)));
            Assert.True(Val(5).Equals(Val("5")));
            Assert.True(new ScriptableDvar(null, null).Equals(new ScriptableDvar(null, null)));
        }

        [Fact]
        public void ScriptValuesCastToTheAskedType()
        {
            Assert.Equal(true, Val("1").CastTo(DVar.eVT.Bool));
            Assert.Equal(12m, Val("12").CastTo(DVar.eVT.Deci));
            Assert.Equal(0, new ScriptableDvar(null, null).CastTo(DVar.eVT.Int));
            Assert.Equal(string.Empty, new ScriptableDvar(null, DVar.Create()).CastTo(DVar.eVT.Str));
            Assert.True(((DVar)Val("abc").CastTo(DVar.eVT.Int)).IsEmpty);
        }

        [Fact]
        public void GlobalFunctionIsFoundWhateverItsCase()
        {
            DimGlobalFunctions functions = new DimGlobalFunctions(null);
            RunnerOperand[] args = { new RunnerOperand(Cats(1, 3)), new RunnerOperand(Cats(3)) };

            Assert.True(functions.CallFunction("containsany", args).ToBool());
            Assert.False(functions.CallFunction("CONTAINSALL", new[] { args[0], args[1], new RunnerOperand(null, true) }).ToBool());
            Assert.Equal("  7", functions.CallFunction("Format", new[] { new RunnerOperand(null, 7), new RunnerOperand(null, "d"), new RunnerOperand(null, 3), new RunnerOperand(null, -1) }).ToString());
        }

        [Fact]
        public void UnknownGlobalFunctionIsReportedAsAnError()
        {
            DimGlobalFunctions functions = new DimGlobalFunctions(null);

            Exception e = Assert.Throws<Exception>(() => functions.CallFunction("NoSuchFunction", new[] { new RunnerOperand(null, 1) }));
            Assert.Contains("NoSuchFunction", e.Message);
            Assert.Throws<Exception>(() => functions.CallFunction("CallFunction", new RunnerOperand[0]));
        }
        #region Runner
        private static DimOperand Codes(params int[] inCodes)
        {
            DimOperand[] items = new DimOperand[inCodes.Length];
            for (int i = 0; i < inCodes.Length; i++)
                items[i] = new DimOperand(inCodes[i]);
            return new DimOperand { Array = items };
        }

        [Fact]
        public void CompiledScriptRunsToItsEndAndReportsAnUnknownFunction()
        {
            // x = 2 + "3" : ok = (x = 5) : has = ({1, 3} >= {3}) : NoSuchFunction() : after = x * 2
            DimScript main = new DimScript();
            Op(main, eDimOpCode.scPushNumeric, 2);
            Op(main, eDimOpCode.scPushLiteral, "3");
            Op(main, eDimOpCode.scOpAdd);
            Op(main, eDimOpCode.scAssignVariable, "x", false);
            Op(main, eDimOpCode.scPushVariable, "x");
            Op(main, eDimOpCode.scPushNumeric, 5);
            Op(main, eDimOpCode.scCmpEqual);
            Op(main, eDimOpCode.scAssignVariable, "ok", false);
            Op(main, eDimOpCode.scPushCategorical, Codes(1, 3));
            Op(main, eDimOpCode.scPushCategorical, Codes(3));
            Op(main, eDimOpCode.scCmpGtrEqual);
            Op(main, eDimOpCode.scAssignVariable, "has", false);
            Op(main, eDimOpCode.scFunction, "NoSuchFunction", 0, false);
            Op(main, eDimOpCode.scLabel);
            Op(main, eDimOpCode.scPushVariable, "x");
            Op(main, eDimOpCode.scPushNumeric, 2);
            Op(main, eDimOpCode.scOpMul);
            Op(main, eDimOpCode.scAssignVariable, "after", false);
            DimScriptDocument doc = new DimScriptDocument { MainScript = main };
            Subject subject = new Subject();
            DimScriptRunner runner = new DimScriptRunner(null, null, null, doc, new TestEngine(new Survey(), subject), 1);

            runner.Run(null);

            RunnerVar x, ok, has, after;
            Assert.True(runner.TryGetVariable("X", out x));
            Assert.True(runner.TryGetVariable("ok", out ok));
            Assert.True(runner.TryGetVariable("has", out has));
            Assert.True(runner.TryGetVariable("after", out after));
            Assert.Equal(5, x.Op.ToDvar().ToInt());
            Assert.True(ok.Op.ToBool());
            Assert.True(has.Op.ToBool());
            Assert.Equal(10, after.Op.ToDvar().ToInt());
            Assert.True(runner.RunArgs.outEOS);
            Assert.Contains("NoSuchFunction", runner.Err.Description);
            Assert.Equal(13, runner.Err.LineNumber);
            Assert.Contains("NoSuchFunction", subject.FlaggedByRuntimeScriptErrorComment);
        }
        [Fact]
        public void GoingBackReturnsToThePreviousPageSavePoint()
        {
            Survey survey = new Survey();
            foreach (string name in new[] { "Q1", "Q2" })
            {
                Question q = survey.Questions.AddNew(eQuestionType.eqtNumeric);
                q.ShortID = name;
                q.SetVariableName(name, false, false);
            }
            DimScript main = new DimScript();
            Ask(main, "Q1");
            Ask(main, "Q2");
            DimScriptDocument doc = new DimScriptDocument { MainScript = main };
            doc.Questions.Add("Q1");
            doc.Questions.Add("Q2");
            List<DimRunner.ScriptRun.DimSavePoint> wentTo = new List<DimRunner.ScriptRun.DimSavePoint>();
            DimScriptRunner runner = new DimScriptRunner(null, (sp, cont) => wentTo.Add(sp), null, doc, new TestEngine(survey, new Subject()), 1);

            runner.Run(null);
            Assert.Equal("Q1", runner.CurrQuestions[0].FullName);
            runner.GoNext();
            runner.Run(null);
            Assert.Equal("Q2", runner.CurrQuestions[0].FullName);
            runner.GoBack();
            Assert.Single(wentTo);
            runner.Run(wentTo[0]);

            Assert.Equal("Q1", runner.CurrQuestions[0].FullName);
            Assert.Equal(0, runner.PageIndex);
        }
        [Fact]
        public void RestoredRunnerGetsBackItsScriptValues()
        {
            DimScript main = new DimScript();
            Op(main, eDimOpCode.scPushLiteral, "five");
            Op(main, eDimOpCode.scAssignVariable, "x", false);
            DimScriptRunner runner = new DimScriptRunner(null, null, null, new DimScriptDocument { MainScript = main }, new TestEngine(new Survey(), new Subject()), 1);
            runner.Run(null);
            RunnerVar x;
            runner.TryGetVariable("x", out x);

            DimSaveableData saved = runner.Save();
            x.Op.ToScriptable.ValueRunnerOperand = new RunnerOperand(runner, 9);
            runner.Restore(saved);

            runner.TryGetVariable("x", out x);
            Assert.Equal("five", x.Op.ToString());
        }
        [Fact]
        public void SavedNullOverANonNullDefaultIsLoadedBackAsNull()
        {
            DimSaveableData saved = new DimSaveableData();
            saved.SaveWithDefault<string>("Color", null, "red");

            Assert.Null(saved.LoadWithDefault<string>("Color", "red"));
        }
        /// <summary>A runner, run, whose script asks inChapter, holding the numeric questions inQuestions.</summary>
        private static DimScriptRunner AskChapter(Survey inSurvey, Chapter inChapter, params string[] inQuestions)
        {
            foreach (string name in inQuestions)
            {
                Question q = inSurvey.Questions.AddNew(eQuestionType.eqtNumeric);
                q.ShortID = name;
                q.SetVariableName(name, false, false);
                q.ChapterID = inChapter.ID;
            }
            DimScript main = new DimScript();
            Ask(main, inChapter.Name);
            DimScriptDocument doc = new DimScriptDocument { MainScript = main };
            doc.Chapters.Add(inChapter.Name);
            DimScriptRunner runner = new DimScriptRunner(null, null, null, doc, new TestEngine(inSurvey, new Subject()), 1);
            runner.Run(null);
            return runner;
        }
        [Fact]
        public void AskingAChapterAsksItsQuestionsOnOnePage()
        {
            Survey survey = new Survey();
            Chapter block = survey.RootChapter.Chapters.AddNew();
            block.ID = 7;
            block.Name = "Block1";

            DimScriptRunner runner = AskChapter(survey, block, "Q1", "Q2");

            Assert.Equal(new[] { "Block1.Q1", "Block1.Q2" }, runner.CurrQuestions.ConvertAll(q => q.FullName).ToArray());
        }
        [Fact]
        public void IteratedChapterGivesEachIterationItsOwnQuestions()
        {
            Survey survey = new Survey();
            Chapter loop = survey.RootChapter.Chapters.AddNew();
            loop.ID = 7;
            loop.Name = "Loop1";
            loop.IterateToMax = true;
            loop.MaxIteration = 2;

            DimScriptRunner runner = AskChapter(survey, loop, "Q1");

            Assert.Equal(new[] { "Loop1.1.Q1", "Loop1.2.Q1" }, runner.CurrQuestions.ConvertAll(x => x.FullName).ToArray());
            Assert.Equal(new[] { "7:0;", "7:1;" }, runner.CurrExeQuestions.ConvertAll(x => x.PreSetIterationValue).ToArray());
        }
        #endregion
    }
}
