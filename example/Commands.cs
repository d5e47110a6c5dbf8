/*
 * Runs one typed command against the simulated scene and returns a transcript. The transcript
 * holds the echoed line, anything printed to Console while the command ran, the command's own
 * result, and the differences between scene snapshots taken before and after. Do dispatches on the
 * first word, and most commands end by advancing one frame through Engine.Step. Find resolves
 * object names and paths over Engine.Roots, and Comp with reflection in Click and Get reaches
 * component members. Snapshot, Walk and Diff record the active objects and visible text so changes
 * can be reported as lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The typed commands: each runs, then prints itself and what it changed in the scene.
/// </summary>
public static class Commands
{
	/// <summary>
	/// Seconds per simulated step, so "wait 1" runs 50 steps.
	/// </summary>
	const float Frame = 0.02f;
	/// <summary>
	/// Includes non-public and static members; Get combines this with DeclaredOnly and walks base
	/// types itself.
	/// </summary>
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	public static string Run(string line)
	{
		string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		StringBuilder o = new StringBuilder("> " + line.Trim() + "\n");
		// An empty line returns only the echo, without snapshots or steps.
		if (a.Length == 0)
			return o.ToString();
		// The before-snapshot is taken ahead of redirecting output, so its own work is never
		// captured.
		Dictionary<string, string> before = Snapshot();
		System.IO.TextWriter stdout = Console.Out;
		System.IO.StringWriter printed = new System.IO.StringWriter();
		// Output printed during the command goes to a buffer and later appears indented in the
		// transcript; the finally block restores the real console even when the command throws.
		Console.SetOut(printed);
		string r;
		try {
			r = Do(a);
		} catch (Exception e) {
			// Methods called through reflection wrap their exceptions, so the inner one is
			// reported instead.
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			// Plain Exception is what this class throws for its own messages, so those show only
			// the text, as in "  error: no object foo"; other types are prefixed with their name.
			r = "  error: " + (e.GetType() == typeof(Exception) ? "" : e.GetType().Name + ": ") + e.Message + "\n";
		} finally {
			Console.SetOut(stdout);
		}
		foreach (string p in printed.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries))
			o.Append("  " + p.TrimEnd('\r') + "\n");
		o.Append(r);
		// The diff is appended even after an error, so partial changes still show.
		Diff(before, Snapshot(), o);
		return o.ToString();
	}

	static string Do(string[] a)
	{
		switch (a[0]) {
		case "wait":
			// "wait 0.5" gives 0.5 / 0.02 = 25 steps; rounding absorbs float error in the
			// division, and the loop stops early once Engine.quit is set.
			int n = (int)Math.Round(float.Parse(Arg(a, 1), CultureInfo.InvariantCulture) / Frame);
			for (int i = 0; i < n && !Engine.quit; i++)
				Engine.Step(Frame);
			return null;
		case "click":
			// Form is "click OBJECT Component.Method [ARG...]"; every word after the third is
			// joined back into one argument string.
			return Click(Find(Arg(a, 1)), Arg(a, 2), a.Length > 3 ? string.Join(" ", a.Skip(3)) : null);
		case "open":
		case "close":
			// The object is switched on or off directly, then one frame runs.
			Find(Arg(a, 1)).SetActive(a[0] == "open");
			return Step();
		case "press":
		case "release":
			((RCC_UIController)Comp(Find(Arg(a, 1)), "RCC_UIController")).pressing = a[0] == "press";
			return Step();
		case "tap":
			Engine.Tap(new Vector3(float.Parse(Arg(a, 1), CultureInfo.InvariantCulture), float.Parse(Arg(a, 2), CultureInfo.InvariantCulture), 0f));
			return Step();
		case "touch":
			Engine.Contact(Find(Arg(a, 1)), Find(Arg(a, 2)));
			return Step();
		case "show":
			StringBuilder s = new StringBuilder();
			if (a.Length > 1)
				Tree(Find(a[1]).transform, 1, s);
			else
				foreach (GameObject g in Engine.Roots.ToArray())
					Tree(g.transform, 1, s);
			return s.ToString();
		case "get":
			// With a single argument the target is a static member of an engine class; with two it
			// is a member of the object's component.
			return "  = " + Format(a.Length == 2 ? Get(null, a[1]) : Get(Find(Arg(a, 1)), Arg(a, 2))) + "\n";
		case "prefs":
			// Ordinal sorting keeps the listing order stable across runs.
			return string.Concat(PlayerPrefs.All.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => "  " + p.Key + " = " + p.Value + "\n"));
		}
		throw new Exception("unknown command (wait, click, open, close, press, release, tap, touch, show, get, prefs)");
	}

	static string Arg(string[] a, int i)
	{
		if (i >= a.Length)
			throw new Exception("missing argument " + i);
		return a[i];
	}

	static string Step()
	{
		Engine.Step(Frame);
		return null;
	}

	/// <summary>An object by name or path "A/B/C" (each part a descendant of the one before; "B#2" the second B); active ones first.</summary>
	public static GameObject Find(string path)
	{
		// "player" and "bot" name the cars held by the current LevelController and fail when there
		// is no level or no car.
		if (path == "player" || path == "bot") {
			GameObject c = LevelController.instance ? (path == "player" ? LevelController.instance.carGO : LevelController.instance.carGO_bot) : null;
			if (!c)
				throw new Exception("no " + path + " car");
			return c;
		}
		IEnumerable<Transform> found = Engine.Roots.ToArray().Select(r => r.transform);
		bool self = true;
		// The first path part may match a root itself or any descendant; later parts match only
		// strict descendants of the previous matches. Distinct drops nodes reached from several
		// nested matches. For "panelSpeed/cur" only the "cur" under panelSpeed is found.
		foreach (string part in path.Split('/')) {
			string[] p = part.Split('#');
			// "#n" counts from 1 in active-first order, so "t#2" takes the second match; with no
			// "#" all matches are kept and the first one wins. An n beyond the match count leaves
			// the list empty, which ends in "no object".
			found = Pick(found.SelectMany(t => Below(t, self)).Where(t => t.name == p[0]).Distinct().ToList(), p.Length > 1 ? int.Parse(p[1]) : 0);
			self = false;
		}
		Transform go = found.FirstOrDefault();
		if (go == null)
			throw new Exception("no object " + path);
		return go.gameObject;
	}

	static List<Transform> Pick(List<Transform> l, int n)
	{
		// Active matches come first, and order within each group is kept.
		l = l.Where(t => t.gameObject.activeInHierarchy).Concat(l.Where(t => !t.gameObject.activeInHierarchy)).ToList();
		return n == 0 ? l : l.Skip(n - 1).Take(1).ToList();
	}

	/// <summary>
	/// Depth-first, parent before children.
	/// </summary>
	static IEnumerable<Transform> Below(Transform t, bool self)
	{
		if (self)
			yield return t;
		for (int i = 0; i < t.childCount; i++)
			foreach (Transform c in Below(t.GetChild(i), true))
				yield return c;
	}

	/// <summary>
	/// Matches by short or full type name, takes only components on go itself, and returns the
	/// first hit.
	/// </summary>
	static Component Comp(GameObject go, string type)
	{
		foreach (Component c in go.transform.GetComponentsInChildren<Component>())
			if (c.gameObject == go && (c.GetType().Name == type || c.GetType().FullName == type))
				return c;
		throw new Exception(go.name + " has no " + type);
	}

	static string Click(GameObject go, string target, string arg)
	{
		// Target is "Component.Method"; with no dot the owner becomes the empty string and Comp
		// throws.
		int dot = target.LastIndexOf('.');
		Component c = Comp(go, target.Substring(0, Math.Max(dot, 0)));
		string name = target.Substring(dot + 1);
		int count = arg == null ? 0 : 1;
		// Takes the first public instance method with that name and either zero or one parameter,
		// depending on whether an argument was given.
		MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == count);
		if (m == null)
			throw new Exception(c.GetType().Name + " has no public " + name + " with " + count + " parameter(s)");
		// The single argument is converted with invariant culture, so "3" becomes an int and "0.5"
		// a float.
		object[] p = count == 0 ? new object[0] : new object[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
		object r = m.Invoke(c, p);
		Engine.Step(Frame);
		return m.ReturnType == typeof(void) ? null : "  = " + Format(r) + "\n";
	}

	/// <summary>A member of OBJECT's component, or with no OBJECT a static member of an engine class ("RenderSettings.fogEndDistance").</summary>
	static object Get(GameObject go, string target)
	{
		int dot = target.LastIndexOf('.');
		string owner = target.Substring(0, Math.Max(dot, 0));
		Component c = go ? Comp(go, owner) : null;
		Type type = go ? c.GetType() : typeof(GameObject).Assembly.GetType("UnityEngine." + owner);
		string name = target.Substring(dot + 1);
		for (Type t = type; t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
			if (f != null)
				return f.GetValue(c);
			PropertyInfo p = t.GetProperty(name, All | BindingFlags.DeclaredOnly);
			if (p != null)
				return p.GetValue(c);
		}
		throw new Exception((type?.Name ?? owner) + " has no member " + name);
	}

	static string Format(object v)
	{
		// Unity objects are tested before the plain null check because a destroyed object is still
		// a reference yet its bool test is false; it prints as "null".
		if (v is UnityEngine.Object u)
			return u ? u.name : "null";
		if (v == null)
			return "null";
		// Collections print as bracketed lists, with each element formatted recursively.
		if (v is IEnumerable e && !(v is string))
			return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
		// A struct whose ToString returns just its type name is printed field by field as "{a=1,
		// b=2}".
		if (v.GetType().IsValueType && v.ToString() == v.GetType().FullName)
			return "{" + string.Join(", ", v.GetType().GetFields().Select(f => f.Name + "=" + Format(f.GetValue(v)))) + "}";
		return Convert.ToString(v, CultureInfo.InvariantCulture);
	}

	static void Tree(Transform t, int depth, StringBuilder s)
	{
		// Inactive subtrees are skipped entirely; each level indents two more spaces, and an
		// enabled Text adds its quoted text.
		if (!t.gameObject.activeInHierarchy)
			return;
		Text x = t.GetComponent<Text>();
		s.Append(new string(' ', depth * 2) + t.name + (x && x.enabled ? " \"" + x.text + "\"" : "") + "\n");
		for (int i = 0; i < t.childCount; i++)
			Tree(t.GetChild(i), depth + 1, s);
	}

	/// <summary>Scene name, every active object's path, and the text of every active Text.</summary>
	static Dictionary<string, string> Snapshot()
	{
		Dictionary<string, string> d = new Dictionary<string, string>();
		d["scene"] = SceneManager.GetActiveScene().name;
		// Screen size is also recorded, so a resolution change appears as a "~ screen" line.
		d["screen"] = Screen.width + "x" + Screen.height;
		foreach (GameObject g in Engine.Roots.ToArray())
			Walk(g.transform, "", d);
		return d;
	}

	static void Walk(Transform t, string path, Dictionary<string, string> d)
	{
		if (!t.gameObject.activeInHierarchy)
			return;
		path = path + t.name;
		string key = path;
		// A repeated path gets "#2", "#3" and so on in walk order, and its children use that
		// numbered key as their prefix, for example "A/B#2/C".
		for (int n = 2; d.ContainsKey(key); n++)
			key = path + "#" + n;
		Text x = t.GetComponent<Text>();
		// Objects without an enabled Text are stored with a null value, so they show up when added
		// or removed but never as changed.
		d[key] = x && x.enabled ? "\"" + x.text + "\"" : null;
		for (int i = 0; i < t.childCount; i++)
			Walk(t.GetChild(i), key + "/", d);
	}

	static void Diff(Dictionary<string, string> a, Dictionary<string, string> b, StringBuilder o)
	{
		List<string> l = new List<string>();
		// After a scene change the old state is cut down to scene and screen, so the new scene is
		// listed as additions without a removal line for every old object.
		if (a["scene"] != b["scene"])
			a = a.Where(p => p.Key == "scene" || p.Key == "screen").ToDictionary(p => p.Key, p => p.Value);
		foreach (KeyValuePair<string, string> p in b)
			if (!a.ContainsKey(p.Key))
				l.Add("+ " + p.Key + (p.Value != null ? " " + p.Value : ""));
			else if (a[p.Key] != p.Value)
				l.Add("~ " + p.Key + " " + a[p.Key] + " -> " + p.Value);
		foreach (string k in a.Keys)
			if (!b.ContainsKey(k))
				l.Add("- " + k);
		// Additions and changes come first, in new-snapshot order, then removals; output stops at
		// 40 lines, so 55 changes print 40 lines and "... 15 more".
		foreach (string s in l.Take(40))
			o.Append("  " + s + "\n");
		if (l.Count > 40)
			o.Append("  ... " + (l.Count - 40) + " more\n");
	}
}
