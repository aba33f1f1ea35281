using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Types;
using EncoreUtils;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace EncoreClientLibrary.Interfaces
{
    // items in here can only be accessed if defined administrator (or other role)
    [ServiceContract]
    public interface IEncoreCommonSettings
    {
        // Only for use when connected to another server
        [OperationContract]
        void SetLocalAgentSettings(SettingsCollection scAgentSettings);

        /// <summary>
        /// Counterpart of SetLocalAgentSettings, which is only for use when connected to another
        /// server.
        /// </summary>
        [OperationContract]
        SettingsCollection GetLocalAgentSettings();

        /// <summary>
        /// Shared settings are separate from local ones, so each pair has to be set and read on its
        /// own.
        /// </summary>
        [OperationContract]
        void SetSharedAgentSettings(SettingsCollection scAgentSettings);

        [OperationContract]
        SettingsCollection GetSharedAgentSettings();
    }

    public interface IEncoreCommonSettingsEvent
    {
        // raised when any client has a local change
        event EventHandler OnAgentSettingsEvent;
    }

    // these are called by anyone
    [ServiceContract]
    public interface IEncoreCommonSupport
    {
        [OperationContract]
        void GenerateSupportMessage(EncoreSupportMessage encoreSupportMessage);
    }

    /// <summary>
    /// Duplex contract; subscribers receive OnAgentSettings whenever agent settings change.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IEncoreCommonWCFCallBack))]
    public interface IEncoreCommonWCF : IEncoreCommonSupport, IEncoreCommonSettings
    {
        [OperationContract]
        bool Subscribe();

        [OperationContract]
        bool Unsubscribe();

        /// <summary>
        /// Maps a name to its operating state, one entry for each item.
        /// </summary>
        [OperationContract]
        Dictionary<string, OperatingState> GetOperatingStatus();

        [OperationContract]
        Version GetVersionInfo();

        [OperationContract]
        String GetMachineName();

        [OperationContract]
        List<String> GetLocalIPAddresses();
    }

    /// <summary>
    /// What a screen holds of an agent's common service: support, agent settings and their change
    /// event, and the machine the agent runs on.
    /// </summary>
    public interface IEncoreCommon : IEncoreCommonSupport, IEncoreCommonSettings, IEncoreCommonSettingsEvent
    {
        String GetMachineName();
    }

    /// <summary>
    /// One-way notification only; the receiver must call Get*AgentSettings to read the new values.
    /// </summary>
    public interface IEncoreCommonWCFCallBack
    {
        // service object calls this on any WCF subscriber to tell it
        // that the settings have changed
        [OperationContract(IsOneWay = true)]
        void OnAgentSettings();
    }
}
