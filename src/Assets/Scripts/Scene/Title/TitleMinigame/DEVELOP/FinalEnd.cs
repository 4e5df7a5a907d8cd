/*
 * Loads the Title scene when OnGoTitle is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FinalEnd : MonoBehaviour
{
	public void OnGoTitle()
	{
		SceneManager.LoadScene("Title");
	}
}
