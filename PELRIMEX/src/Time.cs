using System;
using System.Text;
using System.Diagnostics;
using System.Globalization;

namespace PELRIMEX
{
    /// <summary>
    /// Class for internal time control. This is independent from the system time, so changing the system time will have no effect on this class.
    /// </summary>
    public static class Time
    {
        /// <summary>
        /// The DateTime of when this app started running.
        /// </summary>
        public static DateTime StartTime = DateTime.Now;
        /// <summary>
        /// The stopwatch of this class which controls (internally) all the time work.
        /// </summary>
        static readonly Stopwatch SW = new Stopwatch();

        /// <summary>
        /// Initializes this class.
        /// </summary>
        public static void Init()
        {
            // Init restarts both StartTime and the stopwatch. Values taken from Now before and
            // after Init can therefore differ.
            StartTime = DateTime.Now;
            if (SW.IsRunning)
            {
                SW.Stop();
                SW.Reset();
                SW.Start();
            }
            else { SW.Start(); }
            // Wait counts from the new start. Day is not reset here.
            Cue = TimeSpan.Zero;
        }
        #region Elapsed
        /// <summary>
        /// The time that has passed since this program is running.
        /// </summary>
        public static TimeSpan Elapsed { get { return SW.Elapsed; } }
        /// <summary>
        /// Returns 'true' when the given time has passed since last successful call. Keep in mind that every successful call resets the counter.
        /// </summary>
        /// <param name="time">The time that needs to pass.</param>
        public static bool Wait(TimeSpan time)
        {
            // The difference is measured on the stopwatch, so changes to the system clock do not
            // shorten or lengthen the wait. A zero time is always true.
            if (SW.Elapsed - Cue < time) { return false; }
            else
            {
                Cue = SW.Elapsed;
                return true;
            }
        }
        /// <summary>
        /// Immediately resets the Wait method.
        /// </summary>
        public static void ResetWait() { Cue = SW.Elapsed; }
        #endregion

        #region Cue
        /// <summary>
        /// Shared by Wait, ResetWait and DayChanged, so a day change also restarts any pending
        /// Wait.
        /// </summary>
        static TimeSpan Cue = TimeSpan.Zero;
        /// <summary>
        /// Removes the Cue from both days. After that the Cue is used from 0:00 (12am).
        /// </summary>
        public static bool DayChanged
        {
            get
            {
                // Each read changes state. The first read after midnight on this class's clock
                // returns true, and every later read that day returns false.
                if (DayOfYear != Day)
                {
                    Day = DayOfYear;
                    Cue = SW.Elapsed;
                    return true;
                }
                else { return false; }
            }
        }
        #endregion

