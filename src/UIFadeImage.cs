/*
 * Fades the attached graphic's alpha from start to end each time the component is enabled,
 * stepping with iTween.FloatUpdate at speed on every fixed update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using XUtils;

public class UIFadeImage : MonoBehaviour 
{
	public float start,end = 1,speed = 10f;
	float curValue;	
	Coroutine co;
	UnityEngine.UI.MaskableGraphic graph;
	void Awake()
	{
		graph = GetComponent<UnityEngine.UI.MaskableGraphic>();
	}

	void OnEnable()
	{
		Play();
	}

	public void Play()
	{
		// Stops a running fade first, so two coroutines never write the alpha at once.
		if (co != null) StopCoroutine(co);
		co = StartCoroutine(CoPlay());
	}

	IEnumerator CoPlay()
	{
		curValue = start;
		while (! Tools.FloatEqual(curValue,end))
		{
			curValue = iTween.FloatUpdate(curValue,end,speed);
			Color graphColor = graph.color;
			graphColor.a = curValue;
			graph.color = graphColor;
			yield return new WaitForFixedUpdate();
		}

		curValue = end;
		Color c = graph.color;
		c.a = curValue;
		graph.color = c;
		// Snaps to end, then disables itself so enabling it again replays the fade.
		enabled = false;
		co = null;
	}

}
