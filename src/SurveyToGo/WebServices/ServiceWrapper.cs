/*
 * Declares the contract that the static Clients class relies on. A subclass supplies the auth and
 * login headers and the underlying WSClients SOAP client, whose URL and proxy Clients.Init
 * configures, plus one method per service operation. Every member is abstract, so a subclass must
 * implement all of them; no behavior is defined here.
 */
namespace SurveyToGo.WebServices
{
	/// <summary>
	/// Abstract wrapper around the client web service calls
	/// </summary>
	public abstract class ServiceWrapper
	{
		/// <summary>
		/// Clients.AuthInfoHeader returns this value directly.
		/// </summary>
		public abstract IAuthInfoHeader AuthInfoHeaderValue { get; }
		/// <summary>
		/// Clients.Init assigns the UserInfo's header here and then writes client type, key, app
		/// name, versions and OS details through the getter. The getter must therefore return a
		/// non-null header after that assignment.
		/// </summary>
		public abstract SurveyToGo.WebServices.Services.Clients.UserLoginInfoHeader UserLoginInfoHeaderValue { get; set; }
		/// <summary>
		/// Clients.Init passes this client to UpdateUrl and SetProxyDefaults right after installing
		/// the wrapper.
		/// </summary>
		public abstract SurveyToGo.WebServices.Services.Clients.WSClients Service { get; }


		/// <summary>
		/// Failure is reported through the eLoginError out value, the same enum that
		/// LoginFailedException carries.
		/// </summary>
		public abstract bool Login(out SurveyToGo.WebServices.Services.Clients.User outUser, out SurveyToGo.WebServices.Services.Clients.eLoginError outLoginError);
		public abstract string GetVersion();
		public abstract int InsServerLogs(SurveyToGo.WebServices.Services.Clients.ServerLogWire[] inData);
		public abstract System.Data.DataSet GetBucketData(System.Guid inSurveyID, bool inAsInfo, bool inSupportsPartialQuotas, bool inDoNotTakeExtraBucketsColumns);
		public abstract int InsMapLocations(SurveyToGo.WebServices.Services.Clients.UserLocationWire[] inData);
		public abstract int GenerateSID();
		public abstract int GenerateDeviceID();

		public abstract int[] AddResultsDataPDA(System.Data.DataSet inData, string inSurveyorID, out string outServerVer, out SurveyToGo.WebServices.Services.Clients.SubjectReturnWire[] outSubjectReturn);
		public abstract bool AppendResultAttachment(int inServerID, System.Guid inSurveyID, int inBytesTransfered, bool inIsLast, byte[] inData, out int outLastKnownPos);
		public abstract void DeleteResultAttachment(int inServerID, System.Guid inSurveyID, int inSubjectID, string inReason);
		public abstract int[] AddResultsAttachments(SurveyToGo.WebServices.Services.Clients.ResultAttachmentWire[] inToSend);

		/// <summary>
		/// The ref flags carry the caller's requested options in, and the implementation may change
		/// them, so callers should read them back after the call. The string cookie returned here
		/// is of the kind that GetBlock and UpdateSurveyorsSyncCompleted take as inCookie.
		/// </summary>
		public abstract System.Data.DataSet GetSurveyorPackageByVerBlocks(SurveyToGo.WebServices.Services.Clients.ItemVerInfo[] inClientItemList, ref string inLogicVer, int inRetries, int inClient, ref bool refGetAttachmentsAsURL, bool inDoNotTakeExtraBucketsColumns, bool inBreakServerSubjectsToFiles, ref bool refGetSubjectAnswersAsURL, ref bool refGetBlocksASync, out SurveyToGo.WebServices.Services.Clients.ItemRemovingInfo[] outRemovingInfos, out string outCookie, out int outBlockCount, out int outItemCount);
		public abstract SurveyToGo.WebServices.Services.Clients.TransferBlock GetBlock(string inCookie, int inBlockIdx, bool inGetAttachmentsAsURL, bool inGetSubjectAnswersAsURL, bool inGetBlocksASync, out bool outNoUnit);

		
		public abstract void UploadData(int inSID, SurveyToGo.WebServices.Services.Clients.eDataType inType, string inData);
		public abstract bool UploadDataChunks(SurveyToGo.WebServices.Services.Clients.eDataType inType, System.Guid inTicket, string inData, bool inIsCompleted);
		/// <summary>
		/// Hands back a Guid through outTicket; UploadDataChunks takes a Guid inTicket together
		/// with an inIsCompleted flag.
		/// </summary>
		public abstract bool UploadDataInitiateChunks(int inSID, SurveyToGo.WebServices.Services.Clients.eDataType inType, string inData, bool inIsCompleted, out System.Guid outTicket);

		public abstract bool UploadLogDataFileChunks(string inData, System.Guid inUniqueDeviceInstallID, string inDeviceInfo, int[] inSIDs, bool inIsNotInitial, out bool outNewServer, out bool outBlockUpload);

		public abstract bool UpdateSurveyorsSyncCompleted(string inCookie, out string outError);
		public abstract byte[] GetPPCcabNoComp(string inSTGVersionType, int inPlatform);
		public abstract SurveyToGo.WebServices.Services.Clients.UserPendingMessagesWire[] GetUserPendingMessages();
		public abstract byte[] GetSurveyAttachmentWithVersion(System.Guid inAttachment, int inPlatform, int inMinVersion, out int outMaxVersion);
		public abstract int GetAttachmentTypeByID(System.Guid inAttachmentID);
		public abstract System.Guid GetSurveyAttachmentIDByExtRefNum(int inType, int inExtRefNum);
		public abstract bool SendEmail(string inProviderName, string inSubject, string inFrom, string inTo, string inCC, string inBCC, string inMessage, bool inIsMessageHTML, System.Guid inSurveyID, out string outError);
		public abstract int UploadSubjectProgressReport(SurveyToGo.WebServices.Services.Clients.CAPISubjectProgressReportWire[] inData);
	}
}
