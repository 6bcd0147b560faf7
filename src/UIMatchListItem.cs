/*
 * One entry in a match list. updateUnlockedState shows either the lock overlay with the star count
 * needed to unlock, or the match texts with white star placeholders. It then loads the earned
 * stars for this index in the current big level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMatchListItem : MonoBehaviour
{
    public int index;
    public Toggle toggle;

    public Text matchType;
    public Text fieldName;

    public Image lockImage;

    public GameObject[] stars;
    public Image[] grayStars;

    public bool unlockedState;

    private int starCount;
    
    public void updateUnlockedState(bool unlocked,int unlockStarNum)
    {
        unlockedState = unlocked;

        lockImage.gameObject.SetActive(!unlocked);
        // The toggle stays interactable even when locked. unlockedState records the lock.
        toggle.interactable = true;
        Selected = false;

        if (unlocked)
        {
            fieldName.gameObject.SetActive(true); 
            matchType.gameObject.SetActive(true);
            foreach (var star in grayStars)
            {
                star.gameObject.SetActive(true);
                star.color = Color.white;
            }
        }
        else
        {
            lockImage.transform.Find("Text").GetComponent<Text>().text = unlockStarNum.ToString();

            fieldName.gameObject.SetActive(false);
            matchType.gameObject.SetActive(false);

            foreach (var star in grayStars)
            {
                star.gameObject.SetActive(false);
            }
        }

        // index is this item's sub level within XGlobal.curBigLv.
        StarCount = LocalDB.getSubLevelStar(XGlobal.curBigLv, index);
    }

    public bool Selected
    {
        set
        {
            if (value || !unlockedState)
            {
                matchType.color = Color.black;
                fieldName.color = Color.black;
            }
            else
            {
                matchType.color = Color.black;
                fieldName.color = Color.black;
            }
        }
    }

    public int StarCount
    {
        get { return starCount; }
        // Lights the first n of three stars: 2 turns on stars[0] and stars[1], values above 3
        // light all three, and 0 or less lights none. stars needs at least three entries.
        set 
        { 
            starCount = value;
            stars[0].SetActive(starCount > 0);
            stars[1].SetActive(starCount > 1);
            stars[2].SetActive(starCount > 2);
        }
    }
}
