using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using SurveyToGo.Logic;
using SurveyToGo.Pocket.ClientCommon;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.Pocket.Forms;
using SurveyToGo.Resources;
using SurveyToGo.WebServices;

namespace SurveyToGo.Pocket
{
    /// <summary>
    /// The client's start: settings, log, arguments, web-service settings, the results database,
    /// then login and the survey list until the user exits.
    /// </summary>
    public static class Startup
    {
        #region Members
        const string kSurveyLinkArg = "/s:";
        const string kDBFileName = "MainDB.sdf";
        const string kInstanceMutexName = "SurveyToGo.PC.Client";
        const string kRelaunchFileName = "Relaunch.txt";

        private static ISTGForm sActiveForm;
        private static eStartupMode sStartupMode = eStartupMode.Normal;
        private static Guid sSurveyLinkID = Guid.Empty;
        private static bool sNeedToLoadStartupLinkSurvey;
        private static bool sNeedToRunStartupLinkSurvey;
        private static Mutex sInstanceMutex;
        private static FileSystemWatcher sRelaunchWatcher;
        private static Control sInvoker;
        #endregion

        #region Properties
        /// <summary>
        /// The window the user works in now (DlgUtil keeps it as dialogs come and go).
        /// </summary>
        public static ISTGForm ActiveForm
        {
            get { return sActiveForm; }
            set { sActiveForm = value; }
        }

        public static eStartupMode StartupMode
        {
            get { return sStartupMode; }
            set { sStartupMode = value; }
        }

        /// <summary>
        /// The survey a survey shortcut ("/s:&lt;survey id&gt;") started the client for.
        /// </summary>
        public static Guid SurveyLinkID
        {
            get { return sSurveyLinkID; }
            set { sSurveyLinkID = value; }
        }

        public static bool NeedToLoadStartupLinkSurvey
        {
            get { return sNeedToLoadStartupLinkSurvey; }
            set { sNeedToLoadStartupLinkSurvey = value; }
        }

        public static bool NeedToRunStartupLinkSurvey
        {
            get { return sNeedToRunStartupLinkSurvey; }
            set { sNeedToRunStartupLinkSurvey = value; }
        }

        /// <summary>
        /// The connection string of the results database.
        /// </summary>
        public static string DBConnectionString
        {
            get { return string.Format("Data Source={0}", Path.Combine(GenInfo.LorbenixDirPath, kDBFileName)); }
        }
        #endregion

        #region Main
        [STAThread]
        public static void Main(string[] inArgs)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(GenInfo.CompatabilityTextRendering);

            GenInfo.ReadVersionKey();
            GenInfo.ReadDefaultValues();
            GenInfo.CreateDefaults();
            Logger.SetLoggerPath(Path.Combine(GenInfo.LorbenixDirPath, "STGLog.txt"), false);

            ReadArguments(inArgs);

            bool firstInstance;
            sInstanceMutex = new Mutex(true, kInstanceMutexName, out firstInstance);
            if (!firstInstance)
            {
                // the running client takes over this launch
                File.WriteAllText(RelaunchFilePath, string.Join(" ", inArgs));
                return;
            }

