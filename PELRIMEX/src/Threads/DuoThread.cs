/*
 * Runs two jobs at once on separate threads and reports back through a Windows Forms timer, so the
 * done and progress events are raised on the UI message loop instead of on the workers. DoWork
 * resets the shared Work object, starts both threads with this instance as their argument and
 * enables the timer. Each tick then either raises ThreadWorkDone once both threads have ended, or
 * raises ThreadWorkProgress with the same Work object when ReportProgress is on. Subclasses
 * override JobOne and JobTwo and report through Work.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace PELRIMEX.Threads
{
    public class DuoThread
    {
        public event ThreadWorkDoneEventHandler ThreadWorkDone;
        protected virtual void OnThreadWorkDone(ThreadWorkDoneEventArgs e)
        {
            ThreadWorkDone?.Invoke(this, e);
        }

        public event ThreadWorkProgressEventHandler ThreadWorkProgress;
        protected virtual void OnThreadWorkProgress(ThreadWorkProgressEventArgs e)
        {
            ThreadWorkProgress?.Invoke(this, e);
        }

        /// <summary>
        /// Both are replaced by new Thread objects on every DoWork and are null until the first
        /// run.
        /// </summary>
        private Thread _ThreadOne, _ThreadTwo;

        private bool _ReportProgress;
        /// <summary>
        /// Polls the threads; with the 600 ms default, the end of a run is noticed up to one
        /// interval after the second thread finishes.
        /// </summary>
        private readonly Timer _Timer;

        public int TimerInterval
        {
            set
            {
                _Timer.Interval = value;
            }
            get
            {
                return _Timer.Interval;
            }
        }

        public bool Working { get; private set; }

        public bool ReportProgress
        {
            set
            {
                _ReportProgress = value;
            }
            get
            {
                return _ReportProgress;
            }
        }

        /// <summary>
        /// One instance for the life of this object, shared by both jobs and the UI without
        /// locking; event handlers get this reference, not a copy.
        /// </summary>
        public ThreadWorkProgress Work { get; }

        public DuoThread()
        {
            _Timer = new Timer();
            Work = new ThreadWorkProgress();

            _Timer.Interval = 600;
            _Timer.Tick += new EventHandler(_Timer_Tick);

            _Timer.Enabled = false;
            _ReportProgress = false;
            Working = false;
        }

        private void _Timer_Tick(object sender, EventArgs e)
        {
            // The run counts as done only when both threads have ended.
            if ((_ThreadOne != null && !_ThreadOne.IsAlive) &&
                (_ThreadTwo != null && !_ThreadTwo.IsAlive))
            {
                // Disabling the timer first makes ThreadWorkDone fire once per run, and Working is
                // already false, so a handler may call DoWork again.
                _Timer.Enabled = false;
                Working = false;
                OnThreadWorkDone(new ThreadWorkDoneEventArgs(Work.Cancelled));
                return;
            }

            if (_ReportProgress)
            {
                OnThreadWorkProgress(new ThreadWorkProgressEventArgs(Work));
            }
        }

        /// <summary>
        /// stopOnAppClose makes both threads background threads, so they do not keep the process
        /// alive after the foreground threads end. A call while Working is true does nothing.
        /// </summary>
        public void DoWork(Boolean stopOnAppClose = false)
        {
            if (!Working)
            {
                Working = true;
                // A new run starts with no status, progress or cancel left from the last one.
                Work.Reset();

                _ThreadOne = new Thread(JobOne);
                _ThreadTwo = new Thread(JobTwo);
                _ThreadOne.IsBackground = stopOnAppClose;
                _ThreadTwo.IsBackground = stopOnAppClose;

                _ThreadOne.Start(this);
                _ThreadTwo.Start(this);

                _Timer.Enabled = true;
            }
        }

        public void Abort()
        {
            try
            {
                // Before the first DoWork both fields are null, so only an exception message is
                // shown; if the first Abort throws, the second thread is not reached.
                _ThreadOne.Abort();
                _ThreadTwo.Abort();
            }
            catch (Exception ex)
            {
                Interface.UI.Say(ex.Message);
            }
        }

        protected virtual void JobOne(object sender) { }

        protected virtual void JobTwo(object sender) { }
    }
}
