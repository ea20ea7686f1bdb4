using UnityEngine;
using System.IO;

/// <summary>
/// The saved profile: a plain text file under Application.persistentDataPath holding, one a line,
/// experience, rank, war name, army colour, avatar, sound effects and music (1 on, 0 muted).
/// </summary>
[System.Serializable]
public class DataIO : MonoBehaviour {

	static bool _read = false;
	static bool _firstTime = false;

	private string[] _lines = new string[0];

	public static string getPath() {
		return Path.Combine(Application.persistentDataPath, "profile.txt");
	}

	/// <summary>
	/// Reads the saved profile when there is one; without one every value keeps its default.
	/// </summary>
	public virtual void getFileInfo() {
		_firstTime = !File.Exists(getPath());
		_lines = _firstTime ? new string[0] : File.ReadAllLines(getPath());
		_read = true;
	}

	public static bool hasReadFile() {
		return _read;
	}

	public static bool isFirstTime() {
		return _firstTime;
	}

	private string line(int i) {
		return i < _lines.Length ? _lines[i] : null;
	}

	private long number(int i, long otherwise) {
		return line(i) != null ? long.Parse(line(i)) : otherwise;
	}

	public virtual long getFileXP() {
		return number(0, 0);
	}

	public virtual string getFileRank() {
		return line(1);
	}

	public virtual string getFileName() {
		return line(2);
	}

	public virtual string getFileColor() {
		return line(3);
	}

	public virtual string getFilePlayerClass() {
		return line(4);
	}

	public virtual long getSFXSound() {
		return number(5, 1);
	}

	public virtual long getMusicSound() {
		return number(6, 1);
	}

	public virtual void updateInfo(int xp, string rank, string name, string color, string avatar, bool sfx, bool music) {
		_lines = new string[] { xp + "", rank, name, color, avatar, sfx ? "1" : "0", music ? "1" : "0" };
		File.WriteAllLines(getPath(), _lines);
	}
}
