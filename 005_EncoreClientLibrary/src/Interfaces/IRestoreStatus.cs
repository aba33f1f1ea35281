/*
 * Reports restore status with an optional progress value that defaults to zero, plus log text.
 */
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces;

public interface IRestoreStatus
{
    void UpdateRestoreStatus(RestoreStatusEnum status, int progress = 0);

    void UpdateRestoreLog(string status);
}
