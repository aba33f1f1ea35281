namespace EncoreControls
{
    /// <summary>
    /// The main panels of the dashboard window, named after the panel each value shows. Carried by
    /// ChangePanelEventArgs when a main panel asks the window to switch.
    /// </summary>
    public enum PanelType
    {
        HomePanel,
        LaunchWebmailPanel,
        OutboundMessagesPanel,
        DataTransferPanel,
        DataTransferActivePanel,
        SettingsPanel,
        HelpPanel
    }
}
