using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;

namespace ConnectionTile
{
    public partial class Settings : PhoneApplicationPage
    {
        public Settings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Schedules TileUpdater's PeriodicTask, which updates the Cellular and WiFi Tiles, in place of one already there
        /// </summary>
        public static void StartPeriodicAgent()
        {
            // Add fails if an action with this name is already scheduled, so any existing one is
            // removed first.
            if (ScheduledActionService.Find("TileUpdaterTask") != null)
                ScheduledActionService.Remove("TileUpdaterTask");
            PeriodicTask PeriodicTask = new PeriodicTask("TileUpdaterTask");
            PeriodicTask.Description = "Updates the state on the Cellular and Wi-Fi Tiles";
            ScheduledActionService.Add(PeriodicTask);
        }
    }
}
