/*
 * Plays one randomly chosen sound from activeSoundNames whenever the object is enabled. It plays
 * at once, or after delayTime seconds when that value is positive.
 */
using UnityEngine;

public class UIActiveSound : MonoBehaviour {

    public string[] activeSoundNames;
    public float delayTime = -1;
    private int randSoundIdx = -1;

    void OnEnable()
    {
        if (activeSoundNames.Length > 0)
        {
            if (delayTime > 0)
            {
                // Run on this object, so hiding it stops the wait with it.
                StartCoroutine(DelayInvoke.start(() => 
                {
                    if (enabled)
                    {
                        // Random.Range with int arguments excludes the upper bound, so the index
                        // runs from 0 to Length - 1.
                        randSoundIdx = Random.Range(0, activeSoundNames.Length);
                        AudioPlayer.instance.playSound(activeSoundNames[randSoundIdx]);
                    }
                }, delayTime));
            }
            else
            {
                randSoundIdx = Random.Range(0, activeSoundNames.Length);
                AudioPlayer.instance.playSound(activeSoundNames[randSoundIdx]);
            }
        }
    }

	void OnDisable()
	{
		if (randSoundIdx >= 0)
		{
		}

        // Reset on disable, so -1 marks that no sound has been picked.
        randSoundIdx = -1;
	}
}
