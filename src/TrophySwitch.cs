/*
 * Shows the trophy sprite for the saved count on enable: under 3 gives the first sprite, 3 or 4
 * the second, and 5 or more the third.
 */
using UnityEngine;

public class TrophySwitch : MonoBehaviour {

    public Transform TrophyObject;
    public Sprite[] trophys = new Sprite[3];

    void OnEnable()
    {
        int _count = TrophyTournamentManager.Instance.TrophyStatusCount;
        if (_count < 3)
        {
            TrophyObject.GetComponent<SpriteRenderer>().sprite = trophys[0];
        }
        else if (_count < 5)
        {
            TrophyObject.GetComponent<SpriteRenderer>().sprite = trophys[1];
        }
        else
        {
            TrophyObject.GetComponent<SpriteRenderer>().sprite = trophys[2];
        }
    }
}
