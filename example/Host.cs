// The host: Unity's part of running the game. It loads a level (Splash unless named), reads commands from
// standard input, one a line, runs frames and prints the screen after each command.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Prints the first screen, then runs each input line as a command and prints the screen again.
    /// A command that throws, such as one with a missing argument or an unknown name, only prints
    /// "Error: " and its message, and the loop goes on. The loop stops when input ends or a frame
    /// sets Engine.quit, as Application.Quit does.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(args);
        Console.Write(Show());
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
            }
            Console.Write(Show());
        }
    }

    /// <summary>
    /// Register runs before Reset because Reset clears the scene but not Engine.levels. A flag's
    /// value is the argument after it, and the level is the first argument that begins with a
    /// letter. For "-screen-width 480 Track1", the flag and the number are passed over, and Track1
    /// loads at 480 by 768.
    /// </summary>
    public static void Start(params string[] args)
    {
        Levels.Register();
        Engine.Reset();
        int i = Array.IndexOf(args, "-screen-width");
        Screen.width = i >= 0 ? int.Parse(args[i + 1]) : 1024;
        i = Array.IndexOf(args, "-screen-height");
        Screen.height = i >= 0 ? int.Parse(args[i + 1]) : 768;
        Engine.Load(args.FirstOrDefault(a => char.IsLetter(a[0])) ?? "Splash");
    }

    /// <summary>
    /// Every command but wait sets up its effect and then runs exactly one frame, so that frame
    /// sees the input it set, and Input.EndFrame clears it afterwards. wait turns seconds into
    /// frames at the fixed deltaTime of 1/30: "wait 2" runs round(2 × 30) = 60 frames, and "wait
    /// 0.01" rounds to none.
    /// </summary>
    public static void Command(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        switch (w[0])
        {
            case "wait": Frames((int)Math.Round(Number(w[1]) / Time.deltaTime)); return;
            // mouseUp is set after the messages, so GetMouseButtonUp(0) is true during the one
            // frame this command then runs.
            case "click": Send(w[1], "OnMouseDown", "OnMouseUp"); Input.mouseUp = true; break;
            case "hover": Send(w[1], "OnMouseEnter"); break;
            case "leave": Send(w[1], "OnMouseExit"); break;
            case "press": Send(w[1], "OnMouseDown"); break;
            case "release": Send(w[1], "OnMouseUp"); break;
            case "touch":
                // Any phase word other than began gives Ended.
                Input.touches = new[] { new Touch { position = new Vector2(Number(w[1]), Number(w[2])), phase = w[3] == "began" ? TouchPhase.Began : TouchPhase.Ended } };
                break;
            case "key": Input.keys.Add(Enum.Parse<KeyCode>(w[1])); break;
            case "button": Input.buttons.Add(w[1]); break;
            // Axes are not cleared at the end of a frame, so the value holds until another axis
            // command changes it.
            case "axis": Input.axes[w[1]] = Number(w[2]); break;
            case "move":
                // With three numbers the object goes to that point; with a name it goes to that
                // object's position.
                Find(w[1]).transform.position = w.Length > 3 ? new Vector3(Number(w[2]), Number(w[3]), Number(w[4])) : Find(w[2]).transform.position;
                break;
            case "push":
                GameObject car = Find(w[1]);
                car.rigidbody.velocity = car.transform.forward * Number(w[2]);
                break;
            default: throw new ArgumentException("unknown command " + w[0]);
        }
        Frames(1);
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.quit; i++) Engine.Step();
    }

    // a name, or else a tag: the last object that has it
    public static GameObject Find(string name) => GameObject.Find(name)
        ?? Engine.Scene.LastOrDefault(g => g.tag == name)
        ?? throw new ArgumentException("no " + name);

    static void Send(string name, params string[] messages)
    {
        GameObject g = Find(name);
        foreach (string m in messages) g.SendMessage(m, null, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Writes one header line with the level name. Then, for each active non-prefab object, it adds
    /// a line for an enabled GUIText and one for an enabled GUITexture. For a Player or Enemy car
    /// with a Rigidbody, it adds a line with position, heading, speed and front-left wheel.
    /// </summary>
    public static string Show()
    {
        var s = new StringBuilder("== " + Engine.level + "\n");
        foreach (var g in Engine.Scene)
        {
            if (g.GetComponent(typeof(GUIText)) is GUIText t && t.enabled)
                s.Append(g.name + ": " + t.text + (t.font ? " [" + t.font.name + "]" : "") + "\n");
            if (g.guiTexture is GUITexture x && x.enabled)
                s.Append($"{g.name} [{(x.texture ? x.texture.name : "")}] inset ({x.pixelInset.x}, {x.pixelInset.y}, {x.pixelInset.width}, {x.pixelInset.height})\n");
            if ((g.tag == "Player" || g.tag == "Enemy") && g.rigidbody)
            {
                // Cars are expected to have a WheelColliders/FL child, as Levels.Car builds them.
                var wheel = g.transform.Find("WheelColliders/FL").GetComponent(typeof(WheelCollider)) as WheelCollider;
                s.Append($"{g.name} {g.tag} at {g.transform.position} heading {g.transform.rotation.eulerAngles.y:F0} speed {g.rigidbody.velocity.magnitude:F1} steer {wheel.steerAngle:F1} torque {wheel.motorTorque:F1}\n");
            }
        }
        return s.ToString();
    }
}
