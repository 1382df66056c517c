/*
 * One mission list entry. SetData writes the number padded to three digits, plus the title and
 * condition. It switches the frame to flame_on only when the entry is unlocked, and shows the new
 * badge as given. Nothing updates it later.
 */
using UnityEngine;

public class TaskTitle : MonoBehaviour
{
    public UILabel labelNo;
    public UILabel labelTitle;
    public UILabel labelCondition;
    public UISprite spFlame;
    public UISprite spNew;
 
    public bool bNew = false;

    public void SetData(int _No, string _Title, string _Condition, bool isUnLock, bool isNew)
    {
        labelNo.text = _No.ToString("D3");
        labelTitle.text = _Title;
        labelCondition.text = _Condition;
        if (isUnLock)
        {
            spFlame.spriteName = "flame_on";
        }
        bNew = isNew;
        spNew.gameObject.SetActive(isNew);
    }
}
