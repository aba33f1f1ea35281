using EncoreControls;

namespace EncoreClientDashboard.Panels
{
    /// <summary>
    /// Settings page for terminals. The settings panel keeps its button hidden and maps no page to
    /// it, so the page holds nothing yet.
    /// </summary>
    public class TerminalsPanel : EncoreSettingsPanel
    {
        public TerminalsPanel()
        {
        }
    }
}
