using UnityEngine;

public class UmengManager : MonoBehaviour
{
    /// <summary>
    /// Whether the app is in the background, as the last pause callback said.
    /// </summary>
    private bool isPause = false;

    void Start()
    {
        // Kept across scene loads so pause and quit callbacks still reach analytics.
        DontDestroyOnLoad(transform.gameObject);
        Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
    }

    #region system call back

    void OnApplicationPause(bool pauseStatus)
    {
        isPause = pauseStatus;
        if (isPause)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
        }
    }

    void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }

    #endregion
}
