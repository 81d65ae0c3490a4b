// Stand-in for MonoMod's runtime reference bag: delegates that emitted IL loads by number, and the delegate shapes with ref arguments.
using System;
using System.Collections.Generic;

namespace MonoMod.Cil
{
    /// <summary>A void delegate whose second argument is passed by reference.</summary>
    public delegate void RefAction<T1, T2>(T1 arg1, ref T2 arg2);

    /// <summary>Holds the delegates handed to ILCursor.EmitDelegate; the emitted code fetches its own by number.</summary>
    public static class RuntimeILReferenceBag
    {
        private static readonly List<Delegate> delegates = new List<Delegate>();

        public static int Store(Delegate value)
        {
            lock (delegates)
            {
                delegates.Add(value);
                return delegates.Count - 1;
            }
        }

        public static T Get<T>(int id) where T : Delegate
        {
            lock (delegates)
            {
                return (T)delegates[id];
            }
        }

        public static class FastDelegateInvokers
        {
            /// <summary>A void delegate whose second argument is passed by reference.</summary>
            public delegate void ILRef<T1, T2>(T1 arg1, ref T2 arg2);
        }
    }
}
