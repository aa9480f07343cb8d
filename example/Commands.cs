// The typed commands: what a player taps, types or presses, and what the platform sends.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BestHTTP.SocketIO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// call, set, key, focus, pause and server run one frame through Frame before replying. Any
/// exception inside the dispatch, a missing argument included, comes back as an "error:" line.
/// </summary>
public static class Commands
{
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Invariant-culture parsing makes "0.5" mean half a second on any machine.
                    EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    return "waited " + words[1] + "s, game time " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + "s";
                case "call":
                    return Frame(Call(words[1], words.Skip(2).ToArray()));
                case "set":
                    // The value is the rest of the line, rejoined with single spaces and stripped
                    // of its outer quotes, so set A.b "two  words" stores two words.
                    return Frame(Set(words[1], string.Join(" ", words.Skip(2)).Trim('"')));
                case "key":
                    // KeyCode names are matched exactly, such as Escape; any other name throws and
                    // is reported as an error.
                    EngineHost.PressKey(Enum.Parse<KeyCode>(words[1]));
                    return Frame("pressed " + words[1]);
                case "focus":
                    EngineHost.Focus(bool.Parse(words[1]));
                    return Frame("focus " + words[1]);
                case "pause":
                    EngineHost.Pause(bool.Parse(words[1]));
                    return Frame("pause " + words[1]);
                case "show":
                    return "scene " + EngineHost.SceneName + "\n" + EngineHost.Describe();
                case "server":
                    bool hasSubcommand = words[1] == "ack" || words[1] == "join";
                    // The capped split keeps the inner spaces of the last piece, so server join
                    // welcome {"a": 1} gives the JSON whole as the fourth piece. server ack create
                    // gives only three pieces, so json stays empty and the reply says no error.
                    string[] parts = line.Trim().Split(' ', hasSubcommand ? 4 : 3, StringSplitOptions.RemoveEmptyEntries);
                    string json = parts.Length == (hasSubcommand ? 4 : 3) ? parts[parts.Length - 1].Trim() : "";
                    if (words[1] == "join")
                    {
                        GameServer.Join(parts[2], json);
                        return Frame("server sends " + parts[2] + " to the next socket that joins a room");
                    }
                    if (hasSubcommand)
                    {
                        GameServer.Ack(parts[2], json);
                        return Frame("server acks the next " + parts[2] + " with " + (json.Length > 0 ? json : "no error"));
                    }
                    int sockets = GameServer.Send(parts[1], json);
                    return Frame("server sent " + parts[1] + " to " + sockets + " socket(s)");
                case "quit":
                    EngineHost.Quit();
                    return "quit";
            }
            return "error: unknown command " + words[0];
        }
        catch (Exception e)
        {
            // Invoke wraps an exception thrown by the called method in TargetInvocationException,
            // so the inner exception is shown instead.
            return "error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message;
        }
    }

    /// <summary>
    /// Runs one engine frame so the action takes effect before the reply is printed, then returns
    /// the text unchanged.
    /// </summary>
    static string Frame(string done)
    {
        EngineHost.Frame();
        return done;
    }

    /// <summary>
    /// Splits the target at its last dot, so Canvas/Button[1].Select uses Find to get the second
    /// Button on objects named Canvas and then calls its Select. A target with no dot is reported
    /// as an error.
    /// </summary>
    static string Call(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        Component component = Find(target.Substring(0, dot));
        string name = target.Substring(dot + 1);
        // Overloads are told apart only by their argument count.
        MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
        if (method == null)
        {
            return "error: " + component.GetType().Name + " has no public method " + name + " taking " + args.Length + " argument(s)";
        }
        // Each string argument is converted with Convert.ChangeType under the invariant culture,
        // so types such as int, float and bool work and others are reported as errors.
        object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        object result = method.Invoke(component, values);
        return "called " + target + (method.ReturnType == typeof(void) ? "" : " = " + result);
    }

    /// <summary>
    /// The first segment goes to Find, and each later segment names a field, public or not, of the
    /// value reached so far. Only the last value is assigned.
    /// </summary>
    static string Set(string target, string value)
    {
        string[] path = target.Split('.');
        object holder = Find(path[0]);
        for (int i = 1; i < path.Length; i++)
        {
            FieldInfo field = holder.GetType().GetField(path[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field == null)
            {
                return "error: " + holder.GetType().Name + " has no field " + path[i];
            }
            holder = field.GetValue(holder);
        }
        switch (holder)
        {
            case InputField input: input.text = value; break;
            case Toggle toggle: toggle.isOn = bool.Parse(value); break;
            case Slider slider: slider.value = float.Parse(value, CultureInfo.InvariantCulture); break;
            case Scrollbar scrollbar: scrollbar.value = float.Parse(value, CultureInfo.InvariantCulture); break;
            case Dropdown dropdown: dropdown.value = int.Parse(value); break;
            default: return "error: " + target + " is not an InputField, Toggle, Slider, Scrollbar or Dropdown";
        }
        return "set " + target + " to " + value;
    }

    /// <summary>
    /// Reads a target of the form [objectName/]TypeName[index]. Among components whose type name
    /// matches exactly, and whose object has the given name if one is given, it takes the
    /// zero-based index (default 0) in EngineHost.Components order. Asking past the last match, or
    /// when nothing matches, throws ArgumentException.
    /// </summary>
    public static Component Find(string target, bool keptOnLoad = false)
    {
        string objectName = null;
        int slash = target.IndexOf('/');
        if (slash >= 0)
        {
            objectName = target.Substring(0, slash);
            target = target.Substring(slash + 1);
        }
        int index = 0;
        int bracket = target.IndexOf('[');
        if (bracket >= 0)
        {
            index = int.Parse(target.Substring(bracket + 1, target.IndexOf(']') - bracket - 1));
            target = target.Substring(0, bracket);
        }
        Component[] found = EngineHost.Components(keptOnLoad)
            .Where(c => c.GetType().Name == target && (objectName == null || c.gameObject.name == objectName)).ToArray();
        if (index >= found.Length)
        {
            throw new ArgumentException("no " + (objectName == null ? "" : objectName + "/") + target + (index > 0 ? "[" + index + "]" : "") + " in the scene");
        }
        return found[index];
    }
}
