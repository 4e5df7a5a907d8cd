/*
 * Reads each setting from PlayerPrefs on every access through one lazily created instance.
 * SwitchMute silences all audio through AudioListener.
 */
using UnityEngine;

public class Setting : ScriptableObject
{
	private static Setting instance;
	static readonly string KEY_GEAR_POSITION = "GEAR_POSITION";
	static readonly string KEY_VIDEO_SHOWING = "VIDEO_SHOWING";
	static readonly string KEY_LANE = "KEY_{0}_{1}_{2}";

	static readonly KeyCode[] DEFAULT_KEY4 = { KeyCode.D, KeyCode.F, KeyCode.J, KeyCode.K };

	public static Setting Instance
	{
		get
		{
			if (instance == null)
			{
				instance = ScriptableObject.CreateInstance<Setting>();
			}
			return instance;
		}
	}

	#region 기어 위치 (0: 왼쪽, 1: 가운데)
	/// <summary>
	/// A missing key defaults to 1, meaning a centred gear and the video shown.
	/// </summary>
	public int GearPosition => PlayerPrefs.GetInt(KEY_GEAR_POSITION, 1);
	#endregion
	#region 배경 영상 출력
	public bool IsVideoShowing => PlayerPrefs.GetInt(KEY_VIDEO_SHOWING, 1) == 1;
	#endregion
	#region 라인별 키
	public KeyCode GetKey(KEY key, int lane, bool isMain)
	{
		// For main keys the lane must be 0 to 3 to index the defaults; lane 2 defaults to J, and
		// sub keys default to None.
		KeyCode defaultKey = isMain ? DEFAULT_KEY4[lane] : KeyCode.None;
		// The stored name joins the KEY value, the lane and MAIN or SUB.
		return (KeyCode)PlayerPrefs.GetInt(string.Format(KEY_LANE, key, lane, isMain ? "MAIN" : "SUB"), (int)defaultKey);
	}
	#endregion
	#region 창이 포커스를 잃으면 음소거
	public void SwitchMute(bool isMute)
	{
		AudioListener.volume = isMute ? 0f : 1f;
	}
	#endregion
}
