/*
 * Destroys its own GameObject once Delay seconds have passed after Start.
 */
using UnityEngine;
using System.Collections;

public class DeleteObject : MonoBehaviour
{

    public float Delay;
    IEnumerator Start()
    {

        yield return new WaitForSeconds(Delay);
        Destroy(this.gameObject);

    }
}
