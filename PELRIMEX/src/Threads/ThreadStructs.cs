/*
 * Event data and a mutable progress holder used by SingleThread and DuoThread. The worker writes
 * status, progress and cancel state into a ThreadWorkProgress, and the timer-driven events pass
 * that object, or just its cancel flag, to the handlers.
 */
using System;

namespace PELRIMEX.Threads
{
    public class ThreadWorkDoneEventArgs : EventArgs
    {
        private readonly bool _Cancelled;

        public ThreadWorkDoneEventArgs(bool cancelled)
        {
            _Cancelled = cancelled;
        }

        public bool Cancelled
        {
            get
            {
                return _Cancelled;
            }
        }
    }

    /// <summary>
    /// Plain fields without locking, shared between worker threads and the UI thread; each field is
    /// read and written on its own.
    /// </summary>
    public sealed class ThreadWorkProgress
    {
        private string _Status;
        private int _Progress;
        private bool _Cancelled;

        /// <summary>
        /// Starts in the same state Reset leaves behind: empty status, progress 0, not cancelled.
        /// </summary>
        public ThreadWorkProgress()
        {
            Reset();
        }

        public ThreadWorkProgress(string status, int progress)
        {
            _Status = status;
            _Progress = progress;
            _Cancelled = false;
        }

        public void Reset()
        {
            _Status = string.Empty;
            _Progress = 0;
            _Cancelled = false;
        }

        public string Status
        {
            set
            {
                this._Status = value;
            }
            get
            {
                return _Status;
            }
        }

        /// <summary>
        /// Any int is stored as given; no range is enforced here.
        /// </summary>
        public int Progress
        {
            set
            {
                this._Progress = value;
            }
            get
            {
                return _Progress;
            }
        }

        public bool Cancelled
        {
            set
            {
                this._Cancelled = value;
            }
            get
            {
                return _Cancelled;
            }
        }
    }

    public class ThreadWorkProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the live object, not a snapshot, so a handler reads whatever the worker wrote
        /// last.
        /// </summary>
        private readonly ThreadWorkProgress _WorkProgress;

        public ThreadWorkProgressEventArgs(ThreadWorkProgress workProgress)
        {
            this._WorkProgress = workProgress;
        }

        public ThreadWorkProgress WorkProgress
        {
            get
            {
                return _WorkProgress;
            }
        }
    }

    public delegate void ThreadWorkDoneEventHandler(object sender, ThreadWorkDoneEventArgs e);
    public delegate void ThreadWorkProgressEventHandler(object sender, ThreadWorkProgressEventArgs e);
}
