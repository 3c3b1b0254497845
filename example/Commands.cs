// The start's commands: what a player's touches and keys do (click, key, mouse), the passing of time
// (wait) and what the screen shows (show). Frames are 1/30 s of game time, paced in real time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    public const float Step = 1f / 30f;
    /// <summary>Set by the quit command.</summary>
    public static bool Quitting;

    static readonly Stopwatch clock = Stopwatch.StartNew();
    static double due;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>Runs one frame and, if it ran ahead of real time, sleeps until its time has come, so that
    /// the servers' answers arrive between frames as in the game.</summary>
    public static void Frame()
    {
        Host.Frame(Step);
        double now = clock.Elapsed.TotalSeconds;
        due = Math.Max(due + Step, now - 0.25);
        if (due > now)
            Thread.Sleep(TimeSpan.FromSeconds(due - now));
    }

    /// <summary>Runs frames for the given seconds of game time.</summary>
    public static void Wait(float seconds)
    {
        for (int n = (int)Math.Round(seconds / Step); n > 0; n--)
            Frame();
    }

    /// <summary>Runs one command line; returns what it prints (empty if nothing).</summary>
    public static string Run(string line)
    {
        string[] w = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#"))
            return "";
        try
        {
            switch (w[0])
            {
                case "click":
                    if (w.Length < 3)
                        break;
                    return Click(w[1], w[2], w.Length > 3 ? w[3] : null);
                case "key":
                    if (w.Length < 2)
                        break;
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                    return "";
                case "mouse":
                    if (w.Length < 3)
                        break;
                    Input.mousePosition = new Vector3(float.Parse(w[1], Inv), float.Parse(w[2], Inv), 0);
                    return "";
                case "wait":
                    Wait(w.Length > 1 ? float.Parse(w[1], Inv) : 1f);
                    return "";
                case "show":
                    return Show();
                case "quit":
                    Quitting = true;
                    return "";
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
        {
            return "error: " + e.Message;
        }
        return "usage: click OBJECT METHOD [ARG] | key KEYCODE | mouse X Y | wait SECONDS | show | quit";
    }

    // ---- click ----

    /// <summary>Calls METHOD with ARG (converted to its parameter type) on the named object's components
    /// (and the object itself, for SetActive); failing a method, sets a field or property of that name.</summary>
    public static string Click(string name, string method, string arg)
    {
        GameObject go = Find(name);
        if (go == null)
            return "error: no object " + name;
        List<object> targets = new List<object>(go.GetComponents<Component>());
        targets.Add(go);
        int called = 0;
        foreach (object target in targets)
        {
            MethodInfo m;
            object[] args;
            if (!FindMethod(target.GetType(), method, arg, out m, out args))
                continue;
            called++;
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Host.Out.WriteLine("exception: " + e.InnerException); }
        }
        if (called > 0)
            return "";
        if (arg != null)
            foreach (object target in targets)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                PropertyInfo p = target.GetType().GetProperty(method, all);
                FieldInfo f = target.GetType().GetField(method, all);
                object v;
                if (p != null && p.CanWrite && Convert(arg, p.PropertyType, out v)) { p.SetValue(target, v); return ""; }
                if (f != null && Convert(arg, f.FieldType, out v)) { f.SetValue(target, v); return ""; }
            }
        return "error: no " + method + (arg == null ? "()" : "(" + arg + ")") + " on " + name;
    }

    static bool FindMethod(Type type, string name, string arg, out MethodInfo found, out object[] args)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            // Most derived first; among overloads, string parameters last (DamageText.OnDamageText).
            IEnumerable<MethodInfo> ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(mi => mi.Name == name)
                .OrderBy(mi => mi.GetParameters().Length > 0 && mi.GetParameters()[0].ParameterType == typeof(string));
            foreach (MethodInfo m in ms)
            {
                ParameterInfo[] ps = m.GetParameters();
                args = new object[ps.Length];
                bool ok = true;
                for (int i = 0; i < ps.Length && ok; i++)
                {
                    if (i == 0 && arg != null)
                        ok = Convert(arg, ps[i].ParameterType, out args[i]);
                    else if (ps[i].HasDefaultValue)
                        args[i] = ps[i].DefaultValue;
                    else
                        ok = false;
                }
                if (ok && (arg == null || ps.Length > 0))
                {
                    found = m;
                    return true;
                }
            }
        }
        found = null;
        args = null;
        return false;
    }

    static bool Convert(string s, Type t, out object v)
    {
        v = null;
        try
        {
            if (t == typeof(string))
                v = s;
            else if (t == typeof(Vector2) || t == typeof(Vector3))
            {
                float[] f = s.Split(',').Select(x => float.Parse(x, Inv)).ToArray();
                v = t == typeof(Vector2) ? (object)new Vector2(f[0], f[1]) : new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
            }
            else if (t.IsEnum)
                v = Enum.Parse(t, s, true);
            else if (t == typeof(bool))
                v = s == "1" || (s != "0" && bool.Parse(s));
            else
                v = System.Convert.ChangeType(s, t, Inv);
            return true;
        }
        catch (Exception) { return false; }
    }

    // ---- object names ----

    /// <summary>Finds an object: "me" (the own player), a unit's serial, NAME or NAME#k (the k-th object
    /// of that name, from 0, counting only top-level ones if any is), or a path as show prints it (A/B#k/C).</summary>
    public static GameObject Find(string name)
    {
        string[] path = name.Split('/');
        GameObject go = FindOne(path[0]);
        for (int i = 1; i < path.Length && go != null; i++)
        {
            string n;
            int k = Index(path[i], out n);
            go = Children(go).Where(c => Bare(c.name) == n).ElementAtOrDefault(Math.Max(k, 0));
        }
        return go;
    }

    static GameObject FindOne(string name)
    {
        BattleManager battle = BattleManager.current;
        int sn;
        if (name == "me")
            return battle != null && battle.myPlayer != null ? battle.myPlayer.gameObject : null;
        if (int.TryParse(name, out sn))
        {
            NetworkObj unit = battle != null ? battle.FindUser(sn) : null;
            return unit != null ? unit.gameObject : null;
        }
        string bare;
        int k = Index(name, out bare);
        List<GameObject> all = Host.Objects.Where(g => Bare(g.name) == bare).ToList();
        if (all.Any(g => g.transform.parent == null))
            all = all.Where(g => g.transform.parent == null).ToList();   // as Label numbers roots
        if (k >= 0)
            return all.ElementAtOrDefault(k);
        return all.FirstOrDefault(g => g.activeInHierarchy) ?? all.FirstOrDefault();
    }

    static int Index(string name, out string bare)
    {
        int hash = name.LastIndexOf('#'), k;
        bare = name;
        if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out k))
            return -1;
        bare = name.Substring(0, hash);
        return k;
    }

    static string Bare(string name)
    {
        return name.EndsWith("(Clone)") ? name.Substring(0, name.Length - 7) : name;
    }

    static IEnumerable<GameObject> Children(GameObject go)
    {
        for (int i = 0; i < go.transform.childCount; i++)
            yield return go.transform.GetChild(i).gameObject;
    }

    /// <summary>The object's name as show prints it and Find reads it: the path from its root, with #k
    /// where siblings share a name; a unit's root is "me" or its serial.</summary>
    public static string Label(GameObject go)
    {
        Transform parent = go.transform.parent;
        NetworkObj unit = parent == null ? go.GetComponent<NetworkObj>() : null;
        if (unit != null && BattleManager.current != null && BattleManager.current.FindUser(unit.GetSN()) == unit)
            return unit == BattleManager.current.myPlayer ? "me" : unit.GetSN().ToString();
        IEnumerable<GameObject> siblings = parent == null ? Host.Objects.Where(g => g.transform.parent == null) : Children(parent.gameObject);
        List<GameObject> same = siblings.Where(g => Bare(g.name) == Bare(go.name)).ToList();
        string name = Bare(go.name) + (same.Count > 1 ? "#" + same.IndexOf(go) : "");
        return parent == null ? name : Label(parent.gameObject) + "/" + name;
    }

    // ---- show ----

    static readonly string[] Types = { "monster", "player", "field", "object" };

    /// <summary>What the screen shows: the scene, each visible text as "object: text", each image that
    /// shows an item's picture as "object: [picture]", and each unit.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("scene ").Append(Scenes.Current).Append('\n');
        foreach (GameObject go in Host.Objects.Where(g => g.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text) && text.color.a > 0.1f)
                sb.Append(Label(go)).Append(": ").Append(text.text.Replace("\n", " | ")).Append('\n');
            Image image = go.GetComponent<Image>();
            if (image != null && image.sprite != null && !string.IsNullOrEmpty(image.sprite.name))
                sb.Append(Label(go)).Append(": [").Append(image.sprite.name).Append("]\n");
        }
        BattleManager battle = BattleManager.current;
        if (battle != null)
            foreach (GameObject go in Host.Objects)
            {
                NetworkObj u = go.GetComponent<NetworkObj>();
                if (u == null || battle.FindUser(u.GetSN()) != u)
                    continue;
                Vector3 p = go.transform.position;
                sb.AppendFormat(Inv, "{0} {1} {2} \"{3}\" lv {4} hp {5}/{6} at {7:0.0},{8:0.0}",
                    u == battle.myPlayer ? "me" : "unit", u.GetSN(), u.ObjType >= 0 && u.ObjType < 4 ? Types[u.ObjType] : "?",
                    u.objstate.UnitName, u.m_Level, u.objstate.GetHP(), u.objstate.maxHp, p.x, p.z);
                if (u == battle.myPlayer)
                {
                    NetworkObj t = u.target != null ? u.target.GetComponent<NetworkObj>() : null;
                    sb.Append(" target ").Append(t != null ? t.GetSN().ToString() : "none");
                }
                sb.Append('\n');
            }
        return sb.ToString().TrimEnd('\n');
    }
}
