using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: loads the saved PlayerPrefs, runs scene 0, then takes the user's typed commands and
/// prints the screen after each. PlayerPrefs are saved after every command.
/// </summary>
static class Program
{
    const string Help = @"Commands (times in seconds of game play, points in screen pixels, 1080 x 1920):
  screen                 print the screen again
  wait S                 let S seconds pass (default 1)
  tap NAME               tap a button on screen (NAME#2: the second of that name)
  slide NAME VALUE       move a slider
  back                   press Escape (the phone's back button)
  touch X Y [S]          touch the screen at X,Y for S seconds (default 0.5)
  drag X1 Y1 X2 Y2 [S]   drag a finger from X1,Y1 to X2,Y2 (on a desktop: the mouse)
  tilt X S               tilt the phone sideways (-1 to 1) for S seconds
  keys left|right S      hold an arrow key for S seconds (the game steers with them on a desktop)
  state                  print the run's and the player's numbers
  decline                the next Google Play or Facebook sign-in answers no
  skipad                 the next ad is skipped instead of watched
  invite ID [ID...]      the friends picked in the next Facebook invite dialog
  friend ID NAME SCORE   a Facebook friend with a score
  network on|off         the phone's network
  device phone|desktop   the kind of device
  log [N]                the game's last N log lines
  help, quit";

    static int Main(string[] args)
    {
        // Both the current thread and threads made later use the invariant culture, so numbers
        // print with a dot whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string prefs = "playerprefs.txt";
        for (int i = 0; i < args.Length; i++)
        {
            // The path is the word after --prefs. If --prefs is the last word it is ignored and
            // the default file stays.
            if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
            else if (args[i] == "--log") Engine.echoLog = true;
            else if (args[i] == "--decline") Engine.declineNextSignIn = true;
        }
        // Prefs are loaded before the session starts, so scene 0 runs with the saved values.
        PlayerPrefs.Load(prefs);
        Session.Start();
        Session.Seconds(1);
        Console.WriteLine("Type help for the commands.");
        Console.Write(Session.Screen());
        string line;
        // Stops at the end of input as well as when the game quits. A quit is noticed before the
        // next line is read.
        while (!Session.Quit && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // A number that won't parse throws FormatException and a missing word throws
            // IndexOutOfRangeException. Both print the hint; any other exception ends the program.
            try { Run(words); }
            catch (FormatException) { Console.WriteLine("? " + line + " (see help)"); }
            catch (IndexOutOfRangeException) { Console.WriteLine("? " + line + " (see help)"); }
            // Saved after every command, even a failed one, and once more after the loop for the
            // end of input.
            PlayerPrefs.Save(prefs);
        }
        PlayerPrefs.Save(prefs);
        if (Session.Quit) Console.WriteLine("The game has quit.");
        return 0;
    }

    /// <summary>
    /// A missing word gives the default, but a word that is there and isn't a number throws.
    /// </summary>
    static float Num(string[] w, int i, float otherwise) => w.Length > i ? float.Parse(w[i], CultureInfo.InvariantCulture) : otherwise;
    /// <summary>
    /// Game time runs at 60 frames a second: the default 0.5 s is 30 frames and 1 s is 60.
    /// </summary>
    static int FramesOf(float seconds) => (int)Math.Round(seconds * 60);

    static void Run(string[] w)
    {
        // Only the command word ignores case. Arguments such as left, off and desktop must be
        // lower case.
        switch (w[0].ToLowerInvariant())
        {
            case "help": Console.WriteLine(Help); return;
            case "quit": case "exit": Engine.quit = true; return;
            case "screen": break;
            case "state": Console.Write(Report.State()); return;
            case "log":
                // Prints the last N lines, 20 by default. An N above the count prints them all,
                // and 0 or less prints none.
                foreach (var l in Engine.log.Skip(Math.Max(0, Engine.log.Count - (int)Num(w, 1, 20)))) Console.WriteLine(l);
                return;
            case "wait": Session.Seconds(Num(w, 1, 1)); break;
            case "tap":
                // For an unknown button no time passes and the screen isn't printed.
                if (!Session.Tap(w[1])) { Console.WriteLine("No button " + w[1] + " on screen."); return; }
                // 0.75 s of play lets the tap's effect show in the printed screen.
                Session.Seconds(0.75f);
                break;
            case "slide":
                if (!Session.Slide(w[1], Num(w, 2, 0))) { Console.WriteLine("No slider " + w[1] + " on screen."); return; }
                Session.Seconds(0.5f);
                break;
            case "back": Session.Escape(); Session.Seconds(0.75f); break;
            case "touch":
                var p = new Vector2(Num(w, 1, 0), Num(w, 2, 0));
                Session.Touch(p, p, FramesOf(Num(w, 3, 0.5f)));
                break;
            case "drag": Session.Touch(new Vector2(Num(w, 1, 0), Num(w, 2, 0)), new Vector2(Num(w, 3, 0), Num(w, 4, 0)), FramesOf(Num(w, 5, 0.5f))); break;
            case "tilt": Session.Tilt(Num(w, 1, 0), FramesOf(Num(w, 2, 1))); break;
            // Any word other than left steers right.
            case "keys": Session.Steer(w[1] == "left" ? -1 : 1, FramesOf(Num(w, 2, 1))); break;
            // These settings return at once: no time passes and the screen isn't printed.
            case "decline": Engine.declineNextSignIn = true; Console.WriteLine("The next sign-in will be declined."); return;
            case "skipad": UnityEngine.Advertisements.Advertisement.nextResult = UnityEngine.Advertisements.ShowResult.Skipped; Console.WriteLine("The next ad will be skipped."); return;
            case "invite": FB.pickedFriends = w.Skip(1).ToArray(); Console.WriteLine("Picked for the next invite: " + string.Join(", ", FB.pickedFriends)); return;
            case "friend": FB.AddFriend(w[1], w[2], (int)Num(w, 3, 0)); Console.WriteLine("Facebook friend " + w[2] + " (" + w[1] + ") has " + w[3]); return;
            case "network":
                Engine.reachability = w[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                Console.WriteLine("Network " + w[1]);
                return;
            case "device":
                Engine.deviceType = w[1] == "desktop" ? DeviceType.Desktop : DeviceType.Handheld;
                Console.WriteLine("Device: " + Engine.deviceType);
                return;
            default: Console.WriteLine("? " + w[0] + " (see help)"); return;
        }
        // Reached only through break, that is by screen and by the commands that let time pass.
        Console.Write(Session.Screen());
    }
}
