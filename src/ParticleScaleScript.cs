/*
 * Rescales this object and its direct children on each orientation change. The scale follows the
 * screen's aspect only when a special theme is running outside a special episode. Otherwise the
 * children return to unit scale. Nothing is applied on enable, so the scale changes only when an
 * orientation event arrives.
 */
using UnityEngine;

public class ParticleScaleScript : MonoBehaviour
{
	void OnEnable()
	{
		OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
	}

		void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
		{
		if (EpisodeScreenManager.instance != null && UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
		{
			ChangeScale(transform);
                foreach (Transform t in transform)
                {
                    ChangeScale(t);
                }
            }
            else
            {
                // In this branch only the children are reset; the object's own scale is left as it
                // was.
                foreach (Transform t in transform)
                {
                    t.localScale = Vector3.one;
                }
            }
		}

		void ChangeScale(Transform t)
		{
			// Portrait always keeps unit scale.
			if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
			{
				t.localScale = Vector3.one;
				return;
			}
			float ratio = (float)Screen.width / (float)Screen.height;
			int width = (int)(ratio * 1136);
			// The scale is width / 1136, which is the aspect ratio truncated through int. For
			// 1920x1080, 2019 / 1136 gives about 1.777.
			t.localScale = Vector3.one * getCalculatedValue(width, 1);
		}
		float getCalculatedValue(float Currentwidth, float pos)
		{
			return (Currentwidth * pos) / 1136;
		}

		void OnDisable()
		{
			OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
	}
}
