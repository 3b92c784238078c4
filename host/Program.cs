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
	static readonly string[] sceneManagers = { "CDTables", "CDnetworkMgr", "resourceLoadMgr", "characterStateDataMgr", "relicManager", "gameMgr" };
	// The battle map's spawn points (x of the numbered points under each): heroes on the left, enemies on the right.
	static readonly string[] spawnPoints = { "DungeonPlayerSpawnPoint", "SpawnPoint", "DungeonPotalSpawnPoint", "stoneDefenceSpawnPoint" };
	static readonly float[] spawnX = { -300, 300, 400, -400 };
	static readonly Assembly game = typeof(UILabel).Assembly;
	static PlayMakerFSM fsm;

	public static int Main(string[] args)
	{
		Run(Console.In, Console.Out);
		return 0;
	}

	public static void Run(TextReader input, TextWriter output)
	{
		for (int i = 0; i < spawnPoints.Length; i++)
			for (int n = 1; n <= 5; n++)
				GameObject.Find("/root/game Root/gameMap/" + spawnPoints[i] + "/" + n).transform.localPosition = new Vector3(n == 1 && i == 2 ? -400 : spawnX[i], 0, 0);
		foreach (string name in sceneManagers)
		{
			Type type = game.GetType(name);
			if (type != null)
				new GameObject(name, type);
		}
		fsm = new GameObject("host").AddComponent<PlayMakerFSM>();
		fsm.FsmName = "host";
		StandInLoop.Run(1);
		JSONNode user = Db("/DB/tables/user");
		output.WriteLine(user == null ? "tables not loaded" : string.Format("stage {0}-{1}, hero lv {2}, gold {3}, cash {4}",
			user["currentMission"].AsInt + 1, user["currentStage"].AsInt + 1, user["player"]["lv"].Value, user["gold"].Value, user["cash"].Value));

		Dictionary<string, string> labels = Labels(), values = UserValues();
		string line;
		while ((line = input.ReadLine()) != null && line.Trim() != "quit")
		{
			try
			{
				Command(line.Trim(), output);
			}
			catch (Exception e)
			{
				output.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
			if (fsm.Fsm.SentEvents.Count > 0)
				output.WriteLine("events: " + string.Join(", ", fsm.Fsm.SentEvents));
			fsm.Fsm.SentEvents.Clear();
			labels = PrintChanges(labels, Labels(), output);
			values = PrintChanges(values, UserValues(), output);
		}
	}

	static void Command(string line, TextWriter output)
	{
		string[] words = line.Split(' ');
		string rest = line.Substring(words[0].Length).Trim();
		switch (words[0])
		{
			case "":
				return;
			case "wait":
				StandInLoop.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				return;
			case "click":
				GameObject button = GameObject.Find(rest);
				if (button == null)
					output.WriteLine("error: no active object " + rest);
				UICamera.Notify(button, "OnClick", null);
				StandInLoop.Tick(1f / 30);
				return;
			case "show":
				if (rest.StartsWith("/DB/") || rest.StartsWith("/JS/"))
					output.WriteLine(rest + " = " + Db(rest));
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
		var fields = new List<string>();
		for (int i = 1; i < words.Length; i++)
			if (words[i].Contains("=") || fields.Count == 0)
				fields.Add(words[i]);
			else
				fields[fields.Count - 1] += " " + words[i];
		foreach (string pair in fields)
		{
			if (pair.Length == 0)
				continue;
			int eq = pair.IndexOf('=');
			FieldInfo field = eq < 0 ? null : type.GetField(pair.Substring(0, eq));
			if (field == null)
			{
				output.WriteLine("error: " + words[0] + " has no field " + pair);
				return;
			}
			field.SetValue(action, Value(pair.Substring(eq + 1), field.FieldType));
		}
		fsm.Fsm.EnterState(action);
		for (int frame = 0; frame < 300 && fsm.Fsm.IsRunning; frame++)
			StandInLoop.Tick(1f / 30);
		if (fsm.Fsm.IsRunning)
			output.WriteLine("still running after 10 s");
		else if (fsm.Fsm.SentEvents.Count == 0)
			output.WriteLine("finished, no event");
	}

	static void Call(string[] words, TextWriter output)
	{
		Type type = words.Length < 3 ? null : game.GetType(words[1]);
		if (type == null || !typeof(Component).IsAssignableFrom(type))
		{
			output.WriteLine("error: call <Component> <method> [args]: unknown component");
			return;
		}
		MethodInfo method = Array.Find(type.GetMethods(), m => m.Name == words[2] && m.GetParameters().Length == words.Length - 3);
		if (method == null)
		{
			output.WriteLine("error: " + words[1] + " has no public method " + words[2] + " with " + (words.Length - 3) + " arguments");
			return;
		}
		var found = GameObject.FindObjectsOfType(type);
		Component target = found.Length > 0 ? (Component)found[0] : new GameObject(words[1]).AddComponent(type);
		ParameterInfo[] parameters = method.GetParameters();
		var args = new object[parameters.Length];
		for (int i = 0; i < args.Length; i++)
			args[i] = Value(words[3 + i], parameters[i].ParameterType);
		object result = method.Invoke(target, args);
		if (method.ReturnType != typeof(void))
			output.WriteLine("=> " + result);
		StandInLoop.Tick(1f / 30);
	}

	// A field or argument as written: Fsm variables by their Value, objects by scene path, events by name.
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
		if (typeof(NamedVariable).IsAssignableFrom(type))
		{
			object variable = Activator.CreateInstance(type);
			PropertyInfo value = type.GetProperty("Value");
			value.SetValue(variable, Value(text, value.PropertyType));
			return variable;
		}
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	static JSONNode Db(string key)
	{
		MethodInfo get = game.GetType("JsonPlaymaker")?.GetMethod("GetJsonFromKey");
		return get == null ? null : (JSONNode)get.Invoke(null, new object[] { key, fsm.Fsm });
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
		Flatten(Db("/DB/tables/user"), "/DB/tables/user", values);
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
		else if (node != null)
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
