// The start: does the engine's part of loading each scene, then plays the commands on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	private static readonly Dictionary<string, char> signs = new Dictionary<string, char>
	{
		{ "gridSurface", '#' }, { "gridFlag", 'F' }, { "gridMine", '*' }, { "gridRight", 'V' }, { "gridWrong", 'X' }, { "gridBottom0", '.' }
	};

	public static void Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Start(args.Length > 0 ? args[0] : "data", Build);
		new GameObject("UmengManager").AddComponent<UmengManager>();
		Engine.Load("MenuScene");
		Engine.Frame();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			Run(line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries));
			Engine.Frame();
		}
		Application.Quit();
	}

	// Builds a scene as the engine loads it: one object per field of its script, named after the field.
	private static void Build(string scene)
	{
		GridManager gridManager = scene == "GameScene" ? new GameObject("GridManager").AddComponent<GridManager>() : null;
		Component script = new GameObject(scene).AddComponent(typeof(MenuScene).Assembly.GetType(scene));
		if (gridManager != null)
		{
			gridManager.gameObject.AddComponent<GridLayoutGroup>();
			gridManager.gameScene = (GameScene)script;
			Wire(gridManager);
			((GameScene)script).gridManager = gridManager;
		}
		Wire(script);
		if (script is GameScene game)
		{
			game.funcBtn.gameObject.AddComponent<Gesture>();
		}
		foreach (FieldInfo field in script.GetType().GetFields().Where(field => field.FieldType == typeof(Slider)))
		{
			Slider slider = (Slider)field.GetValue(script);
			slider.wholeNumbers = true;
			slider.maxValue = field.Name != "levelSlider" ? 30 : scene == "RankScene" ? 2 : 3;
		}
	}

	private static void Wire(Component script)
	{
		foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
		{
			if (field.GetValue(script) == null && typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType.GetElementType() ?? field.FieldType))
			{
				field.SetValue(script, Make(field.FieldType, field.Name));
			}
		}
	}

	private static object Make(Type type, string name)
	{
		if (type == typeof(Sprite))
		{
			return new Sprite { name = name };
		}
		if (type == typeof(Sprite[]))
		{
			return Enumerable.Range(0, 9).Select(i => new Sprite { name = name + i }).ToArray();
		}
		GameObject obj = new GameObject(name);
		if (name.EndsWith("Pfb"))
		{
			Engine.Prefab(obj);
		}
		if (type == typeof(GameObject) || type == typeof(Transform))
		{
			return type == typeof(Transform) ? obj.transform : obj;
		}
		if (type == typeof(Grid))
		{
			Grid grid = obj.AddComponent<Grid>();
			grid.img = obj.AddComponent<Image>();
			grid.gesture = obj.AddComponent<Gesture>();
			return grid;
		}
		return obj.AddComponent(type);
	}

	private static GameObject Find(string name)
	{
		return Engine.Objects.LastOrDefault(obj => obj.name == name);
	}

	private static void Run(string[] words)
	{
		string command = words.Length > 0 ? words[0] : "";
		GameObject target = words.Length > 1 ? Find(words[1]) : null;
		if (command == "back")
		{
			Engine.Back();
		}
		else if (command == "show")
		{
			Show();
		}
		else if (command == "pause" || command == "resume")
		{
			Engine.Pause(command == "pause");
		}
		else if (command == "wait" && words.Length == 2 && float.TryParse(words[1], out float seconds))
		{
			Frames(seconds);
		}
		else if (!new[] { "click", "hold", "dblclick", "twopoint", "slide", "send" }.Contains(command) || words.Length < 2)
		{
			Console.WriteLine("unknown command: " + string.Join(" ", words));
		}
		else if (target == null)
		{
			Console.WriteLine("not on the screen: " + words[1]);
		}
		else if (command == "send")
		{
			string[] rest = words.Length > 2 ? words[2].Split(' ', 2) : new string[0];
			target.SendMessage(rest.FirstOrDefault() ?? "", rest.Length > 1 ? rest[1] : "");
		}
		else if (command == "slide")
		{
			Slider slider = target.GetComponent<Slider>();
			if (slider == null || !slider.interactable || words.Length < 3 || !float.TryParse(words[2], out float value))
			{
				Console.WriteLine("cannot slide: " + string.Join(" ", words.Skip(1)));
			}
			else
			{
				Engine.Log(() => slider.value = value);
			}
		}
		else
		{
			Engine.touches = command == "twopoint" ? 2 : 0;
			Engine.PointerDown(target);
			Frames(command == "hold" ? 0.5f : 0);
			Engine.PointerUp(target);
			Engine.touches = 0;
			if (command == "dblclick")
			{
				Frames(0.1f);
				Engine.PointerDown(target);
				Engine.PointerUp(target);
			}
		}
	}

	private static void Frames(float seconds)
	{
		for (int frame = (int)Math.Round(seconds / Engine.FRAME); frame > 0; frame--)
		{
			Engine.Frame();
		}
	}

	// Prints what the screen shows: texts, toggles, sliders, buttons, then the board.
	private static void Show()
	{
		Console.WriteLine("screen: " + Engine.activeScene);
		List<Grid> cells = new List<Grid>();
		foreach (GameObject obj in Engine.Objects)
		{
			Grid cell = obj.GetComponent<Grid>();
			Text text = obj.GetComponent<Text>();
			Toggle toggle = obj.GetComponent<Toggle>();
			Slider slider = obj.GetComponent<Slider>();
			Selectable selectable = obj.GetComponent<Selectable>();
			string locked = selectable != null && !selectable.interactable ? " (locked)" : "";
			if (cell != null)
			{
				cells.Add(cell);
			}
			else if (text != null)
			{
				Console.WriteLine(obj.name + ": " + text.text);
			}
			else if (toggle != null)
			{
				Console.WriteLine(obj.name + ": " + (toggle.isOn ? "on" : "off") + locked);
			}
			else if (slider != null)
			{
				Console.WriteLine(obj.name + ": " + slider.value + " of " + slider.minValue + "-" + slider.maxValue + locked);
			}
			else if (obj.GetComponent<Button>() != null)
			{
				Console.WriteLine(obj.name + ": button" + locked);
			}
		}
		foreach (IGrouping<int, Grid> row in cells.GroupBy(cell => cell.row))
		{
			Console.WriteLine("board: " + string.Concat(row.Select(Sign)));
		}
		GridManager gridManager = Find("GridManager")?.GetComponent<GridManager>();
		if (gridManager != null)
		{
			Transform bubble = gridManager.bubbleImg.transform.parent;
			Vector2 scroll = gridManager.scrollRect.normalizedPosition;
			Console.WriteLine("bubble: " + (bubble ? bubble.name : "none"));
			Console.WriteLine("scroll: " + scroll.x.ToString("0.00") + " " + scroll.y.ToString("0.00"));
		}
	}

	private static char Sign(Grid cell)
	{
		string sprite = cell.img.sprite.name;
		return signs.TryGetValue(sprite, out char sign) ? sign : sprite[sprite.Length - 1];
	}
}
