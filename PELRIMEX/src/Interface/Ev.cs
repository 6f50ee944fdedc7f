/*
 * Keeps a process-wide set of named flags guarded by one lock. Get is a test-and-set that claims a
 * name and reports whether it was already claimed, Is and IsNot only look, and Release frees a
 * name so it can be claimed again. The timed overloads wait on the same lock object before
 * checking a second time.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace PELRIMEX.Interface
{
    public static class Ev
    {
        /// <summary>
        /// Each name is held at most once, since Get only adds one after Contains finds nothing.
        /// EVs is also the object locked and waited on.
        /// </summary>
        static readonly LinkedList<string> EVs = new LinkedList<string>();

        public static bool Get(string name)
        {
            lock (EVs)
            {
                if (EVs.Contains(name))
                {
                    return true;
                }
                EVs.AddLast(name);
                return false;
            }
        }
        /// <summary>
        /// If the name is held, waits up to ms milliseconds. If it is still held afterwards,
        /// returns true and changes nothing; otherwise the caller claims it and gets false.
        /// </summary>
        public static bool Get(string name, int ms)
        {
            lock (EVs)
            {
                if (EVs.Contains(name))
                {
                    // Monitor.Wait gives up the lock for the wait, so Release from another
                    // thread can run during it and the second check sees it.
                    Monitor.Wait(EVs, ms);
                    if (EVs.Contains(name))
                    {
                        return true;
                    }
                }
                EVs.AddLast(name);
                return false;
            }
        }

        public static bool Is(string name)
        {
            lock (EVs)
            {
                return EVs.Contains(name);
            }
        }
        /// <summary>
        /// Returns false at once when the name is free. When it is held, waits up to ms and then
        /// reports whether it is still held, without claiming it.
        /// </summary>
        public static bool Is(string name, int ms)
        {
            lock (EVs)
            {
                if (EVs.Contains(name))
                {
                    Monitor.Wait(EVs, ms);
                    return EVs.Contains(name);
                }
                return false;
            }
        }
        public static bool IsNot(string name)
        {
            lock (EVs)
            {
                return !EVs.Contains(name);
            }
        }

        /// <summary>
        /// Removing a name that is not held does nothing.
        /// </summary>
        public static void Release(string name)
        {
            lock (EVs)
            {
                EVs.Remove(name);
            }
        }
    }
}
