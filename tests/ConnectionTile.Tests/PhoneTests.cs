/*
 * Drives the ConnectionTile app through the WindowsPhone simulator with text commands, then checks
 * the transcript, the pinned tiles, the scheduled agent and a saved tile image. Each test
 * reinstalls the app and feeds a command script to Phone.Run. The tests run one at a time, as set
 * by the assembly attribute, because they share the static Phone and ScheduledActionService.
 * Assertions match exact fragments of the transcript, where "> command" lines echo the input and
 * are followed by what the phone showed.
 */
using System.IO;
using System.IO.IsolatedStorage;
using System.Text.RegularExpressions;
using Microsoft.Phone.Scheduler;
using SkiaSharp;
using WindowsPhone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ConnectionTile.Tests
{
    /// <summary>Each test installs the app afresh and drives the phone with a user's commands.</summary>
    public class PhoneTests
    {
        // MainPage's second panel, the Wi-Fi group, update on, "pin to start" on its first tile
        const string PinPredefinedWifi = "start\ntap #4\nselect pivotType 3\ncheck cbUpdate\nhold #7 pin to start\n";
        /// <summary>
        /// Expected listing for the tile pinned by PinPredefinedWifi. Its title carries the Wi-Fi
        /// state, and its navigation URI carries the tile's settings as query parameters.
        /// </summary>
        const string WifiTile = "\"WiFi: On\" background Images/Wifi/Wifi1.png uri /MainPage.xaml?ConnectionType=WiFi&TileID=41&Title=WiFi&PrePath=/ConnectionTile;&IconPath=Images/Wifi/Wifi1.png&Update=true";

        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts from a fresh install.
        /// </summary>
        public PhoneTests() => Phone.Install(typeof(App));

        /// <summary>
        /// The whole transcript of the run is returned as one string for the assertions to search.
        /// </summary>
        static string Run(string commands)
        {
            var output = new StringWriter();
            Phone.Run(new StringReader(commands), output);
            return output.ToString();
        }

        [Fact]
        public void FirstStartShowsTheMenuAndSchedulesTheAgent()
        {
            string output = Run("start\npage\n");

            Assert.Contains("menu 0 \"unpin all tiles\"\nmenu 1 \"settings\"\nmenu 2 \"about\"\nmenu 3 \"start background task\"", output);
            // The task is found although "start background task" was never chosen, so starting the
            // app alone schedules it.
            Assert.IsType<PeriodicTask>(ScheduledActionService.Find("TileUpdaterTask"));
        }

        [Fact]
        public void PredefinedTileWithUpdatePinsOnce()
        {
            // Pinning the same predefined tile a second time must not add a second tile.
            string output = Run(PinPredefinedWifi + "hold #7 pin to start\ntiles\n");

            Assert.Contains("tile 1: " + WifiTile, output);
            Assert.DoesNotContain("tile 2:", output);
        }

        [Fact]
        public void PredefinedUpdateIsOnlyForCellularAndWifi()
        {
            // cbUpdate is still checked, yet the SMS tile is pinned with Update=false and no state
            // in its title.
            string output = Run(PinPredefinedWifi + "type tbxTitle Wireless network\npage\nselect pivotType 4\nhold #7 pin to start\ntiles\n");

            Assert.Contains("TextBlock tbxWarning \"The title may be too long to show the state.\"\n", output);
            Assert.Contains("tile 2: \"New Message\" background Images/SMS/SMS1.png uri /MainPage.xaml?ConnectionType=SMS&TileID=51&Title=New Message&PrePath=/ConnectionTile;&IconPath=Images/SMS/SMS1.png&Update=false", output);
        }

        [Fact]
        public void CreatedCellularTilesKeepTheirColouredBackgrounds()
        {
            // Cellular, update on, the colour red, the third icon, then the preview's pin button; then a blue one
            string output = Run("start\ntap stackPanel\ntap rbCellular\ncheck cbUpdate\nselect lpkColors 9\ntap #26\nbutton 0\ntap #7\nselect lpkColors 1\ntap #7\ntiles\n");

            // The group captures the JPEG path relative to the store root so the file can be
            // opened below.
            var red = Regex.Match(output, @"tile 1: ""Cellular: On"" background isostore:/(Shared/ShellContent/imgTile\d+\.jpg) uri /MainPage\.xaml\?ConnectionType=Cellular&TileID=\d+&Title=Cellular&PrePath=/ConnectionTile;&IconPath=Images/Airplane/Airplane3\.png&Update=true");
            Assert.True(red.Success, output);
            Assert.Matches(@"tile 2: ""Cellular: On"" background isostore:/Shared/ShellContent/imgTile\d+\.jpg", output);
            using var jpeg = IsolatedStorageFile.GetUserStoreForApplication().OpenFile(red.Groups[1].Value, FileMode.Open);
            // 86 is the middle of the 173-pixel image. The loose thresholds allow for JPEG
            // compression of the red background.
            var pixel = SKBitmap.Decode(jpeg).GetPixel(86, 86);
            Assert.True(pixel.Red > 200 && pixel.Green < 60 && pixel.Blue < 40, pixel.ToString());
        }

        [Fact]
        public void BackingOutOfThePhotoChooserWarns()
        {
            // button 1 opens the photo chooser. Leaving it with back, without a picture, must show
            // the warning before ok closes it.
            string output = Run("start\ntap stackPanel\nbutton 1\nback\nok\n");

            Assert.Contains("screen: PhotoChooserTask\n> back\nmessage box: No picture - No picture was chosen.", output);
        }

        [Fact]
        public void TileWithUpdateShowsTheStateTheUserLeft()
        {
            // Wi-Fi tiles: with update, without it, and with update and its own title; the last one is tapped
            string output = Run(PinPredefinedWifi + "uncheck cbUpdate\nhold #9 pin to start\ncheck cbUpdate\ntype tbxTitle Home\nhold #11 pin to start\ntile 3\nwifi off\nback\ntiles\n");

            // Tapping tile 3 opens the Wi-Fi settings. After Wi-Fi is turned off and the user
            // returns, the tiles with update show "Off" without the agent running, while tile 2,
            // pinned without update, keeps its plain title.
            Assert.Contains("> tile 3\nscreen: ConnectionSettingsTask ConnectionSettingsType=\"WiFi\"", output);
            Assert.Contains("screen: Start\n> tiles\ntile 0: \"ConnectionTile\" background  uri /\ntile 1: \"WiFi: Off\"", output);
            Assert.Contains("tile 2: \"WiFi\"", output);
            Assert.Contains("tile 3: \"Home: Off\"", output);
        }

        [Fact]
        public void SmsTileComposesAMessage()
        {
            string output = Run("start\ntap #4\nselect pivotType 4\nhold #7 pin to start\ntile 1\nback\ntiles\n");

            // Leaving the compose screen with back closes the app and leaves the tile pinned.
            Assert.Contains("> tile 1\nscreen: SmsComposeTask\n> back\nthe app closed", output);
            Assert.Contains("tile 1: \"New Message\"", output);
        }

        [Fact]
        public void AgentUpdatesOnlyCellularAndWifiTilesWithUpdate()
        {
            // "agents" runs the scheduled agent. Tile 3, pinned without update, and the SMS tile
            // titled "Cellular SMS" must keep their titles although both name Cellular.
            string output = Run(PinPredefinedWifi + "select pivotType 2\nhold #7 pin to start\nuncheck cbUpdate\nhold #9 pin to start\nselect pivotType 4\ntype tbxTitle Cellular SMS\nhold #7 pin to start\nwifi off\ncellular off\nagents\ntiles\n");

            Assert.Contains("agent TileUpdaterTask ran\n", output);
            Assert.Contains("tile 0: \"ConnectionTile\"", output);
            Assert.Contains("tile 1: \"WiFi: Off\"", output);
            Assert.Contains("tile 2: \"Cellular: Off\"", output);
            Assert.Contains("tile 3: \"Cellular\"", output);
            Assert.Contains("tile 4: \"Cellular SMS\"", output);
        }

        [Fact]
        public void UnpinAllAsksFirst()
        {
            // menu 0 is "unpin all tiles", as listed in the first test. cancel must keep both
            // tiles, and ok must remove all but the app's own tile 0.
            string output = Run(PinPredefinedWifi + "hold #9 pin to start\nback\nmenu 0\ncancel\ntiles\nmenu 0\nok\ntiles\n");

            Assert.Contains("> cancel\nscreen: MainPage\n> tiles\ntile 0: \"ConnectionTile\" background  uri /\ntile 1: " + WifiTile + "\ntile 2:", output);
            Assert.EndsWith("> ok\nscreen: MainPage\n> tiles\ntile 0: \"ConnectionTile\" background  uri /\n", output);
        }

        [Fact]
        public void FeedbackComposesAnEmail()
        {
            // menu 2 is "about"; its button 0 leads to the feedback email.
            string output = Run("start\nmenu 2\nbutton 0\nok\n");

            Assert.EndsWith("screen: EmailComposeTask To=\"feedback@app-maker.example\" Subject=\"Connection Tiles Feedback\"\n", output);
        }
    }
}
