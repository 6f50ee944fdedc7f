/*
 * Removes a list of files on a background job in one of three ways: deleting them, sending them to
 * the Recycle Bin, or moving them to a folder. Moves can sort files into one folder per extension,
 * copy the source folder tree, or go into a single flat folder. Each success lowers the owning
 * folder's count in DirList through NFile.DirFileCount and adds one to FilesProcessed. Delete and
 * recycle also add the recorded size to FreedSpace. Each failure adds its message to Err and the
 * loop moves on, and Progress is set after every file, whether it succeeded or not.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELRIMEX.API;
using PELRIMEX.Threads;
using PELRIMEX.Translate;
using Microsoft.VisualBasic.FileIO;

namespace PELRIMEX.IO {
	public sealed class FileRemover : SingleThread {
		public List<string> Err;
		public int FilesProcessed;
		public int FilesCount;
		public ulong FreedSpace;
		public FileRemoveMode Mode;
		public bool DeleteReadOnly;
		public bool SortMovedFiles;
		public bool MoveFilesToTree;
		/// <summary>
		/// Shared with the caller, not copied. Each entry's NFile is used to reach its path and its
		/// folder's count.
		/// </summary>
		private readonly List<NFileSize> F;
		private readonly string Ds;
		private readonly string WhereToMove;
		private const string LB = " (";
		private const string RB = ")";
		private const string UNKN = "_unknown";
		private const string DOT = ".";
		private const string DD = ":";

		public FileRemover(List<NFileSize> files, FileRemoveMode mode, bool deleteReadOnly, string whereToMove, bool sortMovedFiles, bool moveFilesToTree) {
			Err = new List<string>();
			DeleteReadOnly = true;
			Ds = Path.DirectorySeparatorChar.ToString();
			F = files;
			FilesCount = F.Count;
			Mode = mode;
			DeleteReadOnly = deleteReadOnly;
			WhereToMove = whereToMove;
			SortMovedFiles = sortMovedFiles;
			MoveFilesToTree = moveFilesToTree;
			ReportProgress = true;
			TimerInterval = 300;
		}

		/// <summary>
		/// Job overrides the SingleThread work method and branches once on Mode. A cancel inside
		/// the delete and recycle loops, and the first two move loops, returns right away, and the
		/// counters keep whatever they reached.
		/// </summary>
		protected override void Job(object sender) {
			Env.PreventSleep(false, PELRIMEX.Err.Dialog);
			switch(Mode) {
				case FileRemoveMode.Delete:
					if (DeleteReadOnly) {
						for (int i = 0; i < FilesCount; ++i) {
							if (Cancelled) return;
							if (ForceDelete(F[i].File.Path)) {
								--F[i].File.DirFileCount;
								// Uses the size stored in the list entry; the file on disk is not
								// read again.
								FreedSpace += (ulong)F[i].Size;
								++FilesProcessed;
							}
							Progress.Progress = i + 1;
						}
						break;
					}
					for (int i = 0; i < FilesCount; ++i) {
						if (Cancelled) return;
						if (Delete(F[i].File.Path)) {
							--F[i].File.DirFileCount;
							FreedSpace += (ulong)F[i].Size;
							++FilesProcessed;
						}
						Progress.Progress = i + 1;
					}
					break;
				case FileRemoveMode.Recycle:
					for (int i = 0; i < FilesCount; ++i) {
						if (Cancelled) return;
						if (Recycle(F[i].File.Path)) {
							--F[i].File.DirFileCount;
							FreedSpace += (ulong)F[i].Size;
							++FilesProcessed;
						}
						Progress.Progress = i + 1;
					}
					break;
				case FileRemoveMode.Move:
					// With no target folder, nothing is moved and FilesProcessed stays 0.
					if (WhereToMove == null) {
						break;
					}
					if (SortMovedFiles) {
						for (int i = 0; i < FilesCount; ++i) {
							if (Cancelled) return;
							try {
								string path;
								string ext;
								// Files with no extension go to the "_unknown" subfolder. In every
								// other case ext gets a leading dot so the rename suffix can sit
								// before it.
								if ((ext = F[i].File.Ext) == string.Empty) {
									path = WhereToMove + Ds + UNKN;
								} else {
									path = WhereToMove + Ds + ext;
									ext = DOT + ext;
								}
								if (!Directory.Exists(path)) {
									Directory.CreateDirectory(path);
								}
								var target = path + Ds + F[i].File.Name;
								if (File.Exists(target)) {
									string targetNoExt = path + Ds + Paths.GetNameWithoutExt(F[i].File.Name);
									// Collision naming: if "a.txt" is already present, the file
									// tries "a (2).txt", then "a (3).txt", and takes the first
									// free name. A file with no extension gets "a (2)".
									int j = 2;
									while (File.Exists(targetNoExt + LB + j + RB + ext)) {
										++j;
									}
									File.Move(F[i].File.Path, targetNoExt + LB + j + RB + ext);
								} else {
									File.Move(F[i].File.Path, target);
								}
								--F[i].File.DirFileCount;
								++FilesProcessed;
							} catch (Exception ex) {
								Err.Add(ex.Message);
							}
							Progress.Progress = i + 1;
						}
						break;
					}
					if (MoveFilesToTree) {
						for (int i = 0; i < FilesCount; ++i) {
							if (Cancelled) return;
							try {
								string ext;
								if ((ext = F[i].File.Ext) != string.Empty) {
									ext = DOT + ext;
								}
								string path;
								// Removes ":" from the source folder path so it becomes a relative
								// subpath under WhereToMove, for example root "C:" turns into "C".
								// CreateDirectory does nothing if the folder is already there.
								path = WhereToMove + Ds + F[i].File.DirPath.Replace(DD, string.Empty);
								Directory.CreateDirectory(path);
								var target = path + Ds + F[i].File.Name;
								if (File.Exists(target)) {
									string targetNoExt = path + Ds + Paths.GetNameWithoutExt(F[i].File.Name);
									int j = 2;
									while (File.Exists(targetNoExt + LB + j + RB + ext)) {
										++j;
									}
									File.Move(F[i].File.Path, targetNoExt + LB + j + RB + ext);
								}else {
									File.Move(F[i].File.Path, target);
								}
								--F[i].File.DirFileCount;
								++FilesProcessed;
							} catch (Exception ex) {
								Err.Add(ex.Message);
							}
							Progress.Progress = i + 1;
						}
						break;
					}
					// Unlike the other loops, a cancel here breaks out of the switch instead of
					// returning.
					for (int i = 0; i < FilesCount; ++i) {
						if (Cancelled)
							break;
						try {
							string ext;
							if ((ext = F[i].File.Ext) != string.Empty) {
								ext = DOT + ext;
							}
							// Flat mode: every file goes straight into WhereToMove, with the same
							// " (n)" collision naming as above.
							if (File.Exists(WhereToMove + Ds + F[i].File.Name)) {
								string targetNoExt = WhereToMove + Ds + Paths.GetNameWithoutExt(F[i].File.Name);
								int j = 2;
								while (File.Exists(targetNoExt + LB + j + RB + ext)) {
									++j;
								}
								File.Move(F[i].File.Path, targetNoExt + LB + j + RB + ext);
							}else {
								File.Move(F[i].File.Path, WhereToMove + Ds + F[i].File.Name);
							}
							--F[i].File.DirFileCount;
							++FilesProcessed;
						} catch (Exception ex) {
							Err.Add(ex.Message);
						}
						Progress.Progress = i + 1;
					}
					break;
			}
		}

		/// <summary>
		/// Uses the Visual Basic FileSystem call to send the file to the Recycle Bin, showing only
		/// error dialogs. A missing file adds a translated message and returns false.
		/// </summary>
		private bool Recycle(string file) {
			try {
				if (File.Exists(file)) {
					FileSystem.DeleteFile(file, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin, UICancelOption.DoNothing);
					return true;
				}
				Err.Add(Trans.Get("File missing:") + " " + file);
			} catch (Exception ex) {
				Err.Add(ex.Message);
			}
			return false;
		}

		/// <summary>
		/// If the first delete throws UnauthorizedAccessException, for instance because the file is
		/// read-only, attributes are reset to Normal and the delete is tried once more. A second
		/// failure is recorded in Err.
		/// </summary>
		private bool ForceDelete(string file) {
			try {
				if (File.Exists(file)) {
					File.Delete(file);
					return true;
				}
				Err.Add(Trans.Get("File missing:") + " " + file);
			} catch (UnauthorizedAccessException) {
				try {
					File.SetAttributes(file, FileAttributes.Normal);
					File.Delete(file);
					return true;
				} catch (Exception ex2) {
					Err.Add(ex2.Message);
				}
			} catch (Exception ex) {
				Err.Add(ex.Message);
			}
			return false;
		}

		private bool Delete(string file) {
			try {
				if (File.Exists(file)) {
					File.Delete(file);
					return true;
				}
				Err.Add(Trans.Get("File missing:") + " " + file);
			} catch (Exception ex) {
				Err.Add(ex.Message);
			}
			return false;
		}
	}
}