        #region Date
        #region DayOfWeek
        /// <summary>
        /// In Sunday Start, the Day returns a number from 0 (Sunday) to 6 (Saturday)
        /// </summary>
        public static int DayOfWeek { get { return (int)Now.DayOfWeek; } }
        #endregion
        #region DayOfYear
        /// <summary>
        /// In January 1, the Day returns a number from 1 to 365 or 366.
        /// </summary>
        public static int DayOfYear { get { return Now.DayOfYear; } }
        #endregion
        #region GetDateTime
        /// <summary>
        /// Gets the current time according to Local time.
        /// </summary>
		public static DateTime Now
        {
            // The wall clock is read only at StartTime. After that, time moves by the stopwatch,
            // so a system clock change after Init does not show up here.
            get { return StartTime + SW.Elapsed; }
        }
        /// <summary>
        /// Gets the current time according to UTC time.
        /// </summary>
		public static DateTime UtcNow
        {
            // The offset from UTC is fixed at StartTime. A daylight saving change while the app
            // runs does not move this value.
            get { return StartTime.ToUniversalTime() + SW.Elapsed; }
        }
        #region WeekStart
        /// <summary>
        /// Gets the week start time from now.
        /// </summary>
        public static DateTime GetWeekStart() { return GetWeekStart(Now); }
        /// <summary>
        /// Gets the first day of the week based on CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek property. Seg-Sun = 1 or Sun-Sat = 0.
        /// </summary>
        public static int FirstDayOfWeek
        {
            get { return (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek; }
        }
        /// <summary>
        /// Gets the start of the week (Which is either Sunday or Monday) based on CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek property. The return value is the first day of the week of the specified time.
        /// </summary>
        public static DateTime GetWeekStart(DateTime now)
        {
            // The + 7 keeps the value from going negative before the % 7. For example, Sunday (0)
            // with a Monday start (1) gives (7 - 1) % 7 = 6, so the start is six days back.
            // Wednesday (3) gives 2.
            int diff = (7 + (now.Date.DayOfWeek - CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek)) % 7;
            // Uses the date only, so the result is midnight of the first day of the week.
            return now.Date.AddDays(-diff);
        }
        #endregion
        #endregion
        #region ToStr
        /// <summary>
        /// Gets the current time as: 'yyyy.MM.dd-HH:mm'
        /// </summary>
        public static string AsText
        {
            get
            {
                StringBuilder r = new StringBuilder();
                DateTime now = Now;

                r.Append(now.Year.ToString());
                r.Append(".");
                r.Append(now.Month.ToString("00"));
                r.Append(".");
                r.Append(now.Day.ToString("00"));
                r.Append("-");
                r.Append(now.Hour.ToString("00"));
                r.Append(":");
                r.Append(now.Minute.ToString("00"));

                return r.ToString();
            }
        }
        /// <summary>
        /// Returns the current time in string format.
        /// <para>When 'true': 'yyyy-MM-dd_HH-mm_ss'</para>
        /// <para>When 'false': 'yyyy.MM.dd-HH:mm'</para>
        /// </summary>
        /// <param name="fileName">Whether the result will be used in a file name.</param>
        public static string ToStr(bool fileName = false) { return ToStr(Now, fileName); }
        /// <summary>
        /// Converts a time in string format.
        /// <para>When 'true': 'yyyy-MM-dd_HH-mm_ss'</para>
        /// <para>When 'false': 'yyyy.MM.dd-HH:mm'</para>
        /// </summary>
        /// <param name="fileName">Whether the result will be used in a file name.</param>
        public static string ToStr(DateTime t, bool fileName = false)
        {
            #region DateTime
            StringBuilder s = new StringBuilder();
            if (fileName)
            {
                s.Append(t.Year.ToString());
                s.Append(Str.DASH);
                s.Append(t.Month.ToString("00"));
                s.Append(Str.DASH);
                s.Append(t.Day.ToString("00"));
                s.Append(Str.US);
                s.Append(t.Hour.ToString("00"));
                s.Append(Str.DASH);
                s.Append(t.Minute.ToString("00"));
                s.Append(Str.US);
                s.Append(t.Second.ToString("00"));
            }
            else
            {
                s.Append(t.Year.ToString());
                s.Append(Str.DOT);
                s.Append(t.Month.ToString("00"));
                s.Append(Str.DOT);
                s.Append(t.Day.ToString("00"));
                s.Append(Str.DASH);
                s.Append(t.Hour.ToString("00"));
                s.Append(":");
                s.Append(t.Minute.ToString("00"));
            }

            return s.ToString();
            #endregion
        }
        /// <summary>
        /// Converts a time in string format.
        /// <para>When 'true': 'yyyy-MM-dd_HH-mm_ss'</para>
        /// <para>When 'false': 'yyyy.MM.dd-HH:mm'</para>
        /// </summary>
        /// <param name="fileName">Whether the result will be used in a file name.</param>
        public static bool FromStr(string time, out DateTime d, bool fileName = false)
        {
            // DateTime.MinValue is the failure marker, so a string that really encodes MinValue
            // also gives false.
            return (d = FromStr(time, fileName)) != DateTime.MinValue;
        }
        /// <summary>
        /// Converts a time in string format. Invalid strings will return DateTime.MinValue without throwing errors.
        /// <para>When 'true': 'yyyy-MM-dd_HH-mm_ss'</para>
        /// <para>When 'false': 'yyyy.MM.dd-HH:mm'</para>
        /// </summary>
        /// <param name="fileName">Whether the result will be used in a file name.</param>
        public static DateTime FromStr(string time, bool fileName = false)
        {
            try
            {
                // All separators are treated the same, so both formats split into numbers in the
                // same order. For example, "2020.01.02-03:04" gives 2020, 1, 2, 3, 4.
                string[] t = time.Split(new char[] { Ch.DOT, Ch.DASH, ':', '_' }, Str.RemEmpty);

                DateTime T;
                if (fileName) { T = new DateTime(N.Parse(t[0]), N.Parse(t[1]), N.Parse(t[2]), N.Parse(t[3]), N.Parse(t[4]), N.Parse(t[5])); }
                else { T = new DateTime(N.Parse(t[0]), N.Parse(t[1]), N.Parse(t[2]), N.Parse(t[3]), N.Parse(t[4]), 0); }

                return T;
            }
            catch { return DateTime.MinValue; }
        }
        #endregion
        #endregion
        /// <summary>
        /// Day of year.
        /// </summary>
        static int Day = StartTime.DayOfYear;
    }
}
