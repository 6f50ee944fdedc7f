/*
 * Runs one overridable Job on a worker thread and reports its end and progress through a Windows
 * Forms timer, so both events fire on the UI message loop. DoWork gives each run a fresh
 * ThreadWorkProgress, starts the thread with this instance as its argument and enables the timer.
 * The tick handler raises ThreadWorkDone with the cancel flag once the thread has ended, or
 * ThreadWorkProgress while ReportProgress is on. Job reports through Progress and can read
 * Cancelled, which the UI sets to ask for a stop.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace PELRIMEX.Threads
{
    public class SingleThread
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

        private Thread _Thread;
        private Boolean _ReportProgress;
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

        /// <summary>
        /// Replaced on every DoWork, so a handler that kept the previous object does not see the
        /// new run, and a Cancelled value set before DoWork is lost.
        /// </summary>
        public ThreadWorkProgress Progress { private set; get; }

        public bool Cancelled
        {
            set
            {
                Progress.Cancelled = value;
            }
            get
            {
                return Progress.Cancelled;
            }
        }

        public bool ReportProgress
        {
            set
            {
                // The assignment sits inside the test: turning reporting on also clears status,
                // progress and the cancel flag, while turning it off leaves them as they are.
                if (_ReportProgress = value)
                {
                    Progress.Reset();
                }
            }
            get
            {
                return _ReportProgress;
            }
        }

        public SingleThread()
        {
            _Timer = new Timer();
            Progress = new ThreadWorkProgress();

            _Timer.Interval = 600;
            _Timer.Tick += new EventHandler(_Timer_Tick);

            _Timer.Enabled = false;
            _ReportProgress = false;
            Working = false;
        }

        private void _Timer_Tick(object sender, EventArgs e)
        {
            if (_Thread != null && !_Thread.IsAlive)
            {
                // Disabling the timer before raising the event makes ThreadWorkDone fire once per
                // run; Working is already false, so a handler may start another run.
                _Timer.Enabled = false;
                Working = false;
                OnThreadWorkDone(new ThreadWorkDoneEventArgs(Progress.Cancelled));
                return;
            }

            if (_ReportProgress)
            {
                OnThreadWorkProgress(new ThreadWorkProgressEventArgs(Progress));
            }
        }

        /// <summary>
        /// stopOnAppClose makes the thread a background thread, so it does not keep the process
        /// alive after the foreground threads end. A call while Working is true does nothing.
        /// </summary>
        public void DoWork(Boolean stopOnAppClose = false)
        {
            if (!Working)
            {
                Working = true;
                Progress = new ThreadWorkProgress();

                _Thread = null;
                _Thread = new Thread(Job)
                {
                    IsBackground = stopOnAppClose
                };
                _Thread.Start(this);

                _Timer.Enabled = true;
            }
        }

        public void Abort()
        {
            try
            {
                // Before any DoWork _Thread is null, so only the exception message is shown.
                _Thread.Abort();
            }
            catch (Exception ex)
            {
                Interface.UI.Say(ex.Message);
            }
        }

        protected virtual void Job(object sender) { }
    }
}
