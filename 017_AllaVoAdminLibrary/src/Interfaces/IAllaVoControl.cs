/*
 * Adds endpoint port get/set and a one-call setup of token, logging, database and users to the
 * service contract.
 */
using AllaVoAdminLibrary.Types;
using System.Collections.Generic;

namespace AllaVoAdminLibrary.Interfaces
{
    public interface IAllaVoControl : IAllaVoControlWCF
    {
        void SetEndPointPort(int portNum);
        int GetEndPointPort();


        void ConfigureAllaVo(string authToken, string LoggingDir, int logLevel, string dbDir, string databaseFileName, List<AllaVoUser> userDataList);
    }
}
