/*
 * Lazily created singleton that loads a scene after a fixed 0.2 s delay. It runs the wait as a
 * coroutine on the caller's MonoBehaviour because this plain class cannot start coroutines itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SceneUtil {
	private static SceneUtil instance;

	private SceneUtil() {}

	public static SceneUtil GetInstance() {
		if (instance == null) {
			instance = new SceneUtil();
		}
		return instance;
	}

	private IEnumerator WaitAndLoad(string scene, float seconds) {
		yield return new WaitForSeconds(seconds);
		SceneManager.LoadScene(scene);
	}

	//让离开该场景的倒数处理用上这些时间
	public void WaitToLoad(MonoBehaviour mono, string scene) {
		mono.StartCoroutine(WaitAndLoad(scene, 0.2f));
	}
}
