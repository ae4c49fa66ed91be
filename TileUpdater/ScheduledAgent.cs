/*
 * Runs as a background agent that refreshes pinned secondary tiles to show whether cellular data
 * or Wi-Fi is switched on. The constructor hooks an unhandled-exception handler once, on the
 * dispatcher thread. OnInvoke walks the active tiles and skips the first. Each later tile whose
 * navigation URI contains "&Update=true" gets a title built from a URI segment plus "On" or "Off".
 * NotifyComplete then ends the run.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Net.NetworkInformation;

namespace TileUpdater
{
    public class ScheduledAgent : ScheduledTaskAgent
    {
        private static volatile bool _classInitialized;

        public ScheduledAgent()
        {
            if (!_classInitialized)
            {
                // Set before subscribing, so later agent instances skip adding the handler again.
                _classInitialized = true;
                // Subscribe to the managed exception handler
                Deployment.Current.Dispatcher.BeginInvoke(delegate
                {
                    Application.Current.UnhandledException += ScheduledAgent_UnhandledException;
                });
            }
        }

        /// Code to execute on Unhandled Exceptions
        private void ScheduledAgent_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        protected override void OnInvoke(ScheduledTask task)
        {
            // Counts the tiles visited, so the first tile in ActiveTiles is never changed.
            int iteration = 0;

            foreach (ShellTile tile in ShellTile.ActiveTiles)
            {
                if (iteration > 0 && tile.NavigationUri.ToString().Contains("&Update=true"))
                {
                StandardTileData standardTile = new StandardTileData();
                    string tileString = tile.NavigationUri.ToString();
                string[] uriParts = tileString.Split('&');
                // Takes the third '&'-separated part and drops its first six characters; for a
                // part "Title=Home" the title becomes "Home". This throws if the URI has fewer
                // than three parts or that part is shorter than six characters.
                string title =  uriParts[2].Substring(6);
                    if (tileString.Contains("ConnectionType=Cellular"))
                    {
                        // An empty title yields just "On" or "Off" with no separator.
                        if (!title.Equals(""))
                        {
                            title +=": ";
                        }

                    if (DeviceNetworkInformation.IsCellularDataEnabled){
                        standardTile.Title = title+"On";
                        }
                    else{
                        standardTile.Title=title+"Off";
                        }

                    }
                    else if (tileString.Contains("ConnectionType=WiFi"))
                    {
                        if (!title.Equals(""))
                        {
                            title += ": ";
                        }
                        if (DeviceNetworkInformation.IsWiFiEnabled)
                        {
                            standardTile.Title = title+"On";
                        }
                        else
                        {
                            standardTile.Title = title+"Off";
                        }

                    }
                    // A tile matching neither connection type is still updated, with a
                    // StandardTileData whose Title was never set.
                    tile.Update(standardTile);

                }
                iteration++;
            }

            //we're done
            NotifyComplete();
        }
        
    }

    
}
