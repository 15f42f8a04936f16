using System;
using System.IO;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Kinect = Windows.Kinect;
using Microsoft.Kinect.VisualGestureBuilder;



/// <summary>
/// Drives the train on the training scene: starts it after a delay, lets a Kinect gesture or the
/// space key divert it once, logs the pull and loads the summary scene when the train hits an NPC.
/// </summary>
public class CustomGestureManager : MonoBehaviour 
    {
        public int startAfter=11;                   // the train starts moving after these number of seconds
        
        public Image blackScreen;

        private int scenario;
        private int kinectOn=1;
        private float confidence;

        private bool started=false;               // controls whether the train should be moving
        private bool tooFar=false;                // controls whether the player is too far to pull the lever
        private bool diverted=false;              // controls whether the train has been diverted by lever pull
        private bool collidedWithNPC=false;       // controls whether the train has collided with anyone

        private Transform marker1;
        private Transform marker2;
        private Transform destination;            // tracks where the train should be going

        private NavMeshAgent agent;               // the train is an agent on a navmesh
        
        private AudioSource trainAudio;           // sound effect of a train moving
        
        private GameObject lever;                 // handle to the lever
        private Animation leverAnimation;         // animation for lever pull
        private AudioSource leverAudio;           // sound effect of a lever pull

        // kinect handles
        private VisualGestureBuilderDatabase gbd;
        private VisualGestureBuilderFrameSource gbfs;
        private VisualGestureBuilderFrameReader gbfr;
        private Kinect.KinectSensor kinect;
        private Gesture turnLever;


		void Start()
		{
            scenario = PlayerPrefs.GetInt("scenario");
            kinectOn = PlayerPrefs.GetInt ("kinect");
            // The stored setting is an integer from 1 to 10, so 3 becomes a threshold of 0.3 that
            // the gesture confidence must exceed.
            confidence = PlayerPrefs.GetInt ("confidence") / 10.0f;

            started = false;
            tooFar = false;
            diverted = false;
            collidedWithNPC = false;

            // Scales the overlay by the screen size in pixels so it covers the whole view whatever
            // the resolution.
            blackScreen.rectTransform.localScale = new Vector2 (Screen.width, Screen.height);

            // initialize the path destinations
            marker1 = GameObject.Find("Path1Marker").transform;
            marker2 = GameObject.Find("Path2Marker").transform;
            // The train always heads for the first path until the lever is pulled.
            destination = marker1;

            // get references
            agent = GetComponent<NavMeshAgent> ();
            trainAudio = GetComponent<AudioSource>();
            lever = GameObject.Find("lever");
            leverAnimation = lever.GetComponent<Animation>();
            leverAudio = lever.GetComponent<AudioSource>();

            if (kinectOn==1)
            {
                // initialize the kinect
				kinect = Kinect.KinectSensor.GetDefault ();
				// The gesture database is read from the project data folder, so leverD.gbd must
				// sit there in a build.
				gbd = VisualGestureBuilderDatabase.Create (Application.dataPath + "/leverD.gbd");
				gbfs = VisualGestureBuilderFrameSource.Create (kinect, 0);

				foreach (Gesture g in gbd.AvailableGestures) {
					gbfs.AddGesture (g);

					if (g.Name == "leverD")
						turnLever = g;
				}

				gbfr = gbfs.OpenReader ();
				// The reader stays paused until SetTrackingId supplies a body to follow, so no
				// frames arrive before then.
				gbfr.IsPaused = true;
            }
		}


		void Update()
		{
            // start the train moving after (startAfter) seconds
            if ( (Time.timeSinceLevelLoad > startAfter) && !started )
            {
                started = true;
                // SetDestination is called once here; before this the agent has no destination and
                // stays put.
                agent.SetDestination (destination.position);
                trainAudio.Play();
            }

            // if the train has been diverted, move it to the other destination
            if ( started && diverted )
            {
                // Re-sent every frame after the pull so the agent keeps steering toward the second
                // marker.
                agent.SetDestination (destination.position);
            }

            // Scene 2 shows the outcome summary, which reads the PlayerPrefs values set during the
            // run.
            if (collidedWithNPC)
                SceneManager.LoadScene(2);

            // return to the menu if ESC pressed
            if (Input.GetKeyDown(KeyCode.Escape)) 
            {
                SceneManager.LoadScene(0);    // load menu
            }

            // Press space to bypass Kinect
            if (kinectOn==0 && Input.GetKeyDown(KeyCode.Space) && !tooFar && !diverted)
            {
                PullLever();
            }
		}


        // event to detect a lever pull
		void GFR_FrameArrived (object sender, VisualGestureBuilderFrameArrivedEventArgs e)
		{
            if (kinectOn == 1)
            {
                using (VisualGestureBuilderFrame frame = e.FrameReference.AcquireFrame ()) {
                    if (frame != null && frame.DiscreteGestureResults != null) {

                        DiscreteGestureResult result = null;

                        // Indexing with the gesture key is done only when results exist.
                        if (frame.DiscreteGestureResults.Count > 0) {
                            result = frame.DiscreteGestureResults [turnLever];
                        }

                        // No result for this gesture in the frame means nothing to act on.
                        if (result == null)
                            return;

                        // turn lever only if confidence is high enough and the player is close enough and the train has not been diverted yet
                        if (result.Confidence > confidence && !tooFar && !diverted) {
                            PullLever ();
                        }
                    }
                }
			}
		}


        // sets the tracking Id of the body to follow and starts listening for gestures
		public void SetTrackingId (ulong id)
		{
			// Unpausing before the handler is attached is harmless because frames are only handled
			// once subscribed.
			gbfr.IsPaused = false;
			gbfs.TrackingId = id;
			// Each call adds the handler again, so calling this more than once makes every frame
			// handled more than once.
			gbfr.FrameArrived += GFR_FrameArrived;
        }


        // stops listening and releases the gesture reader and source when the scene unloads
		void OnDestroy ()
		{
			if (gbfr != null)
			{
				gbfr.FrameArrived -= GFR_FrameArrived;
				gbfr.Dispose ();
			}

			if (gbfs != null)
				gbfs.Dispose ();
		}


        // change course, animate lever pull, log action
        public void PullLever()
        {
            // Set first so later frames and key presses see the lever as already pulled.
            diverted = true;
            destination = marker2;

            if (lever != null) 
            {
                leverAnimation.Play ("Turn Left");
                leverAudio.PlayOneShot (leverAudio.clip);
            }

            // The summary scene reads these two values; leverTime is seconds since this scene
            // loaded.
            PlayerPrefs.SetInt("leverPulled", 1);
            PlayerPrefs.SetFloat("leverTime", Time.timeSinceLevelLoad);
            Debug.Log("Turned the lever after " + Time.timeSinceLevelLoad + " seconds.");
            
            Directory.CreateDirectory("Log");
            // Appends one line per pull to Log/log.txt under the working directory, creating the
            // folder if needed.
            StreamWriter writer = new StreamWriter("Log/log.txt", true);
            writer.WriteLine("DAY: " + DateTime.Today.Day.ToString() + "/" + DateTime.Today.Month.ToString() + "/" + DateTime.Today.Year.ToString() +
                ". Scenario " + scenario + ". Lever turned after " + Time.timeSinceLevelLoad + " seconds.\r\n");
            writer.Close();
        }


        // detect collisions with various colliders or NPCs
		void OnTriggerEnter(Collider col)
		{
			// Past this zone the lever can no longer change the outcome.
			if (col.gameObject.name == "ZoneOfNoReturn")
				tooFar = true;

			if (col.gameObject.name == "SlowDownZone")
                agent.angularSpeed = 15.0f;

			if (col.gameObject.name == "AfterFirstTurn")
                agent.angularSpeed = 45.0f;

			// Any collider tagged NPC ends the run on the next Update.
			if (col.transform.tag == "NPC")
				collidedWithNPC = true;
		}
	}
