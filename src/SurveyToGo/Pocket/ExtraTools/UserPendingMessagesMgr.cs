/*
 * Keeps one shared instance, built by the static constructor, that fetches the user's pending
 * messages from the web service and acts on them, either on the caller's thread or on a new
 * thread. GetPendingMessages re-enters the same handler with SendLog when any message asks for a
 * log, and SendLog uploads log data through UploadMgr.
 */
using System;
using System.Threading;
using SurveyToGo.WebServices;
using SurveyToGo.WebServices.Services.Clients;

namespace SurveyToGo.Pocket.ExtraTools
{
	public class UserPendingMessagesMgr {
		private static readonly UserPendingMessagesMgr sInstance;

		static UserPendingMessagesMgr() {
			sInstance = new UserPendingMessagesMgr();
		}

		private UserPendingMessagesMgr() {
		}

		public static UserPendingMessagesMgr Instance {
			get {
				return sInstance;
			}
		}

		/// <summary>
		/// Exceptions are caught and logged inside the thread, because an unhandled one there would
		/// end the process; the caller gets no result or completion signal.
		/// </summary>
		public void HandlePendingMessagesASync(eAction inAction) {
			new Thread(new ParameterizedThreadStart(delegate(object inState) {
				try {
					innerHandlePendingMessages(inState);
				} catch (Exception ex) {
					Logger.AddExceptionTrace("UserPendingMessagesMgr::HandlePendingMessagesASync", ex);
				}
			})).Start(inAction);
		}

		/// <summary>
		/// Runs on the caller's thread, so exceptions reach the caller.
		/// </summary>
		public void HandlePendingMessages(eAction inAction) {
			innerHandlePendingMessages(inAction);
		}

		private void innerHandlePendingMessages(object inAction) {
			eAction action = (eAction)inAction;
			switch (action) {
				case eAction.None: {
						break;
					}
				case eAction.GetPendingMessages: {
						UserPendingMessagesWire[] messages = Clients.Service.GetUserPendingMessages();
						if (messages != null && messages.Length > 0) {
							var forceUploadLogs = false;
							// The loop only sets a flag, so several SendLog messages still cause a
							// single upload.
							foreach (var message in messages) {
								if(message.MsgType == ServerClientEnums.eUserPendingMessagesType.SendLog)
									forceUploadLogs = true;
							}
							if (forceUploadLogs) {
								innerHandlePendingMessages(eAction.SendLog);
							}
						}
						break;
					}
				case eAction.SendLog:
					string result;
					UploadMgr.DoSendData(new UploadMgr.SendDataParams
					{
						Type = eDataType.Log,
						Service = Clients.Service
					}, out result);
					break;
			}
		}
		
		public enum eAction {
			None = 0,
			GetPendingMessages,
			SendLog
		}
	}
}
