/*
 * Keeps a saved shadows on/off preference in PlayerPrefs and shows it on a button image. Start
 * applies the stored value, and Trigger flips it and saves it. Both then set the frame rate, swap
 * the sprite and raise the static OnShadowSettingChanged event so listeners can update.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShadowButtonScript : MonoBehaviour
{

    public delegate void ShadowHandler (bool isOn);
    public static readonly string SHADOW_SETTINGS = "shadows";

    /// <summary>
    /// Starts as an empty lambda so it can be invoked safely when nothing has subscribed.
    /// </summary>
    public static ShadowHandler OnShadowSettingChanged = (_) => { };

    [SerializeField]
    Image _image;

    [SerializeField]
    Sprite _on;

    [SerializeField]
    Sprite _off;

    void Start()
    {
        // Unity ignores targetFrameRate while vSync is on, so vSync is turned off first.
        QualitySettings.vSyncCount = 0;
        bool isOn = GetShadowSetting();

        if (isOn)
        {
            // With shadows on, Android is capped at 30 fps; every other case uses 60.
            if (Application.platform == RuntimePlatform.Android) { Application.targetFrameRate = 30; }
            else { Application.targetFrameRate = 60; }
            _image.sprite = _on;
        }
        else
        {
            Application.targetFrameRate = 60;
            _image.sprite = _off;
        }

        OnShadowSettingChanged(isOn);
    }

    public void Trigger()
    {
        // Before any key is saved, Android reads as off, so its first press turns shadows on and
        // stores 1.
        bool isOn = !GetShadowSetting();
        SetShadowSetting(isOn);

        if (isOn)
        {
            if (Application.platform == RuntimePlatform.Android) { Application.targetFrameRate = 30; }
            else { Application.targetFrameRate = 60; }
            _image.sprite = _on;
        }
        else
        {
            Application.targetFrameRate = 60;
            _image.sprite = _off;
        }

        OnShadowSettingChanged(isOn);
    }

    public static bool GetShadowSetting()
    {
        if (!PlayerPrefs.HasKey(SHADOW_SETTINGS))
        {
            if(Application.platform == RuntimePlatform.Android) { return false; }
            return true;
        }

        // Any stored value other than 1 reads as off.
        return PlayerPrefs.GetInt(SHADOW_SETTINGS) == 1 ? true : false;
    }

    public static void SetShadowSetting(bool isOn)
    {
        if (isOn) { PlayerPrefs.SetInt(SHADOW_SETTINGS, 1); }
        else { PlayerPrefs.SetInt(SHADOW_SETTINGS, 0); }
    }
}
