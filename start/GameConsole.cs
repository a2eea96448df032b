// The typed console: one command a line, each case below; Debug.Log lines print as the frames run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Splits a line into words and dispatches on the first; bad input prints one error line and the
/// console keeps reading.
/// </summary>
public static class GameConsole
{
    // Returns false when the console should end.
    public static bool Execute(string line)
    {
        List<string> a = Split(line);
        // Blank lines and lines whose first word starts with # do nothing.
        if (a.Count == 0 || a[0].StartsWith("#")) return true;
        // ConsoleError comes from missing arguments or objects, FormatException from number
        // parsing, ArgumentException from Enum.Parse and the like; any other exception is not
        // caught here.
        try
        {
            switch (a[0])
            {
                case "frames": Engine.Frames(Int(a, 1)); break;
                // Parsed with the invariant culture, so a fraction is written with a dot, as in
                // wait 0.5.
                case "wait": Engine.Seconds(float.Parse(Arg(a, 1), CultureInfo.InvariantCulture)); break;
                // The optional count after the key name defaults to 1, as the one after the axis
                // value does.
                case "key": Input.Hold(Arg(a, 1), a.Count > 2 ? Int(a, 2) : 1); break;
                case "axis": Input.SetAxis(Arg(a, 1), float.Parse(Arg(a, 2), CultureInfo.InvariantCulture), a.Count > 3 ? Int(a, 3) : 1); break;
                case "show": Show(Arg(a, 1)); break;
                case "call": Call(a); break;
                // Words after the path are rejoined with single spaces, so runs of unquoted spaces
                // collapse to one; with no text words the typed text is empty.
                case "type": UnityEngine.UI.UiConsole.Type(Path(Arg(a, 1)), string.Join(" ", a.GetRange(2, a.Count - 2))); break;
                case "click": UnityEngine.UI.UiConsole.Click(Path(Arg(a, 1))); break;
                case "ui": foreach (string s in UnityEngine.UI.UiConsole.List()) Console.WriteLine(s); break;
                // OpenRoom's result picks the message; the player limit defaults to 10.
                case "room": Console.WriteLine(PhotonNetwork.OpenRoom(Arg(a, 1), a.Count > 2 ? Int(a, 2) : 10) ? "room " + a[1] + " opened" : "error: room " + a[1] + " exists"); break;
                // Returning false ends Program's read loop.
                case "quit": return false;
                default: Console.WriteLine("error: unknown command '" + a[0] + "'"); break;
            }
        }
        catch (ConsoleError e) { Console.WriteLine("error: " + e.Message); }
        catch (FormatException e) { Console.WriteLine("error: " + e.Message); }
        catch (ArgumentException e) { Console.WriteLine("error: " + e.Message); }
        return true;
    }

    // Names from the scene root down, '/'-separated; inactive objects are found too.
    public static GameObject FindPath(string path)
    {
        // The first name may carry #N to pick among roots of that name, counted in Engine.Objects
        // order.
        string[] names = path.Split('/');
        int root = 0, rootN;
        string rootName = Nth(names[0], out rootN);
        foreach (GameObject go in Engine.Objects())
        {
            // A root counts toward N only once its name matches; with the default N of 1, if the
            // rest of the path fails under the first UI root, the second UI root is tried, and so
            // on.
            if (go.transform.parent != null || go.name != rootName || ++root < rootN) continue;
            Transform t = go.transform;
            for (int i = 1; i < names.Length && t != null; i++)
            {
                int n;
                string name = Nth(names[i], out n);
                // N outside 1 to the number of same-named children sets t to null, which ends the
                // walk under this root.
                List<Transform> same = t.children.FindAll(c => c.name == name);
                t = n >= 1 && n <= same.Count ? same[n - 1] : null;
            }
            if (t != null) return t.gameObject;
        }
        return null;
    }

