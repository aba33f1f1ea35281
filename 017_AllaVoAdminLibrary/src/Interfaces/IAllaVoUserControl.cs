/*
 * Declares user create, update and delete by auth token, with the same signatures as the service
 * contract.
 */
using AllaVoAdminLibrary.Types;

namespace AllaVoAdminLibrary.Interfaces
{
    public interface IAllaVoUserControl
    {
        void CreateUser(string authToken, AllaVoUser userData);

        void UpdateUser(string authToken, AllaVoUser userData);

        void DeleteUser(string authToken, string userName);
    }
}
