/*
 * Pairs a file with its size, which FileRemover adds to FreedSpace.
 */
namespace PELRIMEX.IO {
	public struct NFileSize {
		public NFile File { get; set; }
		public long Size { get; set; }
	}
}
