/*
 * Backs the options UI. Start fills the resolution dropdown from Screen.resolutions and selects
 * the current mode. The public setters, hooked to UI controls, change volume, fullscreen,
 * resolution, quality and mouse sensitivity. setResolutions indexes the array filled in Start, so
 * dropdown order and array order must match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour
{
    public Dropdown resolutionDropdown;

    Resolution[] resolutions;

    void Start()
    {
        // Mixer volume is in decibels. log10(0.5) * 20 gives about -6 dB, so the startup level is
        // half amplitude.
        audioMixer.SetFloat("Volume", Mathf.Log10(.5f) * 20);

        resolutions = Screen.resolutions;

        resolutionDropdown.ClearOptions();
        List<string> options = new List<string>();

        int currentResolutionIndex = 0;

        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].width + " x " + resolutions[i].height + " " + resolutions[i].refreshRate + "Hz";
            options.Add(option);

            // A mode must match width, height and refresh rate. If none matches, index 0 stays
            // selected.
            if (resolutions[i].width == Screen.currentResolution.width
                && resolutions[i].height == Screen.currentResolution.height &&
                resolutions[i].refreshRate == Screen.currentResolution.refreshRate)
            {
                currentResolutionIndex = i;
            }

        }
        resolutionDropdown.AddOptions(options);
        resolutionDropdown.value = currentResolutionIndex;
        resolutionDropdown.RefreshShownValue();
    }

    private void Awake()
    {

    }
    public AudioMixer audioMixer;
    public void SetVolume(float volume)
    {
        // A slider value of 1 gives 0 dB and 0.1 gives -20 dB. A value of 0 gives negative
        // infinity.
        audioMixer.SetFloat("Volume", Mathf.Log10(volume) * 20);

    }

    public void SetFullscreen(bool isFullscreen)
    {
        Screen.fullScreen = isFullscreen;
    }

    public void setResolutions(int resolutionIndex)
    {
        Resolution resolution = resolutions[resolutionIndex];
        // Keeps the current fullscreen state and applies the chosen mode's refresh rate.
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen, resolution.refreshRate);
    }

    public void SetQuality(int qualityIndex)
    {
        QualitySettings.SetQualityLevel(qualityIndex);
    }

    public void ChangeMouseXSensibility(float sensibility)
    {
        // The change is applied only in a level, where an object tagged Player holds the PlayerLook.
        if (!MainMenu.sharedInstance.isInMenu)
            GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<PlayerLook>().mouseSensibilityX = sensibility;
    }

    public void ChangeMouseYSensibility(float sensibility)
    {
        if (!MainMenu.sharedInstance.isInMenu)
            GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<PlayerLook>().mouseSensibilityY = sensibility;
    }
}
