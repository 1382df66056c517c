/*
 * Each frame it sets its sprite to nameSprite plus _on when this object holds its group's active
 * toggle, and plus _off otherwise.
 */
using UnityEngine;

public class SelectButton : MonoBehaviour
{
    public int noGroup;
    public UISprite mySprite;
    public string nameSprite;

    // Update is called once per frame
    void Update()
    {
        UIToggle toggle = UIToggle.GetActiveToggle(noGroup);
        if (this.gameObject == toggle.gameObject)
            mySprite.spriteName = nameSprite + "_on";
        else
            mySprite.spriteName = nameSprite + "_off";
    }
}
