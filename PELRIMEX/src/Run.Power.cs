/*
 * Wraps Windows power actions by starting powercfg.exe or shutdown.exe as separate processes,
 * without waiting for them to finish. The bool methods return true once the process was started,
 * not once the action took place. Any launch failure is caught and passed to UI.Say in the mode
 * given by showErr. Forced shutdown, restart and log-off first create a per-user OnLogin.dat file,
 * unless Sett.IsModule is set.
 */
using Microsoft.VisualBasic.FileIO;
using System;
using System.Diagnostics;
using UI = PELRIMEX.Interface.UI;

namespace PELRIMEX {
	public static partial class Run {
		#region ================== Power Related Functions

		public static void EnableHibernation(Err showErr = Err.Dialog) {
			try {
				Process.Start("powercfg.exe", "-h on");
			} catch(Exception ex) {
				UI.Say(ex, showErr);
			}
		}

		public static void DisableHibernation(Err showErr = Err.Dialog) {
			try {
				Process.Start("powercfg.exe", "-h off");
			} catch(Exception ex) {
				UI.Say(ex, showErr);
			}
		}

		public static bool ShutDown(bool forced = false, Err showErr = Err.Dialog) {
			try {
				if(forced && !Sett.IsModule) IO.Files.Create(Sett.File("OnLogin.dat", ResType.PerUser), showErr);
				// Forced adds -f, which closes running programs without asking, and -t 0, which
				// removes the delay; the plain form keeps shutdown.exe's default delay.
				Process.Start("shutdown.exe", forced ? "-s -f -t 0" : "-s");
				return true;
			} catch(Exception ex) {
				UI.Say(ex, showErr);
			}
			return false;
		}
		public static bool Restart(bool forced = false, Err showErr = Err.Dialog) {
			try {
				if(forced && !Sett.IsModule) IO.Files.Create(Sett.File("OnLogin.dat", ResType.PerUser), showErr);
				Process.Start("shutdown.exe", forced ? "-r -f -t 0" : "-r");
				return true;
			} catch(Exception ex) {
				UI.Say(ex, showErr);
			}
			return false;
		}

		public static bool LogOff(bool forced = false, Err showErr = Err.Dialog) {
			try {
				if(forced && !Sett.IsModule) IO.Files.Create(Sett.File("OnLogin.dat", ResType.PerUser), showErr);
				// Log-off takes no delay, so the forced form only adds -f.
				Process.Start("shutdown.exe", forced ? "-l -f" : "-l");
				return true;
			} catch(Exception ex) {
				UI.Say(ex, showErr);
			}
			return false;
		}

		/// <summary>
		/// Pairs each power action with a forced form, plus None; the methods above take a forced
		/// bool rather than these values.
		/// </summary>
		public enum ShutDownMode {
			ShutDown, ForcedShutDown,
			Sleep, ForcedSleep,
			Hibernate, ForcedHibernate, 
			Restart, ForcedRestart,
			None
		}

		#endregion
	}
}
