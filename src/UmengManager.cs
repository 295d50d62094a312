using UnityEngine;

public class UmengManager : MonoBehaviour
{
    /// <summary>
    /// Starts true so the first pause callback reports onPause. Each callback flips it.
    /// </summary>
    private bool isPause = true;

    void Start()
    {
        // Kept across scene loads so pause and quit callbacks still reach analytics.
        DontDestroyOnLoad(transform.gameObject);
        Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
    }

    #region system call back

    void OnApplicationPause()
    {
        if (isPause)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
        }
        isPause = !isPause;
    }

    void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }

    #endregion
}
