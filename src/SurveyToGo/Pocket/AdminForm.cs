/*
 * Runs the admin tools dialog, a modal form whose buttons each do one maintenance task.
 * DoAdminForm cleans up the server address and URL, shows the form and disposes it. The address
 * and URL are used only by GetWebService, which the log-sending button calls. The path buttons
 * show a location, copy it to the clipboard and try to open it. Clearing all data and fixing
 * surveyor names both need the admin password from AskForAdminPassword, and clearing data also
 * needs two Yes confirmations first. Compacting runs at once, with no prompt.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

using SurveyToGo.Pocket.Properties;
using SurveyToGo.Resources;
using SurveyToGo.Pocket.ClientCommon;
using SurveyToGo.Pocket.FormsV2;
using SurveyToGo.ControlLib;
using SurveyToGo.ControlLib.Pocket;

namespace SurveyToGo.Pocket
{
    public class AdminForm : BaseForm
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdminForm));
            this.btnSendLog = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnClearDB = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnGetConfigPath = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnGetDataPath = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnCompact = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.btnFixLongSurveyorName = new SurveyToGo.ControlLib.Pocket.LorbenixButton();
            this.pBaseForm.SuspendLayout();
            this.SuspendLayout();
            // 
            // pBaseForm
            // 
            this.pBaseForm.Controls.Add(this.btnFixLongSurveyorName);
            this.pBaseForm.Controls.Add(this.btnCompact);
            this.pBaseForm.Controls.Add(this.btnGetConfigPath);
            this.pBaseForm.Controls.Add(this.btnGetDataPath);
            this.pBaseForm.Controls.Add(this.btnClearDB);
            this.pBaseForm.Controls.Add(this.btnSendLog);
            resources.ApplyResources(this.pBaseForm, "pBaseForm");
            // 
            // btnSendLog
            // 
            this.btnSendLog.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnSendLog.Checked = false;
            this.btnSendLog.CornerRadius = 15;
            resources.ApplyResources(this.btnSendLog, "btnSendLog");
            this.btnSendLog.ForeColor = System.Drawing.Color.White;
            this.btnSendLog.Name = "btnSendLog";
            this.btnSendLog.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnSendLog.Click += new System.EventHandler(this.btnSendLog_Click);
            // 
            // btnClearDB
            // 
            this.btnClearDB.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnClearDB.Checked = false;
            this.btnClearDB.CornerRadius = 15;
            resources.ApplyResources(this.btnClearDB, "btnClearDB");
            this.btnClearDB.ForeColor = System.Drawing.Color.White;
            this.btnClearDB.Name = "btnClearDB";
            this.btnClearDB.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnClearDB.Click += new System.EventHandler(this.btnClearDB_Click);
            // 
            // btnGetConfigPath
            // 
            this.btnGetConfigPath.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnGetConfigPath.Checked = false;
            this.btnGetConfigPath.CornerRadius = 15;
            resources.ApplyResources(this.btnGetConfigPath, "btnGetConfigPath");
            this.btnGetConfigPath.ForeColor = System.Drawing.Color.White;
            this.btnGetConfigPath.Name = "btnGetConfigPath";
            this.btnGetConfigPath.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnGetConfigPath.Click += new System.EventHandler(this.btnGetConfigPath_Click);
            // 
            // btnGetDataPath
            // 
            this.btnGetDataPath.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnGetDataPath.Checked = false;
            this.btnGetDataPath.CornerRadius = 15;
            resources.ApplyResources(this.btnGetDataPath, "btnGetDataPath");
            this.btnGetDataPath.ForeColor = System.Drawing.Color.White;
            this.btnGetDataPath.Name = "btnGetDataPath";
            this.btnGetDataPath.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnGetDataPath.Click += new System.EventHandler(this.btnGetDataPath_Click);
            // 
            // btnCompact
            // 
            this.btnCompact.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnCompact.Checked = false;
            this.btnCompact.CornerRadius = 15;
            resources.ApplyResources(this.btnCompact, "btnCompact");
            this.btnCompact.ForeColor = System.Drawing.Color.White;
            this.btnCompact.Name = "btnCompact";
            this.btnCompact.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnCompact.Click += new System.EventHandler(this.btnCompact_Click);
            // 
            // btnFixLongSurveyorName
            // 
            this.btnFixLongSurveyorName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(26)))), ((int)(((byte)(126)))), ((int)(((byte)(169)))));
            this.btnFixLongSurveyorName.Checked = false;
            this.btnFixLongSurveyorName.CornerRadius = 15;
            resources.ApplyResources(this.btnFixLongSurveyorName, "btnFixLongSurveyorName");
            this.btnFixLongSurveyorName.ForeColor = System.Drawing.Color.White;
            this.btnFixLongSurveyorName.Name = "btnFixLongSurveyorName";
            this.btnFixLongSurveyorName.RoundCorners = SurveyToGo.ControlLib.Pocket.Corners.All;
            this.btnFixLongSurveyorName.Click += new System.EventHandler(this.btnFixLongSurveyorName_Click);
            // 
            // AdminForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClockVisible = true;
            this.CloseButtonBox = true;
            this.ControlBoxVisible = true;
            this.FooterVisible = true;
            this.HeaderVisible = true;
            this.MaximizeButtonBox = true;
            this.MinimizeButtonBox = true;
            this.Name = "AdminForm";
            this.ShowKeyboard = true;
            this.SurveyNameVisible = true;
            this.pBaseForm.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Server address, set by DoAdminForm after trimming and stripping NUL characters;
        /// GetWebService places it between the URL prefix and mURL.
        /// </summary>
        private string mAddress;
        /// <summary>
        /// Server-relative path, kept ending in "/" so that GetWebService can append
        /// "WSClients.asmx" directly.
        /// </summary>
        private string mURL;

        private System.ComponentModel.IContainer components;
        private LorbenixButton btnGetConfigPath;
        private LorbenixButton btnGetDataPath;
        private LorbenixButton btnClearDB;
        private LorbenixButton btnSendLog;
        private LorbenixButton btnCompact;
        private LorbenixButton btnFixLongSurveyorName;

        /// <summary>
        /// Always returns true, so the caller cannot tell from the result what the admin did. Both
        /// strings must be non-null, because Trim is called on them.
        /// </summary>
        public static bool DoAdminForm(Form inParent, string inAddress, string inURL)
        {
            AdminForm frm = new AdminForm();
            frm.Owner = inParent;
            frm.mAddress = inAddress.Trim().Replace("\0", "");
            frm.mURL = inURL.Trim().Replace("\0", "");
            // Adds a trailing slash when the last character is not one. For example, "stg" becomes
            // "stg/", and "stg/" is left as it is.
            if (frm.mURL.LastIndexOf("/") != frm.mURL.Length - 1)
                frm.mURL = string.Format("{0}/", frm.mURL);

            // ShowDialog blocks until the form closes. A form closed after ShowDialog is not
            // disposed automatically, so the Dispose on the next line is what releases it.
            frm.ShowDialog();
            frm.Dispose();
            return true;
        }

        private AdminForm()
        {
            InitializeComponent();
            this.Icon = Properties.Resources.icoSTG;
            this.SetSurveyourName();
        }

        /// <summary>
        /// Shows the config file path, copies it to the clipboard, then tries to open its
        /// containing directory.
        /// </summary>
        private void btnGetConfigPath_Click(object sender, EventArgs e)
        {
            MessageBox.Show("The config file name is: " + ConfigMgr.ConfigFilePath);
            Clipboard.SetText(ConfigMgr.ConfigFilePath);

            try
            {
                // Any failure to launch the directory is swallowed, so the dialog still works on a
                // device without a shell that can open folders.
                Process.Start(Path.GetDirectoryName(ConfigMgr.ConfigFilePath));
            }
            catch
            { }
        }

        /// <summary>
        /// Same steps as the config-path button, but for the data directory itself rather than a
        /// file's parent folder.
        /// </summary>
        private void btnGetDataPath_Click(object sender, EventArgs e)
        {
            MessageBox.Show("The data file path is: " + GenInfo.LorbenixDirPath);
            Clipboard.SetText(GenInfo.LorbenixDirPath);

            try
            {
                Process.Start(GenInfo.LorbenixDirPath);
            }
            catch
            { }
        }

        /// <summary>
        /// Reuses the shared WebServices.Clients.Service when one exists. Otherwise it builds a
        /// fresh wrapper with proxy defaults, and that wrapper is not stored, so each such call
        /// creates a new one.
        /// </summary>
        private WebServices.ServiceWrapper GetWebService()
        {
            WebServices.ServiceWrapper rService = null;
            if (WebServices.Clients.Service != null)
            {
                rService = WebServices.Clients.Service;
            }
            else
            {
                rService = new ServiceWrapperImpl(WebServices.Clients.CreateService());
                WebServices.Clients.SetProxyDefaults(rService.Service);

                // With address "srv" and mURL "stg/", this gives the prefix followed by
                // "srv/stg/WSClients.asmx"; the trailing slash added in DoAdminForm is what
                // separates mURL from the file name.
                string url = GenInfo.GetURLPrefix() + mAddress + "/" + mURL + "WSClients.asmx";
                rService.Service.Url = url;
            }

            return rService;
        }

        /// <summary>
        /// Sends four kinds of data in a fixed order: log, subject action log, device status, then
        /// database. One params object is reused, with only Type changed between sends. Each send
        /// runs even if an earlier one failed, and all outcomes are gathered into one message shown
        /// at the end.
        /// </summary>
        private void btnSendLog_Click(object sender, EventArgs e)
        {
            string msg = string.Empty;

            UploadMgr.SendDataParams parms = new UploadMgr.SendDataParams();
            parms.Service = GetWebService();
            parms.Type = WebServices.Services.Clients.eDataType.Log;

            string error;
            if (StaticWaitActionDialog.Show(this, new StaticWaitActionDialog.DoActionHandler(SendData), parms, "Sending Logs...", Color.Black, Color.White, out error))
            {
                msg += "Log Sent succesfully\r\n";
            }
            else
            {
                msg = msg + "Log Send failed: " + parms.Error + "\r\n";
            }

            parms.Type = WebServices.Services.Clients.eDataType.SubjectActionLog;
            if (StaticWaitActionDialog.Show(this, new StaticWaitActionDialog.DoActionHandler(SendData), parms, "Sending Subject Action Logs...", Color.Black, Color.White, out error))
            {
                msg += "Action Log Sent succesfully\r\n";
            }
            else
            {
                msg = msg + "Action Log Send failed: " + parms.Error + "\r\n";
            }

            parms.Type = WebServices.Services.Clients.eDataType.DeviceStatus;
            if (StaticWaitActionDialog.Show(this, new StaticWaitActionDialog.DoActionHandler(SendData), parms, "Sending Device Infos...", Color.Black, Color.White, out error))
            {
                msg += "Device Info Sent succesfully\r\n";
            }
            else
            {
                msg = msg + "Device Info Send failed: " + parms.Error + "\r\n";
            }

            parms.Type = WebServices.Services.Clients.eDataType.Database;
            if (StaticWaitActionDialog.Show(this, new StaticWaitActionDialog.DoActionHandler(SendData), parms, "Sending Database...", Color.Black, Color.White, out error))
            {
                msg += "DataBase Sent succesfully\r\n";
            }
            else
            {
                msg = msg + "DataBase Send failed: " + parms.Error + "\r\n";
            }

            DBLMessageBox.Show(this, msg);
        }

        /// <summary>
        /// Turns a false result from UploadMgr.DoSendData into an exception carrying its error
        /// text, so this method only ever returns true.
        /// </summary>
        private bool SendData(object inParam)
        {
            string rError;
            bool rResult = UploadMgr.DoSendData((UploadMgr.SendDataParams)inParam, out rError);

            if (!rResult)
            {
                throw new Exception(rError);
            }

            return rResult;
        }

        /// <summary>
        /// Returns false when the password box is cancelled or the text does not match. The
        /// comparison ignores case.
        /// </summary>
        bool AskForAdminPassword()
        {
            bool rResult = false;
            Forms.InputPasswordMsgBoxV2 frm = new Pocket.Forms.InputPasswordMsgBoxV2();
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                if (string.Compare(frm.InputText, this.GetAdminPassword(), true) == 0)
                    rResult = true;
            }

            return rResult;
        }

        private string GetAdminPassword()
        {
            return "ADMIN_PASSWORD_PLACEHOLDER";
        }

        /// <summary>
        /// Needs two Yes answers and then the admin password before anything is touched. Declining
        /// at any step leaves the data as it is.
        /// </summary>
        private void btnClearDB_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "This will clear ALL your DATA? Are you sure?", ResMgr.AppTitle, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                if (MessageBox.Show(this, "This action cannot be un-done. Are you sure?", ResMgr.AppTitle, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    if (this.AskForAdminPassword())
                    {
                        try
                        {
                            // Getting the locked connection comes first, so if it cannot be
                            // obtained the catch runs and nothing is deleted.
                            DBConnection.OpenAndLockConnection().Close();

                            SDBackupMgr.RecursiveDeleteDir(GenInfo.LorbenixDirPath);
                            MessageBox.Show("Done");
                            // The application exits once the data directory has been removed, so
                            // it does not keep running without its data.
                            System.Windows.Forms.Application.Exit();
                        }
                        catch (Exception exp)
                        {
                            Logger.AddExceptionTraceHard("Clear DB", exp);
                            MessageBox.Show("Could not clear db: " + exp.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the compaction directly, with no confirmation, password or exception handling in
        /// this handler.
        /// </summary>
        private void btnCompact_Click(object sender, EventArgs e)
        {
            ResultsDAL.DAL.Compact();
        }

        /// <summary>
        /// Password-gated. Any exception is written to the log and shown in full in a message box
        /// instead of escaping the handler.
        /// </summary>
        private void btnFixLongSurveyorName_Click(object sender, EventArgs e)
        {
            if (this.AskForAdminPassword())
            {
                try
                {
                    ResultsDAL.DAL.FixLongUserNameIssue();
                    MessageBox.Show("Fix Long Surveyor Names Finsihed Successfully");
                }
                catch (Exception exp)
                {
                    Logger.AddExceptionTraceHard("Fix Long Surveyor Name", exp);
                    MessageBox.Show("Could not fix long surveyor name: " + exp.ToString());
                }
            }

        }

        /// <summary>
        /// Disposes the components container only when disposing is true and it exists, then lets
        /// BaseForm release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
