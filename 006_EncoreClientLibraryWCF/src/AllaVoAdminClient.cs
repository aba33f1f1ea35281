/*
 * Wraps a generated WCF proxy for the AllaVo admin service in one process-wide client whose calls
 * are serialized by a single lock. Start builds the proxy from a named endpoint configuration, may
 * swap its port, opens it and hands its channel to the base class as ClientChannel. Stop closes it
 * and clears both fields, so the next Start builds a fresh proxy. The single-user and address-book
 * calls start and stop the connection themselves, while CreateDatabase, SetDebugLoggingInfo and
 * UpdateUserData expect a proxy already started, as ConfigureAllaVo arranges.
 */
using EncoreClientLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using EncoreUtils;
using EncoreClientLibraryWCF.EncoreAllaVoAdminWCFClient;
using AllaVoAdminLibrary.Types;
using AllaVoAdminLibrary.Interfaces;
using AllaVoAdminLibrary.Utils;
using Ixmeren.TraceLib;


namespace EncoreClientLibraryWCF {
    /// <summary>
    /// Only one instance exists: the constructor is private, and callers reach the instance through
    /// GetInstance.
    /// </summary>
    public class AllaVoAdminClient : EncoreBaseClient, IAllaVoControl, AllaVoAdminLibrary.Interfaces.IAllaVoControlWCF {

        /// <summary>
        /// Shared instance, created by the first GetInstance call.
        /// </summary>
        private static AllaVoAdminClient cAllaVoAdminClient;
        /// <summary>
        /// Null until Start builds it, and null again after Stop or after a failed call, which
        /// makes the next Start create a new proxy.
        /// </summary>
        private AllaVoControlWCFClient mAllaVoAdminWCFClient;
        /// <summary>
        /// Zero keeps the port from the endpoint configuration, and any other value replaces it
        /// when Start builds a proxy.
        /// </summary>
        private int mUpdatedEndPointPort;
        /// <summary>
        /// Serializes every use of the proxy. Because C# locks are reentrant, ConfigureAllaVo can
        /// hold it while calling other methods that take it again on the same thread.
        /// </summary>
        private object mLockObj;

        /// <summary>
        /// The endpoint name is used only on the first call; later calls return the existing
        /// instance and ignore the argument.
        /// </summary>
        public static AllaVoAdminClient GetInstance(string strEndpoint) {
            try {
                if(cAllaVoAdminClient == null) {
                    cAllaVoAdminClient = new AllaVoAdminClient(strEndpoint);
                }
            } catch (Exception ex) {
                TraceLogger.WriteException("AllaVoAdminClient::GetInstance", ex);
                throw ex;
            }

            return cAllaVoAdminClient;
        }

        private AllaVoAdminClient(string clientWCFEndPointName) : base(clientWCFEndPointName) {
            mUpdatedEndPointPort = 0;
            // true means on connection failure attempt to connect
			AutoRecovery = false;
			mLockObj = new object();
        }


        protected override void RestoreConnection() {
			// AllaVo Admin does not do callbacks, so nothing to do here.
        }

        /// <summary>
        /// Needs an open proxy from Start. The directory is sent Base64-encoded, which is the form
        /// the proxy parameter dbDirBase64Encoded names.
        /// </summary>
        public void CreateDatabase(string authToken, string dbDir, string databaseFileName) {
            using (var zz = TraceLogger.LogEntryExit(5, "AllaVoAdminClient::CreateDatabase() . dbDir[" + dbDir + "]  databaseFileName[" + databaseFileName + "]")) {
				lock (mLockObj) {
					try {
						var dbDirEncoded = Utilities.EncodeToBase64(dbDir);
						mAllaVoAdminWCFClient.CreateDatabase(authToken, dbDirEncoded, databaseFileName);
					} catch (Exception ex) {
						TraceLogger.WriteException("AllaVoAdminClient::CreateDatabase", ex);
						// A failed call leaves the proxy unusable, so it is aborted and dropped,
						// and the next Start builds a new one.
						mAllaVoAdminWCFClient.Abort();
						mAllaVoAdminWCFClient = null;
						ClientChannel = null;
						throw ex;
					}
				}
			}
        }

        public void SetDebugLoggingInfo(string LoggingDir, int logLevel) {
            using (var zz = TraceLogger.LogEntryExit(5, "AllaVoAdminClient::SetDebugLoggingInfo() . LoggingDir[" + LoggingDir + "] logLevel[" + logLevel + "]")) {
				lock (mLockObj) {
					try {
						mAllaVoAdminWCFClient.SetDebugLoggingInfo(LoggingDir, logLevel);
					} catch (Exception ex) {
						TraceLogger.WriteException("AllaVoAdminClient::SetDebugLoggingInfo", ex);
						mAllaVoAdminWCFClient.Abort();
						mAllaVoAdminWCFClient = null;
						ClientChannel = null;
						throw ex;
					}
				}
			}
        }
        /// <summary>
        /// Splits source into consecutive groups. For 25 items and a chunksize of 10, the groups
        /// hold 10, 10 and 5. The chunksize must be positive, because Skip of zero or less leaves
        /// source unchanged and the loop would not end. Each group is lazy and re-reads source
        /// through the chained Skip calls.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Chunk<T>(IEnumerable<T> source, int chunksize) {

