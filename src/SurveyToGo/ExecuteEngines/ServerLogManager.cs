/*
 * Queues server log messages as ServerLogWire records in the misc-data store and uploads them
 * through the web service. DoRegister must run first so that the store knows to call UploadHandler
 * for the ServerLog data type. AddServerLog stamps each message with the application version, the
 * SID and the current time.
 */
using System;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.WebServices.Services.Clients;
using static SurveyToGo.WebServices.Clients;
using SurveyToGo.Pocket;

namespace SurveyToGo.ExecuteEngines
{
    public class ServerLogManager
    {
        static bool UploadHandler(ServerLogWire[] inData)
        {
            bool retVal = false;
            try
            {
                var aNumRecords = Service.InsServerLogs(inData);
                Logger.AddTrace("UploadServerLog, Records Loaded[{0}]", aNumRecords);
                // An upload counts as done only when the service reports that it inserted as many
                // records as were sent. If 10 are sent and 9 are inserted, the result is false. An
                // exception is logged and also gives false.
                retVal = aNumRecords == inData.Length;
            }
            catch (Exception e)
            {
                Logger.AddExceptionTrace("Exception in UploadServerLog", e);
            }
            Logger.AddTrace("UploadServerLog, retVal[{0}]", retVal);
            return retVal;
        }

        public static void DoRegister()
        {
            MiscDataMgr.Manager.RegisterMiscData<ServerLogWire>(MiscDataMgr.eMiscDataType.ServerLog, UploadHandler);
        }
			
        public static bool AddServerLog(string inMessage)
        {
            bool retVal = false;

            try
            {
                Logger.AddTrace("{0}", inMessage);
                ServerLogWire aServerLog = new ServerLogWire();
                // If the version can't be read, the logged message carries "Unknown" in its place.
                string aAppVersion = "Unknown";

				try
                {
				   aAppVersion = GenInfo.AppVersionFull;
				}
                catch{}
				aServerLog.Message = string.Format("Version: [{0}] Message[{1}]", aAppVersion, inMessage);
                aServerLog.SID = GenInfo.SID;
                aServerLog.UpdateTime = DateTime.Now;
                retVal = AddServerLog(aServerLog);
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTrace("ServerLogManager::AddServerLog", ex);
            }
            return retVal;
        }

        static bool AddServerLog(ServerLogWire inServerLog)
        {
            return MiscDataMgr.Manager.AddMiscData<ServerLogWire>(MiscDataMgr.eMiscDataType.ServerLog, inServerLog);
        }
    }
}
