using System.Collections.Generic;

using UnityEngine;

using Kinect = Windows.Kinect;


/// <summary>
/// Follows the bodies that the Kinect tracks and hands each new one to the gesture manager, which
/// then listens for that body's lever gesture.
/// </summary>
public class BodyTracker : MonoBehaviour
    {
        public CustomGestureManager gestureManager;

        private Kinect.BodyFrameReader reader;
        private Kinect.Body[] bodies;
        private HashSet<ulong> handedOn = new HashSet<ulong>();   // tracking ids already given to the gesture manager


        void Start()
        {
            if (PlayerPrefs.GetInt("kinect") == 1)
            {
                Kinect.KinectSensor kinect = Kinect.KinectSensor.GetDefault();
                kinect.Open();
                reader = kinect.BodyFrameSource.OpenReader();
                bodies = new Kinect.Body[kinect.BodyFrameSource.BodyCount];
            }
        }


        void Update()
        {
            if (reader == null)
                return;

            using (Kinect.BodyFrame frame = reader.AcquireLatestFrame())
            {
                if (frame == null)
                    return;
                frame.GetAndRefreshBodyData(bodies);
            }

            foreach (Kinect.Body body in bodies)
            {
                if (body != null && body.IsTracked && handedOn.Add(body.TrackingId))
                    gestureManager.SetTrackingId(body.TrackingId);
            }
        }


        // releases the body reader when the scene unloads
        void OnDestroy()
        {
            if (reader != null)
                reader.Dispose();
        }
    }
