using UnityEngine;

public class popupAddon : MonoBehaviour
{
	/// <summary>
	/// Registers this popup's name on Start; OnDestroy removes one matching entry.
	/// </summary>
	void Start ()
	{
		//팝업 케이스 이름을 팝업목록에 저장한다.
		popupMgr.instance.popoupNameList.Add (transform.name);

		//아이폰X 큰화면일경우 작아보이는걸 강제로 갑보타입 높이고 넓이를 키우구 스케일을 맞추어준다
		if (globalGameData.iphonX)
		{
			gameObject.transform.localScale = new Vector3 (0.0009f, 0.0009f, 1f);
		}
	}

	void OnDestroy()
	{
		popupMgr.instance.popoupNameList.Remove (transform.name);
	}
}
