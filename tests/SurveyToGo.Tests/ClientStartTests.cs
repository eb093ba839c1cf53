using System;
using System.IO;
using System.Windows.Forms;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.Forms;
using Xunit;

namespace SurveyToGo.Tests
{
    public class ClientStartTests
    {
        [Fact]
        public void ASurveyLinkArgumentStartsFromThatSurvey()
        {
            Guid surveyID = Guid.NewGuid();
            try
            {
                Startup.ReadArguments(new[] { "/s:" + surveyID });

                Assert.Equal(eStartupMode.FromSurveyLink, Startup.StartupMode);
                Assert.Equal(surveyID, Startup.SurveyLinkID);
                Assert.True(Startup.NeedToLoadStartupLinkSurvey);
                Assert.True(Startup.NeedToRunStartupLinkSurvey);
            }
            finally
            {
                Startup.StartupMode = eStartupMode.Normal;
                Startup.SurveyLinkID = Guid.Empty;
                Startup.NeedToLoadStartupLinkSurvey = Startup.NeedToRunStartupLinkSurvey = false;
            }
        }

        [Fact]
        public void OtherArgumentsKeepTheNormalStart()
        {
            Startup.ReadArguments(new[] { "/s:not-a-survey", "/x" });

            Assert.Equal(eStartupMode.Normal, Startup.StartupMode);
            Assert.False(Startup.NeedToLoadStartupLinkSurvey);
        }

        [Fact]
        public void AWindowShownAgainAfterALogoutClosesAsCancelled()
        {
            using (LoginForm form = new LoginForm())
            {
                // the survey list window, logged out of (OK) and shown again after the next login, then closed
                bool lLoggedOut = false;
                form.Shown += delegate
                {
                    form.BeginInvoke(new MethodInvoker(delegate { if (lLoggedOut) form.Close(); else form.DialogResult = DialogResult.OK; lLoggedOut = true; }));
                };
                Assert.Equal(DialogResult.OK, Startup.ShowIdleLocked(form, -1));
                Assert.Equal(DialogResult.Cancel, Startup.ShowIdleLocked(form, -1));
            }
        }

        [Fact]
        public void TheLoginWindowOpensWithTheLastLogin()
        {
            GenInfo.LastLoggedInUser = "ann";
            GenInfo.LastLoggedInUserOrg = "Acme";

            using (LoginForm form = new LoginForm())
            {
                form.Show();
                Application.DoEvents();

                Assert.Equal("ann", form.Controls.Find("txtUser", true)[0].Text);
                Assert.Equal("Acme", form.Controls.Find("txtOrg", true)[0].Text);
                form.Close();
            }
        }

        [Fact]
        public void TheDesktopIconOptionMakesAndRemovesTheShortcutToTheClient()
        {
            // the desktop folder, as Mono finds it
            string desktop = Path.Combine(Path.GetTempPath(), "stg-desktop-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(desktop);
            string oldDesktop = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            try
            {
                string link = Path.Combine(desktop, "SurveyToGo.lnk");
                Shortcuts.AddStartupShortcut(true, Environment.SpecialFolder.Desktop);

                Assert.True(File.Exists(link));
                Assert.Contains(Application.ExecutablePath, System.Text.Encoding.Default.GetString(File.ReadAllBytes(link)));

                Shortcuts.AddStartupShortcut(false, Environment.SpecialFolder.Desktop);

                Assert.False(File.Exists(link));

                // Mono has no start-up folder: no shortcut, none in the working folder
                Shortcuts.AddStartupShortcut(true, Environment.SpecialFolder.Startup);

                Assert.False(File.Exists("SurveyToGo.lnk"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", oldDesktop);
                Directory.Delete(desktop, true);
            }
        }
    }
}
