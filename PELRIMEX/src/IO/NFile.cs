/*
 * Stores only a file name and folder ID, and works out its extension, folder path, full path and
 * folder count from DirList on each access.
 */
namespace PELRIMEX.IO {
	public sealed class NFile {
		public int DirID { get; set; }
		public string Name { get; set; }

		public string Ext {
			get {
				return Paths.GetExt(Name);
			}
		}

		/// <summary>
		/// Reads and writes the shared per-folder entry, so every NFile with the same DirID sees
		/// the same count.
		/// </summary>
		public int DirFileCount {
			get {
				return DirList.FileCounts[DirID];
			}
			set {
				DirList.FileCounts[DirID] = value;
			}
		}

		public string DirPath {
			get {
				return DirList.Get(DirID);
			}
		}

		public string Path {
			get {
				return DirList.GetPath(this);
			}
		}

		public NFile(string name, int dirID) {
			Name = name;
			DirID = dirID;
		}
	}
}
