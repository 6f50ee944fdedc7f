/*
 * Rebuilds folder and file paths from a tree stored as parallel lists, by climbing parent links
 * from an ID up to a root and joining names with Ch.DS. The static CurrentID is a shared cursor.
 * Every walk first sets it to the start ID, and GetName then moves it one step up per call. NFile
 * reads names, paths and counts through these methods, and FileRemover lowers counts through
 * NFile.
 */
using System.Collections.Generic;
using System.Text;

namespace PELRIMEX.IO {
	/// <summary>
	/// Folder tree held as parallel lists indexed by ID: ParentIDs holds the parent index, negative for a
	/// root.
	/// </summary>
	public static class DirList {
		/// <summary>
		/// Names, ParentIDs and FileCounts share one index per folder, so they must be kept the
		/// same length.
		/// </summary>
		internal static List<string> Names = new List<string>();
		internal static List<int> ParentIDs = new List<int>();
		internal static List<int> FileCounts = new List<int>();
		internal static int CurrentID;

		public static void Clean() {
			Names?.Clear();
			ParentIDs?.Clear();
			FileCounts?.Clear();
		}

		/// <summary>
		/// After this the lists are null. Clean still works, but any lookup throws until the lists
		/// are assigned again.
		/// </summary>
		public static void Dispose() {
			Clean();
			Names = null;
			ParentIDs = null;
			FileCounts = null;
		}

		/// <summary>
		/// Returns the name at CurrentID and moves CurrentID to that folder's parent. isRoot
		/// becomes true once the parent ID is negative. An ID outside the lists throws.
		/// </summary>
		internal static string GetName(out bool isRoot) {
			string res = Names[CurrentID];
			CurrentID = ParentIDs[CurrentID];
			isRoot = CurrentID < 0;
			return res;
		}

		/// <summary>
		/// Builds the path root-first by inserting each name and separator at the front.
		/// </summary>
		public static string Get(int id) {
			var sb = new StringBuilder();
			CurrentID = id;
			while (true) {
				sb.Insert(0, GetName(out bool isRoot));
				if (isRoot) {
					// Length 2 is only possible when the ID is itself a root with a two-character
					// name, for example "C:". That name gets a trailing separator, while longer
					// paths are left as they are.
					if (sb.Length == 2) {
						sb.Append(Ch.DS);
					}
					break;
				}
				sb.Insert(0, Ch.DS);
			}
			return sb.ToString();
		}

		public static int GetFileCount(int index) {
			return FileCounts[index];
		}

		/// <summary>
		/// Returns names from the root down. For ID 2 with parent 1, whose parent 0 is a root, the
		/// result is [name0, name1, name2].
		/// </summary>
		public static List<string> GetPathChain(int index) {
			var list = new List<string>();
			CurrentID = index;
			bool isRoot;
			do {
				list.Add(GetName(out isRoot));
			} while (!isRoot);
			list.Reverse();
			return list;
		}

		/// <summary>
		/// Keeps only the last name read, which is the topmost ancestor.
		/// </summary>
		public static string GetRoot(int index) {
			CurrentID = index;
			bool isRoot;
			string res;
			do {
				res = GetName(out isRoot);
			} while (!isRoot);
			return res;
		}

		/// <summary>
		/// Puts a separator before the file name and before each folder name, giving root + DS +
		/// ... + DS + name. The two-character root rule used in Get does not apply here.
		/// </summary>
		public static string GetPath(NFile file) {
			var sb = new StringBuilder(file.Name);
			CurrentID = file.DirID;
			bool isRoot;
			do {
				sb.Insert(0, Ch.DS);
				sb.Insert(0, GetName(out isRoot));
			} while (!isRoot);
			return sb.ToString();
		}

		public static void Load(string filePath) {
			Clean();
		}

		public static void Save(string filePath) {
		}
	}
}
