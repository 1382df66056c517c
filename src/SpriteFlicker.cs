/*
 * Flickers a texture between black and white, starting black and swapping every flameMax frames.
 * For example, with 5 the colour changes on every fifth Update.
 */
using UnityEngine;

public class SpriteFlicker : MonoBehaviour
{
    private int countFlick;
    private UITexture texture;
    public int flameMax = 5;
    private bool isAdd = true;
    //-------------------------------------------------
    //! @brief 起動時
    //-------------------------------------------------
    void Start()
    {
        texture = this.gameObject.GetComponent<UITexture>();

        // Without a UITexture the component removes and disables itself.
        if (texture == null)
        {
            Destroy(this);
            enabled = false;
        }
    }

    void Update()
    {
        countFlick++;

        if (countFlick >= flameMax)
        {
            countFlick = 0;
            isAdd = !isAdd;
        }

        float f = isAdd ? 0.0f : 1.0f;

        texture.color = new Color(f, f, f);
    }
}
