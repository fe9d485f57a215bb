/*
 * Keeps named timers that advance every frame and saves them through Gamekit2D static persistence.
 * One static instance holds them all. Its constructor creates the timer table, hooks Update into
 * UpdateCaller, resets the table whenever InitApplication.OnInit fires, and registers for saving.
 * Each Timer adds frame time scaled by Time.timeScale unless it is marked unscaled. Save and load
 * flatten the table into four parallel lists that share the same index.
 */
using System.Collections.Generic;

namespace Ixralin
{
    public class TimeCounterManager : Gamekit2D.IStaticPersister
    {
        /// <summary>
        /// The private constructor means this field holds the only instance; it is built before the
        /// type is first used.
        /// </summary>
        public static TimeCounterManager Instance = new TimeCounterManager();

        public Dictionary<string, Timer> timers_;

        private TimeCounterManager()
        {
            Init();
            UpdateCaller.Add(Update);
            InitApplication.OnInit += Init;
            Gamekit2D.PersistentDataManager.RegisterStaticPersister(this);
        }
        ~TimeCounterManager()
        {
            InitApplication.OnInit -= Init;
            Gamekit2D.PersistentDataManager.UnregisterStaticPersister(this);
        }

        /// <summary>
        /// Replacing the dictionary drops every timer. This runs once in the constructor and again
        /// each time OnInit fires.
        /// </summary>
        private void Init()
        {
            timers_ = new Dictionary<string, Timer>();
        }

        public void StartTimer(string name, bool unscaled)
        {
            // Starting a name that already exists replaces it with a fresh timer, so elapsed goes
            // back to 0 and running becomes true.
            if (timers_.ContainsKey(name))
            {
                timers_[name] = new Timer(unscaled);
            }
            else
            {
                timers_.Add(name, new Timer(unscaled));
            }
        }

        public void Increase(string name, float increment)
        {
            // This throws KeyNotFoundException for an unknown name. Elapsed time can go below
            // zero: Decrease(name, 600) at 120 leaves -480.
            timers_[name].elapsed += increment;
        }
        public void Decrease(string name, float decrement)
        {
            Increase(name, -decrement);
        }

        public float GetElapsed(string name)
        {
            // Missing names report 0, the same as a timer that has just started.
            if (!timers_.TryGetValue(name, out Timer timer))
            {
                return 0;
            }

            return timer.elapsed;
        }

        private void StopTimer(string name)
        {
            // Removes the timer entirely rather than pausing it, so its elapsed time is lost and
            // GetElapsed then reports 0.
            timers_.Remove(name);
        }

        private void Update()
        {
            // Called every frame through UpdateCaller. A timer that is not running returns at once
            // from its own Update.
            foreach (var timer in timers_.Values)
            {
                timer.Update();
            }
        }

        string Gamekit2D.IStaticPersister.GetDataTag()
        {
            // The tag is the class name, so all timers share one save slot.
            return GetType().Name;
        }

        Gamekit2D.Data Gamekit2D.IStaticPersister.SaveData()
        {
            var persistence = new MyPersistence();
            foreach (var item in timers_)
            {
                // All four lists are appended together for each entry, so index i describes the
                // same timer in every list.
                persistence.timer_names.Add(item.Key);
                persistence.elapsed.Add(item.Value.elapsed);
                persistence.running.Add(item.Value.running);
                persistence.unscaled.Add(item.Value.unscaled);
            }
            return new Gamekit2D.Data<MyPersistence>(persistence);
        }

        Gamekit2D.Data Gamekit2D.IStaticPersister.DeserializeData(Gamekit2D.Data data)
        {
            return data.Deserialize<MyPersistence>();
        }

        public class MyPersistence
        {
            public List<string> timer_names = new List<string>();
            public List<bool> unscaled = new List<bool>();
            public List<float> elapsed = new List<float>();
            public List<bool> running = new List<bool>();
        }

        void Gamekit2D.IStaticPersister.LoadData(Gamekit2D.Data data)
        {
            var persistence = data.Cast<MyPersistence>().value;
            // Loading discards the current timers and rebuilds them from the lists. The lists must
            // all be the same length, and a repeated name makes Add throw.
            timers_ = new Dictionary<string, Timer>();

            for (int i = 0; i < persistence.timer_names.Count; i++)
            {
                timers_.Add(persistence.timer_names[i], new Timer(persistence.unscaled[i], persistence.running[i], persistence.elapsed[i]));
            }
        }

        public class Timer
        {
            public bool unscaled;
            public float elapsed;
            /// <summary>
            /// New timers start running. Loaded timers take the saved running flag instead.
            /// </summary>
            public bool running = true;
            public Timer(bool unscaled)
            {
                this.unscaled = unscaled;
            }
            public Timer(bool unscaled, bool running, float elapsed) : this(unscaled)
            {
                this.running = running;
                this.elapsed = elapsed;
            }
            public void Update()
            {
                if (!running) return;
                // For example, with timeScale 0.5 and unscaledDeltaTime 0.02, a scaled timer gains
                // 0.01 and an unscaled one gains 0.02. With timeScale 0, only unscaled timers
                // advance.
                elapsed += UnityEngine.Time.unscaledDeltaTime * (unscaled ? 1 : UnityEngine.Time.timeScale);
            }
        }
    }

}
