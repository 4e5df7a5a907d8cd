using System.IO;
using UnityEngine;

public static class Paths
{
	// 곡 폴더: Application.dataPath/Music/<곡 이름>/ (정보, 채보, 음원)
	public static readonly string FOLDER_MUSIC = "Music";
	// 이전 버전의 저장 폴더 (Application.dataPath 아래)
	public static readonly string FOLDER_SAVE_DATA = "SaveData";

	public static readonly string KEY_SAVE_RECORD = "UserRecord.sav";
	public static readonly string KEY_SAVE_CLOSET = "UserCloset.sav";
	public static readonly string KEY_SAVE_STORY = "Story.sav";

	public static string GetMusicFilePath(string folder, string fileName, string extension)
	{
		return Path.Combine(Application.dataPath, folder, $"{fileName}.{extension}");
	}
}
