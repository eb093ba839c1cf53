/*
 * Adapts the generated WSClients SOAP client to the ServiceWrapper base class, mostly by
 * forwarding each call unchanged. Login, GetBucketData, AddResultsDataPDA and
 * GetSurveyorPackageByVerBlocks then read the auth header returned by the client. If that header
 * reports pending messages, they hand off to UserPendingMessagesMgr to fetch them. The header is
 * exposed through a cached AuthInfoHeaderImpl that is rebuilt when IsDifferent reports a change.
 */
using System;
using System.Data;
using SurveyToGo.WebServices;
using SurveyToGo.WebServices.Services.Clients;
using System.Web.Services.Protocols;

namespace SurveyToGo.Pocket
{
    public class ServiceWrapperImpl : ServiceWrapper
    {
        private WSClients mService;
        private IAuthInfoHeader mAuthInfoHeader;

        /// <summary>
        /// The cast throws InvalidCastException for any client other than WSClients, so
        /// construction fails at once instead of at the first call.
        /// </summary>
        public ServiceWrapperImpl(SoapHttpClientProtocol inService)
        {
            mService = (WSClients)inService;
        }

        public override IAuthInfoHeader AuthInfoHeaderValue
        {
            get
            {
                // Reuses the previous wrapper until IsDifferent reports that the client now holds
                // a different header object or value.
                if (mAuthInfoHeader == null || mAuthInfoHeader.IsDifferent(mService.AuthInfoHeaderValue))
                {
                    mAuthInfoHeader = new AuthInfoHeaderImpl(mService.AuthInfoHeaderValue);
                }
                return mAuthInfoHeader;
            }
        }

        public override UserLoginInfoHeader UserLoginInfoHeaderValue
        {
            get
            {
                return mService.UserLoginInfoHeaderValue;
            }
            set
            {
                mService.UserLoginInfoHeaderValue = value;
            }
        }

        public override WSClients Service
        {
            get
            {
                return mService;
            }
        }

        public override bool Login(out User outUser, out eLoginError outLoginError)
        {
            bool bRes = mService.Login(out outUser);
            // The login error comes from the response header rather than the return value, so it
            // is read after the call; a failed login still goes through the pending-message check.
            outLoginError = AuthInfoHeaderValue.LoginError;
            CheckForPending();
            return bRes;
        }

        private void CheckForPending()
        {
            // Uses the header from the call just made; reading AuthInfoHeaderValue here may
            // rebuild the cached wrapper first.
            if (AuthInfoHeaderValue.HasPendingMessages)
            {
                ExtraTools.UserPendingMessagesMgr.Instance.HandlePendingMessagesASync(ExtraTools.UserPendingMessagesMgr.eAction.GetPendingMessages);
            }
        }

        public override string GetVersion()
        {
            return mService.GetVersion();
        }

        public override int InsServerLogs(ServerLogWire[] inData)
        {
            return mService.InsServerLogs(inData);
        }

        public override System.Data.DataSet GetBucketData(System.Guid inSurveyID, bool inAsInfo, bool inSupportsPartialQuotas, bool inDoNotTakeExtraBucketsColumns)
        {
            DataSet bucketData = null;
            try
            {
                bucketData = mService.GetBucketData(inSurveyID, inAsInfo, inSupportsPartialQuotas, inDoNotTakeExtraBucketsColumns);
                // If the service call throws, the pending check is skipped and the exception
                // propagates after the log entry.
                CheckForPending();
            }
            finally
            {
                // Runs on success and failure alike: the log records Success[True] only when a
                // DataSet came back, and a logging error is swallowed so it cannot replace the
                // call's result or exception.
                try
                {
                    ExecuteEngines.SubjectLogManager.AddLog(eSubjectLogAction.QuotasFetched, inSurveyID, string.Empty, string.Empty, string.Format("Fetching Quotas, Success[{0}]", bucketData != null));
                }
                catch { }
            }
            return bucketData;
        }

        /// <summary>
        /// Forwards unchanged; like most members below, it does not check for pending messages.
        /// </summary>
        public override int InsMapLocations(UserLocationWire[] inData)
        {
            return mService.InsMapLocations(inData);
        }

        public override int GenerateSID()
        {
            return mService.GenerateSID();
        }

        public override int GenerateDeviceID()
        {
            return mService.GenerateDeviceID();
        }

        /// <summary>
        /// The pending check runs only after the server has answered, and not at all if the call
        /// throws.
        /// </summary>
        public override int[] AddResultsDataPDA(DataSet inData, string inSurveyorID, out string outServerVer, out SubjectReturnWire[] outSubjectReturn)
        {
            int[] ids = mService.AddResultsDataPDA(inData, inSurveyorID, out outServerVer, out outSubjectReturn);
            CheckForPending();
            return ids;
        }

        /// <summary>
        /// Forwards unchanged; outLastKnownPos comes straight from the client.
        /// </summary>
        public override bool AppendResultAttachment(int inServerID, Guid inSurveyID, int inBytesTransfered, bool inIsLast, byte[] inData, out int outLastKnownPos)
        {
            return mService.AppendResultAttachment(inServerID, inSurveyID, inBytesTransfered, inIsLast, inData, out outLastKnownPos);
        }

