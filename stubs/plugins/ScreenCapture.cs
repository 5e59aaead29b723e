// Stand-in for the screenshot plug-in's ScreenCapture component (outside code that can't be had
// here): nothing is rendered, so a screenshot is a blank texture of the screen's size.
using UnityEngine;

public class ScreenCapture : MonoBehaviour
{
	public Texture2D GetScreenshot(CaptureMethod method)
	{
		return new Texture2D(Screen.width, Screen.height);
	}
}
