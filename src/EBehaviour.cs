/*
 * Base class for scene scripts. Escape loads prevScene once a subclass has set it, and enabling or
 * disabling the component reports the active scene's page start or end to analytics.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class EBehaviour : MonoBehaviour
{
	protected string prevScene;

	protected void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && prevScene != null)
		{
			SceneManager.LoadScene(prevScene);
		}
	}

    protected void OnEnable()
    {
        //UMENG PAGE
        Umeng.Analytics.PageBegin(SceneManager.GetActiveScene().name);
    }

    protected void OnDisable()
    {
        //UMENG PAGE
        Umeng.Analytics.PageEnd(SceneManager.GetActiveScene().name);
    }
}
