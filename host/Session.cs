// The engine's part at run time: a fresh world on the build list, the frame loop at 1/60 s and the typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

namespace Host
{
    /// <summary>
    /// Each constructor call resets the engine's global state, so creating a new Session replaces
    /// whatever world an earlier one built.
    /// </summary>
    public sealed class Session
    {
        public const float FrameTime = 1f / 60f;
        readonly TextWriter output;

        /// <summary>
        /// The order matters. Debug output is redirected first so messages during scene build reach
        /// the writer, the engine is reset before scenes are registered, and Register must run
        /// before LoadScene because the scene builders need the prefabs.
        /// </summary>
        public Session(string saveDir, int scene = 0, int seed = 0, bool dev = false, TextWriter output = null)
        {
            this.output = output ?? Console.Out;
            Debug.Output = this.output;
            Engine.Reset();
            // CreateDirectory does nothing if the directory already exists; persistentDataPath
            // then gets its absolute form.
            Directory.CreateDirectory(saveDir);
            Application.persistentDataPath = Path.GetFullPath(saveDir);
            UnityEngine.Random.InitState(seed);
            Scenes.Register(dev);
            Engine.LoadScene(scene);
        }

        public void Wait(float seconds)
        {
            // Seconds are rounded to whole frames. For example, 0.5 s gives 30 frames, 0.01 s
            // gives 0.6, rounded to 1, and 0.005 s gives 0.3, rounded to 0, so nothing runs. A
            // negative value also runs no frames.
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame(FrameTime);
            }
        }

        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>
        /// A name that FindAny cannot resolve becomes an ArgumentException, which Program reports
        /// before going on to the next line.
        /// </summary>
        static GameObject Object(string name) => Engine.FindAny(name) ?? throw new ArgumentException("no object named " + name);

