// Stand-in for the Kinect v2 sensor and its Visual Gesture Builder runtime, not the Kinect SDK: the members that the scripts in src/ call, and two host calls that put a person in front of the sensor and play that person's gestures.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Kinect.VisualGestureBuilder;

namespace Windows.Kinect
{
    /// <summary>
    /// The one sensor: the people in front of it and the gesture sources that follow them.
    /// </summary>
    public class KinectSensor
    {
        static readonly KinectSensor sensor = new KinectSensor();

        internal readonly List<ulong> people = new List<ulong>();
        internal readonly List<VisualGestureBuilderFrameSource> gestureSources = new List<VisualGestureBuilderFrameSource>();

        KinectSensor() { BodyFrameSource = new BodyFrameSource(this); }

        public bool IsOpen { get; private set; }
        public BodyFrameSource BodyFrameSource { get; }

        public static KinectSensor GetDefault() { return sensor; }

        public void Open() { IsOpen = true; }

        /// Host side: a person with this tracking id steps in front of the sensor.
        public void StepIn(ulong trackingId) { people.Add(trackingId); }

        /// Host side: that person makes the named gesture; each unpaused reader that follows the person gets a frame.
        public void Perform(ulong trackingId, string gesture, float confidence)
        {
            if (!people.Contains(trackingId))
                return;
            foreach (VisualGestureBuilderFrameSource source in gestureSources.Where(s => s.TrackingId == trackingId).ToList())
            {
                Dictionary<Gesture, DiscreteGestureResult> results = source.gestures.Where(g => g.Name == gesture)
                    .ToDictionary(g => g, g => new DiscreteGestureResult { Confidence = confidence });
                foreach (VisualGestureBuilderFrameReader reader in source.readers.Where(r => !r.IsPaused).ToList())
                    reader.Raise(new VisualGestureBuilderFrame { DiscreteGestureResults = results });
            }
        }
    }

    /// <summary>
    /// The sensor's body tracking.
    /// </summary>
    public class BodyFrameSource
    {
        readonly KinectSensor sensor;

        internal BodyFrameSource(KinectSensor sensor) { this.sensor = sensor; }

        public int BodyCount { get { return 6; } }

        public BodyFrameReader OpenReader() { return new BodyFrameReader { sensor = sensor }; }
    }

    /// <summary>
    /// Reads body frames while the sensor is open.
    /// </summary>
    public class BodyFrameReader : IDisposable
    {
        internal KinectSensor sensor;

        public BodyFrame AcquireLatestFrame() { return sensor.IsOpen ? new BodyFrame { people = sensor.people.ToList() } : null; }

        public void Dispose() { }
    }

    /// <summary>
    /// The people that the sensor saw at one moment.
    /// </summary>
    public class BodyFrame : IDisposable
    {
        internal List<ulong> people;

        /// Fills one body a slot: the first slots with the people in front of the sensor, the rest untracked.
        public void GetAndRefreshBodyData(IList<Body> bodies)
        {
            for (int i = 0; i < bodies.Count; i++)
            {
                bodies[i] = bodies[i] ?? new Body();
                bodies[i].IsTracked = i < people.Count;
                bodies[i].TrackingId = i < people.Count ? people[i] : 0;
            }
        }

        public void Dispose() { }
    }

    /// <summary>
    /// One slot of body tracking.
    /// </summary>
    public class Body
    {
        public bool IsTracked { get; internal set; }
        public ulong TrackingId { get; internal set; }
    }
}

namespace Microsoft.Kinect.VisualGestureBuilder
{
    /// <summary>
    /// A gesture database; in this stand-in its file holds the gesture names, one a line.
    /// </summary>
    public class VisualGestureBuilderDatabase
    {
        public IList<Gesture> AvailableGestures { get; private set; }

        public static VisualGestureBuilderDatabase Create(string path)
        {
            return new VisualGestureBuilderDatabase
            {
                AvailableGestures = File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l != "").Select(l => new Gesture { Name = l }).ToList()
            };
        }
    }

    /// <summary>
    /// A gesture of the database.
    /// </summary>
    public class Gesture
    {
        public string Name { get; internal set; }
    }

    /// <summary>
    /// Watches one tracked person for its gestures.
    /// </summary>
    public class VisualGestureBuilderFrameSource : IDisposable
    {
        Windows.Kinect.KinectSensor sensor;
        internal readonly List<Gesture> gestures = new List<Gesture>();
        internal readonly List<VisualGestureBuilderFrameReader> readers = new List<VisualGestureBuilderFrameReader>();

        public ulong TrackingId { get; set; }

        public static VisualGestureBuilderFrameSource Create(Windows.Kinect.KinectSensor sensor, ulong initialTrackingId)
        {
            VisualGestureBuilderFrameSource source = new VisualGestureBuilderFrameSource { TrackingId = initialTrackingId, sensor = sensor };
            sensor.gestureSources.Add(source);
            return source;
        }

        public void AddGesture(Gesture gesture) { gestures.Add(gesture); }

        public VisualGestureBuilderFrameReader OpenReader()
        {
            VisualGestureBuilderFrameReader reader = new VisualGestureBuilderFrameReader { source = this };
            readers.Add(reader);
            return reader;
        }

        /// Stops watching: the sensor no longer hands this source any gesture.
        public void Dispose() { sensor.gestureSources.Remove(this); }
    }

    /// <summary>
    /// Hands on gesture frames while unpaused.
    /// </summary>
    public class VisualGestureBuilderFrameReader : IDisposable
    {
        internal VisualGestureBuilderFrameSource source;

        public bool IsPaused { get; set; }

        public event EventHandler<VisualGestureBuilderFrameArrivedEventArgs> FrameArrived;

        internal void Raise(VisualGestureBuilderFrame frame)
        {
            FrameArrived?.Invoke(this, new VisualGestureBuilderFrameArrivedEventArgs { FrameReference = new VisualGestureBuilderFrameReference { frame = frame } });
        }

        /// Closes the reader: its source hands it no more frames.
        public void Dispose() { source.readers.Remove(this); }
    }

    /// <summary>
    /// Tells that a gesture frame arrived.
    /// </summary>
    public class VisualGestureBuilderFrameArrivedEventArgs : EventArgs
    {
        public VisualGestureBuilderFrameReference FrameReference { get; internal set; }
    }

    /// <summary>
    /// Points at an arrived gesture frame.
    /// </summary>
    public class VisualGestureBuilderFrameReference
    {
        internal VisualGestureBuilderFrame frame;

        public VisualGestureBuilderFrame AcquireFrame() { return frame; }
    }

    /// <summary>
    /// The results of one gesture frame, one a gesture.
    /// </summary>
    public class VisualGestureBuilderFrame : IDisposable
    {
        public IDictionary<Gesture, DiscreteGestureResult> DiscreteGestureResults { get; internal set; }

        public void Dispose() { }
    }

    /// <summary>
    /// How sure the runtime is that a gesture was made.
    /// </summary>
    public class DiscreteGestureResult
    {
        public float Confidence { get; internal set; }
    }
}
