/*
 * Caches the T found in the scene and searches again when the cache is gone or inactive. Returns
 * null if no active T exists.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null || !instance.gameObject.activeInHierarchy)
			{
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