    // NAME#N is the Nth object of that name among its siblings, for rows made from one prefab and for bots.
    static string Nth(string name, out int n)
    {
        // Row#3 gives Row and 3; Row#x or a name without # keeps the whole name and 1.
        int hash = name.LastIndexOf('#');
        if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out n)) { n = 1; return name; }
        return name.Substring(0, hash);
    }

    sealed class ConsoleError : Exception
    {
        public ConsoleError(string message) : base(message) { }
    }

    static string Arg(List<string> a, int i)
    {
        // a[0] exists here because Execute returns early on an empty line.
        if (i >= a.Count) throw new ConsoleError("'" + a[0] + "' needs more arguments");
        return a[i];
    }

    static int Int(List<string> a, int i) { return int.Parse(Arg(a, i), CultureInfo.InvariantCulture); }

    static GameObject Path(string path)
    {
        GameObject go = FindPath(path);
        if (go == null) throw new ConsoleError("no object at '" + path + "'");
        return go;
    }

    // Words split on spaces; "double quotes" keep spaces in one word.
    static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder w = null;
        bool quoted = false;
        foreach (char c in line.Trim())
        {
            // Only the space character separates words; tabs stay inside a word.
            if (c == ' ' && !quoted)
            {
                if (w != null) words.Add(w.ToString());
                w = null;
                continue;
            }
            // A quote toggles quoting and is dropped, so a"b c"d is the single word ab cd; w is
            // created before that test, so "" gives one empty word.
            w = w ?? new StringBuilder();
            if (c == '"') quoted = !quoted;
            else w.Append(c);
        }
        if (w != null) words.Add(w.ToString());
        return words;
    }

    static void Show(string path)
    {
        GameObject go = Path(path);
        Console.WriteLine(path + " activeSelf=" + go.activeSelf + " activeInHierarchy=" + go.activeInHierarchy + " position=" + go.transform.position);
        foreach (Component c in go.GetComponents<Component>())
        {
            StringBuilder sb = new StringBuilder("  " + c.GetType().Name);
            // Climbs from the component's type up to, but not into, the Unity base classes;
            // DeclaredOnly lists each class's own fields once, so inherited fields of game classes
            // appear too.
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Public fields and non-public ones marked SerializeField are printed, each as
                // name=value.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        sb.Append(" " + f.Name + "=" + Format(f.GetValue(c)));
            }
            Console.WriteLine(sb);
        }
    }

    static string Format(object v)
    {
        // Unity objects print their name, and a destroyed one prints null because it fails the
        // bool test.
        if (v is Object o) return o ? o.name : "null";
        if (v == null) return "null";
        // Strings are enumerable, so they are kept out of the collection case; other collections
        // print as [a, b], each item formatted the same way, so nested lists nest brackets.
        if (v is string || !(v is IEnumerable items)) return Convert.ToString(v, CultureInfo.InvariantCulture);
        List<string> parts = new List<string>();
        foreach (object item in items) parts.Add(Format(item));
        return "[" + string.Join(", ", parts) + "]";
    }

    static void Call(List<string> a)
    {
        GameObject go = Path(Arg(a, 1));
        string[] target = Arg(a, 2).Split('.');
        if (target.Length != 2) throw new ConsoleError("expected COMPONENT.METHOD");
        // Matches the short or the full type name; when several components match, the first one
        // found is used.
        Component comp = Array.Find(go.GetComponents<Component>(), c => c.GetType().Name == target[0] || c.GetType().FullName == target[0]);
        if (comp == null) throw new ConsoleError("no " + target[0] + " on '" + a[1] + "'");
        int argc = a.Count - 3;
        // Overloads are told apart only by parameter count; of two public overloads with the same
        // count, whichever GetMethods lists first is called.
        MethodInfo m = Array.Find(comp.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public), x => x.Name == target[1] && x.GetParameters().Length == argc);
        if (m == null) throw new ConsoleError("no public " + target[1] + " taking " + argc + " arguments on " + target[0]);
        ParameterInfo[] ps = m.GetParameters();
        object[] args = new object[argc];
        for (int i = 0; i < argc; i++)
        {
            Type p = ps[i].ParameterType;
            // Enum arguments parse by name, ignoring case; others go through Convert.ChangeType
            // with the invariant culture, so each parameter needs a type that Convert can make
            // from a string.
            args[i] = p.IsEnum ? Enum.Parse(p, a[i + 3], true) : Convert.ChangeType(a[i + 3], p, CultureInfo.InvariantCulture);
        }
        try
        {
            // A non-void result prints after an arrow; an exception thrown inside the method is
            // logged through Debug.LogException with its inner exception, not printed as an error
            // line.
            object result = m.Invoke(comp, args);
            if (m.ReturnType != typeof(void)) Console.WriteLine("-> " + Format(result));
        }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }
}
