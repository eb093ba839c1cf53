using System;
using System.Reflection;
using System.Windows.Forms;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.Forms;
using Xunit;

namespace SurveyToGo.Tests
{
    public class ClientIdleLockTests
    {
        [Fact]
        public void AfterTheLoginTheIdleLockRunsWhileTheNextWindowIsOpen()
        {
            FieldInfo lEnabled = typeof(DlgUtil).GetField("sTimerEnabled", BindingFlags.NonPublic | BindingFlags.Static);
            bool lRunning = false;
            using (LoginForm login = new LoginForm())
            using (LoginForm next = new LoginForm())
            {
                // as Startup leaves it: the login window, closed, is the active form
                Startup.ActiveForm = login;
                login.Shown += delegate { login.DialogResult = DialogResult.OK; };
                login.ShowDialog();

                next.Load += delegate { DlgUtil.ResetIdleTime(); };
                next.Shown += delegate
                {
                    next.BeginInvoke(new MethodInvoker(delegate
                    {
                        DlgUtil.ResetIdleTime();
                        lRunning = (bool)lEnabled.GetValue(null);
                        next.DialogResult = DialogResult.OK;
                    }));
                };
                Assert.Equal(DialogResult.OK, Startup.ShowIdleLocked(next, 60000));
            }
            Assert.True(lRunning);
            Assert.False((bool)lEnabled.GetValue(null));
        }
    }
}
