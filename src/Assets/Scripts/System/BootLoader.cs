using UnityEngine;
using TMPro;

// 부트 씬의 시작: 곡과 저장 파일을 읽고 진행률을 보여줍니다.
public class BootLoader : MonoBehaviour
{
	[SerializeField] private BundlePackage package;
	[SerializeField] private TMP_Text progressText;

	private void Start()
	{
		package.StartInitialize((progress, isEnd) =>
		{
			progressText.text = isEnd ? "로딩 완료" : $"로딩 중... {progress * 100f:0}%";
		});
	}
}
