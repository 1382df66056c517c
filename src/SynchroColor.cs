/*
 * Copies a parent sprite's colour onto its own sprite every frame. spParent falls back to the
 * UISprite on the transform parent. If either sprite is missing, the component removes itself.
 */
using UnityEngine;

public class SynchroColor : MonoBehaviour
{
    private UISprite spMine;
    public UISprite spParent;

    void Start()
    {
        spMine = this.GetComponent<UISprite>();

        if (spMine == null)
        {
            Destroy(this);
            enabled = false;
        }

        if (spParent == null)
            spParent = this.transform.parent.GetComponent<UISprite>();

        if (spParent == null)
        {
            Destroy(this);
            enabled = false;
        }
    }
    void Update()
    {
        spMine.color = spParent.color;
    }
}