			// OK to do the following, because (unlike the nonlinq Take() or a skip() function), Then Linq Take() will take the remaining amount if there is not enough left. See:
			// https://stackoverflow.com/questions/9845155/using-linq-to-break-up-ienumerable-into-groups

            while (source.Any()) {
                yield return source.Take(chunksize);
                source = source.Skip(chunksize);
            }
        }

		/// <summary>
		/// Needs an open proxy from Start. It sends the users in batches of 10 service calls rather
		/// than one call, and an empty list sends nothing. If one batch fails, the batches sent
		/// before it stay sent.
		/// </summary>
		public void UpdateUserData(string authToken, List<AllaVoUser> userDataList) {
			using (var zz = TraceLogger.LogEntryExit(5, "AllaVoAdminClient::UpdateUserData() . NumUsers[" + userDataList.Count + "]")) {

				lock (mLockObj) {

					try {
						
						int chunkSize = 10;
						int countUsers = userDataList.Count();
						Logger.LogEssential($"{countUsers} user(s) to push");

						foreach (var item in Chunk(userDataList, chunkSize)) {

							Logger.LogEssential($"Pushing {item.Count()} user(s)");

							mAllaVoAdminWCFClient.UpdateUserData(authToken, item.ToList());

						}
					}
					catch (Exception ex) {
						Logger.LogException("AllaVoAdminClient::UpdateUserData", ex);
						mAllaVoAdminWCFClient.Abort();
						mAllaVoAdminWCFClient = null;
						ClientChannel = null;
						throw ex;
					}
				}
            }
        }

        public override void Start() {
			using (var zz = TraceLogger.LogEntryExit(5, "AllaVoAdminClient::Start()")) {

				lock (mLockObj) {

					try {

						// An existing proxy is reused and only reopened, so the port override
						// applies only when a new proxy is built.
						if (mAllaVoAdminWCFClient == null) {

							mAllaVoAdminWCFClient = new AllaVoControlWCFClient(mClientWCFEndPointName);
							TraceLogger.WriteLine(5, "AllaVoAdminClient.mUpdatedEndPointPort[{0}]", mUpdatedEndPointPort);

							if (mUpdatedEndPointPort != 0) {
								// Passes 8080 and the stored port to
								// EncoreClientUtils.OverridePort on the endpoint of the new proxy.
								EncoreClientUtils.OverridePort(mAllaVoAdminWCFClient.Endpoint, 8080, mUpdatedEndPointPort);
							}
						}

						mAllaVoAdminWCFClient.Open();
						// Publishes the open channel to the base class.
						ClientChannel = mAllaVoAdminWCFClient.InnerChannel;

					} catch (Exception ex) {
						TraceLogger.WriteException("AllaVoAdminClient::Start", ex.InnerException ?? ex);

						// The constructor sets AutoRecovery to false, so unless it is changed the
						// else branch runs and drops the proxy.
						if (AutoRecovery) {
							AttemptRecoveryAfterException();
						} else {
							mAllaVoAdminWCFClient?.Abort();
							mAllaVoAdminWCFClient = null;
							ClientChannel = null;
						}
						// The inner exception, where there is one, is logged and rethrown rather
						// than the outer one.
						throw ex.InnerException ?? ex;
					}
				}
			}
        }

        /// <summary>
        /// Always ends with both fields cleared, because a closed WCF client cannot be opened
        /// again. A FaultException during Close also aborts the proxy. Other exceptions are logged
        /// and not rethrown.
        /// </summary>
        public override void Stop() {
			using (TraceLogger.LogEntryExit(5, "AllaVoAdminClient::Stop()")) {
				lock (mLockObj) {
					try {
						if (mAllaVoAdminWCFClient != null) {
							if (mAllaVoAdminWCFClient.State == System.ServiceModel.CommunicationState.Opened) {
								mAllaVoAdminWCFClient.Close();
							}
						}
					} catch (System.ServiceModel.FaultException ex) {
						TraceLogger.WriteLine(3, ex.Message);
						mAllaVoAdminWCFClient.Abort();
					} catch (Exception ex) {
						TraceLogger.WriteException("AllaVoAdminClient::Stop", ex);
					}
					mAllaVoAdminWCFClient = null;
					ClientChannel = null;
				}
			}
        }

        /// <summary>
        /// Takes effect only when Start next builds a proxy, that is after Stop or after a failed
        /// call has cleared it.
        /// </summary>
        public void SetEndPointPort(int port) {
            mUpdatedEndPointPort = port;
            TraceLogger.WriteLine(5, "AllaVoAdminClient::SetEndPointAddress. mUpdatedEndPointPort[{0}]", mUpdatedEndPointPort);
        }

        public int GetEndPointPort() {
            return mUpdatedEndPointPort;
        }

