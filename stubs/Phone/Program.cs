// Plays the phone for ConnectionTile: installs the app, then reads the user's commands from standard input, one a line.
WindowsPhone.Phone.Install(typeof(ConnectionTile.App));
WindowsPhone.Phone.Run(System.Console.In, System.Console.Out);
