/*
 * Declares the comms contracts at three layers. IComms is the local surface for sessions and
 * dynamic headers. ICommsWCF repeats those calls and adds management of connections, schedules,
 * terminals and GPS settings on a duplex channel whose one-way ICommsWCFCallback reports progress,
 * state, logging and settings changes to subscribers. ICommsDAO joins IComms with IConnection,
 * repeats the settings calls, declares an event named after each callback, and replaces the list
 * getters with cached list properties.
 */
using System;
using System.Collections.Generic;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.DAO;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;

namespace EncoreClientLibrary.Interfaces
{
    // common to local comms class responsible for session and dynamic header management
    public interface IComms
    {
        /// <summary>
        /// Every IComms member is declared again in ICommsWCF with the same signature plus a
        /// WCFExceptionMsg fault contract; ICommsWCF does not inherit IComms, so a signature change
        /// has to be made in both places, and ICommsDAO inherits this interface as well.
        /// </summary>
        SessionProgress GetProgress(int iEndPointID);
        /// <summary>
        /// SessionProgress and SessionState are the same types that OnProgress and OnSessionState
        /// push, so a polled answer and a pushed update have the same shape.
        /// </summary>
        SessionState GetSessionState(int iEndPointID);
        /// <summary>
        /// Updates go in as one batched list, while GetDynamicHeaders reads the headers back for
        /// one endpoint at a time.
        /// </summary>
        void UpdateDynamicHeaders(DynamicUpdateList dynamicUpdateList);
        DynamicHeadersList GetDynamicHeaders(int iEndPointID);
        /// <summary>
        /// StartSession returns only a bool, so the integer endpoint ID that StopSession,
        /// GetProgress and GetSessionState take is not handed back by this call.
        /// </summary>
        bool StartSession(BaseSettings bsConnection, string strToken);
        bool StopSession(int iEndPointID, string strAccount);
        string GetToken();
        List<string> GetModemList();
        /// <summary>
        /// OverrideCoolDown takes no endpoint or account, so it is not aimed at a single session.
        /// </summary>
        bool OverrideCoolDown();
    }

    // comms calls that go through the WCF but are not defined in IComms
    [System.ServiceModel.ServiceContract(CallbackContract = typeof(ICommsWCFCallback))]
    public interface ICommsWCF
    {
        /// <summary>
        /// Subscribe and Unsubscribe are the only ICommsWCF operations that declare no
        /// WCFExceptionMsg fault.
        /// </summary>
        [System.ServiceModel.OperationContract]
        bool Subscribe();
        [System.ServiceModel.OperationContract]
        bool Unsubscribe();

        /// <summary>
        /// Save a connection
        /// </summary>
        /// <param name="bsConnection"></param>
        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool SaveConnection(BaseSettings bsConnection);

        /// <summary>
        /// Save a connection using collection alias so whole collect chain is saved
        /// </summary>
        /// <param name="bsConnection"></param>
        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool SaveConnectionOnly(BaseSettings bsConnection);

        /// <summary>
        /// Connections, schedules and terminals are saved as whole settings objects but deleted by
        /// name string, and each save or delete comes as a plain call and an Only call with the
        /// same parameters and a bool result.
        /// </summary>
        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool DeleteConnection(string strConnection);

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool DeleteConnectionOnly(string strConnection);

        /// <summary>
        /// Returns a BaseSettingsList, the same list type that GetTerminalList returns; connections
        /// and terminals are both saved from a BaseSettings object.
        /// </summary>
        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        BaseSettingsList GetConnectionsList();

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        BaseSettings GetConnection(string strConnection);

        /// <summary>
        /// Schedules have their own ScheduleSettings type; their times are read separately through
        /// GetScheduleTimes, and OnScheduleTimesUpdate carries the same ScheduleTimesSettings type.
        /// </summary>
        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool SaveSchedule(ScheduleSettings schedule);

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool SaveScheduleOnly(ScheduleSettings schedule);

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool DeleteSchedule(string strSchedule);

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool DeleteScheduleOnly(string strSchedule);

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        ScheduleSettingsList GetSchedulesList();

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        ScheduleTimesSettings GetScheduleTimes(string strSchedule);

