// Stand-in for the Unity engine: Time, Random, Debug, coroutines and Start, with a small scheduler driven by Time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // Plain settable clock. Setting Time.time stands for a new frame and runs what is due: Start of the
    // behaviours woken since, delayed Destroy calls, and coroutines whose wait is over (the host advances
    // time; nothing else does here). Update and FixedUpdate are not called.
    public static class Time
    {
        private static float now;

        public static float time
        {
            get => now;
            set
            {
                now = value;
                Scheduler.Run();
            }
        }

        public static float deltaTime { get; set; } = 1f / 60f;

        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    internal static class Scheduler
    {
        internal static readonly List<(float due, Object obj)> destroyQueue = new List<(float, Object)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        private static bool running;

        // Runs a behaviour's due Start now rather than at the next frame; it still runs only once.
        internal static void StartNow(MonoBehaviour behaviour)
        {
            if (pendingStarts.Remove(behaviour))
            {
                behaviour.SendMessageToSelf("Start");
            }
        }

        internal static void Run()
        {
            if (running)
            {
                return;
            }
            running = true;
            try
            {
                // Unity calls Start once, before the first frame in which the behaviour is enabled.
                foreach (MonoBehaviour behaviour in pendingStarts.ToArray())
                {
                    if (!behaviour)
                    {
                        pendingStarts.Remove(behaviour);
                    }
                    else if (behaviour.enabled && behaviour.gameObject.live)
                    {
                        pendingStarts.Remove(behaviour);
                        behaviour.SendMessageToSelf("Start");
                    }
                }
                foreach (var entry in destroyQueue.ToArray())
                {
                    if (entry.due <= Time.time)
                    {
                        destroyQueue.Remove(entry);
                        Object.DestroyNow(entry.obj);
                    }
                }
                foreach (Coroutine coroutine in coroutines.ToArray())
                {
                    if (!coroutine.owner || !coroutine.owner.gameObject.activeInHierarchy)
                    {
                        coroutine.done = true;
                    }
                    else if (coroutine.resumeAt <= Time.time)
                    {
                        coroutine.Step();
                    }
                    if (coroutine.done)
                    {
                        coroutines.Remove(coroutine);
                    }
                }
            }
            finally
            {
                running = false;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        // Runs to the next yield. A WaitForSeconds resumes once Time.time has gone that far; anything else
        // (null, a frame) resumes at the next advance of Time.
        internal void Step()
        {
            if (done)
            {
                return;
            }
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : MathF.BitIncrement(Time.time);
        }
    }

    public static class Random
    {
        private static readonly System.Random rng = new System.Random();

        public static float value => (float)rng.NextDouble();

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int RandomRangeInt(int minInclusive, int maxExclusive)
        {
            return maxExclusive > minInclusive ? rng.Next(minInclusive, maxExclusive) : minInclusive;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * 2f * MathF.PI;
                float radius = MathF.Sqrt(value);
                return new Vector2(radius * MathF.Cos(angle), radius * MathF.Sin(angle));
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = value * 2f * MathF.PI;
                float r = MathF.Sqrt(1f - z * z);
                return new Vector3(r * MathF.Cos(angle), r * MathF.Sin(angle), z);
            }
        }

        // A uniform random rotation (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                float u1 = value;
                float u2 = value * 2f * MathF.PI;
                float u3 = value * 2f * MathF.PI;
                float a = MathF.Sqrt(1f - u1);
                float b = MathF.Sqrt(u1);
                return new Quaternion(a * MathF.Sin(u2), a * MathF.Cos(u2), b * MathF.Sin(u3), b * MathF.Cos(u3));
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine(message);
    }
}
