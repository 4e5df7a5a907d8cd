/*
 * A persistent loader that publishes shared game data through static fields. Start keeps it across
 * scenes and exposes result and resource data at once; after the music load started by
 * StartInitialize finishes, bundles are sorted, save data initialized, statics filled and the
 * Title scene loaded behind a fade.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BundlePackage : MonoBehaviour
{
	public UserRecordBundle _userRecordBundle;
	public StoryBundle _storyBundle;
	public ClosetBundle _userClosetBundle;
	public ResourceBundle _resourceBundle;
	public ResultData _resultData;

	public static UserRecord userRecord;
	public static StoryBundle storyBundle;
	public static Closet closet;
	public static ResourceBundle resourceBundle;
	public static ResultData resultData;
	public static PlayMusicBundle[] allBundles;

	private System.DateTime startTime;

	void Start()
	{
		startTime = System.DateTime.Now;

		resultData = _resultData;
		resourceBundle = _resourceBundle;

		DontDestroyOnLoad(gameObject);
	}

	public void StartInitialize(System.Action<float, bool> onProgress)
	{
		MusicDB.LoadPlaybundles(OnEndLoadData, onProgress);
	}

	private void OnEndLoadData(PlayMusicBundle[] _bundles)
	{
		allBundles = _bundles;

		// 음악 정렬 작업 (게임 시작 처음에만 들어갑니다)
		System.Array.Sort(allBundles, (b1, b2) =>
		{
			// Orders by musicCategory, then by rootFileName with string CompareTo within a
			// category.
			if (b1.info.musicCategory < b2.info.musicCategory)
			{
				return -1;
			}
			else if (b1.info.musicCategory > b2.info.musicCategory)
			{
				return 1;
			}
			else
			{
				return b1.rootFileName.CompareTo(b2.rootFileName);
			}
		});

		_userRecordBundle.Init(Paths.KEY_SAVE_RECORD, "UserRecord.wak");
		_userClosetBundle.Init(Paths.KEY_SAVE_CLOSET, "UserCloset.wak");
		_resourceBundle.Init();
		_storyBundle.Init(Paths.KEY_SAVE_STORY, "Story.wak");
		_resultData.Init();

		// A save folder under Application.dataPath is deleted with all its contents whenever it
		// exists.
		var beforeSaveDataPath = Path.Combine(Application.dataPath, Paths.FOLDER_SAVE_DATA);
		if (Directory.Exists(beforeSaveDataPath))
		{
			Directory.Delete(beforeSaveDataPath, true);
		}

		// Statics are read after Init so they hold the loaded values.
		userRecord = _userRecordBundle.value;
		closet = _userClosetBundle.value;
		storyBundle = _storyBundle;

		StartCoroutine(StartGame());
	}

	private IEnumerator StartGame()
	{
		yield return new WaitForSeconds(1f);

		Singleton<Fader>.Instance.FadeOut(() =>
		{
			Cursor.visible = false;
			Cursor.lockState = CursorLockMode.Locked;
			SceneManager.LoadSceneAsync("Title");
		});
	}

	private void OnApplicationFocus(bool focus)
	{
		// Audio is muted while the application lacks focus.
		Setting.Instance.SwitchMute(!focus);
	}

	private void OnApplicationQuit()
	{
		if (userRecord != null)
		{
		    // Adds whole seconds since Start; the cast truncates, so 125.7 seconds records 125.
		    userRecord.OnPlayTimeRecord((int)(System.DateTime.Now - startTime).TotalSeconds);
		}
	}
}