        /// <summary>
        /// GetScheduleByName and GetScheduleTimes both find a schedule by its name string.
        /// </summary>
        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        ScheduleSettings GetScheduleByName(string schedule);

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool SaveTerminal(BaseSettings bsTerminal);

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool SaveTerminalOnly(BaseSettings bsTerminal);

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool DeleteTerminal(string strTerminal);

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool DeleteTerminalOnly(string strTerminal);

        /// <summary>
        /// The flag chooses whether aliases are expanded in the returned list; ICommsDAO has no
        /// GetTerminalList and offers the two cached lists TerminalsList and TerminalsListExpanded.
        /// </summary>
        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        BaseSettingsList GetTerminalList(bool bExpandAliases);

        // these go to the server, which then forwards the request to the host in a separate call
        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        SessionProgress GetProgress(int iEndPointID);

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        SessionState GetSessionState(int iEndPointID);

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        void UpdateDynamicHeaders(DynamicUpdateList dynamicUpdateList);

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        DynamicHeadersList GetDynamicHeaders(int iEndPointID);

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool StartSession(BaseSettings bsConnection, string strToken);

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool StopSession(int iEndPointID, string strAccount);

        // these are used to find out which process has the devices
        // if the session layer fails
        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        string GetToken();

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        List<string> GetModemList();

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool SaveGPSSettings(GPSSettings gpsSettings);

        /// <summary>
        /// The NoExport variant has the same signature as SaveGPSSettings and matches the NoExport
        /// pair in IClientAlertsOperations, whose comment covers its use during synchronisation.
        /// </summary>
        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool SaveGPSSettingsNoExport(GPSSettings gpsSettings);

        /// <summary>
        /// It takes no key, so there is one GPSSettings object per service; OnGPSSettings carries
        /// no data, so a subscriber calls this again to read the new values.
        /// </summary>
        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        GPSSettings GetGPSSettings();


        // For Simple Transfer only, not long running connections (sentinel connections)
        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool MailbagUsedByConnection(string strMailbag);

        /// <summary>
        /// These usage checks each take a name and return a bool saying whether that item is
        /// referenced by another kind of item.
        /// </summary>
        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool ConnectionUsedBySchedule(string strConnection);

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool TariffUsedByConnection(string strMailbag);

        [System.ServiceModel.OperationContract]
        [System.ServiceModel.FaultContract(typeof(WCFExceptionMsg))]
        bool OverrideCoolDown();
    }

    /// <summary>
    /// Every callback here is one-way, so the service does not wait for a subscriber to handle it
    /// and gets no result or fault back.
    /// </summary>
    public interface ICommsWCFCallback
    {
        [System.ServiceModel.OperationContract(IsOneWay = true)]
        void OnProgress(SessionProgress sessionProgress);

        [System.ServiceModel.OperationContract(IsOneWay = true)]
        void OnSessionState(SessionState sessionState);

        [System.ServiceModel.OperationContract(IsOneWay = true)]
        void OnDynamicProgress(DynamicProgress dynamicProgress);

        [System.ServiceModel.OperationContract(IsOneWay = true)]
        void OnDynamicState(DynamicHeaderState dynamicState);

        [System.ServiceModel.OperationContract(IsOneWay = true)]
        void OnSessionLogging(SessionLogging sessionLogging);

        /// <summary>
        /// OnTerminalsUpdate, OnConnectionsUpdate, OnSchedulesUpdate and OnGPSSettings carry no
        /// data, so a subscriber learns only that something changed and must read the list or
        /// settings again to see what.
        /// </summary>
        [System.ServiceModel.OperationContract(IsOneWay = true)]
        void OnTerminalsUpdate();

        [System.ServiceModel.OperationContract(IsOneWay = true)]
        void OnConnectionsUpdate();

        [System.ServiceModel.OperationContract(IsOneWay = true)]
        void OnSchedulesUpdate();

