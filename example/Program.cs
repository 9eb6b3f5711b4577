// The example host program: the engine's part that the stand-in leaves to its host. It builds each
// scene in code (Scenes.cs), runs the frame loop and takes the player's input as typed commands,
// one a line, from the session file given or from standard input. Each command is echoed with "> ".
//
//   dotnet run --project example -- [session-file] [--prefs path]
//
// Saved data (PlayerPrefs) goes to --prefs, else $PLAYERPREFS_FILE, else example/playerprefs.txt.
//
// Commands (a line starting with # is a comment):
//   wait <seconds>                      run frames for that much time
//   send <object> <method> [arg]        send a message as a UI button does; arg: int, true/false or text
//                                       (e.g. send MenuGUI StartButtonPressed, send MelonSelectCarousel
//                                       NextButtonPressed, send RaceManager ContinueButtonPressed,
//                                       send AchievementsScreen Tier2Changed true)
//   gallery <object> <index>            select a thumbnail of a Uniflow gallery, as a swipe does
//   key <KeyCode> down|up               hold or release a key (LeftArrow, RightArrow, Space, LeftShift...)
//   touch <button object> down|up       press or release a phone touch button (LeftButton, RightButton,
//                                       StopButton, PowerupButton)
//   tilt <x> <y> <z>                    set the accelerometer
//   click <text>                        press the IMGUI button with that text
//   select <item>                       pick an item of an IMGUI selection grid
//   type <text>                         type into the next IMGUI text field
//   platform <RuntimePlatform>          set the device (WindowsPlayer, Android, IPhonePlayer...)
//   equip <Helmet|Rocket|Stopwatch>     equip gear on the player and switch it on, as the shop would
//   pause on|off                        pause or resume the race (PauseManager), as a pause button would
//   background on|off                   the phone sends the app to the background and back
//   show screens|labels|race|stats|achievements|gui|pickups|seeds
//   quit                                quit the game (it saves) and exit; the end of input does the same
// An <object> is a name or path as GameObject.Find takes it (active objects only).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string session = null, prefs = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "example/playerprefs.txt";
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
			else session = args[i];
		}
		PlayerPrefs.FilePath = prefs;
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(prefs)));

		Application.SceneNames = new[] { "Menu", "Training", "Farm", "City", "Castle" };
		EngineHost.SceneBuilder = Scenes.Build;
		EngineHost.LoadScene("Menu");

		TextReader input = session == null ? Console.In : new StreamReader(session);
		string line;
		while ((line = input.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (!Run(line)) return;
		}
		Run("quit");
	}

	/// <summary>Runs one command; false once the program should end.</summary>
	static bool Run(string line) {
		string[] word = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(word[0].Length).Trim();
		try {
			switch (word[0]) {
			case "wait": EngineHost.Advance(float.Parse(word[1])); break;
			case "send":
				GameObject target = Find(word[1]);
				if (target != null) target.SendMessage(word[2], word.Length > 3 ? Argument(word[3]) : null);
				break;
			case "gallery":
				UniflowGallery gallery = Find(word[1]).GetComponent<UniflowGallery>();
				gallery.SelectThumbnail(int.Parse(word[2]));
				if (gallery.photoList.Count > 0) Console.WriteLine("showing " + gallery.photoList[gallery.selectedThumbnail].name);
				break;
			case "key": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), word[1]), word[2] == "down"); break;
			case "touch": Touch(word[1], word[2] == "down"); break;
			case "tilt": Input.acceleration = new Vector3(float.Parse(word[1]), float.Parse(word[2]), float.Parse(word[3])); break;
			case "click": GUI.Clicks.Add(rest); break;
			case "select": GUI.Selections.Add(rest); break;
			case "type": GUI.Texts.Add(rest); break;
			case "platform": Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), word[1]); break;
			case "equip": Equip(word[1]); break;
			case "pause": PauseManager.Instance.Paused = word[1] == "on"; break;
			case "background": EngineHost.Pause(word[1] == "on"); break;
			case "show": Show(word[1]); break;
			case "quit": EngineHost.Quit(); return false;
			default: Console.WriteLine("unknown command: " + word[0]); break;
			}
		} catch (Exception e) {
			Console.WriteLine("command failed: " + e.Message);
		}
		return true;
	}

	static GameObject Find(string path) {
		GameObject found = GameObject.Find(path);
		if (found == null) Console.WriteLine("no active object " + path);
		return found;
	}

	/// <summary>
	/// As NGUI's touch: a press reaches only an active button whose collider is enabled (a button
	/// built without a collider is taken as reachable); the release reaches the button as it is.
	/// </summary>
	static void Touch(string path, bool down) {
		GameObject button = GameObject.Find(path);
		if (button == null || (down && button.collider != null && !button.collider.enabled)) Console.WriteLine(path + " can't be touched now");
		else button.SendMessage("OnPress", down, SendMessageOptions.DontRequireReceiver);
	}

	static object Argument(string text) {
		int number;
		bool flag;
		if (int.TryParse(text, out number)) return number;
		if (bool.TryParse(text, out flag)) return flag;
		return text;
	}

	/// <summary>
	/// Gear starts itself: its Start equips it into the player's slot and disables it; the shop
	/// (not in the files) switches it on, so it is enabled after that first frame.
	/// </summary>
	static void Equip(string name) {
		Gear gear = ((GameObject)UnityEngine.Object.Instantiate(Scenes.GearPrefab(name))).GetComponent<Gear>();
		EngineHost.Frame(EngineHost.FrameTime);
		gear.enabled = true;
		Console.WriteLine("equipped " + name + " in the " + gear.Type + " slot, energy " + gear.Energy);
	}

	static void Show(string what) {
		switch (what) {
		case "screens":
			foreach (string root in new[] { "MenuGUI", "RaceGUI", "RaceManager" }) {
				GameObject ui = GameObject.Find(root);
				if (ui == null) continue;
				string[] screens = ui.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && (t.name.EndsWith("Screen") || t.name == "HUD")).Select(t => t.name).ToArray();
				if (screens.Length > 0) Console.WriteLine(root + ": " + string.Join(", ", screens));
			}
			break;
		case "labels":
			foreach (UIWidget widget in UnityEngine.Object.FindObjectsOfType<UIWidget>()) {
				UILabel label = widget as UILabel;
				UISprite sprite = widget as UISprite;
				if (label != null && label.text != "") Console.WriteLine("  " + PathOf(widget.transform) + " = \"" + label.text.Replace("\n", "\\n") + "\"");
				if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) Console.WriteLine("  " + PathOf(widget.transform) + " = sprite " + sprite.spriteName);
			}
			break;
		case "race":
			Console.WriteLine("state " + Globals.State + ", level " + Globals.CurrentLevel + ", scene " + Application.loadedLevelName);
			RaceManager race = RaceManager.Instance;
			if (race == null || Application.loadedLevelName == "Menu") break;
			for (int i = 0; i < race.Racers.Count; i++) {
				MelonRacer racer = race.Racers[i];
				int time;
				Console.WriteLine("  " + (i + 1) + ". " + racer.Melon + (racer == race.PlayerRacer ? " (player)" : "") + " lap " + racer.CurrentLap
					+ " next waypoint " + (racer.NextWaypoint == null ? "-" : racer.NextWaypoint.Number.ToString())
					+ (racer.HasFinished ? " finished place " + racer.FinishedPlace : "")
					+ (race.FinishedRaceTimes.TryGetValue(racer, out time) ? " time " + FormatTime(time) : "")
					+ " last lap " + racer.LastLapTime.ToString("0.00") + " s"
					+ (racer.CurrentPowerup == null ? "" : " holding " + racer.CurrentPowerup.GetType().Name) + " at " + racer.transform.position);
			}
			break;
		case "stats":
			foreach (StatType type in Enum.GetValues(typeof(StatType)))
				if (Statistics.GetTotal(type) != 0 || Statistics.GetRace(type) != 0)
					Console.WriteLine("  " + type + ": total " + Statistics.GetTotal(type) + ", race " + Statistics.GetRace(type));
			break;
		case "achievements":
			Console.WriteLine("earned: " + string.Join(", ", Achievements.EarnedAchievements.Select(a => a.Name)));
			break;
		case "gui":
			foreach (string shown in GUI.Shown) Console.WriteLine("  " + shown);
			break;
		case "pickups":
			foreach (Pickup pickup in UnityEngine.Object.FindObjectsOfType<Pickup>())
				Console.WriteLine("  " + pickup.name + " at waypoint " + (pickup.AssignedWaypoint == null ? "-" : pickup.AssignedWaypoint.Number.ToString()) + " " + pickup.transform.position);
			break;
		case "seeds":
			Console.WriteLine("silver seeds " + Globals.SilverSeeds + ", golden spoons " + Statistics.GetCombined(StatType.GoldenSpoonsCollected));
			break;
		default: Console.WriteLine("show what? screens|labels|race|stats|achievements|gui|seeds"); break;
		}
	}

	static string FormatTime(int milliseconds) {
		TimeSpan span = TimeSpan.FromMilliseconds(milliseconds);
		return string.Format("{0}:{1:00}.{2:00}", span.Minutes, span.Seconds, span.Milliseconds / 10);
	}

	static string PathOf(Transform t) {
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
