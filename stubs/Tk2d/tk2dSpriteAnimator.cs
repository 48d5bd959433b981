// Stand-in for 2D Toolkit's tk2dSpriteAnimator: the game only switches it on and off (enabled), which the
// component itself carries.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
}