        [System.ServiceModel.OperationContract(IsOneWay = true)]
        void OnScheduleTimesUpdate(ScheduleTimesSettings scheduleTimes);

// we use this info to update ChatDAO info while collection is underway
        [System.ServiceModel.OperationContract(IsOneWay = true)]
        void OnMailbagInfo(MailbagInfo mailbagInfo);

        [System.ServiceModel.OperationContract(IsOneWay = true)]
        void OnGPSSettings();
    }


    // Note: for any IS-A relationship be sure to include the base class operations
    public interface ICommsDAO : IComms, IConnection
    {
        // individual session progress events
        event SessionProgressEventHandler OnProgressEvent;

        // state change
        event SessionStateEventHandler OnSessionStateEvent;

        // all session logs
        event SessionLoggingEventHandler OnSessionLoggingEvent;

        // local endpoint dynamic update events
        event DynamicProgressEventHandler OnDynamicProgressEvent;
        event DynamicHeaderStateEventHandler OnDynamicHeaderStateEvent;

        // these flag that a terminal has changed
        event EventHandler OnTerminalsUpdateEvent;

        // this flags that a connection has changed
        event EventHandler OnConnectionsUpdateEvent;

        event EventHandler OnSchedulesUpdateEvent;

        /// <summary>
        /// Unlike the plain EventHandler events for schedules, terminals and connections, this
        /// event uses its own handler type so that it can carry the changed schedule times.
        /// </summary>
        event ScheduleTimesEventHandler OnScheduleTimesUpdateEvent;

        // this lets us know the graphing txt status
        event MailbagInfoEventHandler OnMailbagInfoEvent;

        event EventHandler OnGPSSettingsEvent;

        /// <summary>
        /// From here to the end, ICommsDAO repeats ICommsWCF signatures without inheriting that
        /// interface, so the two must be kept in step by hand; some parameter names differ, such as
        /// bsTerminal here and bsConnection there.
        /// </summary>
        bool SaveConnection(BaseSettings bsTerminal);

        /// <summary>
        /// Save a connection using collection alias so whole collect chain is saved
        /// </summary>
        /// <param name="bsTerminal"></param>
        bool SaveConnectionOnly(BaseSettings bsTerminal);

        bool DeleteConnection(string strConnection);

        bool DeleteConnectionOnly(string strConnection);

        bool SaveSchedule(ScheduleSettings schedule);

        bool SaveScheduleOnly(ScheduleSettings schedule);

        bool DeleteSchedule(string strSchedule);

        bool DeleteScheduleOnly(string strSchedule);

        ScheduleTimesSettings GetScheduleTimes(string strSchedule);

        ScheduleSettings GetScheduleByName(string scheduleName);

        bool SaveTerminal(BaseSettings bsTerminal);

        bool SaveTerminalOnly(BaseSettings bsTerminal);

        bool DeleteTerminal(string strTerminal);

        bool DeleteTerminalOnly(string strTerminal);

        /// <summary>
        /// Single connections are still fetched by name, while whole lists come from the cached
        /// properties below instead of GetConnectionsList, GetSchedulesList and GetTerminalList.
        /// </summary>
        BaseSettings GetConnection(string strConnection);

        /// <summary>
        /// Cached list of connections with proper hierarchy from the server
        /// </summary>
        BaseSettingsList ConnectionsList { get; }

        /// <summary>
        /// cached list of schedules from the server
        /// </summary>
        ScheduleSettingsList SchedulesList { get; }


        // cached list of terminal settings
        BaseSettingsList TerminalsList { get; }
        BaseSettingsList TerminalsListExpanded { get; }

        /// <summary>
        /// The GPS save pair and GetGPSSettings have the same signatures as in ICommsWCF.
        /// </summary>
        bool SaveGPSSettings(GPSSettings gpsSettings);

        bool SaveGPSSettingsNoExport(GPSSettings gpsSettings);

        GPSSettings GetGPSSettings();

        // For Simple Transfer only, not long running connections (sentinel connections)
        bool MailbagUsedByConnection(string strMailbag);

        bool ConnectionUsedBySchedule(string strConnection);

        bool TariffUsedByConnection(string strMailbag);
    }
}
