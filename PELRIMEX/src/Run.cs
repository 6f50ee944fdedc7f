/*
 * Opens files, folders, Explorer selections, the Recycle Bin, web links and mail links through the
 * Windows shell. The existence checks run first: a missing path is reported through UI and the
 * method returns false, while a path that exists is passed to Process.Start. File and folder
 * openers go through the private Start, which sets the working directory and turns off the system
 * error dialog, so failures reach UI.Say instead. Methods that go through Start return true once
 * the check passes, even if the launch then fails, because Start catches and reports the exception
 * itself.
 */
using Microsoft.VisualBasic.FileIO;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using UI = PELRIMEX.Interface.UI;
using Trans = PELRIMEX.Translate.Trans;
using Threads = PELRIMEX.Threads.Th;
using Paths = PELRIMEX.IO.Paths;
using Files = PELRIMEX.IO.Files;
using Folders = PELRIMEX.IO.Folders;

namespace PELRIMEX {
	public static partial class Run {
		#region ================== Tasks / Processes

		/// <summary>
		/// isFile picks the working directory: a file runs in its parent folder from
		/// Paths.GetDirDS, and a folder runs in itself after Str.AddDS changes the path.
		/// UseShellExecute lets a document open in its associated program.
		/// </summary>
		private static void Start(string path, bool isFile, Err showErr = Err.Dialog, string args = null) {
			try {
				if(!isFile) Str.AddDS(ref path);
				Process.Start(new ProcessStartInfo {
					FileName = path,
					Arguments = Str.IsEmpty(args) ? Str.Empty : args,
					WorkingDirectory = isFile ? Paths.GetDirDS(path) : path,
					ErrorDialog = false,
					UseShellExecute = true,
					RedirectStandardError = false,
					RedirectStandardOutput = false
				});
			} catch(Exception ex) {
				UI.Say(ex, showErr);
			}
		}

		/// <summary>
		/// Checks Files.Is first; when the file is absent and sayFileMissing is true, the
		/// missing-file message is shown in showErr mode.
		/// </summary>
		public static bool Exe(string file, string args = null, Err showErr = Err.Dialog, bool sayFileMissing = true) {
			if(Files.Is(file)) {
				Start(file, isFile: true, showErr, args);
				return true;
			}
			if(sayFileMissing) UI.SayFileMissing(file, showErr);
			return false;
		}

		public static bool OpenFile(string file, string args = null, Err showErr = Err.Dialog, bool sayFileMissing = true) {
			if(Files.Is(file)) {
				Start(file, isFile: true, showErr, args);
				return true;
			}
			if(sayFileMissing) UI.SayFileMissing(file, showErr);
			return false;
		}

		public static bool OpenDir(string dir, Err showErr = Err.Dialog, bool sayDirMissing = true) {
			if(Folders.Is(dir)) {
				Start(dir, isFile: false, showErr, args: null);
				return true;
			}
			if(sayDirMissing) UI.SayDirMissing(dir, showErr);
			return false;
		}

		/// <summary>
		/// The Files.Is result also tells Start which working directory to use; a folder path falls
		/// through to Folders.Is.
		/// </summary>
		public static bool OpenPath(string path, Err showErr = Err.Dialog, bool sayPathMissing = true) {
			bool isFile = Files.Is(path);
			if(isFile || Folders.Is(path)) {
				Start(path, isFile, showErr, args: null);
				return true;
			}
			// The translated label and the path are joined on separate lines.
			if(sayPathMissing) UI.Say(Str.JoinNL(Trans.Get("Path missing:"), path), true, showErr);
			return false;
		}

		public static bool OpenPathInDir(string path, Err showErr = Err.Dialog, bool sayPathMissing = true) {
			try {
				if(Folders.Is(path) || Files.Is(path)) {
					// /select opens Explorer on the parent folder with the item highlighted; the
					// quotes keep a path with spaces together as one argument.
					Process.Start("explorer.exe", $"/select, \"{path}\"");
					return true;
				}
				if(sayPathMissing) UI.Say(Str.JoinNL(Trans.Get("Path missing:"), path), true, showErr);
			} catch(Exception ex) {
				UI.Say(ex, showErr);
			}
			return false;
		}

		public static bool OpenFileInDir(string file, Err showErr = Err.Dialog, bool sayFileMissing = true) {
			try {
				if(Files.Is(file)) {
					Process.Start("explorer.exe", $"/select, \"{file}\"");
					return true;
				}
				if(sayFileMissing) UI.SayFileMissing(file, showErr);
			} catch(Exception ex) {
				UI.Say(ex, showErr);
			}
			return false;
		}

		public static bool OpenDirInDir(string path, Err showErr = Err.Dialog, bool sayPathMissing = true) {
			try {
				// Only folders pass the check, and each is selected in its parent rather than
				// opened.
				if(Folders.Is(path)) {
					Process.Start("explorer.exe", $"/select, \"{path}\"");
					return true;
				}
				if(sayPathMissing) UI.Say(Str.JoinNL(Trans.Get("Path missing:"), path), true, showErr);
			} catch(Exception ex) {
				UI.Say(ex, showErr);
			}
			return false;
		}

		public static bool OpenRecycleBin(Err showErr = Err.Dialog) {
			try {
				// This is a shell namespace name rather than a file path, so the shell has to
				// resolve it.
				Process.Start("shell:RecycleBinFolder");
				return true;
			} catch(Exception ex) {
				UI.Say(ex, showErr);
			}
			return false;
		}

		#endregion ================== Tasks / Processes
		#region ================== Web browser

		public static bool Web(string url = null, Err showErr = Err.Dialog) {
			try {
				// An empty url opens the program's default site.
				if(Str.IsEmpty(url)) Process.Start("https://software.example");
				else {
					if(!url.StartsWith("http", Str.Case) && url.StartsWith("www.")) url = $"https://{url}";
					Process.Start(url);
				}
				return true;
			} catch(Exception ex) {
				UI.Say(ex, showErr);
			}
			return false;
		}

		#endregion ================== Web browser

		#region ================== Mail

		public static bool Mail(string address = null, Err showErr = Err.Dialog) {
			try {
				// An empty address falls back to Sett.SupportEmail.
				if(Str.IsEmpty(address)) System.Diagnostics.Process.Start($"mailto:{Sett.SupportEmail}");
				else {
					if(!address.StartsWith("mailto:", Str.Case)) address = $"mailto:{address}";
					System.Diagnostics.Process.Start(address);
				}
				return true;
			} catch(Exception ex) {
				UI.Say(ex, showErr);
			}
			return false;
		}

		#endregion ================== Mail
	}
}