        public override void DeleteResultAttachment(int inServerID, Guid inSurveyID, int inSubjectID, string inReason)
        {
            mService.DeleteResultAttachment(inServerID, inSurveyID, inSubjectID, inReason);
        }

        public override int[] AddResultsAttachments(ResultAttachmentWire[] inToSend)
        {
            return mService.AddResultsAttachments(inToSend);
        }

        /// <summary>
        /// Fixes two extra client arguments at true and null and discards the client's final out
        /// value, so callers of this override never see it.
        /// </summary>
        public override System.Data.DataSet GetSurveyorPackageByVerBlocks(ItemVerInfo[] inClientItemList, ref string inLogicVer, int inRetries, int inClient, ref bool refGetAttachmentsAsURL, bool inDoNotTakeExtraBucketsColumns, bool inBreakServerSubjectsToFiles, ref bool refGetSubjectAnswersAsURL, ref bool refGetBlocksASync, out ItemRemovingInfo[] outRemovingInfos, out string outCookie, out int outBlockCount, out int outItemCount)
        {
            DateTime? inLastSyncDateTime;
            DataSet dataSet = mService.GetSurveyorPackageByVerBlocks(inClientItemList, ref inLogicVer, inRetries, inClient, true, null, ref refGetAttachmentsAsURL, inDoNotTakeExtraBucketsColumns, inBreakServerSubjectsToFiles, ref refGetSubjectAnswersAsURL, ref refGetBlocksASync, out outRemovingInfos, out outCookie, out outBlockCount, out outItemCount, out inLastSyncDateTime);
            CheckForPending();
            return dataSet;
        }

        public override void UploadData(int inSID, SurveyToGo.WebServices.Services.Clients.eDataType inType, string inData)
        {
            mService.UploadData(inSID, inType, inData);
        }

        public override TransferBlock GetBlock(string inCookie, int inBlockIdx, bool inGetAttachmentsAsURL, bool inGetSubjectAnswersAsURL, bool inGetBlocksASync, out bool outNoUnit)
        {
            return mService.GetBlock(inCookie, inBlockIdx, inGetAttachmentsAsURL, inGetSubjectAnswersAsURL, inGetBlocksASync, out outNoUnit);
        }

        public override bool UpdateSurveyorsSyncCompleted(string inCookie, out string outError)
        {
            return mService.UpdateSurveyorsSyncCompleted(inCookie, out outError);
        }

        public override byte[] GetPPCcabNoComp(string inSTGVersionType, int inPlatform)
        {
            return mService.GetPPCcabNoComp(inSTGVersionType, inPlatform);
        }

        public override UserPendingMessagesWire[] GetUserPendingMessages()
        {
            return mService.GetUserPendingMessages();
        }

        public override byte[] GetSurveyAttachmentWithVersion(Guid inAttachment, int inPlatform, int inMinVersion, out int outMaxVersion)
        {
            return mService.GetSurveyAttachmentWithVersion(inAttachment, inPlatform, inMinVersion, out outMaxVersion);
        }

        public override int GetAttachmentTypeByID(Guid inAttachmentID)
        {
            return mService.GetAttachmentTypeByID(inAttachmentID);
        }

        public override Guid GetSurveyAttachmentIDByExtRefNum(int inType, int inExtRefNum)
        {
            return mService.GetSurveyAttachmentIDByExtRefNum(inType, inExtRefNum);
        }

        /// <summary>
        /// Forwards one chunk under the given ticket; this wrapper keeps no ticket state of its
        /// own.
        /// </summary>
        public override bool UploadDataChunks(SurveyToGo.WebServices.Services.Clients.eDataType inType, Guid inTicket, string inData, bool inIsCompleted)
        {
            return mService.UploadDataChunks(inType, inTicket, inData, inIsCompleted);
        }

        public override bool UploadDataInitiateChunks(int inSID, SurveyToGo.WebServices.Services.Clients.eDataType inType, string inData, bool inIsCompleted, out Guid outTicket)
        {
            return mService.UploadDataInitiateChunks(inSID, inType, inData, inIsCompleted, out outTicket);
        }

        public override bool UploadLogDataFileChunks(string inData, Guid inUniqueDeviceInstallID, string inDeviceInfo, int[] inSIDs, bool inIsNotInitial, out bool outNewServer, out bool outBlockUpload)
        {
            return mService.UploadLogDataFileChunks(inData, inUniqueDeviceInstallID, inDeviceInfo, inSIDs, inIsNotInitial, out outNewServer, out outBlockUpload);
        }

        public override bool SendEmail(string inProviderName, string inSubject, string inFrom, string inTo, string inCC, string inBCC, string inMessage, bool inIsMessageHTML, Guid inSurveyID, out string outError)
        {
            return mService.SendEmail(inProviderName, inSubject, inFrom, inTo, inCC, inBCC, inMessage, inIsMessageHTML, inSurveyID, out outError);
        }

        public override int UploadSubjectProgressReport(CAPISubjectProgressReportWire[] inData)
        {
            return mService.UploadSubjectProgressReport(inData);
        }
    }

}
