/*
 * Draws a horizontal fill bar whose Image width stands for a value between 0 and MaxValue. Awake
 * takes the fill's starting width as the full width and derives a speed that crosses it in
 * maxDuration seconds. The Value setter clamps the value, turns it into a width and restarts a
 * coroutine that moves the width there step by step. setValueNoTween instead stops that coroutine,
 * sets the width at once and colours the fill by the filled fraction.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
/// <summary>
/// UI进度条 组件
/// </summary>
/// 
public class UIProgressBar : MonoBehaviour
{
    public Image imgFill;
    private RectTransform valueTransform;

    private Coroutine co;

    public float maxDuration = 0.7f;

    private float maxValue_ = 1f;

    private float maxSize;
    private float changeSpeed;

    private float progValue;
    private float progSize;

	// Use this for initialization
	void Awake ()
	{
	    valueTransform = imgFill.rectTransform;
	    // The width set in the scene is taken as the width at MaxValue, so Awake has to run before
	    // any value is set.
	    maxSize = imgFill.rectTransform.sizeDelta.x;
        // For example, maxSize 200 and maxDuration 0.7 give about 285.7 units per second, so a
        // full sweep takes 0.7 s and shorter moves take less.
        changeSpeed = maxSize / maxDuration;
        // progSize is still 0 here unless Value was already set, so the bar starts empty.
        valueTransform.sizeDelta = new Vector2(progSize, valueTransform.sizeDelta.y);
    }

    public float MaxValue
    {
        get
        {
            return maxValue_; 
        }
        set
        {
            maxValue_ = value;
        } 
    }

    public float Value
    {
        get
        {
            return progValue;
        }

        set
        {
            float last = progSize;
            progValue = Mathf.Clamp(value, 0, maxValue_);
            progSize = valueToSize(progValue);

            // Only a width change larger than 0.0001 restarts the tween; on an inactive object no
            // coroutine starts and the shown width stays as it was.
            if (!XUtils.Tools.FloatEqual(progSize, last, 0.0001f))
            {
                if (co != null)
                {
                    StopCoroutine(co);
                }

                if (gameObject.activeInHierarchy)
                {
                    co = StartCoroutine(CoChangeValue());
                }
            }
        }
    }

    IEnumerator CoChangeValue()
    {
        float curValue = valueTransform.sizeDelta.x;
        while (!XUtils.Tools.FloatEqual(curValue, progSize, 0.0001f))
        {
            // Each physics step moves changeSpeed × fixedDeltaTime; at a 0.02 s step and 285.7
            // units per second that is about 5.7 units.
            curValue = Mathf.MoveTowards(curValue, progSize, changeSpeed * Time.fixedDeltaTime);
            valueTransform.sizeDelta = new Vector2(curValue, valueTransform.sizeDelta.y);
            yield return new WaitForFixedUpdate();
        }
    }

    float valueToSize(float value)
    {
        // Scales the value linearly to the full width, e.g. maxSize 200, MaxValue 50 and value 20
        // give a width of 80; MaxValue has to be non-zero.
        return (maxSize * value / maxValue_);
    }

    public void setValueNoTween(float value,bool updateColor=false)
    {
        // A tween still running from the Value setter would move the bar on from its old width.
        if (co != null)
        {
            StopCoroutine(co);
        }
        progValue = Mathf.Clamp(value, 0, maxValue_);
        progSize =  valueToSize(progValue);

        valueTransform.sizeDelta = new Vector2(progSize, valueTransform.sizeDelta.y);

        float fValue = progValue / maxValue_;
        // Above half the fill is green, above 0.3 up to half it is orange, and 0.3 or less is red.
        if (fValue > 0.5f)
        {
            imgFill.color = Color.green;
        }
        else if (fValue > 0.3f)
        {
            imgFill.color = new Color(1, 0.5f, 0, 1);
        }
        else
        {
            imgFill.color = Color.red;
        }
    }
}
