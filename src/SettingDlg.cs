/*
 * Settings popup. show loads the stored audio, blur, shock and quality values into the controls.
 * Each control's change handler writes its value to LocalDB at once, and the audio values also go
 * to the player live. hide saves everything.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SettingDlg : BasePopupUI
{
    public Slider musicSlider;
    public Slider soundSlider;
    public Toggle blurToggle;
    public Toggle shockToggle;
    public Toggle highQualityToggle;
    public Toggle mediumQualityToggle;
    public RectTransform musicHandle;
    public RectTransform soundHandle;

    public override void show(Action showCompleteEvent = null)
    {
        base.show(showCompleteEvent);
        // Both handles are moved to x = -9. The sound handle also takes the music handle's y,
        // because the same vector is reused.
        Vector2 pos = musicHandle.anchoredPosition;
        pos.x = -9;
        musicHandle.anchoredPosition = pos;
        soundHandle.anchoredPosition = pos;
        init();
    }

    public override void hide(Action hideCompleteEvent = null)
    {
        // The audio settings are stored before the general save.
        base.hide(hideCompleteEvent);
        LocalDB.saveAudioSet();
        LocalDB.save();
    }

    public void	onClick(GameObject obj) {
		switch (obj.name) {
			case "Btn-Close":
				this.hide(null);
				break;
		}
	}

    void init()
    {
        //init audio
        musicSlider.value = LocalDB.musicVolume;
        soundSlider.value = LocalDB.soundVolume;
        blurToggle.isOn = LocalDB.blurState;
        shockToggle.isOn = LocalDB.shockState;
        highQualityToggle.isOn = LocalDB.isHighQuality();
        mediumQualityToggle.isOn = !LocalDB.isHighQuality();
    }

    public void musicValueChange(float value)
    {
        LocalDB.updateMusicVol(value);
        AudioPlayer.instance.setMusicVolume(value);
    }

    public void soundValueChange(float value)
    {
        LocalDB.updateSoundVol(value);
        AudioPlayer.instance.setSoundVolume(value);
    }

    public void blurValueChange(bool state)
    {
        LocalDB.updateBlurState(state);
    }

    public void shockValueChange(bool state)
    {
        LocalDB.updateShockState(state);
    }

    public void highQualityValueChange(bool state)
    {
        LocalDB.updateHighQuality(state);
    }

    /// <summary>
    /// Both quality toggles drive one flag, and this one writes it inverted. Turning medium on
    /// clears high quality, and turning it off sets it.
    /// </summary>
    public void mediumQualityValueChange(bool state)
    {
        LocalDB.updateHighQuality(!state);
    }

    public override void HideAnimationEnd()
    {
        base.HideAnimationEnd();
    }
}
