using System;
using UnityEngine;
using UnityEngine.UI;

public class PauseDlg : BasePopupUI {
	public Transform settingContent;
	public Transform helpContent;
	public Slider musicSlider;
	public Slider soundSlider;
	public Toggle blurToggle;
	public Toggle shockToggle;
	public RectTransform musicHandle;
	public RectTransform soundHandle;
	public Toggle highQualityToggle;
	public Toggle mediumQualityToggle;
	
	public override void show(System.Action showCompleteEvent = null) {
		base.show(showCompleteEvent);
		GameUI.instance.pauseGame(-1);
		
		Vector2 pos = musicHandle.anchoredPosition;
		pos.x = -9;
		musicHandle.anchoredPosition = pos;
		soundHandle.anchoredPosition = pos;
		
		init();

		if (!LocalDB.hasFreeAd) {
			RiseSdk.Instance.ShowAd("pause");
		}
	}
	
	public override void hide(System.Action hideCompleteEvent = null) {
		base.hide(hideCompleteEvent);
		GameUI.instance.resumeGame();

		if (LocalDB.isHighQuality()) {
			Screen.SetResolution((int)(XGlobal.screenW * 0.9f), (int)(XGlobal.screenH * 0.9f), true);
			QualitySettings.antiAliasing = 0;
		} else {
			Screen.SetResolution((int)(XGlobal.screenW * 0.5f), (int)(XGlobal.screenH * 0.5f), true);
			QualitySettings.antiAliasing = 4;
		}

		LocalDB.saveAudioSet();
		LocalDB.save();
		#if UNITY_ANDROID && !UNITY_EDITOR
		Application.targetFrameRate = 30;
		#endif
	}

	public void onClick(GameObject obj) {
		switch (obj.name) {
		case "BtnExit":
			hide();
			MsgFacade.sendMsg(MsgFacade.MsgType.BackToGarage, null, null);
			break;
		case "BtnRestart":
			this.hide(null);
			MsgFacade.sendMsg(MsgFacade.MsgType.RestartGame, null, null);
			break;
		case "BtnContinue":
			this.hide(null);
			break;
		}
	}

	void init() {
		musicSlider.value = LocalDB.musicVolume;
		soundSlider.value = LocalDB.soundVolume;
		blurToggle.isOn = LocalDB.blurState;
		shockToggle.isOn = LocalDB.shockState;
		bool isHighQuality = LocalDB.isHighQuality();
		highQualityToggle.isOn = isHighQuality;
		mediumQualityToggle.isOn = !isHighQuality;
	}
	
	public void musicValueChange(float value) {
		LocalDB.updateMusicVol(value);
		AudioPlayer.instance.setMusicVolume(value);
	}
	
	public void soundValueChange(float value) {
		LocalDB.updateSoundVol(value);
		AudioPlayer.instance.setSoundVolume(value);
	}
	
	public void blurValueChange(bool state) {
		LocalDB.updateBlurState(state);
	}
	
	public void shockValueChange(bool state) {
		LocalDB.updateShockState(state);
	}
	
	public void highQualityValueChange(bool state) {
		LocalDB.updateHighQuality(state);
	}
	
	public void mediumQualityValueChange(bool state) {
		LocalDB.updateHighQuality(!state);
	}
	
	public override void HideAnimationEnd() {
		base.HideAnimationEnd();
	}
}
