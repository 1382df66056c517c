using UnityEngine;

public class Screenshot : MonoBehaviour
{
	public int _ScreenshotNo = 0;
	
	public int _SuperSize = 1;
	
	void Start()
	{

	}

	void Update()
	{
		if( Input.GetKeyDown(KeyCode.P) ){ 
			// Each capture takes the next number; _SuperSize scales the resolution.
			Application.CaptureScreenshot("Screenshot/ss"+(_ScreenshotNo++)+".png", _SuperSize);
		}
	}
}
