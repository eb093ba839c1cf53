using System.Collections.Generic;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.ExecuteEngines;
using Xunit;

namespace SurveyToGo.Tests
{
    // 002/008 question screens: the navigator bar that moves the interview page by page.
    public class QuestionGuiTests
    {
        [Fact]
        public void NavigatorNextAndBackAskTheEngineToMoveOnePage()
        {
            using (var nav = new NavigatorControl(NavigatorControl.eNavigatorRenderStyle.PC))
            {
                nav.SetValues(5, 5, 2, 2);
                var asked = new List<IdxChangeEventArgs>();
                nav.IndexChanged += (s, e) => asked.Add(e);

                nav.GoNext(false);
                Assert.Equal(eNavDir.Next, asked[0].NavDir);
                Assert.Equal(3, asked[0].NewIndex);
                Assert.Equal(3, nav.Index);

                nav.GoBack();
                Assert.Equal(eNavDir.Back, asked[1].NavDir);
                Assert.Equal(2, asked[1].NewIndex);
                Assert.Equal(2, nav.Index);
            }
        }

        [Fact]
        public void NavigatorKeepsItsPageWhenTheHostCancels()
        {
            using (var nav = new NavigatorControl(NavigatorControl.eNavigatorRenderStyle.PC))
            {
                nav.SetValues(5, 5, 2, 2);
                nav.IndexChanged += (s, e) => e.Cancel = true;

                nav.GoNext(false);

                Assert.Equal(2, nav.Index);
            }
        }
    }
}
