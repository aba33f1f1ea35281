/*
 * Defines the service contract for database creation, user management, address book sync and debug
 * logging. Only members marked with the OperationContract attribute become callable service
 * operations. Every operation except SetDebugLoggingInfo takes an authorisation token as its first
 * argument. Judging by the name, the directory argument of CreateDatabase is passed as Base64
 * text.
 */
using AllaVoAdminLibrary.Types;
using System.Collections.Generic;
using System.ServiceModel;

namespace AllaVoAdminLibrary.Interfaces
{
    [ServiceContract]
    public interface IAllaVoControlWCF
    {
        [OperationContract]
        void CreateDatabase(string authToken, string dbDirBase64Encoded, string databaseFileName);

        [OperationContract]
        void CreateUser(string authToken, AllaVoUser userData);

        [OperationContract]
        void UpdateUser(string authToken, AllaVoUser userData);

        [OperationContract]
        void DeleteUser(string authToken, string userName);

        [OperationContract]
        void UpdateUserData(string authToken, List<AllaVoUser> userDataList);

        [OperationContract]
        void AddAddressBookEntries(string authToken, List<AllaVoAddressBookEntry> addBookEntryList);

        [OperationContract]
        List<AllaVoAddressBookEntry> GetUnsynchedAddressBookEntries(string authToken);

        [OperationContract]
        void SetDebugLoggingInfo(string LoggingDir, int logLevel);
    }
}
