// Stand-in for InputTouches' IT_Gesture: the static touch events the game subscribes to. They are raised
// from the host's input (UnityEngine.Input.Tapped and Input.Swiped): a tap is a touch down and up at one
// point; a swipe is a touch down at its start and up at its end. Positions are in screen pixels.
using UnityEngine;

public class IT_Gesture : MonoBehaviour
{
	public delegate void TouchDownHandler(Vector2 pos);
	public delegate void TouchUpHandler(Vector2 pos);
	public delegate void Mouse1DownHandler(Vector2 pos);
	public delegate void Mouse1UpHandler(Vector2 pos);

	public static event TouchDownHandler onTouchDownE;
	public static event TouchUpHandler onTouchUpE;
	public static event Mouse1DownHandler onMouse1DownE;
	public static event Mouse1UpHandler onMouse1UpE;

	static IT_Gesture()
	{
		Input.Tapped += OnHostTap;
		Input.Swiped += OnHostSwipe;
	}

	static void OnHostTap(Vector2 pos)
	{
		TouchDown(pos);
		TouchUp(pos);
	}

	static void OnHostSwipe(Vector2 start, Vector2 delta)
	{
		TouchDown(start);
		TouchUp(start + delta);
	}

	static void TouchDown(Vector2 pos)
	{
		TouchDownHandler h = onTouchDownE;
		if (h != null)
		{
			h(pos);
		}
	}

	static void TouchUp(Vector2 pos)
	{
		TouchUpHandler h = onTouchUpE;
		if (h != null)
		{
			h(pos);
		}
	}
}

