/*
 * Gives background pieces a looping idle motion, chosen by object name in Start. The balloon
 * backdrop rocks and drifts up and down, img-cloud- objects bob vertically, and other objects with
 * clouds in their name drift diagonally. Any other name gets no tween.
 */
using UnityEngine;

public class s_ballonAnimation : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
			if (transform.name == "img-ballonBack") {
					iTween.RotateTo (gameObject, iTween.Hash ("z", 3, "time", 3, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));

					iTween.MoveBy (gameObject, iTween.Hash ("y", 0.1f, "time", 5, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
			} else if (transform.name.Contains ("img-cloud-")) {

					// Independent picks give a delay of -1 or 1 s and a rise or fall of 0.15
					// units.
					int[] zValue = new int[2] { -1, 1 };
					iTween.MoveBy (
                gameObject,
                iTween.Hash (
                    "delay",
                    zValue [Random.Range (0, zValue.Length)],
                    "y",
                    (0.15f) * zValue [Random.Range (0, zValue.Length)],
                    "time",
                    5,
                    "easeType",
                    iTween.EaseType.linear,
                    "loopType",
                    iTween.LoopType.pingPong));
			} else if (transform.name.Contains ("clouds")) {
					// Three independent draws from this table set the delay and the x and y
					// offsets. A draw of 0 gives no offset on that axis, and -1 appears twice, so
					// it comes up more often. For example, draws of 1.5 and 0 give x 0.225 and y
					// 0.
					float[] zValue = new float[5] { -1.5f, -1f, 0f, -1f, 1.5f };
					iTween.MoveBy (
                gameObject,
                iTween.Hash (
                    "delay",
                    zValue [Random.Range (0, zValue.Length)],
                    "x",
                    (0.15f) * zValue [Random.Range (0, zValue.Length)],
                    "y",
                    (0.15f) * zValue [Random.Range (0, zValue.Length)],
                    "time",
                    4,
                    "easeType",
                    iTween.EaseType.linear,
                    "loopType",
                    iTween.LoopType.pingPong));
			}
	}
}
