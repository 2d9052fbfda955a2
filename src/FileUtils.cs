using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Plain text file access. Paths are used as given: callers build them from
/// Application.persistentDataPath or ROOM_SET_DIR themselves.
/// </summary>
public static class FileUtils {

	public static string ROOM_SET_DIR {
		get { return Application.persistentDataPath + "/RoomSets"; }
	}

	/// <summary>
	/// Returns an empty string when the file does not exist.
	/// </summary>
	public static string ReadStringFromFile(string path) {
		if (!File.Exists(path)) {
			return string.Empty;
		}
		return File.ReadAllText(path);
	}

	/// <summary>
	/// Creates the folder if needed, then replaces the file's content.
	/// </summary>
	public static void WriteStringToFile(string content, string path) {
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
		File.WriteAllText(path, content);
	}

	public static void DeleteFile(string path) {
		File.Delete(path);
	}

	/// <summary>
	/// Returns the names (without folder) of the files in dir, sorted; none if dir does not exist.
	/// </summary>
	public static List<string> ListFilesInDirectory(string dir) {
		List<string> names = new List<string>();
		if (Directory.Exists(dir)) {
			foreach (string file in Directory.GetFiles(dir)) {
				names.Add(Path.GetFileName(file));
			}
			names.Sort(System.StringComparer.Ordinal);
		}
		return names;
	}
}
