/*
 * One equip list entry. SetData fills in the number and texts and sets the locked or unlocked
 * look. After that, Update keeps the frame and new badge in step with the toggle. Locked entries
 * have their button and toggle disabled, and Update leaves them alone. Selecting an unlocked entry
 * shows the set frame and hides its new badge for good.
 */
using UnityEngine;

public class Task : MonoBehaviour
{
    public UILabel labelNo;
    public UILabel labelTitle;
    public UILabel labelCondition;
    public UISprite spFlame;
    public UISprite spNew;
    public bool bUnLock = false;
    public bool bNew = false;

    public void SetData(int _No, string _Title, string _Condition, bool isUnLock, bool isNew, bool isEquip)
    {
        // D3 pads the number to three digits, so 7 shows as 007.
        labelNo.text = _No.ToString("D3");
        labelTitle.text = _Title;
        labelCondition.text = _Condition;
        bUnLock = isUnLock;
        if (isUnLock)
        {
            spFlame.spriteName = "flame_on";
        }
        else
        {
            this.gameObject.GetComponent<UIButton>().enabled = false;
            this.gameObject.GetComponent<UIToggle>().enabled = false;
        }
        bNew = isNew;
        spNew.gameObject.SetActive(isNew);
        this.gameObject.GetComponent<UIToggle>().value = isEquip;
    }

    void Update()
    {
        if (bUnLock)
        {
            if (this.gameObject.GetComponent<UIToggle>().value)
            {
                spFlame.spriteName = "flame_on_set";
                spNew.gameObject.SetActive(false);
            }
            else
            {
                spFlame.spriteName = "flame_on";
            }
        }
    }
    public void TouchTask()
    {
        MonoBehaviourSingleton<SoundManager>.I.PlaySE(SNDID.SE.CURSOL);
    }

}