        public void Execute(string line)
        {
            // A null separator splits on any whitespace and drops empty pieces. Blank lines and
            // lines starting with # do nothing.
            var args = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (args.Length == 0 || args[0].StartsWith("#"))
            {
                return;
            }
            switch (args[0])
            {
                case "wait":
                    Wait(Number(args[1]));
                    break;
                case "send":
                    // SetActive is applied directly because it is a GameObject method and not a
                    // message; bool.Parse accepts "true" or "false" in any case.
                    if (args[2] == "SetActive")
                    {
                        Object(args[1]).SetActive(bool.Parse(args[3]));
                    }
                    else
                    {
                        // Only the fourth token is passed, converted by Argument; without it the
                        // message is sent with a null argument.
                        Object(args[1]).SendMessage(args[2], args.Length > 3 ? Argument(args[3]) : null);
                    }
                    break;
                case "axis":
                    Input.SetAxis(args[1], Number(args[2]));
                    break;
                case "button":
                    Input.PressButton(args[1]);
                    break;
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(args[1], true));
                    break;
                case "mouse":
                    // Any word other than "down" means the button is up. A position is passed only
                    // when both coordinates are given; otherwise it is null.
                    Input.SetMouse(args[1] == "down", args.Length > 3 ? new Vector3(Number(args[2]), Number(args[3]), 0) : (Vector3?)null);
                    break;
                case "trigger":
                    var target = Object(args[1]);
                    var trigger = Object(args[2]).GetComponent<Collider>();
                    // Pairs marked as ignored, such as the catapult and the character set up
                    // through IgnoreCols, get no trigger message.
                    if (!Physics.GetIgnoreCollision(target.GetComponent<Collider>(), trigger))
                    {
                        target.SendMessage("OnTriggerEnter", trigger);
                    }
                    break;
                case "collide":
                    var self = Object(args[1]);
                    var mine = self.GetComponent<Collider>();
                    var other = Object(args[2]).GetComponent<Collider>();
                    // The normal is used only when all three of its components are given;
                    // otherwise it is Vector3.up. The contact point is always the receiver's
                    // position.
                    var normal = args.Length > 8 ? new Vector3(Number(args[6]), Number(args[7]), Number(args[8])) : Vector3.up;
                    var velocity = new Vector3(Number(args[3]), Number(args[4]), Number(args[5]));
                    if (!Physics.GetIgnoreCollision(mine, other))
                    {
                        self.SendMessage("OnCollisionEnter", new Collision(mine, other, velocity, self.transform.position, normal));
                    }
                    break;
                case "lang":
                    Application.systemLanguage = Enum.Parse<SystemLanguage>(args[1], true);
                    break;
                case "show":
                    output.WriteLine(Show(Object(args[1])));
                    break;
                case "load":
                    Engine.LoadScene(int.Parse(args[1], CultureInfo.InvariantCulture));
                    break;
                default:
                    throw new ArgumentException("unknown command " + args[0]);
            }
        }

        static object Argument(string arg)
        {
            if (arg.StartsWith("@"))
            {
                return Object(arg.Substring(1));
            }
            if (int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
            {
                return i;
            }
            if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
            {
                return f;
            }
            return arg;
        }

        /// <summary>
        /// Builds one line from the name, the active flag, position and rotation; the other fields
        /// are added only when the matching component is present.
        /// </summary>
        public static string Show(GameObject go)
        {
            var sb = new StringBuilder(go.name);
            sb.Append(" active=").Append(go.activeInHierarchy);
            var tmp = go.GetComponent<TextMeshProUGUI>();
            var text = go.GetComponent<Text>();
            var field = go.GetComponent<InputField>();
            if (tmp != null || text != null || field != null)
            {
                // When several text components are present, TextMeshPro wins over Text, and Text
                // wins over InputField.
                sb.Append(" text=\"").Append(tmp != null ? tmp.text : text != null ? text.text : field.text).Append('"');
            }
            var slider = go.GetComponent<Slider>();
            if (slider != null)
            {
                sb.Append(" value=").Append(slider.value.ToString(CultureInfo.InvariantCulture));
            }
            var image = go.GetComponent<Image>();
            if (image != null)
            {
                sb.Append(" fill=").Append(image.fillAmount.ToString(CultureInfo.InvariantCulture));
            }
            sb.Append(" position=").Append(go.transform.position);
            sb.Append(" rotation=").Append(go.transform.rotation.eulerAngles);
            var camera = go.GetComponent<Camera>();
            if (camera != null)
            {
                sb.Append(" fov=").Append(Format(camera.fieldOfView));
            }
            var material = go.GetComponent<Renderer>()?.sharedMaterial;
            if (material != null)
            {
                sb.Append(" color=").Append(material.color);
            }
            var vignette = go.GetComponent<VignetteAndChromaticAberration>();
            if (vignette != null)
            {
                sb.Append(" vignette=").Append(vignette.enabled);
            }
            var toggle = go.GetComponent<Toggle>();
            // A Toggle is reported in preference to a Button, so an object with both shows the
            // toggle's interactable flag.
            Selectable control = toggle != null ? toggle : go.GetComponent<Button>();
            if (control != null)
            {
                sb.Append(" interactable=").Append(control.interactable);
            }
            if (toggle != null)
            {
                sb.Append(" isOn=").Append(toggle.isOn);
            }
            var group = go.GetComponent<CanvasGroup>();
            if (group != null)
            {
                sb.Append(" alpha=").Append(Format(group.alpha)).Append(" interactable=").Append(group.interactable);
            }
            var audio = go.GetComponent<AudioSource>();
            if (audio != null)
            {
                sb.Append(" sound=").Append(audio.isPlaying ? "playing" : "stopped").Append(" volume=").Append(Format(audio.volume));
            }
            var particles = go.GetComponent<ParticleSystem>();
            if (particles != null)
            {
                sb.Append(" particles=").Append(particles.isPlaying ? "playing" : "stopped").Append(" emission=").Append(particles.emission.enabled ? "on" : "off");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Prints up to three decimals with trailing zeros dropped; for example, 60 prints "60" and
        /// 0.12345 prints "0.123".
        /// </summary>
        static string Format(float f) => f.ToString("0.###", CultureInfo.InvariantCulture);
    }
}
