using UnityEngine;

// 옵션 창 (싱크 조절실에서는 종료할 때 숨깁니다)
public class OptionHandler : MonoBehaviour
{
}
