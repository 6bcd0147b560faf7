/*
 * Plays the sound named in tapSoundName through AudioPlayer on each pointer click on this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UITapSound : MonoBehaviour, IPointerClickHandler
{
    public string tapSoundName;

    public void OnPointerClick(PointerEventData eventData)
    {
        AudioPlayer.instance.playSound(tapSoundName);
    }
}
