/*
 * Drives the settings screen: Start reads sound, vibration and two input-mode preferences from the
 * shared singletons and mirrors them onto toggles, then attaches listeners that save each change
 * and play a click sound. The four click/hold toggles encode one boolean and the two double-click
 * toggles another, so each handler rewrites its whole group with listeners detached. The
 * double-click pair is locked whenever click-to-flip is off.
 */
using UnityEngine;
using UnityEngine.UI;
public class SettingScene : EBehaviour
{
    private SettingUtil settingUtil;
    private AudioUtil audioUtil;
    private VibrateUtil vibrateUtil;

    public AudioSource tglSound;
    public Toggle soundTgl;

    public Toggle vibrationTgl;

    public Toggle clickFlipTgl;
    public Toggle clickMarkTgl;
    public Toggle holdFlipTgl;
    public Toggle holdMarkTgl;

    public Toggle dblclickForceTgl;
    public Toggle dblclickUnmarkTgl;

    private void Start()
    {
        prevScene = "MenuScene";

        settingUtil = SettingUtil.GetInstance();
        audioUtil = AudioUtil.GetInstance();
        vibrateUtil = VibrateUtil.GetInstance();

        //Sound
        soundTgl.isOn = audioUtil.GetSoundEnabled();
        soundTgl.onValueChanged.AddListener(SetSoundEnabled);

        //Vibration
        vibrationTgl.isOn = vibrateUtil.GetVibrationEnabled();
        vibrationTgl.onValueChanged.AddListener(SetVibrationEnabled);

        //Click Flag
        bool flag = settingUtil.GetClick2Flip();
        clickFlipTgl.isOn = flag;
        clickMarkTgl.isOn = !flag;
        holdFlipTgl.isOn = !flag;
        holdMarkTgl.isOn = flag;
        AddClickTglsListener();

        //Dblclick Flag
        bool dblclickFlag = settingUtil.GetDblclick2Force();
        dblclickForceTgl.isOn = dblclickFlag;
        dblclickUnmarkTgl.isOn = !dblclickFlag;
        dblclickForceTgl.interactable = flag;
        dblclickUnmarkTgl.interactable = flag;
        AddDblclickTglsListener();
    }

    private void AddClickTglsListener()
    {
        clickFlipTgl.onValueChanged.AddListener(ClickFlag);
        clickMarkTgl.onValueChanged.AddListener(InverseClickFlag);
        holdFlipTgl.onValueChanged.AddListener(InverseClickFlag);
        holdMarkTgl.onValueChanged.AddListener(ClickFlag);
    }

    private void RemoveClickTglsListener()
    {
        clickFlipTgl.onValueChanged.RemoveListener(ClickFlag);
        clickMarkTgl.onValueChanged.RemoveListener(InverseClickFlag);
        holdFlipTgl.onValueChanged.RemoveListener(InverseClickFlag);
        holdMarkTgl.onValueChanged.RemoveListener(ClickFlag);
    }

    private void AddDblclickTglsListener()
    {
        dblclickForceTgl.onValueChanged.AddListener(DblclickFlag);
        dblclickUnmarkTgl.onValueChanged.AddListener(InverseDblclickFlag);
    }

    private void RemoveDblclickTglsListener()
    {
        dblclickForceTgl.onValueChanged.RemoveListener(DblclickFlag);
        dblclickUnmarkTgl.onValueChanged.RemoveListener(InverseDblclickFlag);
    }

    private void SetSoundEnabled(bool flag)
    {
        audioUtil.SetSoundEnabled(flag);
        audioUtil.PlayAudioSource(tglSound);
    }

    private void SetVibrationEnabled(bool flag)
    {
        vibrateUtil.SetVibrationEnabled(flag);
        audioUtil.PlayAudioSource(tglSound);
        // Runs after saving, so the phone vibrates only when vibration was just switched on.
        vibrateUtil.Vibrate();
    }

    /// <summary>
    /// Handles the toggles whose on state means click-to-flip, and InverseClickFlag handles the
    /// opposite two. For example, turning clickMarkTgl on calls SetClick2Flip(false), which turns
    /// clickFlip and holdMark off and holdFlip on.
    /// </summary>
    private void ClickFlag(bool flag)
    {
        audioUtil.PlayAudioSource(tglSound);
        SetClick2Flip(flag);
    }

    private void InverseClickFlag(bool flag)
    {
        audioUtil.PlayAudioSource(tglSound);
        SetClick2Flip(!flag);
    }

    private void SetClick2Flip(bool flag)
    {
        settingUtil.SetClick2Flip(flag);

        // Listeners are detached so these isOn writes don't call ClickFlag again, which would
        // replay the sound and recurse.
        RemoveClickTglsListener();
        clickFlipTgl.isOn = flag;
        clickMarkTgl.isOn = !flag;
        holdMarkTgl.isOn = flag;
        holdFlipTgl.isOn = !flag;
        AddClickTglsListener();

        RemoveDblclickTglsListener();
        // With click-to-flip off, both double-click toggles show off and are locked. The stored
        // double-click choice is untouched, so turning click-to-flip back on restores it from
        // settingUtil.
        if (flag)
        {
            dblclickForceTgl.isOn = settingUtil.GetDblclick2Force();
            dblclickUnmarkTgl.isOn = !settingUtil.GetDblclick2Force();
        }
        else
        {
            dblclickForceTgl.isOn = false;
            dblclickUnmarkTgl.isOn = false;
        }
        dblclickForceTgl.interactable = flag;
        dblclickUnmarkTgl.interactable = flag;
        AddDblclickTglsListener();
    }

    private void DblclickFlag(bool flag)
    {
        audioUtil.PlayAudioSource(tglSound);
        SetDblclick2Force(flag);
    }

    private void InverseDblclickFlag(bool flag)
    {
        audioUtil.PlayAudioSource(tglSound);
        SetDblclick2Force(!flag);
    }

    public void SetDblclick2Force(bool flag)
    {
        settingUtil.SetDblclick2Force(flag);
        // Detached for the same reason as in SetClick2Flip: without it the paired writes would
        // bounce between DblclickFlag and InverseDblclickFlag.
        RemoveDblclickTglsListener();
        dblclickForceTgl.isOn = flag;
        dblclickUnmarkTgl.isOn = !flag;
        AddDblclickTglsListener();
    }
}
