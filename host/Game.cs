/*
 * Runs the game from typed text. Start parses the options, starts the local game server or points
 * at one already listening on the given port, and registers every scene. It then loads scene 0 and
 * steps the engine until scene 1 is active, returning all the game printed. Run takes one command
 * line and passes it to a handler that finds objects by name in the live hierarchy and then
 * presses, types into, lists or inspects them. All printing goes to EngineHost.Out, which Start
 * points at a Capture buffer that each Take empties, so every reply holds only its own call's
 * text; Stop shuts the server down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using PelleVio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: options, the server stand-in, the scenes, and the typed commands a person gives the game.
public static class Game
{
	/// <summary>
	/// Listed in the reply to any unknown command.
	/// </summary>
	public const string Commands = "wait S | click NAME | key K | tap X Y | swipe NAME X1 Y1 X2 Y2 | type NAME TEXT | show | inspect NAME | quit";
	/// <summary>
	/// Null when the port given with --port was already taken, in which case the game talks to
	/// whatever listens there.
	/// </summary>
	public static GameServer.Server Server;
	public static string BaseUrl;
	public static bool MultiCountry, Launcher, Quitting;
	public static int StartLevel;
	/// <summary>
	/// Shared by Start and Run; both end with Take, which empties it.
	/// </summary>
	static readonly Capture output = new Capture();

	public static string Start(string[] args)
	{
		// Resets the static options so a second Start in the same process does not inherit the
		// last one's flags.
		Quitting = false;
		EngineHost.Out = output;
		int seed = 1, port = 0;
		string msisdn = null, network = "data";
		string data = Path.Combine(Directory.GetCurrentDirectory(), "data");
		MultiCountry = Launcher = false;
		StartLevel = 1;
		EngineHost.CarrierName = "Telderia";
		for (int i = 0; i < args.Length; i++)
		{
			// Reads the option's value and moves i past it so the loop does not treat the value as
			// an option; an option given last with no value throws, e.g. "--seed" alone.
			string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException(args[i] + " needs a value");
			switch (args[i])
			{
				case "--seed": seed = int.Parse(Next()); break;
				case "--carrier": EngineHost.CarrierName = Next(); break;
				case "--network": network = Next(); break;
				case "--data": data = Path.GetFullPath(Next()); break;
				case "--multi-country": MultiCountry = true; break;
				case "--launcher": Launcher = true; break;
				case "--msisdn": msisdn = Next(); break;
				case "--port": port = int.Parse(Next()); break;
				case "--level": StartLevel = int.Parse(Next()); break;
				default: throw new ArgumentException("Unknown option " + args[i] + ". Options: --seed N, --carrier NAME, --network data|wifi|none, --data DIR, --multi-country, --launcher, --msisdn N, --port N, --level N");
			}
		}
		EngineHost.Reachability = network switch
		{
			"data" => NetworkReachability.ReachableViaCarrierDataNetwork,
			"wifi" => NetworkReachability.ReachableViaLocalAreaNetwork,
			"none" => NetworkReachability.NotReachable,
			_ => throw new ArgumentException("--network must be data, wifi or none")
		};
		// With port 0 a failed start propagates, because the catch below filters on port != 0.
		Server = new GameServer.Server(port);
		if (msisdn != null) Server.Msisdn = msisdn;
		var started = DateTime.UtcNow;
		// Server time is the wall time at startup plus the engine's real time since startup, so it
		// moves with the engine clock, not the machine clock.
		Server.Clock = () => started.AddSeconds(Time.realtimeSinceStartup);
		try
		{
			Server.Start();
			BaseUrl = Server.BaseUrl;
		}
		catch (Exception e) when (port != 0)
		{
			Server = null;
			// Falls back to the address on the given port; with Server null, Stop does nothing and
			// the phone number line below is skipped.
			BaseUrl = "http://127.0.0.1:" + port;
			Debug.Log("Port " + port + " is taken (" + e.Message + "): the game talks to the server already there.");
		}
		Directory.CreateDirectory(data);
		EngineHost.DataFolder = data;
		EngineHost.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		// The same --seed gives the same Random sequence from here on.
		UnityEngine.Random.InitState(seed);
		if (Server != null) Debug.Log("Game server stand-in at " + BaseUrl + ", phone number " + Server.Msisdn);

		// Each scene class registers its own builders; BootScene takes index 0, which LoadScene(0)
		// builds.
		BootScene.Register();
		MenuScenes.Register();
		ShopScene.Register();
		LevelScenes.Register();

		// LoadGameInfo uses GameInfoManager.Instance and LocalizationManager.instance from the
		// boot scene, so it only runs after the scene is loaded and stepped.
		SceneManager.LoadScene(0);
		EngineHost.Step();
		EngineHost.Step();
		// With --launcher the game stays on the launcher screen and no game info is requested.
		if (!Launcher)
		{
			LoadGameInfo();
			// Steps at most 600 frames waiting for scene 1; if it never becomes active, startup
			// carries on anyway.
			for (int f = 0; f < 600 && SceneManager.GetActiveScene().buildIndex != 1; f++) EngineHost.Step();
		}
		// Runs one more simulated second, then hands back everything printed since Start began.
		EngineHost.Run(1f);
		return output.Take();
	}

	// What the splash does once the managers are up: game info (cached for offline starts), the text table, then the cover.
	static void LoadGameInfo()
	{
		// On success the game info is saved; in single-country mode the text table is loaded and
		// scene 1 started, and in multi-country mode no scene is loaded here. On failure,
		// confirming the message closes it and calls LoadGameInfo again, so the request repeats on
		// each confirmation.
		GameInfoManager.Instance.InitGameInfo(() =>
		{
			GameInfoManager.Instance.saveGameInfo();
			ObscuredPrefs.Save();
			if (!MultiCountry)
			{
				LocalizationManager.instance.LoadLocalizedText();
				SceneManager.LoadScene(1);
			}
		}, error =>
		{
			Messager.ShowMessage("Game Info", "Something went wrong, please try again. " + error.error_message + " " + error.error_code + error.error_api, () =>
			{
				Messager.CloseMessage();
				LoadGameInfo();
			}, null);
		});
	}

	public static string Run(string line)
	{
		// A null line counts as empty, runs of spaces are dropped, and the command word is matched
		// case-insensitively.
		var parts = (line ?? "").Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return "";
		string arg = parts.Length > 1 ? parts[1] : null;
		try
		{
			switch (parts[0].ToLowerInvariant())
			{
				case "wait":
					// Numbers are parsed with the invariant culture, so "wait 2.5" works under any
					// locale; negative or unparsable values print the usage line.
					if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s) || s < 0) Print("wait needs seconds, e.g. wait 2");
					else EngineHost.Run(s);
					break;
				// Rest keeps every word after the command, so names containing spaces still reach
				// Click whole.
				case "click": Click(Rest(line, 1)); break;
				case "key":
					// Key names parse case-insensitively; a parsed key is held and one frame
					// stepped so the game sees it.
					if (!Enum.TryParse(arg, true, out KeyCode k)) Print("Unknown key '" + arg + "' (e.g. key Escape, key B)");
					else { EngineHost.HoldKey(k); EngineHost.Step(); }
					break;
				case "tap":
					if (parts.Length < 3 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
						|| !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) Print("tap needs a viewport point, e.g. tap 0.5 0.5");
					else { EngineHost.Touch(x, y); EngineHost.Step(); }
					break;
				case "swipe":
					// Unparsable numbers become NaN so the check below rejects them; any count
					// other than four also prints the usage.
					var v = parts.Skip(2).Select(p => float.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
					if (v.Length != 4 || v.Any(float.IsNaN)) Print("swipe needs an object and two viewport points, e.g. swipe TutorialPages 0.8 0.5 0.2 0.5");
					else if (Find(arg) is GameObject sw) EngineHost.Swipe(sw, v[0], v[1], v[2], v[3]);
					break;
				// The text is everything after the second word, inner spaces kept; with no text
				// the field is set to "".
				case "type": TypeText(arg, parts.Length > 2 ? Rest(line, 2) : ""); break;
				case "show": Show(); break;
				case "inspect": Inspect(Rest(line, 1)); break;
				case "quit": Quitting = true; break;
				default: Print("Unknown command '" + parts[0] + "'. Commands: " + Commands); break;
			}
		}
		catch (Exception e)
		{
			// Any exception from a command becomes one error line, so the session keeps going.
			Print("error: " + e.GetType().Name + ": " + e.Message);
		}
		return output.Take();
	}

	public static void Stop()
	{
		Server?.Stop();
		Server = null;
	}

	static void Print(string s) => EngineHost.Out.WriteLine(s);

	/// <summary>
	/// Drops the first skip words and returns the rest with its inner spacing intact, e.g.
	/// Rest("type  Name  hello world", 2) gives "hello world"; too few words gives "".
	/// </summary>
	static string Rest(string line, int skip)
	{
		var s = line.Trim();
		for (int i = 0; i < skip; i++)
		{
			int sp = s.IndexOf(' ');
			s = sp < 0 ? "" : s.Substring(sp + 1).TrimStart();
		}
		return s;
	}

	#region Finding objects
	/// <summary>
	/// Read by reflection from the engine's GameObject; when the field is absent, Kept is false for
	/// every object.
	/// </summary>
	static readonly FieldInfo keep = typeof(GameObject).GetField("keep", BindingFlags.Instance | BindingFlags.NonPublic);

	static bool Kept(GameObject g) => keep != null && (bool)keep.GetValue(g);

	// The scene's own roots first, then those kept across scenes; a hero model is one line.
	static IEnumerable<(GameObject go, int depth)> Active()
	{
		// OrderBy(Kept) puts scene roots first, and the reversed push makes them pop back in
		// original order: scene roots A and B with kept K are pushed K, B, A and visited A, B, K.
		// Children are pushed last-to-first for the same reason. Inactive objects are skipped with
		// their subtree, and the walk stops below an S_CombineCharacterModelOnly.
		var stack = new Stack<(Transform, int)>();
		foreach (var r in EngineHost.SceneRoots().OrderBy(Kept).Reverse()) if (r != null && r.activeSelf) stack.Push((r.transform, 0));
		while (stack.Count > 0)
		{
			var (t, d) = stack.Pop();
			yield return (t.gameObject, d);
			if (t.GetComponent<S_CombineCharacterModelOnly>() != null) continue;
			for (int i = t.childCount - 1; i >= 0; i--)
			{
				var c = t.GetChild(i);
				if (c.gameObject.activeSelf) stack.Push((c, d + 1));
			}
		}
	}

	// NAME, Parent/NAME (the parent chain), and NAME#N for the Nth active match in the order `show` prints them.
	public static GameObject Find(string name)
	{
		if (string.IsNullOrEmpty(name)) { Print("Give an object name (see `show`)."); return null; }
		// A "#N" suffix counts only when '#' is not the first character and N parses; otherwise
		// the whole string is the name. "YesButton#2" picks the second active match in show order,
		// and N of 0 or less acts like 1, since Skip with a negative count skips nothing.
		int nth = 1, hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash); else nth = 1;
		var path = name.Split('/');
		var found = Active().Select(a => a.go).Where(g => Matches(g.transform, path)).Skip(nth - 1).FirstOrDefault();
		if (found == null) Print("No active object named '" + name + "'" + (nth > 1 ? " (#" + nth + ")" : "") + ". Type `show` to see the names.");
		return found;
	}

	static bool Matches(Transform t, string[] path)
	{
		// Compares from the path's last part upward through the parents, so "Panel/Button" matches
		// a Button whose parent is Panel whatever lies above; a path longer than the parent chain
		// fails.
		for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
		{
			if (t == null || t.gameObject.name != path[i]) return false;
		}
		return true;
	}
	#endregion

	static void Click(string name)
	{
		var go = Find(name);
		if (go == null) return;
		var b = go.GetComponent<Button>();
		// A button that is not interactable is refused before Press is tried; after a press one
		// frame is stepped so the handler's effects show up.
		if (b != null && !b.interactable) { Print("'" + name + "' is not interactable now."); return; }
		if (!EngineHost.Press(go)) { Print("'" + name + "' is not a button or toggle."); return; }
		EngineHost.Step();
	}

	static void TypeText(string name, string text)
	{
		var go = Find(name);
		if (go == null) return;
		// A slider takes the text only when it parses as a number; otherwise the object falls
		// through to the text search.
		if (go.GetComponent<Slider>() is Slider slider && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
		{
			slider.value = value;
			Print(go.name + " = " + F(slider.value));
			return;
		}
		// Text components are tried last, so on an object holding both an input field and a Text,
		// the input field gets the value.
		foreach (var c in go.GetComponents<Component>().OrderBy(c => c is Text ? 1 : 0))
		{
			var p = c.GetType().GetProperty("text");
			if (p != null && p.CanWrite && p.PropertyType == typeof(string))
			{
				p.SetValue(c, text);
				Print(go.name + " = \"" + text + "\"");
				return;
			}
		}
		Print("'" + name + "' has no input field.");
	}

	#region show
	static void Show()
	{
		var sb = new StringBuilder("Scene: " + SceneManager.GetActiveScene().name + " (time scale " + Time.timeScale.ToString(CultureInfo.InvariantCulture) + ")\n");
		bool kept = false;
		foreach (var (go, depth) in Active())
		{
			// The assignment inside the condition sets kept at the first kept root, so the marker
			// prints once; each level of depth indents two spaces.
			if (depth == 0 && !kept && (kept = Kept(go))) sb.Append("-- kept across scenes --\n");
			sb.Append(' ', depth * 2).Append(go.name).Append(Describe(go)).Append('\n');
		}
		EngineHost.Out.Write(sb.ToString());
	}

	static string Describe(GameObject go)
	{
		var sb = new StringBuilder();
		foreach (var c in go.GetComponents<Component>())
		{
			switch (c)
			{
				case Text t:
					sb.Append(" \"").Append(Short(t.text, 100)).Append('"');
					if (t.color == Color.red) sb.Append(" color=red");
					break;
				case Image i:
					if (!i.enabled) sb.Append(" (image hidden)");
					else if (i.sprite != null) sb.Append(" <").Append(string.IsNullOrEmpty(i.sprite.name) ? "downloaded image" : i.sprite.name).Append('>');
					if (i.fillAmount < 1f) sb.Append(" fill=").Append(F(i.fillAmount));
					if (i.color != Color.white) sb.Append(" color=").Append(i.color == Color.red ? "red" : i.color.ToString());
					break;
				case Slider s: sb.Append(" slider=").Append(F(s.value)); break;
				case Toggle g: sb.Append(g.isOn ? " [toggle on]" : " [toggle off]"); break;
				case Button b: sb.Append(b.interactable ? " [button]" : " [button, not interactable]"); break;
				case Animator a: sb.Append(" anim=").Append(AnimState(a)); break;
				case AudioSource au: sb.Append(au.isPlaying ? " playing " : " stopped ").Append(au.clip != null ? au.clip.name : "-").Append(" vol=").Append(F(au.volume)); break;
				case S_CombineCharacterModelOnly m:
					sb.Append(" hero model: ").Append(string.Join(", ", go.GetComponentsInChildren<Transform>().Where(x => x != go.transform && x.name.EndsWith("(Clone)")).Select(x => x.name.Replace("(Clone)", ""))));
					break;
				default:
					// InputField is matched by type name, and its text is read by reflection.
					if (c != null && c.GetType().Name == "InputField") sb.Append(" [input \"").Append(c.GetType().GetProperty("text")?.GetValue(c)).Append("\"]");
					break;
			}
		}
		return sb.ToString();
	}
	#endregion

	// The state each animator layer plays, joined with " + ".
	static string AnimState(Animator a)
	{
		// Reads a member named "state" from the state info of layers 0 to 3, as a field or a
		// property; layers where it is missing or null are left out, and "-" is returned when none
		// remain.
		var states = new List<string>();
		for (int layer = 0; layer < 4; layer++)
		{
			object info = a.GetCurrentAnimatorStateInfo(layer);
			var m = (MemberInfo)info.GetType().GetField("state", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
				?? info.GetType().GetProperty("state", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			var v = m is FieldInfo f ? f.GetValue(info) : (m as PropertyInfo)?.GetValue(info);
			if (v != null) states.Add(v.ToString());
		}
		return states.Count == 0 ? "-" : string.Join(" + ", states);
	}

	#region inspect
	static void Inspect(string name)
	{
		var go = Find(name);
		if (go == null) return;
		var sb = new StringBuilder(go.name + (go.tag != null && go.tag != "Untagged" ? " (tag " + go.tag + ")" : "") + "\n");
		sb.Append("  position = ").Append((Vector2)go.transform.position).Append('\n');
		foreach (var c in go.GetComponents<Component>())
		{
			// Plain Transforms are skipped while RectTransforms are kept.
			if (c == null || c is Transform && !(c is RectTransform)) continue;
			var type = c.GetType();
			if (c is Animator an) { sb.Append("  UnityEngine.Animator\n    state = ").Append(AnimState(an)).Append('\n'); continue; }
			sb.Append("  ").Append(type.FullName).Append('\n');
			// Engine components show their public readable properties of simple types, skipping
			// getters that throw; game components show their public and [SerializeField] fields.
			// Both walk base types until MonoBehaviour, Behaviour or Component.
			bool engine = type.Assembly == typeof(GameObject).Assembly;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				if (engine)
				{
					foreach (var p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					{
						if (!p.CanRead || p.GetIndexParameters().Length > 0 || !Simple(p.PropertyType)) continue;
						string v;
						try { v = Fmt(p.GetValue(c), 0); } catch (Exception) { continue; }
						sb.Append("    ").Append(p.Name).Append(" = ").Append(v).Append('\n');
					}
					continue;
				}
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					sb.Append("    ").Append(f.Name).Append(" = ").Append(Fmt(f.GetValue(c), 0)).Append('\n');
				}
			}
		}
		EngineHost.Out.Write(sb.ToString());
	}

	static bool Simple(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Color) || t == typeof(Vector2) || t == typeof(Vector3) || typeof(UnityEngine.Object).IsAssignableFrom(t);

	static string Fmt(object v, int depth)
	{
		switch (v)
		{
			case null: return "null";
			// A destroyed engine object compares equal to null, so it is reported as destroyed
			// instead of by name.
			case UnityEngine.Object o: return o == null ? "null (destroyed)" : o.name + " (" + o.GetType().Name + ")";
			case string s: return "\"" + Short(s, 200) + "\"";
			case float f: return F(f);
			case double d: return d.ToString("0.###", CultureInfo.InvariantCulture);
			case Delegate _: return v.GetType().Name;
			// Strings and dictionaries are tested before IEnumerable because both are enumerable
			// too; collections show at most twelve items, e.g. a list of 20 ints prints twelve,
			// then ", … (20)".
			case IDictionary dict:
				return "{" + string.Join(", ", dict.Keys.Cast<object>().Take(12).Select(k => Fmt(k, depth + 1) + ": " + Fmt(dict[k], depth + 1))) + (dict.Count > 12 ? ", …" : "") + "}";
			case IEnumerable e:
				var items = e.Cast<object>().ToList();
				return "[" + string.Join(", ", items.Take(12).Select(x => Fmt(x, depth + 1))) + (items.Count > 12 ? ", … (" + items.Count + ")" : "") + "]";
		}
		var type = v.GetType();
		// Nested objects are expanded into their public fields only down to depth 1; deeper ones
		// and UnityEngine or System types fall back to ToString.
		if (type.IsPrimitive || type.IsEnum || depth > 1 || type.Namespace == "UnityEngine" || type.Namespace == "System") return v.ToString();
		var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
		return "{" + string.Join(", ", fields.Select(f => f.Name + "=" + Fmt(f.GetValue(v), depth + 1))) + "}";
	}
	#endregion

	/// <summary>
	/// At most two decimals in the invariant culture: 0.4 gives "0.4", 1 gives "1", 0.333 gives
	/// "0.33".
	/// </summary>
	static string F(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

	static string Short(string s, int max)
	{
		// Line breaks are escaped so each object stays on one output line; longer strings are cut
		// at max and end with "…".
		s = (s ?? "").Replace("\r", "").Replace("\n", "\\n");
		return s.Length > max ? s.Substring(0, max) + "…" : s;
	}

	// Keeps what the game prints during one command, for the caller to print or check.
	sealed class Capture : TextWriter
	{
		readonly StringBuilder sb = new StringBuilder();
		public override Encoding Encoding => Encoding.UTF8;
		public override void Write(char value) { lock (sb) sb.Append(value); }
		public override void Write(string value) { lock (sb) sb.Append(value); }
		public override void WriteLine(string value) { lock (sb) sb.Append(value).Append('\n'); }
		public string Take() { lock (sb) { var s = sb.ToString(); sb.Clear(); return s; } }
	}
}
