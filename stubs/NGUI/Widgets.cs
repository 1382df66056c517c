// Stand-in for the NGUI widget kit: our own small working replacement of the widgets the game sets (UIWidget,
// UILabel, UISprite, UITexture, UIPanel, UISlider). No drawing; the host's `show` reads text and sprite names.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha { get => color.a; set => color.a = value; }
	public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UITexture : UIWidget { }

public class UIPanel : MonoBehaviour
{
	public int depth;
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float _value;
	public float value { get => _value; set => _value = Mathf.Clamp01(value); }
}
