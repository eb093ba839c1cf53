/*
 * Pushes survey results and related data from the device to a web service. UploadDataToServer
 * wraps UploadDataToServerInner, which, under a shared lock, pulls results from ResultsDAL in
 * chunks and posts each chunk through DoUploadDataToServer. Large attachments then go up in two
 * phases: headers through UploadAttachHeaders, which assigns ServerIDs, then byte parts through
 * UploadBigItem. Pending subject action log lines are sent after that. Subject progress reports
 * are queued in MiscDataMgr by the AddSubjectProgressReport methods and sent by UploadHandler,
 * which DoRegister binds. DoSendData uploads diagnostic payloads such as the database file, logs
 * or device status in 100 KB parts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo.Pocket.ClientCommon;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.Resources;
using SurveyToGo.WebServices;
using static SurveyToGo.WebServices.Clients;
using SurveyToGo.WebServices.Services.Clients;

namespace SurveyToGo.Pocket
{
	/// <summary>
	/// Upload Manager - this class manages all Upload Operations from this device to the SurveyToGo.Web, pretty simple really
	/// </summary>
	public static class UploadMgr
	{
		/// <summary>
		/// Serializes whole result uploads in UploadDataToServerInner, so two concurrent calls
		/// cannot interleave their StartGetResults, ChunkStart and ChunkEnd cycles.
		/// </summary>
		private static object getResultsLock = new object();

		#region MiscData handling

		/// <summary>
		/// Binds UploadHandler to the SubjectProgressReport misc data type, so MiscDataMgr can hand
		/// it the wires queued by AddSubjectProgressReport and AddSubjectProgressReportDeleted.
		/// </summary>
		public static void DoRegister()
		{
			MiscDataMgr.Manager.RegisterMiscData<CAPISubjectProgressReportWire>(MiscDataMgr.eMiscDataType.SubjectProgressReport, UploadHandler);
		}

		/// <summary>
		/// Returns true only when the service reports the same count as the number of wires left
		/// after deduplication. Any exception is logged and yields false.
		/// </summary>
		private static bool UploadHandler(CAPISubjectProgressReportWire[] inData)
		{
			bool retVal = false;

			try
			{
				Logger.AddTrace("UploadSubjectProgressReport, Records Loaded[{0}]", inData.Length);

				// Keeps one wire per UniqueNum. Entries whose UniqueNum is Guid.Empty are dropped
				// and never sent.
				Dictionary<Guid, CAPISubjectProgressReportWire> filtered = new Dictionary<Guid, CAPISubjectProgressReportWire>();

				// Walks the array from its last entry backwards, so the last entry for each
				// UniqueNum is kept first. Example: [A full, B partial delete] with the same
				// UniqueNum. B is kept first. A then replaces B because B is partial and A is not,
				// and A inherits B's Deleted and SubjectID.
				for (int i = inData.Length - 1; i >= 0; i--)
				{
					CAPISubjectProgressReportWire item = inData[i];
					if (item.UniqueNum != Guid.Empty)
					{
						CAPISubjectProgressReportWire finalItem;
						if (filtered.TryGetValue(item.UniqueNum, out finalItem))
						{
							// Only a full wire replaces a kept partial one. It takes over the
							// partial's Deleted flag and SubjectID, so a deletion recorded later
							// in the array survives the merge. A second partial, or any wire after
							// a full one, is ignored.
							if (finalItem.Partial && !item.Partial)
							{
								item.Deleted = finalItem.Deleted;
								item.SubjectID = finalItem.SubjectID;

								filtered[item.UniqueNum] = item;
							}
						}
						else
						{
							filtered[item.UniqueNum] = item;
						}
					}
				}


				retVal = Service.UploadSubjectProgressReport(new List<CAPISubjectProgressReportWire>(filtered.Values).ToArray()) == filtered.Count;
			}
			catch (Exception exc)
			{
				Logger.AddExceptionTrace("Exception in UploadSubjectProgressReport", exc);
			}

			Logger.AddTrace("UploadSubjectProgressReport, retVal[{0}]", retVal);
			return retVal;
		}

		#endregion

		#region Post Single Subject

		/// <summary>
		/// Posts one chunk DataSet. Success means the server returned one ID per row of the
		/// Subjects table; local subject IDs are then remapped to those server IDs. On a count
		/// mismatch, the state of Clients.AuthInfoHeader picks outErrorMsg and outNoCredis.
		/// Exceptions are turned into localized login-form messages, and the method returns false.
		/// </summary>
		public static bool DoUploadDataToServer(DataSet inData, int[] inCurrentSubjectIDs, int[] inCompletedSubjectIDs, 
												Surveyor inSurveyor, out int[] outSubjectsIDs, 
												out SubjectReturnWire[] outSubjectReturn, out bool outNoCredis, out string outErrorMsg)
		{
			bool retVal = false;
			outSubjectsIDs = null;
			outSubjectReturn = null;
			outNoCredis = false;
			outErrorMsg = string.Empty;

			try
			{
				string version;
				// clientCount is the number of subject rows this chunk carries; the server must
				// answer with exactly this many IDs.
				int serverCount = -1, clientCount = inData.Tables["Subjects"].Rows.Count;

				// The timeout is raised only around AddResultsDataPDA and restored in finally even
				// when the call throws, so later service calls keep their usual timeout.
				int originalTimeout = Service.Service.Timeout;
				try
				{
					Service.Service.Timeout = 180000; //3 min

					outSubjectsIDs = Service.AddResultsDataPDA(inData, inSurveyor.mUserID, out version, out outSubjectReturn);
				}
				catch
				{
					throw;
				}
				finally
				{
					Service.Service.Timeout = originalTimeout;
				}

				serverCount = outSubjectsIDs.Length;

				if (serverCount != clientCount)
				{
					retVal = false;

					// The LoginError on the shared AuthInfoHeader chooses the message. Only
					// NOT_PAID also sets outNoCredis, and every case leaves retVal false.
					switch (Clients.AuthInfoHeader.LoginError)
					{
						case eLoginError.INVALID_RESPONSE:
							outErrorMsg = Clients.AuthInfoHeader.ErrorMessage;
							break;
						case eLoginError.UNAUTHORIZED_ACCESS:
							outErrorMsg = Clients.AuthInfoHeader.ErrorMessage;
							break;
						case eLoginError.NOT_PAID:
							outErrorMsg = Clients.AuthInfoHeader.ErrorMessage;
							outNoCredis = true;
							break;
						case eLoginError.NOT_ACTIVE:
							outErrorMsg = Clients.AuthInfoHeader.ErrorMessage;
							break;
						default:
							// A deleted server survey purges the local copy of each subject the
							// server returned: results, multimedia and tasks, followed by a
							// Deleted subject log line. A failure for one subject is logged with
							// its ID, and the loop moves on to the next subject.
							if (Clients.AuthInfoHeader.DeletedSurvey)
							{
								outErrorMsg = string.Format(ResMgr.GetString(eResStringsResultsDal.err_ResultsDal_UploadResults), string.Empty);
								Logger.AddEntry(eLogEntry.PPC0043E, Clients.AuthInfoHeader.ErrorMessage);

								//remove the returned subjects of the deleted survey
								if (outSubjectReturn != null && outSubjectReturn.Length > 0)
								{
									foreach (SubjectReturnWire subjectRetWire in outSubjectReturn)
									{
										try
										{
											int[] subjectids = new int[] { subjectRetWire.SubjectID };

											// A subject whose header is not found for the deleted
											// survey is skipped without any removal.
											SubjectHeader header = ResultsDAL.DAL.GetSubjectHeaderForDeletedSurvey(subjectRetWire.SubjectID);
											if (header != null)
											{
												ResultsDAL.DAL.DeleteDeletedSurveyResults(header.SurveyID, subjectids);
												MuMeHolder.MultiMedia.RemoveSubjectIDs(subjectids);

												TaskMgr.Manager.SubjectsDeleted(subjectids);

												try
												{
													string surveyName = null;
													try { surveyName = UILogic.Instance.GetSurveyName(header.SurveyID); }
													catch { }

													SubjectLogManager.AddLog(eSubjectLogAction.Deleted, header.SurveyID, surveyName, header.GetDisplayDeviceIndex(), string.Format("Server Survey Deleted, SubjectID[{0}]", header.ID));
												}
												catch (Exception)
												{
													//will not break the flow for log errors
												}
											}
										}
										catch (Exception)
										{
											Logger.AddEntry(eLogEntry.PPC0044E, subjectRetWire.SubjectID);
										}
									}
								}
							}
							else if (!LoginMgr.Manager.CheckServerVersion(version))
							{
								outErrorMsg = ResMgr.GetString(eResStringsResultsDal.err_ResultsDal_UploadResults_ServerVersion);
							}
							else if (Clients.AuthInfoHeader.ShowErrorMessage)
							{
								outErrorMsg = string.Format(ResMgr.GetString(eResStringsResultsDal.err_ResultsDal_UploadResults_with_reason), Clients.AuthInfoHeader.ErrorMessage);
							}
							else
							{
								outErrorMsg = string.Format(ResMgr.GetString(eResStringsResultsDal.err_ResultsDal_UploadResults), Clients.AuthInfoHeader.ErrorMessage);
							}
							break;
					}
					Logger.AddEntry(eLogEntry.PPC0011E, outErrorMsg);
				}
				else
				{
					// When the server returned IDs but no return wires, one wire is built per ID
					// with Version -1. That value keeps UploadDataToServerInner from calling
					// UpdateSubjectFromServer for these subjects.
					if (outSubjectReturn == null && outSubjectsIDs != null)
					{
						outSubjectReturn = new SubjectReturnWire[outSubjectsIDs.Length];
						for (int i = 0; i < outSubjectsIDs.Length; i++)
						{
							outSubjectReturn[i] = new SubjectReturnWire();
							outSubjectReturn[i].SubjectID = outSubjectsIDs[i];
							outSubjectReturn[i].Version = -1;
						}
					}

					Logger.AddEntry(eLogEntry.PPC0010I, clientCount);

					// Gets the local IDs of this chunk and the returned server IDs as two parallel
					// arrays.
					ResultsDAL.DAL.UpdateChildSubjectsParentIDAndMark(inCurrentSubjectIDs, outSubjectsIDs);

					// Failing to delete the buckets of completed subjects is logged but does not
					// fail the upload.
					try
					{
						if (inCompletedSubjectIDs != null && inCompletedSubjectIDs.Length > 0)
							BucketMgr.Manager.DeleteSubjectsBuckets(inCompletedSubjectIDs, true);
					}
					catch (Exception exc)
					{
						Logger.AddExceptionTraceHard("DoUploadDataToServer::DeleteSubjectsBuckets failed", exc);
						//ignore bucket errors
					}

					// A failed multimedia remap is only logged; the chunk still counts as uploaded
					// and retVal becomes true.
					try
					{
						//SUBJECT-MARK hence-forth we cannot mark any more subjects on the device
						MuMeHolder.MultiMedia.ChangeSubjectIDsAndMark(inCurrentSubjectIDs, outSubjectsIDs);

						Logger.AddEntry(eLogEntry.PPC0012I);
					}
					catch (Exception ex)
					{
						Logger.AddEntry(eLogEntry.PPC0013E, ex.ToString());
					}
					catch
					{
						Logger.AddEntry(eLogEntry.PPC0013E, string.Empty);
					}

					retVal = true;
				}
			}
			catch (WebException exc)
			{
				Logger.AddEntry(eLogEntry.PPC0011E, exc.ToString());
				if (exc.Message.IndexOf("proxy") != -1)
					outErrorMsg = ResMgr.GetString(Forms.eResStringsLoginErr.msg_err_LoginForm_ProxyError);
				else
					outErrorMsg = ResMgr.GetString(Forms.eResStringsLoginErr.msg_err_LoginForm_BadOnLineSettings);
			}
			catch (InvalidOperationException exc)
			{
				Logger.AddEntry(eLogEntry.PPC0011E, exc.ToString());
				outErrorMsg = ResMgr.GetString(Forms.eResStringsLoginErr.msg_err_LoginForm_ServerError);
			}
			catch (Exception exc)
			{
				Logger.AddEntry(eLogEntry.PPC0011E, exc.ToString());
				outErrorMsg = ResMgr.GetString(Forms.eResStringsLoginErr.msg_err_LoginForm_UnKnown);
			}
			catch
			{
				Logger.AddEntry(eLogEntry.PPC0011E, string.Empty);
				outErrorMsg = ResMgr.GetString(Forms.eResStringsLoginErr.msg_err_LoginForm_UnKnown);
			}

			return retVal;
		}

		#endregion

		/// <summary>
		/// Writes SyncResultsStart and SyncResultsEnd subject log lines around the real upload. The
		/// end line is written in finally, so it is attempted even if the inner upload throws.
		/// Logging failures are swallowed and cannot change the result.
		/// </summary>
		public static bool UploadDataToServer(Guid inSurveyID, Surveyor inSurveyor, out bool outNoCredis, out string outErrorMsg)
		{
			bool retVal = false;
			outNoCredis = false;
			outErrorMsg = null;

			try { SubjectLogManager.AddLog(eSubjectLogAction.SyncResultsStart, inSurveyID, string.Empty, string.Empty, "UserID[" + inSurveyor.UserID + "]"); }
			catch { }


			try
			{
				retVal = UploadDataToServerInner(inSurveyID, inSurveyor, out outNoCredis, out outErrorMsg);
			}
			finally
			{
				try { SubjectLogManager.AddLog(eSubjectLogAction.SyncResultsEnd, inSurveyID, string.Empty, string.Empty, string.Format("Success[{0}], UserID[{1}], Error[{2}]", retVal, inSurveyor.UserID, outErrorMsg)); }
				catch { }
			}

			return retVal;
		}

		/// <summary>
		/// Uploads the survey's results chunk by chunk until ResultsDAL returns no chunk or a chunk
		/// fails. The first failure ends the loop with retVal false. Big attachments and the
		/// subject action log are sent afterwards in either case. Their errors are appended to
		/// outErrorMsg but do not change retVal.
		/// </summary>
		private static bool UploadDataToServerInner(Guid inSurveyID, Surveyor inSurveyor, out bool outNoCredis, out string outErrorMsg)
		{
			bool retVal = false;
			outErrorMsg = string.Empty;
			outNoCredis = false;

			Logger.AddEntry(eLogEntry.PPC0006I, inSurveyID.ToString(), inSurveyor.ID.ToString());

			lock (getResultsLock)
			{
				int[] inCurrentSubjectIDs, inCompletedSubjectIDs, notUsed3;

				// recKey is the handle that ties this run's ChunkStart and ChunkEnd calls
				// together.
				object recKey = ResultsDAL.DAL.StartGetResults(inSurveyID, inSurveyor);

				//we cache the subjectReturns while chunk is processed
				int[] retSubjectIDs = null;

				//clear current SubjectsIDs On_Reset flag
				bool resetFlags = true;
				// The first ChunkStart passes true and later ones pass false. If no chunk is
				// returned at all, the loop is skipped and retVal stays true.
				DataSet chunkDataSet = ResultsDAL.DAL.ChunkStart(recKey, true, out inCurrentSubjectIDs, out inCompletedSubjectIDs, out notUsed3);
				retVal = true;
				while (retVal && chunkDataSet != null)
				{
					// Reset to false so that only a successful DoUploadDataToServer lets the loop
					// fetch another chunk.
					retVal = false;
					Logger.AddEntry(eLogEntry.PPC0009I, (inCurrentSubjectIDs != null ? inCurrentSubjectIDs.Length : 0), (notUsed3 != null ? notUsed3.Length : 0));

					SubjectReturnWire[] outSubjectReturn;

					try
					{
						// Adds the bucket table of completed subjects to the chunk. Copy is needed
						// because a DataTable that already belongs to another DataSet cannot be
						// added. On failure the chunk is still posted, just without buckets.
						if (inCompletedSubjectIDs != null && inCompletedSubjectIDs.Length > 0)
							chunkDataSet.Tables.Add(BucketMgr.Manager.GetBucketsDataTableForSubjects(inCompletedSubjectIDs).Copy());
					}
					catch (Exception subjectBucketError)
					{
						Logger.AddExceptionTrace("Getting Buckets for upload", subjectBucketError);
					}

					if (resetFlags)
						resetFlags = false;

					// Gives the DataSet a fixed en-US locale before posting, so the result does
					// not depend on the device culture.
					chunkDataSet.Locale = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
					retVal = DoUploadDataToServer(chunkDataSet, inCurrentSubjectIDs, inCompletedSubjectIDs, inSurveyor, out retSubjectIDs, out outSubjectReturn, out outNoCredis, out outErrorMsg);
					// Maps each local subject ID to its return wire by position
					// (inCurrentSubjectIDs[j] to outSubjectReturn[j]). It is filled only on
					// success. If the arrays do not line up, the exception is swallowed, and
					// subjects left unmapped get a blank wire further down.
					Dictionary<int, SubjectReturnWire> subjectReturnWires = new Dictionary<int, SubjectReturnWire>();
					if (retVal)
					{
						try
						{
							for (int j = 0; j < inCurrentSubjectIDs.Length; j++)
								subjectReturnWires[inCurrentSubjectIDs[j]] = outSubjectReturn[j];
						}
						catch
						{
						}
						//save to archive
						try
						{
							// Archives only when HasArchive is set. Old archives are cleared only
							// after a successful save and only when DaysToDeleteArchive is
							// positive. Errors are logged and the results stay on the device.
							if (GenInfo.HasArchive)
							{
								ResultsDAL.DAL.SaveToArchive(chunkDataSet, retSubjectIDs);

								//clear old archives in here
								// after a successful save to Archive
								if (GenInfo.DaysToDeleteArchive > 0)
									ResultsDAL.DAL.ClearArchive(GenInfo.DaysToDeleteArchive);
							}
						}
						catch (Exception archErr)
						{
							Logger.AddExceptionTrace("UploadDataToServer saving/clearing archive", archErr);
							//the data is still on the device
						}
					}

					//subject logging
					try
					{
						// Writes one subject log line per subject in the chunk: Uploaded with the
						// local ID, server ID and version on success, or UploadFailed with the
						// error. On success, incomplete subjects with a real version are refreshed
						// from the server wire. Any exception here is swallowed so that ChunkEnd
						// still runs.
						if (inCurrentSubjectIDs != null && inCurrentSubjectIDs.Length > 0)
						{
							SubjectInfo[] infos = ResultsDAL.DAL.GetSubjectInfos(inSurveyID, inSurveyor.ID, true, inCurrentSubjectIDs, null, null, -1, -1);
							if (infos != null)
							{
								foreach (SubjectInfo subjectInfo in infos)
								{
									SubjectReturnWire subjectReturn;
									string surveyName = null;
									try { surveyName = UILogic.Instance.GetSurveyName(subjectInfo.SurveyID); }
									catch { }

									if (retVal)
									{
										if (!subjectReturnWires.TryGetValue(subjectInfo.SubjectID, out subjectReturn))
											subjectReturn = new SubjectReturnWire();
										try
										{
											SubjectLogManager.AddLog(eSubjectLogAction.Uploaded, subjectInfo.SurveyID, surveyName == null ? string.Empty : surveyName, subjectInfo.GetDeviceIndex(),
																	 string.Format("Completed[{0}], Local SubjectID[{1}], Server SubjectID[{2}], Version[{3}]", subjectInfo.Completed, subjectInfo.SubjectID, subjectReturn.SubjectID, subjectReturn.Version));
										}
										catch {	}

										//not completed
										if (!subjectInfo.Completed && subjectReturn.Version != -1)
										{
											ResultsDAL.DAL.UpdateSubjectFromServer(subjectInfo.SubjectID, subjectReturn, false);
										}
									}
									else
									{
										try
										{
											SubjectLogManager.AddLog(eSubjectLogAction.UploadFailed, subjectInfo.SurveyID, surveyName == null ? string.Empty : surveyName, subjectInfo.GetDeviceIndex(),
																	 string.Format("SubjectID[{0}], Error[{1}]", subjectInfo.SubjectID, outErrorMsg));
										}
										catch {	}

									}
								}
							}
						}
					}
					catch (Exception) {	}

					// ChunkEnd is reached for every chunk, successful or not, and receives the
					// chunk's outcome.
					ResultsDAL.DAL.ChunkEnd(recKey, retVal, inCurrentSubjectIDs, notUsed3);

					// The next chunk is fetched only after a success. On failure the loop
					// condition ends the loop with this chunk's error kept.
					if (retVal)
						chunkDataSet = ResultsDAL.DAL.ChunkStart(recKey, false, out inCurrentSubjectIDs, out inCompletedSubjectIDs, out notUsed3);
				}

				// The attachment error is joined with CRLF only when outErrorMsg already has text.
				// Example: "A" plus "B" gives "A\r\nB", while "" plus "B" gives "B".
				if (!UploadBigAttachments(out string bigAttachError))
				{
					outErrorMsg = outErrorMsg + (!string.IsNullOrEmpty(outErrorMsg) ? "\r\n" : "") + bigAttachError;
				}

				//Subject Action Log upload
				if (SubjectLogManager.GetHasSubjectLogLinesToSend(out int inSurveyIDToSend))
				{
					// The subject log error is appended directly, with no separator.
					LogSender.SendSubjectActionLogPart(inSurveyIDToSend, out string subLogError);
					outErrorMsg = outErrorMsg + subLogError;
				}

			}//lock

			if (retVal)
				Logger.AddEntry(eLogEntry.PPC0007I);
			else
				Logger.AddEntry(eLogEntry.PPC0008E, outErrorMsg);

			return retVal;
		}

		/// <summary>
		/// Two-phase attachment upload: headers first, so items get ServerIDs, then the data of
		/// each item from GetServerPictures. Results are ANDed, so one failed item makes the result
		/// false, yet later items are still tried. outError holds whatever the last processed item
		/// left. If the header phase fails, no data is sent and the AuthInfoHeader error is
		/// returned.
		/// </summary>
		public static bool UploadBigAttachments(out string outError)
		{
			bool retVal = true;
			outError = string.Empty;

			try
			{
				Logger.AddEntry(eLogEntry.PPC0014I);

				//upload attach headers
				if (UploadAttachHeaders())
				{
					MultimediaItem[] bigItems = MuMeHolder.MultiMedia.GetServerPictures();
					Logger.AddEntry(eLogEntry.PPC0045I, (bigItems != null ? bigItems.Length : -1));

					foreach (MultimediaItem item in bigItems)
					{
						retVal &= UploadBigItem(item, out outError);
					}

					// Marked pictures are removed only when every one of them has IsLorbenixRandom
					// set. Example: [true, true] removes both, while [true, false] removes none.
					if (retVal)
					{
						MultimediaItem[] em = MuMeHolder.MultiMedia.GetAllMarkedPicutres();
						if (em != null && em.Length > 0)
						{
							bool hasNoRandoms = true;
							foreach (MultimediaItem emItem in em)
							{
								if (!emItem.IsLorbenixRandom)
								{
									hasNoRandoms = false;
									break;
								}
							}

							if (hasNoRandoms)
							{
								foreach (MultimediaItem emItem in em)
								{
									MuMeHolder.MultiMedia.RemovePicture(emItem);
								}
							}
						}
					}
				}
				else
				{
					outError = Clients.AuthInfoHeader.ErrorMessage;
				}

				Logger.AddEntry(eLogEntry.PPC0015I, retVal);
			}
			catch (Exception exc)
			{
				Logger.AddEntry(eLogEntry.PPC0016E, exc.ToString());
				Logger.AddExceptionTraceHard("UploadBigAttachments", exc);
				retVal = false;
			}
			catch
			{
				Logger.AddEntry(eLogEntry.PPC0016E, string.Empty);
				Logger.AddExceptionTraceHard("UploadBigAttachments2", new Exception("UNKNOWN"));
				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// Sends one attachment part by part, from inItem.BytesTransfered, until GetDataPart
		/// reports complete or a part fails. After each part the item is either removed (finished,
		/// or the server answered -999) or its new byte count is stored so a later run continues
		/// from there. An -888 answer calls RevertBackToLocals for the item's ServerID. A missing
		/// file is removed locally and deleted on the server. Exceptions are logged locally and to
		/// the server log, and the method returns false.
		/// </summary>
		private static bool UploadBigItem(MultimediaItem inItem, out string outError)
		{
			bool retVal = false;
			outError = string.Empty;

			try
			{
				int byteTransfered = -1;
				bool complete = false;
				bool pastFileEnd = false;
				MultimediaItem[] items = new MultimediaItem[] { inItem };

				if (inItem.Exists)
				{
					do
					{
						byte[] data = inItem.GetDataPart(out complete, out pastFileEnd);

						if (!pastFileEnd)
						{
							// retVal takes the service result. byteTransfered receives the byte
							// count the server reports for this item.
							if (retVal = Service.AppendResultAttachment(inItem.ServerID, inItem.SurveyID, inItem.BytesTransfered, complete, data, out byteTransfered))
							{
								//LOGGING
								try
								{
									SubjectLogManager.AddLog(eSubjectLogAction.AttachmentDataPartSent, inItem.SurveyID, inItem.SurveyName, inItem.DeviceIndex, string.Format("Name: [{0}] QuestionID: [{1}] Iteration: [{2}] Path: [{3}]", inItem.Name, inItem.QuestionID, inItem.IterationIdx, inItem.FullPath));
									if (complete)
										SubjectLogManager.AddLog(eSubjectLogAction.AttachmentDataComplete, inItem.SurveyID, inItem.SurveyName, inItem.DeviceIndex, string.Format("Name: [{0}] QuestionID: [{1}] Iteration: [{2}] Path: [{3}]", inItem.Name, inItem.QuestionID, inItem.IterationIdx, inItem.FullPath));
								}
								catch {	}
							}

							//Remove or update
							if ((retVal & complete) || byteTransfered == -999)
							{ 
								// Removal happens when a successful part was the last one, or
								// whenever the server answered -999, even if the call itself
								// failed.
								MuMeHolder.MultiMedia.RemovePicture(inItem);
								if (byteTransfered == -999)
								{
									try
									{
										SubjectLogManager.AddLog(eSubjectLogAction.AttachmentDeletedByServer, inItem.SurveyID, inItem.SurveyName, inItem.DeviceIndex, string.Format("Name: [{0}] QuestionID: [{1}] Iteration: [{2}] Path: [{3}]", inItem.Name, inItem.QuestionID, inItem.IterationIdx, inItem.FullPath));
									}
									catch {	}
								}
							}
							else
							{
								// A non-negative count is stored on the item and persisted through
								// UpdateTranseferBytes.
								if (byteTransfered >= 0)
								{
									inItem.BytesTransfered = byteTransfered;
									MuMeHolder.MultiMedia.UpdateTranseferBytes(items);
								}
								else if (byteTransfered == -888) //revert back to local
								{
									ResultsDAL.DAL.RevertBackToLocals(new int[] { inItem.ServerID });
									SubjectLogManager.AddLog(eSubjectLogAction.AttachmentRevertedToLocal, inItem.SurveyID, inItem.SurveyName, inItem.DeviceIndex, string.Format("Name: [{0}] QuestionID: [{1}] Iteration: [{2}] Path: [{3}]", inItem.Name, inItem.QuestionID, inItem.IterationIdx, inItem.FullPath));
								}

								outError = Clients.AuthInfoHeader.ErrorMessage;
							}
						}
						else
						{
							//transferred bytes exceed the file size - revert back to local
							retVal = false;
							ResultsDAL.DAL.RevertBackToLocals(new int[] { inItem.ServerID });
							Logger.AddTrace("ByteTransfered is lartger than file size, Image reverted to local {0}", inItem.ServerID);
							SubjectLogManager.AddLog(eSubjectLogAction.AttachmentRevertedToLocal, inItem.SurveyID, inItem.SurveyName, inItem.DeviceIndex, string.Format("Name: [{0}] QuestionID: [{1}] Iteration: [{2}] Path: [{3}]", inItem.Name, inItem.QuestionID, inItem.IterationIdx, inItem.FullPath));
						}

						// Stops at the first failed part. Otherwise it keeps going until
						// GetDataPart reports complete.
						if (!retVal)
							break;
					} while (!complete);
				}
				else
				{
					//file is gone - remove it locally and on the server
					retVal = MuMeHolder.MultiMedia.RemovePicture(inItem);
					Logger.AddTrace("item not found - removing", inItem.ToString());
					try
					{
						SubjectLogManager.AddLog(eSubjectLogAction.AttachmentDeleted, inItem.SurveyID, inItem.SurveyName, inItem.DeviceIndex, string.Format("Name: [{0}] QuestionID: [{1}] Iteration: [{2}] Path: [{3}]", inItem.Name, inItem.QuestionID, inItem.IterationIdx, inItem.FullPath));
					}
					catch {	}

					// The server-side delete runs after the local removal, and its outcome does
					// not affect retVal.
					Service.DeleteResultAttachment(inItem.ServerID, inItem.SurveyID, inItem.SubjectID, string.Format("Name: [{0}] QuestionID: [{1}] Iteration: [{2}] Path: [{3}]", inItem.Name, inItem.QuestionID, inItem.IterationIdx, inItem.FullPath));
				}
			}
			catch (Exception exc)
			{
				Logger.AddExceptionTraceHard("UploadBigItem", exc);

				Logger.AddTrace("cannot upload big attach: {0}", exc.ToString());

				ServerLogManager.AddServerLog(string.Format("UploadBigItem - {0}", exc.Message));
			}

			return retVal;
		}

		/// <summary>
		/// Phase one: sends headers for all marked pictures in batches of at most
		/// MaxAttachmentHeaders. Items with IsLorbenixRandom set, or without an attachment from
		/// GetAsAttachment, are skipped. A failed batch stops batching and yields false. With
		/// nothing marked the method returns true. Example: 25 eligible items with a maximum of 10
		/// go out as 10, 10 and then the remaining 5 after the loop.
		/// </summary>
		private static bool UploadAttachHeaders()
		{
			//used for 2 phase upload
			bool retVal = false;
			List<ResultAttachmentWire> attachments = new List<ResultAttachmentWire>();
			List<MultimediaItem> sentPictures = new List<MultimediaItem>();

			try
			{
				MultimediaItem[] finalPics = MuMeHolder.MultiMedia.GetAllMarkedPicutres();
				Logger.AddEntry(eLogEntry.PPC0037I);

				int maxHeaders = GenInfo.MaxAttachmentHeaders;
				bool doUpload = true;

				if (finalPics != null && finalPics.Length > 0)
				{
					for (int i = 0; i < finalPics.Length; i++)
					{
						//we devide as needed
						if (attachments.Count >= maxHeaders)
						{
							doUpload = DoUploadAttachmentHeaders(attachments, sentPictures);
							attachments.Clear();
							sentPictures.Clear();
							if (!doUpload)
								break;
						}

						ResultAttachmentWire attachment = finalPics[i].IsLorbenixRandom ? null : finalPics[i].GetAsAttachment(false);
						if (attachment != null)
						{
							sentPictures.Add(finalPics[i]);
							attachments.Add(attachment);
						}
					}
					// Carries the last in-loop batch result, so a break on failure yields false
					// without sending the remaining headers.
					retVal = doUpload;

					if (doUpload && attachments.Count > 0)
					{
						retVal = DoUploadAttachmentHeaders(attachments, sentPictures);
					}
				}
				else //we have nothing to upload
				{
					retVal = true;
				}

				Logger.AddEntry(eLogEntry.PPC0038I, (finalPics != null ? finalPics.Length : 0), attachments.Count);
			}
			catch (Exception exc)
			{
				Logger.AddExceptionTraceHard("UploadAttachHeaders", exc);
				Logger.AddEntry(eLogEntry.PPC0016E, exc.ToString());
				retVal = false;
			}
			catch
			{
				Logger.AddExceptionTraceHard("UploadAttachHeaders", new Exception("UNKNOWN"));
				Logger.AddEntry(eLogEntry.PPC0016E, string.Empty);
				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// Sends one header batch and matches the returned IDs to finalPics by position. Only
		/// positive IDs are assigned and saved. Returns true only when there is one ID per header
		/// and UpdateServerIDs succeeds. Exceptions from the service call propagate to
		/// UploadAttachHeaders.
		/// </summary>
		private static bool DoUploadAttachmentHeaders(List<ResultAttachmentWire> attachments, List<MultimediaItem> finalPics)
		{
			bool retVal = false;

			ResultAttachmentWire[] sendItems = attachments.ToArray();
			int[] serverIDs = Service.AddResultsAttachments(sendItems);

			if (serverIDs != null && serverIDs.Length == sendItems.Length)
			{
				//temp list
				List<MultimediaItem> marks = new List<MultimediaItem>();
				for (int i = 0; i < serverIDs.Length; i++)
				{
					if (serverIDs[i] > 0)
					{
						finalPics[i].ServerID = serverIDs[i];
						marks.Add(finalPics[i]);
					}
				}

				//update local db with new ServerIDs
				if (MuMeHolder.MultiMedia.UpdateServerIDs(marks))
				{
					try
					{
						foreach (MultimediaItem item in marks)
						{
							SubjectLogManager.AddLog(eSubjectLogAction.AttachmentHeaderUploaded, item.SurveyID, item.SurveyName, item.DeviceIndex, string.Format("Name: [{0}] QuestionID: [{1}] Iteration: [{2}] Path: [{3}] ServerID: [{4}]", item.Name, item.QuestionID, item.IterationIdx, item.FullPath, item.ServerID));
						}
					}
					catch {	}

					retVal = true;
				}
			}

			return retVal;
		}

		#region Upload Plain Data

		/// <summary>
		/// Dispatches on param.Type. Text payloads go through UploadDataAsChunks and subject action
		/// log data goes through UploadDataFileAsChunks. The database is sent as a file stream read
		/// here in 100 KB parts, each Base64-encoded. Any exception puts its message in outError,
		/// closes the stream and deletes the temp file.
		/// </summary>
		public static bool DoSendData(SendDataParams param, out string outError)
		{
			bool retVal = false;
			outError = string.Empty;

			FileStream fs = null;
			string tempFile = string.Empty;

			try
			{
				switch (param.Type)
				{
					case eDataType.Database:
						fs = ResultsDAL.DAL.GetAllDBFile(out tempFile);
						break;
					case eDataType.DeviceStatus:
						//MAKE THE TABLE
						ResultsDAL.DeviceSubjectInfo[] dinfos;

						// The text is a header line followed by one CRLF-terminated line per
						// DeviceSubjectInfo. If the DAL call fails, nothing is sent and outError
						// carries its message.
						StringBuilder deviceInfoText = new StringBuilder(ResultsDAL.DeviceSubjectInfo.GetHeader() + "\r\n");
						if (ResultsDAL.DAL.GetDeviceSubjectsAllInfo(out dinfos, out outError))
						{
							foreach (ResultsDAL.DeviceSubjectInfo info in dinfos)
							{
								deviceInfoText.Append(info.ToString() + "\r\n");
							}

							retVal = UploadDataAsChunks(deviceInfoText.ToString(), param);
						}

						break;
					case eDataType.Log:
						retVal = UploadDataAsChunks(Logger.GetAllLogs(), param);
						break;
					case eDataType.SubjectActionLog:
						retVal = UploadDataAsChunks(SubjectLogManager.GetAllData(), param);
						break;
					case eDataType.SubjectActionLogData:
						UploadDataFileAsChunks(param);
						retVal = true;
						break;
					case eDataType.ServerLog:
						retVal = UploadDataAsChunks(param.Data, param);
						break;
					case eDataType.DownloadDebugInfo:
						retVal = UploadDataAsChunks(param.Data, param);
						break;
				}

				if (fs != null)
				{
					// Size of each part in bytes.
					const int partLength = 100 * 1024;
					byte[] buffer;

					// A file of up to 100 KB is sent as a single initiate call flagged complete. A
					// larger file opens a chunk session with its first 100 KB and sends the rest
					// in parts, with the last part flagged complete. Example: 250 KB is sent as
					// 100 initiate, then 100, then a 50 KB buffer that reaches the end and is
					// flagged complete. The next read returns 0 and ends the loop.
					if (fs.Length <= partLength)
					{
						buffer = new byte[fs.Length];
						fs.Read(buffer, 0, (int)fs.Length);
						retVal = param.Service.UploadDataInitiateChunks(GenInfo.SID, param.Type, Convert.ToBase64String(buffer), true, out Guid chunkID);
					}
					else
					{
						buffer = new byte[partLength];
						fs.Read(buffer, 0, buffer.Length);
						retVal = param.Service.UploadDataInitiateChunks(GenInfo.SID, param.Type, Convert.ToBase64String(buffer), false, out Guid chunkID);

						int readCount = 0;
						do
						{
							if (fs.Position + partLength <= fs.Length)
								readCount = fs.Read(buffer, 0, buffer.Length);
							else
							{
								buffer = new byte[fs.Length - fs.Position];
								readCount = fs.Read(buffer, 0, (int)(fs.Length - fs.Position));
							}

							if (retVal && readCount > 0)
								retVal = param.Service.UploadDataChunks(param.Type, chunkID, Convert.ToBase64String(buffer), fs.Position == fs.Length);
						} while (retVal && readCount > 0);

					}
					fs.Close();
					fs = null;

					// Deletes the temporary copy handed back by GetAllDBFile once it has been
					// sent.
					if (!String.IsNullOrEmpty(tempFile) && File.Exists(tempFile))
						File.Delete(tempFile);

				}
			}
			catch (Exception exc)
			{
				outError = exc.Message;

				if (fs != null)
				{
					fs.Close();
					fs = null;
				}
				if (!String.IsNullOrEmpty(tempFile) && File.Exists(tempFile))
					File.Delete(tempFile);
			}

			return retVal;
		}

		/// <summary>
		/// Splits the text into pieces of 100×1024 characters (characters, not bytes). Null or
		/// empty text returns false without calling the service. Example: 250,000 characters become
		/// 102,400, 102,400 and 45,200. The first piece initiates the session and the last is
		/// flagged complete.
		/// </summary>
		private static bool UploadDataAsChunks(string inData, SendDataParams inParam)
		{
			bool retVal = false;

			if (!String.IsNullOrEmpty(inData))
			{
				const int partLength = 100 * 1024;

				if (inData.Length <= partLength)
					retVal = inParam.Service.UploadDataInitiateChunks(GenInfo.SID, inParam.Type, inData, true, out Guid chunkID);
				else
				{
					List<string> contentList = new List<string>();

					int index = 0;
					int size = partLength;
					while (index < inData.Length)
					{
						contentList.Add(inData.Substring(index, size));
						index += partLength;
						size = Math.Min(partLength, inData.Length - index);
					}

					retVal = inParam.Service.UploadDataInitiateChunks(GenInfo.SID, inParam.Type, contentList[0], false, out Guid chunkID);
					for (int i = 1; retVal && i < contentList.Count; i++)
					{
						bool complete = (i == (contentList.Count - 1));
						retVal = inParam.Service.UploadDataChunks(inParam.Type, chunkID, contentList[i], complete);
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Sends subject action log lines in batches of 700, starting from LastSyncedLineID.
		/// GetLogLines advances lineID by ref. After each accepted batch the new lineID is stored
		/// as a device setting, so a later sync resumes after the last sent line. Sending stops
		/// when the server reports chunkComplete, a batch fails, or no lines remain. A
		/// SoapException returns false without logging.
		/// </summary>
		private static bool UploadDataFileAsChunks(SendDataParams inParam)
		{
			bool retVal = false;

			try
			{
				const int lineCount = 700;
				bool firstChunk, chunkComplete;
				SubjectActionLogExtraParams subLogParams = (inParam.ExtraParams as SubjectActionLogExtraParams);
				int lineID = subLogParams.LastSyncedLineID;

				string toSend = SubjectLogManager.GetLogLines(ref lineID, lineCount);
				if (!String.IsNullOrEmpty(toSend))
				{
					if (inParam.Service.UploadLogDataFileChunks(toSend, subLogParams.UniqueDeviceInstallationID, subLogParams.DeviceInfo, subLogParams.SIDs, false, out firstChunk, out chunkComplete))
					{
						retVal = true;

						ResultsDAL.DAL.InsDeviceSetting(2, string.Empty, System.Xml.XmlConvert.ToString(lineID));

						while (retVal && !chunkComplete && !string.IsNullOrEmpty(toSend = SubjectLogManager.GetLogLines(ref lineID, lineCount)))
						{
							// Follow-up batches pass true and omit DeviceInfo and SIDs whenever
							// the previous response set firstChunk.
							if (inParam.Service.UploadLogDataFileChunks(toSend, subLogParams.UniqueDeviceInstallationID, firstChunk ? null : subLogParams.DeviceInfo, firstChunk ? null : subLogParams.SIDs, true, out firstChunk, out chunkComplete))
							{
								ResultsDAL.DAL.InsDeviceSetting(2, string.Empty, System.Xml.XmlConvert.ToString(lineID));
							}
							else
							{
								retVal = false;
								Logger.AddEntry(eLogEntry.PPC0041E, "Sending Subject Action Log chunk failed");
							}
						}
					}
					else if (!chunkComplete)
					{
						Logger.AddEntry(eLogEntry.PPC0041E, "Sending Subject Action initial chunk failed");
					}
					else
					{
						retVal = true;
					}
				}
			}
			catch (System.Web.Services.Protocols.SoapException)
			{
			}
			catch (Exception exc)
			{
				Logger.AddEntry(eLogEntry.PPC0040E, exc.ToString());
			}

			return retVal;
		}

		#endregion

		#region SubjectProgressReport handling

		/// <summary>
		/// Builds a full progress wire for the subject, with Partial not set here, and queues it in
		/// MiscDataMgr for UploadHandler. Returns whether queuing succeeded; exceptions are logged
		/// and give false.
		/// </summary>
		public static bool AddSubjectProgressReport(Subject inSubject, bool inDeleted)
		{
			bool retVal = false;

			try
			{
				Logger.AddEntry(eLogEntry.PPC0046I);

				CAPISubjectProgressReportWire wire = new CAPISubjectProgressReportWire();

				wire.Deleted = inDeleted == true ? 1 : 0;
				wire.SurveyID = inSubject.SurveyID;
				wire.SubjectID = inSubject.ServerID;
				wire.Version = inSubject.Version;

				wire.LastVisitedQuesID = inSubject.LastVisitedQuesID;
				wire.Flags = inSubject.Flags;
				wire.CanceledOut = inSubject.CanceledOut;
				wire.FilteredOut = inSubject.FilteredOut;
				wire.ExceededQuota = inSubject.ExceededQuota;
				wire.Status = (int)inSubject.Status;
				wire.ClientDuration = inSubject.ClientDuration;
				wire.SurveyVersion = inSubject.SurveyVersion;
				wire.Completed = inSubject.Completed;
				wire.Test = inSubject.Test;
				wire.Flags2 = inSubject.Flags2;
				wire.QualityControlFlag = inSubject.QualityControlFlagNew;

				wire.Name = inSubject.mName;
				wire.VisitStart = inSubject.VisitStartOrTimeStamp;
				wire.SubmitTime = inSubject.SubmitTime;
				wire.UniqueNum = inSubject.UniqueNum;
				// The user ID comes from the current UILogic surveyor, not from the subject.
				wire.UserID = UILogic.Instance.Surveyor.UserID;
				wire.SubjectData = inSubject.SubjectData;

				// Missing distance or time values and NaN coordinates become empty strings. The
				// other values are formatted by Convert.ToString in the current culture.
				wire.MetersFromLastInterview = inSubject.MetersFromLastInterview.HasValue ? Convert.ToString(inSubject.MetersFromLastInterview.Value) : string.Empty;
				wire.SecondsFromLastInterview = inSubject.SecondsFromLastInterview.HasValue ? Convert.ToString(inSubject.SecondsFromLastInterview.Value) : string.Empty;
				wire.Latitude = !double.IsNaN(inSubject.Latitude) ? Convert.ToString(inSubject.Latitude) : string.Empty;
				wire.Longitude = !double.IsNaN(inSubject.Longitude) ? Convert.ToString(inSubject.Longitude) : string.Empty;

				retVal = MiscDataMgr.Manager.AddMiscData<CAPISubjectProgressReportWire>(MiscDataMgr.eMiscDataType.SubjectProgressReport, wire);
			}
			catch (Exception exc)
			{
				Logger.AddEntry(eLogEntry.PPC0047E, exc);
			}
			finally
			{
				Logger.AddEntry(eLogEntry.PPC0048I, retVal);
			}

			return retVal;
		}

		/// <summary>
		/// Queues a partial wire that marks a deletion and carries only the ServerID, UniqueNum and
		/// ByUser. UploadHandler merges it with a full wire that has the same UniqueNum, and drops
		/// it if UniqueNum is empty.
		/// </summary>
		public static bool AddSubjectProgressReportDeleted(SubjectHeader inSubject, bool inByUser)
		{
			bool retVal = false;

			try
			{
				Logger.AddEntry(eLogEntry.PPC0049I);

				CAPISubjectProgressReportWire wire = new CAPISubjectProgressReportWire();

				wire.Deleted = 1;
				wire.SubjectID = inSubject.ServerID;
				wire.UniqueNum = inSubject.UniqueNum;
				wire.Partial = true;
				wire.ByUser = inByUser;

				retVal = MiscDataMgr.Manager.AddMiscData<CAPISubjectProgressReportWire>(MiscDataMgr.eMiscDataType.SubjectProgressReport, wire);
			}
			catch (Exception exc)
			{
				Logger.AddEntry(eLogEntry.PPC0050E, exc);
			}
			finally
			{
				Logger.AddEntry(eLogEntry.PPC0051I, retVal);
			}

			return retVal;
		}
		#endregion

		#region struct-internal
		/// <summary>
		/// Type selects the DoSendData branch, and Service performs the chunk calls. Data is the
		/// text sent for ServerLog and DownloadDebugInfo. For SubjectActionLogData, ExtraParams
		/// must be a SubjectActionLogExtraParams.
		/// </summary>
		public class SendDataParams
		{
			public eDataType Type;
			public ServiceWrapper Service;
			public string Error;
			public string Data;
			public object ExtraParams;
		}

		public class SubjectActionLogExtraParams
		{
			/// <summary>
			/// The line ID passed by ref to GetLogLines as the starting point of the first batch.
			/// </summary>
			public int LastSyncedLineID;
			public Guid UniqueDeviceInstallationID;
			public string DeviceInfo;
			public int[] SIDs;

			public SubjectActionLogExtraParams(int inLastLineID, Guid inUniqueInstallID, string inDeviceInfo, int[] inSIDs)
			{
				LastSyncedLineID = inLastLineID;
				SIDs = inSIDs;
				UniqueDeviceInstallationID = inUniqueInstallID;
				DeviceInfo = inDeviceInfo;
			}
		}

		#endregion

	}
}
