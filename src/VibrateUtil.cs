/*
 * Keeps the vibration preference as a lazily created singleton, loaded from PlayerPrefs with on as
 * the default and saved as 1 or 0. Vibrate does nothing while the preference is off.
 */
using UnityEngine;

public class VibrateUtil
{
    private const string VIBRATE = "vibrate";
    private static VibrateUtil instance;

    //Setting
    private bool vibrationEnabled;

    private VibrateUtil()
    {
        vibrationEnabled = PlayerPrefs.GetInt(VIBRATE, 1) == 1;
        // Reports the loaded state to analytics once, when the instance is first created.
        Umeng.Analytics.Event("OptVibrate", vibrationEnabled ? "开启" : "关闭");
    }

    public static VibrateUtil GetInstance()
    {
        if (instance == null)
        {
            instance = new VibrateUtil();
        }
        return instance;
    }

    #region Vibrate For Game

    public bool GetVibrationEnabled()
    {
        return vibrationEnabled;
    }

    public void SetVibrationEnabled(bool value)
    {
        vibrationEnabled = value;
        PlayerPrefs.SetInt(VIBRATE, vibrationEnabled ? 1 : 0);
    }

    public void Vibrate()
    {
        if (vibrationEnabled)
        {
            Handheld.Vibrate();
        }
    }

    #endregion
}
