// The host: loads scene 0 and turns typed commands (one a line on standard input) into a player's taps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TheNextFlow.UnityPlugins;

public static class Program
{
    const string Help = "commands: send <object> <Method> [arg] | wait <seconds> | key <KeyCode> | drag <object> <dx> <dy> | dialog <button> | screen";
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static void Main()
    {
        Scene.Register();
        Engine.LoadScene(0);
        // The first frame runs the Starts before any tap, as on a device.
        Engine.Frame(Step);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }

    // One command line, as typed.
    public static void Execute(string line)
    {
        UIManager ui = UIManager.Instance;
        Command(line);
        // A tap that loaded scene 0 again: its first frame runs the new Starts, as at start.
        if (UIManager.Instance != ui)
            Engine.Frame(Step);
    }

    static void Command(string line)
    {
        string[] a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#"))
            return;
        switch (a[0])
        {
            case "send" when a.Length >= 3:
                Send(Find(a[1]), a[2], a.Length > 3 ? string.Join(" ", a, 3, a.Length - 3) : null);
                Engine.Frame(Step);
                break;
            case "wait" when a.Length == 2:
                Engine.Run(float.Parse(a[1], Inv));
                break;
            case "key" when a.Length == 2:
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
                Engine.Frame(Step);
                break;
            case "drag" when a.Length == 4:
                Drag(Find(a[1]), float.Parse(a[2], Inv), float.Parse(a[3], Inv));
                break;
            case "dialog" when a.Length == 2:
                MobileNativePopups.Press(a[1]);
                Engine.Frame(Step);
                break;
            case "screen":
                Console.Write(Screen());
                break;
            default:
                Console.WriteLine(Help);
                break;
        }
    }

