using System;
using System.Threading;

namespace PELRIMEX.Threads
{
    /// <summary>
    /// Named mutex used as a lock across processes; the constructor tries to take it and records
    /// whether it was newly created.
    /// </summary>
    public sealed class AppLock : IDisposable
    {
        private readonly Mutex _Mutex;
        private bool _Open;

        private static string GetName(string id, bool global)
        {
            // The Global\ prefix makes the name visible across all sessions, while Local\ limits
            // it to the current session. The app ID has its Str.SP characters replaced by Str.US
            // before being added.
            return (global ? "Global\\" : "Local\\") + "dravinex_PELRIMEX_" + Sett.AppID.Replace(Str.SP, Str.US) + "_" + id;
        }

        /// <summary>
        /// Creates a lock by giving it an ID.
        /// </summary>
        /// <param name="id">Some ID, like "app-main" or "error-logger"</param>
        /// <param name="silent">Don't show message on exceptions.</param>
        /// <param name="global">Check for lock in whole OS.</param>
        public AppLock(string id, bool silent = false, bool global = false)
        {
            try
            {
                // _Open is true only when this call created the mutex; when the name already
                // exists, the mutex is opened but not owned.
                _Mutex = new Mutex(true, GetName(id, global), out _Open);
            }
            catch (Exception ex)
            {
                // If creating the mutex fails, _Open is left false, which looks the same as a lock
                // already held elsewhere.
                _Open = false;
                if (!silent)
                {
                    Interface.UI.Say(ex);
                }
            }
        }

        /// <summary>
        /// Checks if the lock is open (free), by searching Mutex, as the Open property does.
        /// </summary>
        /// <param name="id">Some ID to search for.</param>
        /// <param name="silent">Don't show message on exceptions.</param>
        /// <param name="global">Check for lock in whole OS.</param>
        /// <returns>True = no app holds the lock, False = an app holds it (app is open).</returns>
        public static bool IsOpen(string id, bool silent = false, bool global = false)
        {
            try
            {
                // The out value is true only when no mutex of this name existed yet. A newly
                // created mutex is disposed right away, so the check never keeps a lock.
                using (Mutex Locker = new Mutex(true, GetName(id, global), out bool createdNew))
                {
                    return createdNew;
                }
            }
            catch (Exception ex)
            {
                if (!silent)
                {
                    Interface.UI.Say(ex);
                }
            }
            // After an exception the lock is reported as not open (held).
            return false;
        }

        /// <summary>
        /// Checks if the lock is closed (held by an app), by searching Mutex, as the Closed
        /// property does. Sett's update waits while this is true.
        /// </summary>
        /// <param name="id">Some ID to search for.</param>
        /// <param name="silent">Don't show message on exceptions.</param>
        /// <param name="global">Check for lock in whole OS.</param>
        /// <returns>True = an app holds the lock (app is open), False = no app holds it.</returns>
        public static bool IsClosed(string id, bool silent = false, bool global = false)
        {
            try
            {
                using (Mutex Locker = new Mutex(true, GetName(id, global), out bool createdNew))
                {
                    return !createdNew;
                }
            }
            catch (Exception ex)
            {
                if (!silent)
                {
                    Interface.UI.Say(ex);
                }
            }
            return true;
        }

        /// <summary>
        /// Searches for Mutex by ID, closes it if found.
        /// </summary>
        /// <param name="id">Some ID like "app-main".</param>
        /// <param name="ms">Number of milliseconds to wait before actually closing</param>
        /// <param name="global">Check for lock in whole OS.</param>
        public static bool Close(string id, int ms, bool global = false)
        {
            try
            {
                // Waits ms only when the mutex was newly created, and returns that createdNew
                // flag.
                using (Mutex Locker = new Mutex(true, GetName(id, global), out bool createdNew))
                {
                    if (createdNew)
                    {
                        Th.Wait(ms);
                    }
                    return createdNew;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Is lock open already
        /// </summary>
        public bool Open
        {
            set
            {
                _Open = value;
            }
            get
            {
                return _Open;
            }
        }

        /// <summary>
        /// Is lock closed
        /// </summary>
        public bool Closed
        {
            set
            {
                _Open = !value;
            }
            get
            {
                return !_Open;
            }
        }

        /// <summary>
        /// Releases the lock.
        /// </summary>
        public void Dispose()
        {
            _Mutex?.Close();
            // After Dispose, Open reads true no matter what the constructor recorded.
            _Open = true;
        }
    }
}