            try
            {
                Init();
                WatchRelaunch();
                Run();
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("Startup::Main", ex);
                MessageBox.Show(ex.Message, ResMgr.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (sRelaunchWatcher != null)
                {
                    sRelaunchWatcher.Dispose();
                }
                sInstanceMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Web-service settings and the results database (created when missing), with the attachments' table.
        /// </summary>
        public static void Init()
        {
            Clients.BaseInit(new StaticKeeper(), new RegistrySettings());
            string connectionString = DBConnectionString;
            ResultsDAL.CreateDatabaseIfMissing(connectionString);
            DBConnection.Init(connectionString);
            MuMeHolder.MultiMedia.Init();
        }

        /// <summary>
        /// Login, then the survey list; logging out there comes back to the login.
        /// </summary>
        static void Run()
        {
            sInvoker = new Control();
            sInvoker.CreateControl();
            // Application.Exit (e.g. Admin's Clear DB) closes every form, but under Mono it ends only
            // the innermost dialog's loop: the outer dialogs' loops go on with no window left. A loop
            // left without forms ends the program.
            Application.Idle += delegate { if (Application.OpenForms.Count == 0) Environment.Exit(0); };
            while (true)
            {
                LoginForm login = new LoginForm();
                ActiveForm = login;
                if (login.ShowDialog() != DialogResult.OK)
                {
                    break;
                }

                UILogic.IsLoggedin = true;
                UILogic.Instance.Init(new Surveyor(LoginMgr.Username, LoginMgr.OrgID, LoginMgr.UserID));
                UILogic.Instance.CreateIndex();
                DialogResult result = ShowIdleLocked(SelectSurveyFormV2.Form(true), IdleLockTimeout);

                UILogic.Instance.Kill();
                UILogic.IsLoggedin = false;
                if (result != DialogResult.OK)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Shows the window with the idle lock on while it is open (inIdleMS -1: off). DlgUtil reaches the
        /// lock's timer through the active window's handle, so the lock starts once the window is shown
        /// and stops as it closes (the closed login has no handle left).
        /// </summary>
        internal static DialogResult ShowIdleLocked(ISTGForm inForm, int inIdleMS)
        {
            DlgUtil.SetIdleTimer(inIdleMS);
            EventHandler start = delegate
            {
                if (inIdleMS != -1)
                {
                    DlgUtil.StartIdleTime();
                }
            };
            FormClosedEventHandler stop = delegate { DlgUtil.StopIdleTime(); };
            inForm.Form.Shown += start;
            inForm.Form.FormClosed += stop;

            DialogResult result = DlgUtil.DoModal(null, inForm);

            inForm.Form.Shown -= start;
            inForm.Form.FormClosed -= stop;
            return result;
        }

        /// <summary>
        /// The idle time (ms) after which the client asks for the password again; -1: never.
        /// </summary>
        static int IdleLockTimeout
        {
            get
            {
                int seconds = -1;
                int.TryParse(ConfigMgr.GetGeneralValue("IdleLockTimeout", "-1"), out seconds);
                return seconds > 0 ? seconds * 1000 : -1;
            }
        }
        #endregion

        #region Arguments and second launches
        /// <summary>
        /// "/s:&lt;survey id&gt;" (a survey shortcut): open that survey once logged in.
        /// </summary>
        public static void ReadArguments(string[] inArgs)
        {
            foreach (string arg in inArgs)
            {
                Guid surveyID;
                if (arg.StartsWith(kSurveyLinkArg, StringComparison.OrdinalIgnoreCase) &&
                    Guid.TryParse(arg.Substring(kSurveyLinkArg.Length), out surveyID))
                {
                    StartupMode = eStartupMode.FromSurveyLink;
                    SurveyLinkID = surveyID;
                    NeedToLoadStartupLinkSurvey = true;
                    NeedToRunStartupLinkSurvey = true;
                }
            }
        }

        static string RelaunchFilePath
        {
            get { return Path.Combine(GenInfo.LorbenixDirPath, kRelaunchFileName); }
        }

        static void WatchRelaunch()
        {
            sRelaunchWatcher = new FileSystemWatcher(GenInfo.LorbenixDirPath, kRelaunchFileName);
            sRelaunchWatcher.Changed += new FileSystemEventHandler(Relaunch_Changed);
            sRelaunchWatcher.Created += new FileSystemEventHandler(Relaunch_Changed);
            sRelaunchWatcher.EnableRaisingEvents = true;
        }

        private static void Relaunch_Changed(object sender, FileSystemEventArgs e)
        {
            string args;
            try
            {
                args = File.ReadAllText(RelaunchFilePath);
                File.Delete(RelaunchFilePath);
            }
            catch (IOException)
            {
                return;
            }
            if (sInvoker != null && sInvoker.IsHandleCreated)
            {
                sInvoker.BeginInvoke(new MethodInvoker(delegate { OnRelaunch(args); }));
            }
        }

        /// <summary>
        /// The client was started again: the active window takes the new launch over.
        /// </summary>
        static void OnRelaunch(string inArgs)
        {
            ISTGForm active = ActiveForm;
            if (active != null && active.ReadyToReLaunch())
            {
                ReadArguments(inArgs.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                active.SetForground();
                active.AppReLaunched();
            }
            else if (active != null)
            {
                active.SetForground();
            }
        }
        #endregion
    }
}