        public void CreateUser(string authToken, AllaVoUser userData) {
			lock (mLockObj) {
				using (var zz = TraceLogger.LogEntryExit(5, "AllaVoAdminClient::CreateUser() . User[" + userData.UserName + "]")) {
					try {
						// Opens a connection only for this call, and Stop runs only on success.
						// The null check below is needed because a failing Start has already
						// dropped the proxy.
						Start();
						mAllaVoAdminWCFClient.CreateUser(authToken, userData);
						Stop();
					} catch (Exception ex) {
						TraceLogger.WriteException("AllaVoAdminClient::CreateUser", ex);
						if (mAllaVoAdminWCFClient != null) {
							mAllaVoAdminWCFClient.Abort();
							mAllaVoAdminWCFClient = null;
							ClientChannel = null;
						}
						throw ex;
					}
				}
			}
        }

        public void UpdateUser(string authToken, AllaVoUser userData) {
            using (var zz = TraceLogger.LogEntryExit(5, "AllaVoAdminClient::UpdateUser() . User[" + userData.UserName + "]")) {
				lock (mLockObj) {
					try {
						Start();
						mAllaVoAdminWCFClient.UpdateUser(authToken, userData);
						Stop();
					} catch (Exception ex) {
						TraceLogger.WriteException("AllaVoAdminClient::UpdateUser", ex);
						if (mAllaVoAdminWCFClient != null) {
							mAllaVoAdminWCFClient.Abort();
							mAllaVoAdminWCFClient = null;
							ClientChannel = null;
						}
						throw ex;
					}
				}
				
            }
        }

        public void DeleteUser(string authToken, string userName) {
            using (var zz = TraceLogger.LogEntryExit(5, "AllaVoAdminClient::DeleteUser() . User[" + userName + "]")) {

				lock (mLockObj) {
					try {
						Start();
						mAllaVoAdminWCFClient.DeleteUser(authToken, userName);
						Stop();
					} catch (Exception ex) {
						TraceLogger.WriteException("AllaVoAdminClient::DeleteUser", ex);
						if (mAllaVoAdminWCFClient != null) {
							mAllaVoAdminWCFClient.Abort();
							mAllaVoAdminWCFClient = null;
							ClientChannel = null;
						}
						throw ex;
					}
				}
            }
        }

        /// <summary>
        /// Stop in the finally block runs on success and on failure. After the catch has dropped
        /// the proxy, Stop only clears the fields.
        /// </summary>
        public void AddAddressBookEntries(string authToken, List<AllaVoAddressBookEntry> addBookEntryList) {
            using (var zz = TraceLogger.LogEntryExit(5, "AllaVoAdminClient::AddAddressBookEntries()")) {

				lock (mLockObj) {

					try {
						Start();
						mAllaVoAdminWCFClient.AddAddressBookEntries(authToken, addBookEntryList);
					} catch (Exception ex) {
						TraceLogger.WriteException("AllaVoAdminClient::AddAddressBookEntries", ex);
						if (mAllaVoAdminWCFClient != null) {
							mAllaVoAdminWCFClient.Abort();
							mAllaVoAdminWCFClient = null;
							ClientChannel = null;
						}
						throw ex;
					} finally {
						Stop();
					}
				}
            }
        }

        public List<AllaVoAddressBookEntry> GetUnsynchedAddressBookEntries(string authToken) {
            // Stays null if the call throws, and it is returned only after Stop has closed the
            // connection.
            List<AllaVoAddressBookEntry> result = null;
            using (var zz = TraceLogger.LogEntryExit(5, "AllaVoAdminClient::GetUnsynchedAddressBookEntries()")) {

				lock (mLockObj) {

					try {
						Start();
						result = mAllaVoAdminWCFClient.GetUnsynchedAddressBookEntries(authToken);
					} catch (Exception ex) {
						TraceLogger.WriteException("AllaVoAdminClient::GetUnsynchedAddressBookEntries", ex);
						if (mAllaVoAdminWCFClient != null) {
							mAllaVoAdminWCFClient.Abort();
							mAllaVoAdminWCFClient = null;
							ClientChannel = null;
						}
						throw ex;
					} finally {
						Stop();
					}
				}
            }
			return result;
        }

        /// <summary>
        /// Opens one connection that the calls inside reuse under the same lock. The database is
        /// created only when the joined path dbDir + "\" + databaseFileName does not exist on this
        /// machine's file system. For example, dbDir "C:\Data" and file "av.db" check
        /// "C:\Data\av.db".
        /// </summary>
        public void ConfigureAllaVo(string authToken, string LoggingDir, int logLevel, string dbDir, string databaseFileName, List<AllaVoUser> userDataList) {
            using (var zz = TraceLogger.LogEntryExit(5, "AllaVoAdminClient::ConfigureAllaVo()")) {

				lock (mLockObj) {

					try {

						Start();
						SetDebugLoggingInfo(LoggingDir, logLevel);

						if (System.IO.File.Exists(dbDir + @"\" + databaseFileName) == false) {
							CreateDatabase(authToken, dbDir, databaseFileName);
						}

						UpdateUserData(authToken, userDataList);

						Stop();

					} catch (Exception ex) {
						TraceLogger.WriteException("AllaVoAdminClient::ConfigureAllaVo", ex);
						throw ex;
					}
				}
			}
        }

    }
}
