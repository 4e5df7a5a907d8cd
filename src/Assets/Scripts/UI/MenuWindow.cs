using UnityEngine;

// 메뉴 창: 켜져 있는 동안 Windows.isShowing이 참입니다.
public class MenuWindow : MonoBehaviour
{
	protected virtual void OnEnable()
	{
		Windows.Show(gameObject);
	}
}
