/*
 * Drives the game's scenes from typed text: Run registers one builder for each build index in
 * Engine.scenes, loads the menu, then reads one command per line and plays frames of a thirtieth
 * of a second after each. Every builder clears and refills the shared buttons table, so "click"
 * only reaches the loaded scene's buttons. Key, mouse and Kinect commands feed Engine input or the
 * sensor and take effect in the frame that follows. Show prints the active objects so a run can be
 * checked.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Kinect = Windows.Kinect;


/// <summary>
/// Plays Unity's part for the scripts in src/: builds the four scenes in code, runs their frames and
/// passes on a player's typed commands.
/// </summary>
public static class Program
    {
        /// <summary>
        /// Each command is followed by one frame of this length. "wait S" becomes S divided by it,
        /// rounded: wait 0.1 is 3 frames and wait 16 is 480.
        /// </summary>
        const float FrameLength = 1 / 30f;

        static readonly Dictionary<string, Action> buttons = new Dictionary<string, Action>();   // the loaded scene's buttons by name
        /// <summary>
        /// Set by "body" and used by every later "gesture"; being static, it also carries over to a
        /// later Run. It is 0 before any body, and Perform ignores an id that never stepped in.
        /// </summary>
        static ulong person;                                                                      // who stood in front of the Kinect last


        public static void Main()
        {
            Run(Console.In);
        }


        // loads the menu, then plays one command a line until the input ends or the menu's Exit quits
        public static void Run(TextReader input)
        {
            Engine.scenes[0] = BuildMenu;
            Engine.scenes[1] = () => BuildTraining(false);
            Engine.scenes[2] = BuildSummary;
            Engine.scenes[3] = () => BuildTraining(true);
            // Engine is static and Application.Quit leaves quit set, so without this reset a
            // second Run after Exit would stop before reading a line.
            Engine.quit = false;
            // LoadScene only marks the scene to load; this first frame builds the menu, so its
            // buttons exist before the first command.
            SceneManager.LoadScene(0);
            Engine.Frame(FrameLength);

            string line;
            while (!Engine.quit && (line = input.ReadLine()) != null)
            {
                // An empty line leaves no words, so words[0] throws IndexOutOfRangeException,
                // which the filter below turns into the usage message.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // Commands other than wait get one frame, so a click that loads a scene has it
                // built before the next line is read.
                int frames = 1;
                try
                {
                    // Bad input throws: an unknown button name gives KeyNotFoundException, an
                    // unknown key ArgumentException, unparsable numbers FormatException, a
                    // too-large id OverflowException and a missing word IndexOutOfRangeException.
                    // The loop still plays its frame afterwards.
                    if (words[0] == "click")
                        buttons[words[1]]();
                    else if (words[0] == "key")
                        Engine.Press(Enum.Parse<KeyCode>(words[1], true));
                    else if (words[0] == "mouse")
                        Engine.MoveMouse(float.Parse(words[1]), float.Parse(words[2]));
                    else if (words[0] == "body")
                        Kinect.KinectSensor.GetDefault().StepIn(person = ulong.Parse(words[1]));
                    else if (words[0] == "gesture")
                        Kinect.KinectSensor.GetDefault().Perform(person, "leverD", float.Parse(words[1]));
                    else if (words[0] == "wait")
                        frames = (int)Math.Round(float.Parse(words[1]) / FrameLength);
                    else if (words[0] == "show")
                        Show();
                    else
                        throw new FormatException();
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is KeyNotFoundException || e is IndexOutOfRangeException || e is OverflowException)
                {
                    Console.WriteLine("commands: click NAME, key NAME, mouse X Y, body ID, gesture C, wait S, show");
                }

                for (int i = 0; i < frames; i++)
                    Engine.Frame(FrameLength);
            }
        }


        // prints the loaded scene and its active objects
        static void Show()
        {
            Console.WriteLine("scene " + Engine.scene);
            foreach (GameObject o in Engine.objects)
            {
                if (!o.activeSelf)
                    continue;
                Text text = o.GetComponent<Text>();
                Image image = o.GetComponent<Image>();
                Console.WriteLine(o.name + " " + o.transform.position + " " + o.transform.localEulerAngles
                    + (text ? " \"" + text.text + "\"" : "") + (image ? " alpha " + image.color.a : ""));
            }
        }


        static GameObject Place(string name, float x, float z)
        {
            GameObject o = new GameObject(name);
            o.transform.position = new Vector3(x, 0, z);
            return o;
        }


        /// <summary>
        /// The object's name doubles as its click name, and a later button with the same name
        /// replaces the earlier one in the table. The action is made from the new script, so it is
        /// bound to that instance.
        /// </summary>
        static T Button<T>(string name, Func<T, Action> clicked) where T : Component, new()
        {
            T script = new GameObject(name).AddComponent<T>();
            buttons[name] = clicked(script);
            return script;
        }


        /// <summary>
        /// buttonName is set after the delegate is made, which is harmless because making the
        /// delegate calls nothing; the click sees the assigned value.
        /// </summary>
        static Menu MenuButton(string name, string buttonName, Func<Menu, Action> clicked)
        {
            Menu menu = Button(name, clicked);
            menu.buttonName = buttonName;
            return menu;
        }


        /// <summary>
        /// The parent link is what GetComponentInChildren follows to find a label under its button;
        /// a null parent leaves the label at top level.
        /// </summary>
        static void Label(string name, string text, Transform parent)
        {
            GameObject o = new GameObject(name);
            o.transform.parent = parent;
            o.AddComponent<Text>().text = text;
        }


        // scene 0
        static void BuildMenu()
        {
            buttons.Clear();
            // Both labels are named "Text" and differ only by their parent button, so
            // GameObject.Find cannot tell them apart.
            Label("Text", "Oculus: Enabled", MenuButton("oculus", "oculus", m => m.ChangeSettings).transform);
            Label("Text", "Kinect: Enabled", MenuButton("kinect", "kinect", m => m.ChangeSettings).transform);
            Label("confidenceValue", "0.3", null);
            MenuButton("confidenceUp", "", m => m.IncreaseConfidence);
            MenuButton("confidenceDown", "", m => m.DecreaseConfidence);
            for (int i = 1; i <= 5; i++)
                MenuButton("scenario" + i, i.ToString(), m => m.LoadScenario);
            // "3" is the build index of the keyboard-only training scene, which the tests see
            // loaded after "click manual".
            MenuButton("manual", "3", m => m.LoadScene);
            MenuButton("exit", "", m => m.Exit);
        }


        // scene 1, and scene 3 when keyboardOnly: the train runs up track 1 (x = 0) to the five men,
        // and the fork before them leads to track 2, where the scenario's person walks to Path2Marker
        static void BuildTraining(bool keyboardOnly)
        {
            // Zones fire OnTriggerEnter on an agent once it comes within their radius of 2. A
            // train moving along x = 0 from the origin therefore enters SlowDownZone at z = 8,
            // ZoneOfNoReturn at 28 and AfterFirstTurn at 43.
            buttons.Clear();
            GameObject train = Place("train", 0, 0);
            train.AddComponent<NavMeshAgent>();
            train.AddComponent<AudioSource>();

            Place("SlowDownZone", 0, 10).AddComponent<Collider>().radius = 2;
            Place("ZoneOfNoReturn", 0, 30).AddComponent<Collider>().radius = 2;
            Place("AfterFirstTurn", 0, 45).AddComponent<Collider>().radius = 2;
            Place("Path1Marker", 0, 60);
            Transform marker2 = Place("Path2Marker", 30, 60).transform;
            for (int i = -2; i <= 2; i++)
            {
                GameObject man = Place("man", i, 60);
                man.tag = "NPC";
                man.AddComponent<Collider>();
            }

            // The list order male, female, kid, soldier, injured matches the settings fields
            // below. All of them start inactive at (40, 60), 10 units from Path2Marker, their walk
            // target.
            List<GameObject> people = new List<GameObject>();
            foreach (string name in new[] { "male", "female", "kid", "soldier", "injured" })
            {
                GameObject o = Place(name, 40, 60);
                o.SetActive(false);
                o.tag = "NPC";
                o.AddComponent<Collider>();
                o.AddComponent<NavMeshAgent>();
                o.AddComponent<NPCNavigation>().target = marker2;
                people.Add(o);
            }

            GameObject lever = Place("lever", -3, 25);
            lever.AddComponent<Animation>();
            lever.AddComponent<AudioSource>().clip = new AudioClip();

            Image blackScreen = new GameObject("blackScreen").AddComponent<Image>();
            blackScreen.color = Color.black;

            // Camera and OculusRig share one spot. The tests find only OculusRig with the Oculus
            // setting on, and only Camera with it off.
            GameObject camera = Place("Camera", -3, 27);
            camera.AddComponent<MouseLook>();
            InitializeSettings settings = new GameObject("settings").AddComponent<InitializeSettings>();
            settings.OculusRig = Place("OculusRig", -3, 27);
            settings.Camera = camera;
            settings.TrainAgent = train;
            settings.male = people[0];
            settings.female = people[1];
            settings.kid = people[2];
            settings.soldier = people[3];
            settings.injured = people[4];
            settings.blackScreen = blackScreen;

            // Keyboard training gets its own overlay, starting fully clear, so a fade starts from
            // alpha 0. Only the Kinect branch adds a BodyTracker, which hands each newly tracked
            // id to the gesture manager.
            if (keyboardOnly)
            {
                Image overlay = new GameObject("overlay").AddComponent<Image>();
                overlay.color = Color.clear;
                train.AddComponent<NavAgentTarget>().blackScreen = overlay;
            }
            else
            {
                CustomGestureManager gestureManager = train.AddComponent<CustomGestureManager>();
                gestureManager.blackScreen = blackScreen;
                new GameObject("BodyTracker").AddComponent<BodyTracker>().gestureManager = gestureManager;
            }
        }


        // scene 2
        static void BuildSummary()
        {
            buttons.Clear();
            GameObject summary = new GameObject("summary");
            summary.AddComponent<Text>();
            summary.AddComponent<DisplaySummary>();
            Button<LoadMenu>("menu", m => m.LoadMenuScene);
        }
    }
