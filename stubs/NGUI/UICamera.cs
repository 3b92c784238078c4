// Stands in for NGUI's UICamera, the input dispatcher: Notify(go, "OnClick", null) is a click on go.
using System.Reflection;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		foreach (var mb in go.GetComponents<MonoBehaviour>())
		{
			MethodInfo method = mb.GetType().GetMethod(funcName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// Disabled components are skipped, though NGUI's SendMessage reaches them.
			if (method == null || !mb.enabled) continue;
			method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { obj });
		}
	}
}
