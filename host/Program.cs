using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using DMSimpleJSON;
using HutongGames.PlayMaker;
using UnityEngine;

// The part Unity, the main scene and PlayMaker play: the scene's managers, the frame loop, and one FSM state per command.
public static class Program
{
	// The managers the main scene holds, in the order their Awake runs.
	static readonly Type[] sceneManagers = { typeof(CDTables), typeof(CDnetworkMgr), typeof(resourceLoadMgr), typeof(characterStateDataMgr), typeof(relicManager), typeof(popupMgr), typeof(resolutionCam), typeof(gameMgr) };
	// The map's spawn points as the main scene places them: the hero's side on the left, the enemies' on the right coming
	// out at their gate, the gates at the screen's edges (the camera's centre is x=390); units walk 2-3 units a frame, so
	// the sides meet after some seconds.
	static readonly string[] spawnPoints = { "DungeonPlayerSpawnPoint 20 40 60 80", "SpawnPoint 770 780 790 800", "DungeonPotalSpawnPoint 0 780", "stoneDefenceSpawnPoint 0 60" };
	// The popups' objects that the code finds by their name alone, which finds only what exists.
	static readonly string[] namedObjects = { "/optionPopup/fbBtn", "/optionPopup/gpgPanel", "/optionPopup/gcPanel", "/optionPopup/soundBtn", "/optionPopup/soundBtnText", "/optionPopup/musicBtn", "/optionPopup/musicBtnText", "/devnotePopup" };
	static readonly string[] popupPrefabs = { "noticePopup", "relicInfoPopup", "packagePopup", "notConnectResultPopup", "playerRevivePopup", "fellowUpGradePopup", "saintLeagePopup", "saintLeageSeasonRewardPopup", "nickNameCreatePopup", "dungeonResultPopup", "stoneDefenceResultPopup", "packageDungeonResultPopup", "saintDungeonResultPopup" };
	static readonly Assembly game = typeof(gameMgr).Assembly;
	static PlayMakerFSM fsm;

	public static int Main(string[] args)
	{
		Run(Console.In, Console.Out);
		return 0;
	}

