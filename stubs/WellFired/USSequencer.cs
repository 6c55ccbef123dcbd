// Stand-in for the uSequencer cutscene sequencer's USSequencer, written from the callers in src/: a
// timeline set up like inspector data (a Duration and timed events, each calling a public method with
// arguments on a component of a scene object, or sending a message to it) that plays in Update on
// Time.deltaTime, fires each event once its time is reached, and raises PlaybackFinished at the end.
// Pause holds the time, Play resumes it, or restarts a finished timeline from 0.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace WellFired
{
    public class USSequencer : MonoBehaviour
    {
        [Serializable]
        public class TimedEvent
        {
            public float fireTime;
            public GameObject target;
            // Type name of the component whose public method is called; empty sends a message to target.
            public string component;
            public string method;
            // A method whose first parameter is a USSequencer gets this sequencer before these.
            public object[] arguments;
        }

        public float Duration = 1f;
        public List<TimedEvent> events = new List<TimedEvent>();

        public event Action<USSequencer> PlaybackFinished;

        public float RunningTime { get; private set; }
        public bool IsPlaying { get; private set; }

        private int _next;

        public USSequencer AddEvent(float fireTime, GameObject target, string component, string method, params object[] arguments)
        {
            events.Add(new TimedEvent { fireTime = fireTime, target = target, component = component, method = method, arguments = arguments });
            return this;
        }

        public USSequencer AddEvent(float fireTime, Component component, string method, params object[] arguments)
        {
            return AddEvent(fireTime, component.gameObject, component.GetType().Name, method, arguments);
        }

        public void Play()
        {
            events = events.OrderBy(e => e.fireTime).ToList();
            if (RunningTime >= Duration)
            {
                RunningTime = 0f;
                _next = 0;
            }
            IsPlaying = true;
        }

        public void Pause()
        {
            IsPlaying = false;
        }

        void Update()
        {
            if (!IsPlaying)
                return;
            float time = Mathf.Min(RunningTime + Time.deltaTime, Duration);
            while (_next < events.Count && events[_next].fireTime <= time)
            {
                TimedEvent e = events[_next++];
                RunningTime = e.fireTime;
                Fire(e);
                // An event that paused the timeline holds it at the event's time.
                if (!IsPlaying)
                    return;
            }
            RunningTime = time;
            if (time >= Duration)
            {
                IsPlaying = false;
                if (PlaybackFinished != null)
                    PlaybackFinished(this);
            }
        }

        void Fire(TimedEvent e)
        {
            object[] args = (e.arguments ?? new object[0]).ToArray();
            if (string.IsNullOrEmpty(e.component))
            {
                e.target.SendMessage(e.method, args.Length > 0 ? args[0] : null);
                return;
            }
            Component c = e.target.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == e.component || x.GetType().FullName == e.component);
            MethodInfo m = null;
            if (c != null)
            {
                foreach (MethodInfo candidate in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(x => x.Name == e.method))
                {
                    ParameterInfo[] ps = candidate.GetParameters();
                    if (ps.Length == args.Length + 1 && ps[0].ParameterType.IsAssignableFrom(typeof(USSequencer)))
                        args = new object[] { this }.Concat(args).ToArray();
                    else if (ps.Length != args.Length)
                        continue;
                    m = candidate;
                    break;
                }
            }
            if (m == null)
            {
                Debug.LogError("USSequencer " + name + ": no public " + e.component + "." + e.method + " on " + e.target.name + " for " + args.Length + " arguments");
                return;
            }
            ParameterInfo[] parameters = m.GetParameters();
            for (int i = 0; i < args.Length; i++)
                args[i] = Convert(args[i], parameters[i].ParameterType);
            m.Invoke(c, args);
        }

        // Lets inspector-like data give 1 for a float, a name or number for an enum.
        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (type.IsEnum)
                return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, value);
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
