using System.Collections.Generic;
using System.Windows.Forms;

namespace PELRIMEX
{
    /// <summary>Creates and manages WinForms timers that can be suspended, resumed and disposed together.</summary>
    public static class Timers
    {
        /// <summary>
        /// These four lists are parallel, indexed by timer. Every add or removal must update all of
        /// them together, or Suspend and Resume would read the wrong entries.
        /// </summary>
        private static List<Timer> TimersToDisable = new List<Timer>();
        private static List<Form> Forms = new List<Form>();
        private static List<bool> WasSuspended = new List<bool>();
        private static List<bool> EnableOnResume = new List<bool>();
        /// <summary>
        /// Only timers that are running get flagged. A timer that was already off stays off after
        /// Resume.
        /// </summary>
        public static void Suspend()
        {
            for (int i = 0, j = TimersToDisable.Count; i < j; i++)
            {
                if (TimersToDisable[i].Enabled)
                {
                    TimersToDisable[i].Enabled = false;
                    WasSuspended[i] = true;
                }
            }
        }
        public static void Resume()
        {
            for (int i = 0, j = TimersToDisable.Count; i < j; i++)
            {
                if (WasSuspended[i])
                {
                    WasSuspended[i] = false;
                    // The flag is cleared even if re-enabling is not wanted, so a later Resume
                    // will not restart the timer.
                    if (EnableOnResume[i])
                    {
                        TimersToDisable[i].Enabled = true;
                    }
                }
            }
        }
        /// <summary>
        /// All tracked timers are disposed and the lists replaced. The Disposed handlers on forms
        /// stay attached, and they run harmlessly against the new empty lists.
        /// </summary>
        public static void Dispose()
        {
            for (int i = 0, j = TimersToDisable.Count; i < j; i++)
                TimersToDisable[i]?.Dispose();

            TimersToDisable = new List<Timer>();
            Forms = new List<Form>();
            WasSuspended = new List<bool>();
            EnableOnResume = new List<bool>();
        }
        /// <summary>
        /// The lists are rebuilt rather than having entries removed in place, which keeps the
        /// parallel indexes consistent. Timers of the disposed form are disposed and dropped.
        /// </summary>
        private static void form_Disposed(object sender, System.EventArgs e)
        {
            List<Timer> TTD = new List<Timer>();
            List<Form> FR = new List<Form>();
            List<bool> WAS = new List<bool>();
            List<bool> EOR = new List<bool>();

            Form f = (Form)sender;
            for (int i = 0, j = TimersToDisable.Count; i < j; i++)
            {
                if (Forms[i] == f)
                {
                    TimersToDisable[i]?.Dispose();
                    continue;
                }
                TTD.Add(TimersToDisable[i]);
                FR.Add(Forms[i]);
                WAS.Add(WasSuspended[i]);
                EOR.Add(EnableOnResume[i]);
            }

            TimersToDisable = TTD;
            Forms = FR;
            WasSuspended = WAS;
            EnableOnResume = EOR;
        }
        /// <summary>
        /// The interval is truncated to whole milliseconds. For example, 0.1 seconds gives 100.
        /// Timer.Interval throws if the result is below 1, so anything under 0.001 seconds fails.
        /// </summary>
        public static Timer New(Form form, double seconds, System.EventHandler timerTick, bool runOnce = false, bool reEnableOnResume = true)
        {
            Timer t = new Timer
            {
                Interval = (int)(seconds * 1000d),
            };
            t.Tick += (sender, e) =>
            {
                // A run-once timer is stopped before the callback, so the callback can re-enable
                // it without being undone here. For a hidden form it keeps running until it can
                // call back.
                if (runOnce && (form == null || form.Visible))
                    t.Enabled = false;

                if (form != null)
                {
                    // This guards ticks that arrive after the form is gone, so the callback never
                    // touches a disposed form.
                    if (form.Disposing || form.IsDisposed)
                    {
                        t?.Dispose();
                        return;
                    }

                    // When the form is hidden the tick is skipped but the timer keeps running, so
                    // the callback resumes when the form is shown.
                    if (form.Visible)
                    {
                        timerTick?.Invoke(sender, e);
                    }

                    return;
                }

                timerTick?.Invoke(sender, e);
            };
            TimersToDisable.Add(t);
            // The Disposed handler is attached only on the first timer for a form, so
            // form_Disposed runs once per form.
            if (form != null && !Forms.Contains(form)) form.Disposed += form_Disposed;
            // Null forms are tracked too, keeping the lists parallel. They are never matched in
            // form_Disposed.
            Forms.Add(form);
            EnableOnResume.Add(reEnableOnResume);
            WasSuspended.Add(false);
            return t;
        }
        public static Timer New(Form form, System.EventHandler tick, bool runOnce = false, bool reEnableOnResume = true) => New(form, 0.1, tick, runOnce, reEnableOnResume);
        public static Timer New(double seconds, System.EventHandler tick, bool runOnce = false, bool reEnableOnResume = true) => New(null, seconds, tick, runOnce, reEnableOnResume);
        public static Timer New(System.EventHandler tick, bool runOnce = false, bool reEnableOnResume = true) => New(null, 0.1, tick, runOnce, reEnableOnResume);
        public static Timer New(Form form, double seconds, MethodInvoker action, bool runOnce = false, bool reEnableOnResume = true)
        {
            Timer t = new Timer
            {
                Interval = (int)(seconds * 1000d),
            };
            t.Tick += (sender, e) =>
            {
                if (runOnce && (form == null || form.Visible))
                    t.Enabled = false;

                if (form != null)
                {
                    if (form.Disposing || form.IsDisposed)
                    {
                        t?.Dispose();
                        return;
                    }

                    if (form.Visible)
                    {
                        action?.Invoke();
                    }

                    return;
                }

                action?.Invoke();
            };
            TimersToDisable.Add(t);
            if (form != null && !Forms.Contains(form)) form.Disposed += form_Disposed;
            Forms.Add(form);
            EnableOnResume.Add(reEnableOnResume);
            WasSuspended.Add(false);
            return t;
        }
        public static Timer New(Form form, MethodInvoker action, bool runOnce = false, bool reEnableOnResume = true) => New(form, 0.1, action, runOnce, reEnableOnResume);
        public static Timer New(double seconds, MethodInvoker action, bool runOnce = false, bool reEnableOnResume = true) => New(null, seconds, action, runOnce, reEnableOnResume);
        public static Timer New(MethodInvoker action, bool runOnce = false, bool reEnableOnResume = true) => New(null, 0.1, action, runOnce, reEnableOnResume);
        public static Timer Run(Form form, double seconds, MethodInvoker action, bool runOnce = false, bool reEnableOnResume = true) => Enable(New(form, seconds, action, runOnce, reEnableOnResume));
        public static Timer Run(Form form, MethodInvoker action, bool runOnce = false, bool reEnableOnResume = true) => Run(form, 0.1, action, runOnce, reEnableOnResume);
        public static Timer Run(double seconds, MethodInvoker action, bool runOnce = false, bool reEnableOnResume = true) => Run(null, seconds, action, runOnce, reEnableOnResume);
        public static Timer Run(MethodInvoker action, bool runOnce = false, bool reEnableOnResume = true) => Run(null, 0.1, action, runOnce, reEnableOnResume);
        public static Timer RunOnce(Form form, double seconds, MethodInvoker action, bool reEnableOnResume = true) => Run(form, seconds, action, true, reEnableOnResume);
        public static Timer RunOnce(Form form, MethodInvoker action, bool reEnableOnResume = true) => Run(form, 0.1, action, true, reEnableOnResume);
        public static Timer RunOnce(double seconds, MethodInvoker action, bool reEnableOnResume = true) => Run(null, seconds, action, true, reEnableOnResume);
        public static Timer RunOnce(MethodInvoker action, bool reEnableOnResume = true) => Run(null, 0.1, action, true, reEnableOnResume);
        /// <summary>
        /// JustNew timers are not tracked, so Suspend, Resume and Dispose do not affect them. The
        /// caller owns and disposes them.
        /// </summary>
        public static Timer JustNew(double seconds, MethodInvoker action, bool runOnce = false)
        {
            Timer t = new Timer
            {
                Interval = (int)(seconds * 1000d),
            };
            t.Tick += (sender, e) =>
            {
                if (runOnce)
                    t.Enabled = false;

                action?.Invoke();
            };
            return t;
        }
        public static Timer JustNew(MethodInvoker action, bool runOnce = false) => JustNew(0.1, action, runOnce);
        public static Timer JustRun(double seconds, MethodInvoker action, bool runOnce = false) => Enable(JustNew(seconds, action, runOnce));
        public static Timer JustRun(MethodInvoker action, bool runOnce = false) => Enable(JustNew(action, runOnce));
        public static Timer JustRunOnce(double seconds, MethodInvoker action) => Enable(JustNew(seconds, action, true));
        public static Timer JustRunOnce(MethodInvoker action) => Enable(JustNew(action, true));
        /// <summary>Set the timer's interval in seconds, set the timer's Enabled property to true, and return the timer.</summary>
        /// <param name="t">The timer to be enabled.</param>
        /// <param name="seconds">The interval between ticks, in seconds.</param>
        public static Timer Enable(Timer t, double seconds)
        {
            t.Interval = (int)(seconds * 1000d);
            t.Enabled = true;
            return t;
        }
        /// <summary>Set the timer's Enabled property to true, and return the timer.</summary>
        /// <param name="t">The timer to be enabled.</param>
        public static Timer Enable(Timer t)
        {
            t.Enabled = true;
            return t;
        }
        /// <summary>Set the timer's Enabled property to true.</summary>
        /// <param name="t">The timers to be enabled.</param>
        public static void Enable(params Timer[] t)
        {
            for (int i = 0, j = t.Length; i < j; i++)
                t[i].Enabled = true;
        }
        /// <summary>Set the timers' interval in seconds, and set the timers' Enabled property to true.</summary>
        /// <param name="t">The timers to be enabled.</param>
        /// <param name="seconds">The interval between ticks, in seconds.</param>
        public static void Enable(double seconds, params Timer[] t)
        {
            for (int i = 0, j = t.Length; i < j; i++)
                Enable(t[i], seconds);
        }
        /// <summary>Set the timer's Enabled property to false.</summary>
        /// <param name="t">The timer to be disabled.</param>
        public static void Disable(Timer t) => t.Enabled = false;
        /// <summary>Set the timer's Enabled property to false.</summary>
        /// <param name="t">The timers to be disabled.</param>
        public static void Disable(params Timer[] t)
        {
            for (int i = 0, j = t.Length; i < j; i++)
                t[i].Enabled = false;
        }
        /// <summary>Disable the timer, set its interval in seconds, and set the timer's Enabled property.</summary>
        /// <param name="t">The timer to be enabled or disabled.</param>
        /// <param name="enable">The desired result for the timer.</param>
        /// <param name="seconds">The interval between ticks, in seconds.</param>
        public static Timer Set(Timer t, bool enable, double seconds)
        {
            // Disabling before changing the interval, then enabling again, restarts the countdown
            // from the new interval.
            t.Enabled = false;
            t.Interval = (int)(seconds * 1000d);
            if (enable)
                t.Enabled = true;
            return t;
        }
        /// <summary>Set the timer's Enabled property and return the timer.</summary>
        /// <param name="t">The timer to be enabled or disabled.</param>
        /// <param name="enable">The desired result for the timer.</param>
        public static Timer Set(Timer t, bool enable)
        {
            t.Enabled = enable;
            return t;
        }
        /// <summary>Set the timer's Enabled property.</summary>
        /// <param name="timers">The timers to be enabled or disabled.</param>
        /// <param name="enable">The desired result for the timers.</param>
        public static void Set(bool enable, params Timer[] timers)
        {
            for (int i = 0, j = timers.Length; i < j; i++)
                timers[i].Enabled = enable;
        }
        /// <summary>Switch the timer from being disabled to being enabled, or from enabled to disabled.</summary>
        /// <param name="t">The timer</param>
        /// <returns>Whether the timer is now enabled.</returns>
        public static bool Switch(Timer t) => t.Enabled = !t.Enabled;
        /// <summary>Switch the timer from being disabled to being enabled, or from enabled to disabled.</summary>
        /// <param name="timers">The timer</param>
        public static void Switch(params Timer[] timers)
        {
            for (int i = 0, j = timers.Length; i < j; i++)
                timers[i].Enabled = !timers[i].Enabled;
        }
        /// <summary>Reset the timer, by enabling it, or disabling it and enabling it again.</summary>
        /// <param name="t">The timer to reset.</param>
        /// <returns>WasEnabled : WasDisabled</returns>
        public static bool Reset(Timer t)
        {
            if (t == null) return false;
            bool wasEnabled = t.Enabled;
            // Turning the timer off and on again restarts its countdown. The result is true if the
            // timer was running before.
            if (wasEnabled) t.Enabled = false;
            t.Enabled = true;
            return wasEnabled;
        }
    }
}