	public static void Run(TextReader input, TextWriter output)
	{
		LoadMainScene(output);
		Dictionary<string, string> labels = Labels(), values = UserValues();
		string line;
		while ((line = input.ReadLine()) != null && line.Trim() != "quit")
		{
			try
			{
				Command(line.Trim().Split(' '), output);
			}
			catch (Exception e)
			{
				output.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
			if (fsm.Fsm.SentEvents.Count > 0)
				output.WriteLine("events: " + string.Join(", ", fsm.Fsm.SentEvents));
			fsm.Fsm.SentEvents.Clear();
			// a scene load (e.g. mainTitle after a cloud load) ended the main scene: the title passes on to it again
			if (!fsm)
				LoadMainScene(output);
			labels = PrintChanges(labels, Labels(), output);
			values = PrintChanges(values, UserValues(), output);
		}
	}

	// The main scene: the map's spawn points, the managers not kept from an earlier scene, one second of frames.
	static void LoadMainScene(TextWriter output)
	{
		foreach (string points in spawnPoints)
		{
			string[] x = points.Split(' ');
			for (int i = 1; i < x.Length; i++)
				GameObject.Find("/root/game Root/gameMap/" + x[0] + "/point" + i).transform.localPosition = new Vector3(float.Parse(x[i]), 0, 0);
		}
		foreach (string path in namedObjects)
			GameObject.Find(path);
		// the game camera, which carries followCam
		GameObject.Find("/root/game Root/gameCamera").AddComponent<Camera>().gameObject.AddComponent<followCam>();
		foreach (Type manager in sceneManagers)
			if (GameObject.FindObjectsOfType(manager).Length == 0)
				new GameObject(manager.Name, manager);
		// The character prefabs' inspector values: their attack animations, their references to themselves, which
		// Instantiate points at each copy, and their trigger box (one size for all; the real sizes are in the prefabs,
		// which are not in the tree).
		var prefabs = new List<GameObject> { resourceLoadMgr.instance.player, resourceLoadMgr.instance.gargoyle };
		for (int i = 0; i < 1005; i++)
			prefabs.AddRange(new[] { resourceLoadMgr.instance.getPrefab("boss" + i), resourceLoadMgr.instance.getPrefab("enemy" + i) });
		foreach (GameObject prefab in prefabs)
			if (prefab != null)
			{
				prefab.GetComponent<animationMgr>().attackAni = new[] { "attack_01", "attack_02", "attack_03" };
				prefab.GetComponent<characterCtrl>()._thisObj = prefab;
				prefab.GetComponent<Collider2D>().size = new Vector2(100, 100);
			}
		resourceLoadMgr.instance.player.GetComponent<playerCtrl>()._characterCtrl = resourceLoadMgr.instance.player.GetComponent<characterCtrl>();
		resourceLoadMgr.instance.gargoyle.GetComponent<potalCtrl>()._characterCtrl = resourceLoadMgr.instance.gargoyle.GetComponent<characterCtrl>();
		// The boss prefabs (also the fellows) and enemy prefabs carry bossCtrl; the enemy prefabs are enemies (the stone
		// defence spawns them as they are); the guardians carry bossExtend.
		foreach (GameObject prefab in prefabs.GetRange(2, prefabs.Count - 2))
			if (prefab != null)
				prefab.GetComponent<bossCtrl>()._characterCtrl = prefab.GetComponent<characterCtrl>();
		for (int i = 0; i < 1005; i++)
			if (resourceLoadMgr.instance.getPrefab("enemy" + i) != null)
				resourceLoadMgr.instance.getPrefab("enemy" + i).GetComponent<characterCtrl>()._cType = characterCtrl.ECHARACTERTYPE.enemy;
		// The popup prefabs that gameMgr loads by name carry popupAddon.
		foreach (string popup in popupPrefabs)
			((GameObject)Resources.Load("prefab/" + popup)).AddComponent<popupAddon>();
		foreach (GameObject saint in new[] { resourceLoadMgr.instance.boss1000, resourceLoadMgr.instance.boss1001, resourceLoadMgr.instance.boss1002, resourceLoadMgr.instance.boss1003, resourceLoadMgr.instance.boss1004 })
			saint.AddComponent<bossExtend>();
		// the hero's special skill background, switched on while the skill plays, covers the enemies' half of the field
		GameObject skillBg = GameObject.Find("/root/game Root/specialSkillBg");
		skillBg.tag = "SKILLCOLLIDER";
		skillBg.transform.localPosition = new Vector3(585, 0, 0);
		skillBg.GetComponent<Collider2D>().size = new Vector2(390, 100);
		// the title scene's part: a new device gets its guest id
		if (CDTables.rootJson["tables"]["user"]["id"].Value.Length == 0)
			CDnetworkMgr.instance.requestGetGuestID();
		fsm = new GameObject("host").AddComponent<PlayMakerFSM>();
		fsm.FsmName = "host";
		StandInLoop.Run(1);
		JSONNode user = CDTables.rootJson["tables"]["user"];
		gameMgr gm = gameMgr.instance;
		output.WriteLine("stage {0}-{1}, hero {2} lv {3}, {4} on our side, {5} enemies, gold {6}, cash {7}", gm.currentMission + 1, gm.currentStage + 1,
			gm.playerCharacterObj ? gm.playerCharacterObj.name : "none", user["player"]["lv"].Value, gm.playerPool.Count, gm.monsterPool.Count, user["gold"].Value, user["cash"].Value);
	}

	static void Command(string[] words, TextWriter output)
	{
		string rest = string.Join(" ", words, 1, words.Length - 1);
		switch (words[0])
		{
			case "":
				return;
			case "wait":
				StandInLoop.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				return;
			case "click":
				if (GameObject.Find(rest) == null)
					output.WriteLine("error: no active object " + rest);
				UICamera.Notify(GameObject.Find(rest), "OnClick", null);
				StandInLoop.Tick(1f / 30);
				return;
			case "type":
				// typing into an NGUI input: `type <label path>=<text>` sets the text its label shows
				int eq = rest.IndexOf('=');
				GameObject.Find(rest.Substring(0, Math.Max(eq, 0))).GetComponent<UILabel>().text = rest.Substring(eq + 1);
				return;
			case "show":
				if (rest.StartsWith("/DB/") || rest.StartsWith("/JS/"))
				{
					JSONNode node = JsonPlaymaker.GetJsonFromKey(rest, fsm.Fsm);
					output.WriteLine(rest + " = " + (node is JSONClass || node is JSONArray ? node.ToString() : (string)node));
				}
				else if (GameObject.Find(rest) == null)
					output.WriteLine("error: no active object " + rest);
				else
					foreach (UILabel label in GameObject.Find(rest).GetComponentsInChildren<UILabel>())
						output.WriteLine(PathOf(label.transform) + ": " + label.text);
				return;
			case "call":
				Call(words, output);
				return;
		}

		Type type = game.GetType("HutongGames.PlayMaker.Actions." + words[0]);
		if (type == null || !typeof(FsmStateAction).IsAssignableFrom(type))
		{
			output.WriteLine("error: unknown action or command " + words[0]);
			return;
		}
		var action = (FsmStateAction)Activator.CreateInstance(type);
		action.Reset();
		// field=value pairs; a word without '=' continues the value before it (scene paths hold spaces)
		var pairs = new List<string>();
		for (int i = 1; i < words.Length; i++)
			if (words[i].Contains("=") || pairs.Count == 0)
				pairs.Add(words[i]);
			else
				pairs[pairs.Count - 1] += " " + words[i];
		foreach (string pair in pairs)
		{
			int eq = pair.IndexOf('=');
			FieldInfo field = eq < 0 ? null : type.GetField(pair.Substring(0, eq));
			if (field == null)
			{
				output.WriteLine("error: " + words[0] + " has no field " + pair);
				return;
			}
			field.SetValue(action, Value(pair.Substring(eq + 1), field.FieldType));
		}
		// a result variable (UIHint.Variable) the command left out gets an FSM variable of its name, as the FSM's designer gives it
		var before = new Dictionary<string, string>();
		foreach (FieldInfo field in type.GetFields())
			if (typeof(NamedVariable).IsAssignableFrom(field.FieldType))
			{
				if (field.GetCustomAttribute<UIHintAttribute>()?.Hint == UIHint.Variable && !pairs.Exists(pair => pair.StartsWith(field.Name + "=")))
				{
					var variable = (NamedVariable)(field.GetValue(action) ?? Activator.CreateInstance(field.FieldType));
					variable.Name = field.Name;
					variable.UseVariable = true;
					field.SetValue(action, variable);
				}
				else
					before[field.Name] = Shown(field.GetValue(action));
			}
		fsm.Fsm.EnterState(action);
		for (int frame = 0; frame < 300 && fsm.Fsm.IsRunning; frame++)
			StandInLoop.Tick(1f / 30);
		if (fsm.Fsm.IsRunning)
			output.WriteLine("still running after 10 s");
		else if (fsm.Fsm.SentEvents.Count == 0)
			output.WriteLine("finished, no event");
		// what the state stored: the result variables and the variables it changed
		foreach (FieldInfo field in type.GetFields())
			if (field.GetValue(action) is NamedVariable variable && (!before.TryGetValue(field.Name, out string was) || was != Shown(variable)))
				output.WriteLine(field.Name + " = " + Shown(variable));
	}

	static string Shown(object variable)
	{
		return variable == null ? "" : Convert.ToString(variable.GetType().GetProperty("Value").GetValue(variable), CultureInfo.InvariantCulture);
	}

	// A scene component's public method; a component the scene holds elsewhere (e.g. che on the developer panel) is
	// placed on a placeholder object with placeholders for its inspector references.
	static void Call(string[] words, TextWriter output)
	{
		Type type = words.Length < 3 ? null : game.GetType(words[1]);
		MethodInfo method = type == null ? null : Array.Find(type.GetMethods(BindingFlags.Public | BindingFlags.Instance), m => m.Name == words[2] && m.GetParameters().Length == words.Length - 3);
		if (method == null || !typeof(Component).IsAssignableFrom(type))
		{
			output.WriteLine("error: no component " + (words.Length < 2 ? "" : words[1]) + " with a public instance method " + (words.Length < 3 ? "" : words[2]) + " taking " + Math.Max(0, words.Length - 3) + " arguments");
			return;
		}
		var found = GameObject.FindObjectsOfType(type);
		Component target = found.Length > 0 ? (Component)found[0] : null;
		if (target == null)
		{
			target = GameObject.Find("/" + words[1]).GetComponent(type);
			foreach (FieldInfo field in type.GetFields())
				if (typeof(Component).IsAssignableFrom(field.FieldType) && field.GetValue(target) == null)
					field.SetValue(target, GameObject.Find("/" + words[1] + "/" + field.Name).GetComponent(field.FieldType));
			StandInLoop.Tick(1f / 30);
		}
		ParameterInfo[] parameters = method.GetParameters();
		var args = new object[parameters.Length];
		for (int i = 0; i < args.Length; i++)
			args[i] = Value(words[3 + i], parameters[i].ParameterType);
		object result = method.Invoke(target, args);
		if (method.ReturnType != typeof(void))
			output.WriteLine("=> " + result);
		StandInLoop.Tick(1f / 30);
	}

	// A field or argument as written: Fsm variables by their Value, objects by scene path, events by name, vectors and arrays split at commas.
	static object Value(string text, Type type)
	{
		if (type == typeof(FsmOwnerDefault))
			return new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = GameObject.Find(text) };
		if (type == typeof(FsmEvent))
			return new FsmEvent(text);
		if (type == typeof(GameObject))
			return GameObject.Find(text);
		if (type.IsEnum)
			return Enum.Parse(type, text);
		if (type == typeof(FsmAnimationCurve))
			return new FsmAnimationCurve { curve = new AnimationCurve(Array.ConvertAll(text.Split(';'), key => new Keyframe { time = float.Parse(key.Split(':')[0], CultureInfo.InvariantCulture), value = float.Parse(key.Split(':')[1], CultureInfo.InvariantCulture) })) };
		if (type == typeof(Vector3) || type == typeof(Rect))
		{
			float[] v = Array.ConvertAll(text.Split(','), x => float.Parse(x, CultureInfo.InvariantCulture));
			return type == typeof(Rect) ? (object)new Rect(v[0], v[1], v[2], v[3]) : new Vector3(v[0], v[1], v[2]);
		}
		if (type.IsArray)
		{
			string[] parts = text.Split(',');
			Array array = Array.CreateInstance(type.GetElementType(), parts.Length);
			for (int i = 0; i < parts.Length; i++)
				array.SetValue(Value(parts[i], type.GetElementType()), i);
			return array;
		}
		if (typeof(NamedVariable).IsAssignableFrom(type))
		{
			object variable = Activator.CreateInstance(type);
			PropertyInfo value = type.GetProperty("Value");
			value.SetValue(variable, Value(text, value.PropertyType));
			return variable;
		}
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	static string PathOf(Transform t)
	{
		return (t.parent == null ? "" : PathOf(t.parent)) + "/" + t.name;
	}

	static Dictionary<string, string> Labels()
	{
		var texts = new Dictionary<string, string>();
		foreach (UILabel label in GameObject.FindObjectsOfType(typeof(UILabel)))
			texts[PathOf(label.transform)] = label.text;
		return texts;
	}

	static Dictionary<string, string> UserValues()
	{
		var values = new Dictionary<string, string>();
		Flatten(CDTables.rootJson["tables"]["user"], "/DB/tables/user", values);
		return values;
	}

	static void Flatten(JSONNode node, string path, Dictionary<string, string> values)
	{
		if (node is JSONClass obj)
			foreach (KeyValuePair<string, JSONNode> child in obj.Dict)
				Flatten(child.Value, path + "/" + child.Key, values);
		else if (node is JSONArray array)
			for (int i = 0; i < array.Count; i++)
				Flatten(array[i], path + "/" + i, values);
		else
			values[path] = node.Value;
	}

	static Dictionary<string, string> PrintChanges(Dictionary<string, string> before, Dictionary<string, string> after, TextWriter output)
	{
		foreach (KeyValuePair<string, string> now in after)
		{
			string was;
			if (before.TryGetValue(now.Key, out was) ? was != now.Value : now.Value != "")
				output.WriteLine(now.Key + ": " + (was == null ? "" : was + " -> ") + now.Value);
		}
		return after;
	}
}
