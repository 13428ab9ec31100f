// The start: plays Unity's part, headless. It registers the scenes (the build settings), loads
// Main_level and runs the frame loop, reading typed commands from standard input:
//   tap NAME            pointer down, up and click on the active object NAME, as a finger does
//   axis NAME VALUE     sets a joystick axis (Horizontal, Vertical, Horizontal2)
//   frames N            runs N frames (1/60 s each)
//   print NAME          the object's active state, position, components' public fields and texts
//   scene               the active scene and its active buttons (off: not interactable)
//   quit                ends the game (as does the end of input)
// With --paced, frames keep to the clock (60 a second), for play and for two linked copies.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using CnControls;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
	public static bool Paced;

	public static void Main(string[] args)
	{
		Paced = args.Contains("--paced");
		Boot();
		Console.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		for (string line; !Engine.QuitRequested && (line = Console.ReadLine()) != null;)
			Console.Write(Run(line));
		if (!Engine.QuitRequested)
			Application.Quit();
	}

	// A fresh start of the game: the scenes of the build settings, then the first one.
	public static void Boot()
	{
		Engine.Reset();
		World.DefineLayers();
		Scenes.Register();
		Engine.LoadFirstScene();
	}

	public static void Frames(int count)
	{
		var clock = Stopwatch.StartNew();
		for (int i = 0; i < count && !Engine.QuitRequested; i++)
		{
			Engine.Frame();
			if (Paced)
			{
				int wait = (int)((i + 1) * 1000 / 60 - clock.ElapsedMilliseconds);
				if (wait > 0)
					System.Threading.Thread.Sleep(wait);
			}
		}
	}

	public static void Pointer(GameObject go, EventTriggerType type)
	{
		EventTrigger trigger = go.GetComponent<EventTrigger>();
		if (trigger != null)
			foreach (EventTrigger.Entry entry in trigger.triggers.Where(e => e.eventID == type).ToList())
				entry.callback.Invoke(new BaseEventData());
	}

	public static string Run(string line)
	{
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return "";
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "tap":
				return Tap(arg);
			case "axis":
				string[] axis = arg.Split(' ');
				if (axis.Length < 2 || !float.TryParse(axis[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float value))
					return "usage: axis NAME VALUE\n";
				CnInputManager.SetAxis(axis[0], value);
				return "";
			case "frames":
				if (!int.TryParse(arg, out int count))
					return "usage: frames N\n";
				Frames(count);
				return "";
			case "print":
				return Print(arg);
			case "scene":
				return "scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "\nbuttons:" +
					string.Concat(Engine.LiveObjects().Where(g => g.activeInHierarchy && g.GetComponent<Button>() != null)
						.Select(g => " " + g.name + (g.GetComponent<Button>().interactable ? "" : "(off)"))) + "\n";
			case "quit":
				Application.Quit();
				return "";
			default:
				return "unknown command: " + words[0] + "\n";
		}
	}

	static string Tap(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
			return "no active object " + name + "\n";
		Pointer(go, EventTriggerType.PointerDown);
		Pointer(go, EventTriggerType.PointerUp);
		Button button = go.GetComponent<Button>();
		if (button == null || !button.enabled)
			return "";
		if (!button.interactable)
			return name + " is off\n";
		button.onClick.Invoke();
		return "";
	}

	static string Show(object value)
	{
		switch (value)
		{
			case null:
				return "null";
			case UnityEngine.Object o:
				return o ? o.name : "null";
			case string s:
				return "\"" + s + "\"";
			case IList list:
				var items = list.Cast<object>().Take(30).Select(Show).ToList();
				return "[" + string.Join(", ", items) + (list.Count > 30 ? ", …" : "") + "]";
			case float f:
				return f.ToString(System.Globalization.CultureInfo.InvariantCulture);
			case UnityEngine.Events.UnityEventBase:
				return "(listeners)";
			case object o when o.GetType().Assembly == typeof(GeneralScr).Assembly:
				return "{" + string.Join(" ", o.GetType().GetFields().Select(f => f.Name + "=" + Show(f.GetValue(o)))) + "}";
			default:
				return value.ToString();
		}
	}

	public static string Print(string name)
	{
		GameObject go = Engine.LiveObjects().LastOrDefault(g => g.name == name);
		if (go == null)
			return "no object " + name + "\n";
		var text = new StringBuilder();
		text.AppendLine($"{go.name} active={go.activeInHierarchy} tag={go.tag} pos={go.transform.position}");
		foreach (Component c in go.GetComponents<Component>())
		{
			text.Append("  " + c.GetType().Name + ":");
			for (Type t = c.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					text.Append(" " + f.Name + "=" + Show(f.GetValue(c)));
			if (c is Spine.Unity.SkeletonAnimation)
				text.Append(" anim=" + UniScrs.GetAnimName(go) + " skin=" + UniScrs.GetSkin(go) + " flipX=" + UniScrs.GetAnimFlipX(go));
			if (c is Behaviour b && !b.enabled)
				text.Append(" enabled=False");
			text.AppendLine();
		}
		if (go.transform.childCount > 0)
			text.AppendLine("  children: " + string.Join(", ", Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject.name)));
		return text.ToString();
	}
}
