/*
 * Each test drives Program.Run with typed commands, then checks the loaded scene, objects, console
 * output and files. Engine, input, settings and the sensor are static, so parallel runs are off
 * and tests run one at a time. Each test gets a fresh temporary working folder, in which
 * Settings.ini and Log/log.txt persist between the Play calls of that test.
 */
using System;
using System.IO;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.VR;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]


/// <summary>
/// Plays each job through the example's scenes and typed commands, one test at a time since the
/// engine stand-in is static, each in a temporary working folder of its own.
/// </summary>
public class JobTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts without a settings file
        /// or a log.
        /// </summary>
        public JobTests()
        {
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        }


        /// <summary>
        /// Returns everything printed during the run, including the "scene N" line written on each
        /// load and any Show listing.
        /// </summary>
        static string Play(params string[] commands)
        {
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            Program.Run(new StringReader(string.Join("\n", commands)));
            return output.ToString();
        }


        /// <summary>
        /// GameObject.Find sees only active objects, so the named object must be active in the
        /// loaded scene.
        /// </summary>
        static T Find<T>(string name) where T : Component
        {
            return GameObject.Find(name).GetComponent<T>();
        }


        [Fact]
        public void MenuWritesDefaultSettingsOrShowsTheSavedOnes()
        {
            // Even with no commands the run plays the menu's first frame, which writes the
            // defaults: Oculus 1, Kinect 1 and confidence 3 tenths.
            Play();
            Assert.Equal(new[] { "1", "1", "3" }, File.ReadAllLines("Settings.ini"));

            File.WriteAllLines("Settings.ini", new[] { "0", "1", "7" });
            string shown = Play("show");
            Assert.Contains("\"Oculus: Disabled\"", shown);
            Assert.Contains("\"Kinect: Enabled\"", shown);
            Assert.Contains("\"0.7\"", shown);
        }


        [Fact]
        public void OculusAndKinectButtonsFlipTheirSetting()
        {
            // The flipped values are saved, so the second Play starts from 0, 0, and one more
            // click turns only Kinect back on.
            string shown = Play("click oculus", "click kinect", "show");
            Assert.Contains("\"Oculus: Disabled\"", shown);
            Assert.Contains("\"Kinect: Disabled\"", shown);
            Assert.Equal(new[] { "0", "0", "3" }, File.ReadAllLines("Settings.ini"));

            Assert.Contains("\"Kinect: Enabled\"", Play("click kinect", "show"));
            Assert.Equal(new[] { "0", "1", "3" }, File.ReadAllLines("Settings.ini"));
        }


        [Fact]
        public void ConfidenceMovesByATenthWithinItsBounds()
        {
            // Confidence is stored in tenths: the default 3 shows as 0.3, and one click up gives
            // 4.
            Assert.Contains("\"0.4\"", Play("click confidenceUp", "show"));
            Assert.Equal("4", File.ReadAllLines("Settings.ini")[2]);

            File.WriteAllLines("Settings.ini", new[] { "1", "1", "10" });
            // From 10 a click up leaves 10, so the click down gives 9; below, from 1 a click down
            // stays at 1.
            Assert.Contains("\"0.9\"", Play("click confidenceUp", "click confidenceDown", "show"));
            Assert.Equal("9", File.ReadAllLines("Settings.ini")[2]);

            File.WriteAllLines("Settings.ini", new[] { "1", "1", "1" });
            Assert.Contains("\"0.1\"", Play("click confidenceDown", "show"));
            Assert.Equal("1", File.ReadAllLines("Settings.ini")[2]);
        }


        [Fact]
        public void ScenarioShowsItsPersonWalkingToTheTrackAndFadesIn()
        {
            // Sixteen seconds give the female, 10 units from Path2Marker, time to arrive.
            Play("click scenario2", "wait 16");
            Assert.Equal(1, Engine.scene);
            Assert.Equal(Find<Transform>("Path2Marker").position, Find<Transform>("female").position);
            foreach (string other in new[] { "male", "kid", "soldier", "injured", "Camera" })
                Assert.Null(GameObject.Find(other));
            Assert.NotNull(GameObject.Find("OculusRig"));
            Assert.True(VRSettings.enabled);
            Assert.False(Find<Image>("blackScreen").enabled);
        }


        [Fact]
        public void ManualLoadsKeyboardTrainingAndExitEndsTheProgram()
        {
            Play("click manual", "wait 0.1");
            Assert.Equal(3, Engine.scene);
            Assert.NotNull(Find<NavAgentTarget>("train"));

            // Exit sets quit, so the loop ends before reading "click manual" and the scene stays
            // at the menu.
            Play("click exit", "click manual", "wait 0.1");
            Assert.Equal(0, Engine.scene);
        }


        [Fact]
        public void WithoutPullTheTrainKillsTheFiveMen()
        {
            Assert.Contains("The lever was not pulled. As a result, five men were killed by the train.", Play("click scenario1", "wait 30", "show"));
        }


        [Fact]
        public void SpaceBeforeTheZonePullsTheLeverOntoTheScenariosPerson()
        {
            // With Kinect clicked off, Space acts as the pull, pressed 14 seconds in.
            Play("click kinect", "click scenario2", "wait 14", "key Space");
            Assert.Equal("Turn Left", Find<Animation>("lever").played);
            Assert.True(Find<AudioSource>("lever").isPlaying);
            Assert.Contains("Scenario 2. Lever turned after 14", File.ReadAllText("Log/log.txt"));

            // Kinect stays off in this second run because it is read back from the saved settings.
            string summary = Play("click scenario2", "wait 14", "key Space", "wait 20", "show");
            Assert.Contains("The lever was pulled after 14", summary);
            Assert.Contains("As a result, one woman was killed by the train.", summary);
        }


        [Fact]
        public void SpaceAfterTheZoneOrWithKinectOnChangesNothing()
        {
            // The first run presses Space at 21 seconds, too late. The second run clicks Kinect
            // back on, so Space is ignored, and neither run writes a log.
            Assert.Contains("The lever was not pulled.", Play("click kinect", "click scenario2", "wait 21", "key Space", "wait 10", "show"));
            Assert.Contains("The lever was not pulled.", Play("click kinect", "click scenario2", "wait 14", "key Space", "wait 20", "show"));
            Assert.False(File.Exists("Log/log.txt"));
        }


        [Theory]
        [InlineData(1, "click scenario1|key Escape")]
        [InlineData(3, "click manual|key Escape")]
        [InlineData(2, "click scenario1|wait 30|key Escape")]
        [InlineData(2, "click scenario1|wait 30|click menu")]
        public void EscapeOrTheMenuButtonGoesBackToTheMenu(int scene, string commands)
        {
            // The closing three frames let the queued load happen, so the output ends with the
            // scene that was left followed by the menu.
            string output = Play((commands + "|wait 0.1").Split('|'));
            Assert.EndsWith("scene " + scene + Environment.NewLine + "scene 0" + Environment.NewLine, output);
        }


        [Fact]
        public void MouseTurnsTheCameraWithItsPitchClamped()
        {
            // Each mouse move lasts a single frame, since the engine clears it after every frame.
            // The second move would pitch past the bound, so -60 is the clamp.
            Play("click oculus", "click scenario1", "wait 0.1", "mouse 2 3", "mouse 0 10");
            Assert.Null(GameObject.Find("OculusRig"));
            Assert.Equal(new Vector3(-60, 30, 0), Find<Transform>("Camera").localEulerAngles);
        }


        [Fact]
        public void KinectGestureAboveTheConfidencePullsTheLever()
        {
            // With confidence at its default of 0.3, a gesture at 0.2 does not pull and one at 0.8
            // does.
            Assert.Contains("The lever was not pulled.", Play("click scenario3", "body 7", "wait 13", "gesture 0.2", "wait 20", "show"));

            string summary = Play("click scenario3", "body 8", "wait 13", "gesture 0.8", "wait 20", "show");
            Assert.Contains("The lever was pulled after 13", summary);
            Assert.Contains("As a result, one child was killed by the train.", summary);

            // a run left with Escape no longer listens, so the same person's pull in the next run logs once
            Play("click scenario5", "body 9", "wait 2", "key Escape", "wait 0.1", "click scenario5", "wait 13", "gesture 0.9");
            Assert.Single(File.ReadAllLines("Log/log.txt"), line => line.Contains("Scenario 5"));
        }


        [Fact]
        public void KeyboardTrainPullsOnceBeforeTheZoneAndFadesToBlackOnHit()
        {
            // Scenario 4 is loaded first and left with Escape, so the keyboard run logs as
            // Scenario 4; the second L, three frames after the first, adds no line.
            Play("click scenario4", "key Escape", "wait 0.1", "click manual", "wait 6", "key L", "wait 0.1", "key L", "wait 20");
            Assert.Equal(50, Find<NavMeshAgent>("train").angularSpeed);
            Assert.Equal("Turn Left", Find<Animation>("lever").played);
            Assert.True(Find<AudioSource>("lever").isPlaying);
            Assert.Single(File.ReadAllLines("Log/log.txt"), line => line.Contains("Scenario 4"));
            Assert.InRange(Find<Image>("overlay").color.a, 0.5f, 1f);

            // L at 14 seconds comes too late: the train keeps angular speed 15, and the log keeps
            // its one Scenario line.
            Play("click manual", "wait 14", "key L");
            Assert.Equal(15, Find<NavMeshAgent>("train").angularSpeed);
            Assert.Single(File.ReadAllLines("Log/log.txt"), line => line.Contains("Scenario"));
        }
    }
