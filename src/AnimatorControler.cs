using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a dialog part's enter, normal and exit animations on its Animator after their delays (a
/// negative delay means none) and tells the BaseUI above it when the enter or exit one has run.
/// Timed on unscaled time, so dialogs still open while the race is paused.
/// </summary>
public class AnimatorControler : MonoBehaviour
{
	public float 进场动画延时 = -1f;
	public float 普通动画延时 = -1f;
	public float 出场动画延时 = -1f;
	// Length of the enter and exit animations in seconds.
	private const float animTime = 0.3f;

	public void Show()
	{
		StopAllCoroutines();
		StartCoroutine(play());
	}

	public void 播放出场动画()
	{
		StopAllCoroutines();
		StartCoroutine(playHide());
	}

	IEnumerator play()
	{
		if (进场动画延时 >= 0f)
		{
			yield return wait(进场动画延时);
			playState("Show");
			yield return wait(animTime);
			GetComponentInParent<BaseUI>().ShowAnimationEnd();
		}
		if (普通动画延时 >= 0f)
		{
			yield return wait(普通动画延时);
			playState("Normal");
		}
	}

	IEnumerator playHide()
	{
		yield return wait(出场动画延时);
		playState("Hide");
		yield return wait(animTime);
		GetComponentInParent<BaseUI>().HideAnimationEnd();
	}

	IEnumerator wait(float seconds)
	{
		for (float t = 0f; t < seconds; t += Time.unscaledDeltaTime)
		{
			yield return null;
		}
	}

	void playState(string state)
	{
		Animator animator = GetComponent<Animator>();
		if (animator != null)
		{
			animator.Play(state);
		}
	}
}
