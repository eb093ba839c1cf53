/*
 * Uploads device diagnostics to the server through UploadMgr. SendLogs reuses one SendDataParams
 * object for four uploads in a fixed order: log, subject action log, device status, then database.
 * Each upload runs inside a wait dialog that calls SendData, and each adds one success or failure
 * line to the returned text. SendSubjectActionLogPart sends action-log data from a given synced
 * line onward, tagged with the installation ID and the stored SIDs. GetWebService returns the
 * shared client service, or builds one pointed at the given address.
 */
using System;
using SurveyToGo.WebServices;
using System.Web.Services.Protocols;
using SurveyToGo.WebServices.Services.Clients;
using SurveyToGo.Logic;
using SurveyToGo.ControlLib;
using System.Windows.Forms;
using System.Drawing;
using static SurveyToGo.Pocket.ResultsDAL;

namespace SurveyToGo.Pocket {
  public class LogSender {
    public static string SendLogs(IWin32Window inParent, string inAddress, string inURL) {
      string outError = String.Empty;

      UploadMgr.SendDataParams Params = new UploadMgr.SendDataParams();
      // The service is resolved once here and shared by all four uploads below.
      Params.Service = GetWebService(inAddress, inURL);

      Params.Type = eDataType.Log;
      string dummy;
      // Show runs SendData on Params, and its bool result picks the message; the failure text
      // reads Params.Error, which SendData fills.
      if (StaticWaitActionDialog.Show(inParent, new StaticWaitActionDialog.DoActionHandler(SendData), Params, "Sending Logs...", Color.Black, Color.White, out dummy)) {
        outError += "Log Sent succesfully\r\n";
      } else {
        outError += "Log Send failed: " + Params.Error + "\r\n";
      }

      // Only Type changes between uploads; the same Params object and service are reused.
      Params.Type = eDataType.SubjectActionLog;
      if (StaticWaitActionDialog.Show(inParent, new StaticWaitActionDialog.DoActionHandler(SendData), Params, "Sending Subject Action Logs...", Color.Black, Color.White, out dummy)) {
        outError += "Action Log Sent succesfully\r\n";
      } else {
        outError += "Action Log Send failed: " + Params.Error + "\r\n";
      }

      Params.Type = eDataType.DeviceStatus;
      if (StaticWaitActionDialog.Show(inParent, new StaticWaitActionDialog.DoActionHandler(SendData), Params, "Sending Device Infos...", Color.Black, Color.White, out dummy)) {
        outError += "Device Info Sent succesfully\r\n";
      } else {
        outError += "Device Info Send failed: " + Params.Error + "\r\n";
      }

      Params.Type = eDataType.Database;
      if (StaticWaitActionDialog.Show(inParent, new StaticWaitActionDialog.DoActionHandler(SendData), Params, "Sending Database...", Color.Black, Color.White, out dummy)) {
        outError += "DataBase Sent succesfully\r\n";
      } else {
        outError += "DataBase Send failed: " + Params.Error + "\r\n";
      }

      // Holds one line per upload, success lines included, so an empty result never occurs.
      return outError;
    }

    private static bool SendData(object inParam) {
      UploadMgr.SendDataParams Params = (UploadMgr.SendDataParams)inParam;
      // Params.Error is passed as the out target, so the error text lands on the shared object and
      // SendLogs reads it once the dialog returns.
      return UploadMgr.DoSendData(Params, out Params.Error);
    }

    /// <summary>
    /// Returns true without sending anything when inLastSyncedLineID is -1 or no installation ID is
    /// obtained.
    /// </summary>
    public static bool SendSubjectActionLogPart(int inLastSyncedLineID, out string outError) {
      bool retVal = true;
      outError = String.Empty;
      try {
        if (inLastSyncedLineID != -1) {
          UploadMgr.SendDataParams Params = new UploadMgr.SendDataParams();
          Params.Type = eDataType.SubjectActionLogData;
          Params.Service = SurveyToGo.WebServices.Clients.Service;
          string id;
          // A fresh GUID is the value used if the setting has to be created.
          DAL.GetDeviceSettingOrCreat(eDeviceSetting.UniqueInstallationID, string.Empty, Guid.NewGuid().ToString(), out id);
          if (!string.IsNullOrEmpty(id)) {
            string[] SIDarr = DAL.GetDeviceSettingAll(eDeviceSetting.SID);
            int[] intArr = new int[SIDarr.Length];
            // A non-numeric SID makes int.Parse throw, which the catch below logs and turns into a
            // false result with the exception message.
            for (int i = 0; i < SIDarr.Length; i++)
              intArr[i] = int.Parse(SIDarr[i]);
            Params.ExtraParams = new UploadMgr.SubjectActionLogExtraParams(inLastSyncedLineID, new Guid(id), PocketSurvey.InnerCreateInfoString(), intArr);
            retVal = UploadMgr.DoSendData(Params, out outError);
          }
        }
      } catch (Exception e) {
        Logger.AddEntry(eLogEntry.PPC0039E, e.ToString());
        retVal = false;
        outError = e.Message;
      }
      return retVal;
    }

    /// <summary>
    /// A new wrapper takes proxy defaults and a URL built from prefix, address, "/", inURL and
    /// "WSClients.asmx". For example, address "host" with inURL "stg/" gives prefix +
    /// "host/stg/WSClients.asmx", so inURL needs its own trailing slash.
    /// </summary>
    private static ServiceWrapper GetWebService(string inAddress, string inURL) {
    
    ServiceWrapper retVal = null;
      if (Clients.Service != null) {
        retVal = Clients.Service;
      } else {
        retVal = new ServiceWrapperImpl(Clients.CreateService());
        Clients.SetProxyDefaults(retVal.Service);
        string url = GenInfo.GetURLPrefix() + inAddress + "/" + inURL + "WSClients.asmx";
        retVal.Service.Url = url;
      }
      return retVal;
    }
  }
}
