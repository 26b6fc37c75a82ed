/*
 * Keeps the global listener volume as an integer position from 0 to 1000 and maps it to
 * AudioListener.volume on a logarithmic curve. Awake loads the position from PlayerPrefs when a
 * key is set, or uses the default otherwise. SetVolumePosition changes the position, and SavePrefs
 * stores it under the same key.
 */
using UnityEngine;

public class AudioVolumeManager : MonoBehaviour
{
    [SerializeField] private string itsPrefsKey;
    [SerializeField] private int itsDefaultPosition;
    private int itsCurrentPosition;

    private void Awake()
    {
        if (0 < itsPrefsKey.Length) itsCurrentPosition = Mathf.Clamp(PlayerPrefs.GetInt(itsPrefsKey, itsDefaultPosition), 0, 1000);
        else itsCurrentPosition = Mathf.Clamp(itsDefaultPosition, 0, 1000);
        SetAudioVolume(itsCurrentPosition);
    }

    public void SetVolumePosition(int thePosition)
    {
        itsCurrentPosition = Mathf.Clamp(thePosition, 0, 1000);
        SetAudioVolume(itsCurrentPosition);
    }

    public int LinearToPosition(float theLinearPosition)
    {
        // Inverse of SetAudioVolume: linear 0 gives 0, linear 1 gives 1000, linear 0.1 gives about
        // 520.
        return Mathf.RoundToInt(Mathf.Log(theLinearPosition * 100 + 1, 101) * 1000);
    }

    public int RefVolumePosition()
    {
        return itsCurrentPosition;
    }

    public void SavePrefs()
    {
        if (0 < itsPrefsKey.Length) PlayerPrefs.SetInt(itsPrefsKey, itsCurrentPosition);
    }

    private void SetAudioVolume(int thePosition)
    {
        // Position p maps to (101^(p/1000) - 1) / 100. So 0 gives 0, 500 gives about 0.09, and
        // 1000 gives 1.
        AudioListener.volume = Mathf.Clamp01((Mathf.Pow(101, thePosition * 0.001f) - 1) / 100);
    }
}
