// Stand-in for InputTouches' IT_Gesture: the static touch events the game subscribes to. They are raised
// from the host's input (UnityEngine.Input.Tapped and Input.Swiped): a tap is a touch down and up at one
// point; a swipe is a touch down at its start, the swipe, and a touch up at its end. Positions are in
// screen pixels.
using UnityEngine;

/// <summary>A finished swipe: where it started and ended, and the way it went (end - start).</summary>
public class SwipeInfo
{
	public Vector2 startPoint;
	public Vector2 endPoint;
	public Vector2 direction;

	public SwipeInfo(Vector2 startPoint, Vector2 endPoint)
	{
		this.startPoint = startPoint;
		this.endPoint = endPoint;
		direction = endPoint - startPoint;
	}
}

public class IT_Gesture : MonoBehaviour
{
	public delegate void TouchDownHandler(Vector2 pos);
	public delegate void TouchUpHandler(Vector2 pos);
	public delegate void Mouse1DownHandler(Vector2 pos);
	public delegate void Mouse1UpHandler(Vector2 pos);
	public delegate void SwipeHandler(SwipeInfo sw);

	public static event TouchDownHandler onTouchDownE;
	public static event TouchUpHandler onTouchUpE;
	public static event Mouse1DownHandler onMouse1DownE;
	public static event Mouse1UpHandler onMouse1UpE;
	public static event SwipeHandler onSwipeE;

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
		SwipeHandler h = onSwipeE;
		if (h != null)
		{
			h(new SwipeInfo(start, start + delta));
		}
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

