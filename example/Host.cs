using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The host's part of what Unity does: it loads MenuBasique, runs frames of 1/30 s of game time,
    /// turns the typed commands into input and prints what the screen shows as it changes.
    /// </summary>
    public class Host
    {
        public const float FrameTime = 1f / 30;

        readonly TextWriter _out;
        Dictionary<Component, string> _shown = new Dictionary<Component, string>();

        public Host(TextWriter output)
        {
            _out = output;
        }

        /// <summary>
        /// Clears the engine, builds the prefabs, loads MenuBasique and runs its first frame.
        /// </summary>
        public void Start()
        {
            Engine.Reset();
            _shown.Clear();
            MenuBasique.Register();
            SceneManager.LoadScene(0);
            Frame();
        }

        public void Run(TextReader input)
        {
            string line;
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                _out.WriteLine("> " + line);
                try
                {
                    if (!Execute(line))
                        break;
                }
                catch (Exception exception)
                {
                    // As the frame loop does for an Update, the error is printed and the next line read.
                    Debug.LogError(exception);
                }
            }
        }

        /// <summary>
        /// Runs one typed command; false once it is quit.
        /// </summary>
        public bool Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0] : "";
            switch (command)
            {
                case "click" when words.Length == 1:
                    Click();
                    break;
                case "click":
                    Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                    break;
                case "hold":
                    Hold(words[1]);
                    break;
                case "drop":
                    Drop(Number(words[1]), Number(words[2]));
                    break;
                case "drag":
                    Drag(words[1], Number(words[2]), Number(words[3]));
                    break;
                case "focus":
                    Focus(int.Parse(words[1]));
                    break;
                case "type":
                    string text = line.TrimStart();
                    Type(text.Length > 5 ? text.Substring(5) : "");
                    break;
                case "wait":
                    Wait(Number(words[1]));
                    break;
                case "look":
                    Look();
                    break;
                case "quit":
                    return false;
                case "":
                    break;
                default:
                    _out.WriteLine("Commande inconnue : " + line);
                    break;
            }
            return !Engine.QuitRequested;
        }

        static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Presses and releases the mouse on nothing.
        /// </summary>
        public void Click()
        {
            Engine.Press(null);
            Frame();
            Engine.Release();
            Frame();
        }

        /// <summary>
        /// Presses and releases the mouse on the n-th active button of that name; the button acts on
        /// the release.
        /// </summary>
        public bool Click(string name, int n = 1)
        {
            Button button = FindButton(name, n);
            if (button == null)
                return false;
            Engine.Press(null);
            Frame();
            Engine.Release();
            button.onClick.Invoke();
            Frame();
            return true;
        }

        /// <summary>
        /// Presses the mouse on a button and keeps it down: the drag buttons act on the press.
        /// </summary>
        public bool Hold(string name)
        {
            Button button = FindButton(name, 1);
            if (button == null)
                return false;
            Engine.Press(null);
            button.onClick.Invoke();
            Frame();
            return true;
        }

        /// <summary>
        /// Moves the mouse over the world point x, z and releases it, then lets the character land.
        /// </summary>
        public void Drop(float x, float z)
        {
            Engine.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(x, 0, z)));
            Frame();
            Student player = PlayersManager.Instance.CurrentPlayer;
            Character held = player.Dummy.IsFromUI ? player.Dummy : player.Samurai;
            Engine.Release();
            Land(held);
        }

        /// <summary>
        /// Presses on the current player's dummy or samurai, moves it over x, z and releases it.
        /// </summary>
        public void Drag(string who, float x, float z)
        {
            Student player = PlayersManager.Instance.CurrentPlayer;
            Character character = who == "dummy" ? player.Dummy : player.Samurai;
            Engine.MoveMouse(Camera.main.WorldToScreenPoint(character.transform.position));
            Engine.Press(character.gameObject);
            Frame();
            Engine.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(x, 0, z)));
            Frame();
            Engine.Release();
            Land(character);
        }

        void Land(Character character)
        {
            Wait(1);
            string who = character is Dummy ? "mannequin" : "samouraï";
            _out.WriteLine(PlayersManager.Instance.CurrentPlayer.Name + " : " + who + " posé en " + character.transform.position);
        }

        /// <summary>
        /// Clicks into the n-th name field of the players panel.
        /// </summary>
        public void Focus(int n)
        {
            InputField[] fields = PlayersManager.Instance.PlayersPanel.GetComponentsInChildren<InputField>();
            fields[n - 1].OnPointerClick(new PointerEventData(EventSystem.current));
            Frame();
        }

        /// <summary>
        /// Types text into the selected field and presses Enter.
        /// </summary>
        public void Type(string text)
        {
            GameObject selected = EventSystem.current.currentSelectedGameObject;
            InputField field = selected != null ? selected.GetComponent<InputField>() : null;
            if (field == null)
            {
                _out.WriteLine("Aucun champ sélectionné");
                return;
            }
            field.text = text;
            field.onEndEdit.Invoke(text);
            Frame();
        }

        public void Wait(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !Engine.QuitRequested; i--)
                Frame();
        }

        /// <summary>
        /// Prints and returns the active texts, fields and buttons, and the cameras that render, with
        /// where they stand.
        /// </summary>
        public string Look()
        {
            var screen = new StringBuilder();
            foreach (KeyValuePair<Component, string> shown in Screen())
                screen.AppendLine(Line(shown));
            List<string> cameras = Engine.SceneObjects.Where(go => go.activeInHierarchy)
                .Select(go => go.GetComponent<Camera>()).Where(c => c != null && c.enabled)
                .Select(c => c.name + " " + c.transform.position).ToList();
            screen.AppendLine("Caméra : " + (cameras.Count > 0 ? string.Join(", ", cameras) : "aucune"));
            _out.Write(screen);
            return screen.ToString();
        }

        public void Frame()
        {
            Engine.Frame(FrameTime);
            // What came into view or changed since the last frame is printed, as the screen shows it.
            Dictionary<Component, string> screen = Screen();
            foreach (KeyValuePair<Component, string> shown in screen)
            {
                if (!_shown.TryGetValue(shown.Key, out string before) || before != shown.Value)
                    _out.WriteLine(Line(shown));
            }
            _shown = screen;
        }

        Button FindButton(string name, int n)
        {
            Button button = Engine.SceneObjects
                .Where(go => go.activeInHierarchy && go.name == name)
                .Select(go => go.GetComponent<Button>())
                .Where(b => b != null && b.enabled)
                .Skip(n - 1).FirstOrDefault();
            if (button == null)
                _out.WriteLine("Pas de bouton actif " + name + " " + n);
            return button;
        }

        static Dictionary<Component, string> Screen()
        {
            var screen = new Dictionary<Component, string>();
            foreach (GameObject go in Engine.SceneObjects.Where(go => go.activeInHierarchy).ToList())
            {
                Text text = go.GetComponent<Text>();
                if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
                    screen[text] = text.text;
                InputField field = go.GetComponent<InputField>();
                if (field != null && field.enabled)
                    screen[field] = field.text ?? "";
                Button button = go.GetComponent<Button>();
                if (button != null && button.enabled)
                    screen[button] = "";
            }
            return screen;
        }

        static string Line(KeyValuePair<Component, string> shown)
        {
            if (shown.Key is Button)
                return "  [bouton " + shown.Key.name + "]";
            if (shown.Key is InputField)
                return "  [champ] " + shown.Value;
            return "  " + shown.Key.name + " : " + shown.Value;
        }
    }
}