    static float Step
    {
        get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60); }
    }

    // The live object of that name: an active one first.
    static GameObject Find(string name)
    {
        GameObject any = null;
        foreach (GameObject go in Engine.AllObjects)
        {
            if (go.name != name)
                continue;
            if (go.activeInHierarchy)
                return go;
            if (any == null)
                any = go;
        }
        if (any == null)
            throw new Exception("no object " + name);
        return any;
    }

    static void Send(GameObject go, string method, string arg)
    {
        // A button can also switch an object on or off directly.
        if (method == "SetActive" && arg != null)
        {
            go.SetActive(bool.Parse(arg));
            return;
        }
        if (arg == null)
        {
            go.SendMessage(method);
            return;
        }
        foreach (Component c in go.GetComponents<Component>())
        {
            foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                ParameterInfo[] p = m.GetParameters();
                if (m.Name == method && p.Length == 1)
                {
                    go.SendMessage(method, Convert(arg, p[0].ParameterType));
                    return;
                }
            }
        }
        throw new Exception(go.name + " has no " + method + "(arg)");
    }

    static object Convert(string s, Type t)
    {
        if (t.IsEnum)
            return Enum.Parse(t, s, true);
        if (t == typeof(string))
            return s;
        return System.Convert.ChangeType(s, t, Inv);
    }

    static Vector2 ScreenPos(Transform t)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(t.position);
        return new Vector2(p.x, p.y);
    }

    // Pointer down at the object, a drag in five steps by (dx, dy) pixels, then up; a frame between steps.
    static void Drag(GameObject go, float dx, float dy)
    {
        Vector2 start = ScreenPos(go.transform);
        Vector2 step = new Vector2(dx / 5f, dy / 5f);
        PointerEventData e = new PointerEventData(null);
        e.position = start;
        e.delta = Vector2.zero;
        foreach (IPointerDownHandler h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(e);
        Engine.Frame(Step);
        foreach (IBeginDragHandler h in go.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(e);
        for (int i = 1; i <= 5; i++)
        {
            e.delta = step;
            e.position = start + step * i;
            foreach (IDragHandler h in go.GetComponents<IDragHandler>()) h.OnDrag(e);
            Engine.Frame(Step);
        }
        e.delta = Vector2.zero;
        foreach (IEndDragHandler h in go.GetComponents<IEndDragHandler>()) h.OnEndDrag(e);
        foreach (IPointerUpHandler h in go.GetComponents<IPointerUpHandler>()) h.OnPointerUp(e);
        Engine.Frame(Step);
    }

    // What a player would see: the visible UI, the camera and the battle line.
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null)
            Print(canvas.transform, 0, sb);
        // What the camera shows outside the UI: the planet's turn, the background, and the live objects of the battle by kind.
        GameManager gm = GameManager.Instance;
        Planet planet = gm.myPlanet;
        BackGroundLoop bg = Find("BackGroundLoop").GetComponent<BackGroundLoop>();
        sb.AppendFormat(Inv, "planet angle {0:0.#}  background x {1:0.#} {2:0.#} {3:0.#}\n", planet.transform.eulerAngles.z,
            bg.obj01.position.x, bg.obj02.position.x, bg.obj03.position.x);
        Transform pools = Find("ObjectPoolManager").transform;
        SortedDictionary<string, int> live = new SortedDictionary<string, int>();
        int enemies = 0;
        foreach (GameObject go in Engine.AllObjects)
        {
            if (!go.activeInHierarchy)
                continue;
            Enemy en = go.GetComponent<Enemy>();
            string kind = go.name.Replace("(Clone)", "");
            if (en != null && !go.GetComponent<EnemyHealth>().isPreview)
            {
                kind = en.myEnemyType.ToString();
                enemies++;
            }
            else if (en != null || (go.transform.parent != pools && kind != "CoinEffect" && kind != "spawnPos" && kind != "Moon"))
                continue;
            int n;
            live[kind] = live.TryGetValue(kind, out n) ? n + 1 : 1;
        }
        List<string> shown = new List<string>();
        foreach (KeyValuePair<string, int> k in live)
            shown.Add(k.Key + " " + k.Value);
        if (Ads.AdService.BannerVisible)
            shown.Add("banner");
        if (shown.Count > 0)
            sb.Append(string.Join("  ", shown)).Append('\n');
        if (PlayerInfo.Instance != null && UIManager.Instance != null && Scene.InShop())
        {
            Transform w = GameManager.Instance.myPlanet.weaponTrans;
            for (int i = 0; i < w.childCount; i++)
            {
                Vector2 p = ScreenPos(w.GetChild(i));
                sb.AppendFormat(Inv, "slot {0} at ({1:F0},{2:F0}) {3}\n", i, p.x, p.y, PlayerInfo.Instance.myData.turrets[i]);
            }
        }
        Camera cam = Camera.main;
        sb.AppendFormat(Inv, "camera {0:0.##} {1:0.##} {2:0.##}\n", cam.transform.position.x, cam.transform.position.y, cam.orthographicSize);
        sb.AppendFormat(Inv, "wave {0}  hp {1:0}/{2:0}  enemies {3}  score {4}  coin {5}\n", (int)gm.WaveNum, Scene.PlanetHp(planet), planet.planetMaxHp,
            enemies, (int)PlayerInfo.Instance.score, ((decimal)PlayerInfo.Instance.myData.coin).ToString("0", Inv));
        return sb.ToString();
    }

    static string Colour(Color c)
    {
        return string.Format(Inv, " color({0:0.##},{1:0.##},{2:0.##},{3:0.##})", c.r, c.g, c.b, c.a);
    }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        GameObject go = t.gameObject;
        if (!go.activeSelf)
            return;
        CanvasGroup g = go.GetComponent<CanvasGroup>();
        if (g != null && g.alpha <= 0f)
            return;
        sb.Append(' ', depth * 2).Append(go.name);
        Text text = go.GetComponent<Text>();
        if (text != null)
            sb.Append(" \"").Append(text.text).Append('"');
        if (text != null && text.color != Color.white)
            sb.Append(Colour(text.color));
        Button b = go.GetComponent<Button>();
        if (b != null && !b.enabled)
            sb.Append(" (disabled)");
        Image img = go.GetComponent<Image>();
        if (img != null && img.color != Color.white)
            sb.Append(Colour(img.color));
        if (go.GetComponent<ScrollObject>() != null)
        {
            Vector2 p = ScreenPos(t);
            sb.AppendFormat(Inv, " at ({0:F0},{1:F0})", p.x, p.y);
        }
        sb.Append('\n');
        for (int i = 0; i < t.childCount; i++)
            Print(t.GetChild(i), depth + 1, sb);
    }
}
