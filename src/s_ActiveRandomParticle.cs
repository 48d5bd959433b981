/*
 * Each time the object is enabled, every entry in ParticleObject is hidden, and 0.7 seconds later
 * two different ones among the first three are shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class s_ActiveRandomParticle : MonoBehaviour
{

    public GameObject[] ParticleObject;
    private int RandomNumber;
    private List<int> flower;
    void OnEnable()
    {
        for (int i = 0; i < ParticleObject.Length; i++)
        {
            ParticleObject[i].gameObject.SetActive(false);
        }
        Invoke("ActiveParticle", 0.7f);
    }
    void ActiveParticle()
    {
        flower = new List<int>() { 0, 1, 2 };
        RandomNumber = Random.Range(0, flower.Count);
        ParticleObject[flower[RandomNumber]].gameObject.SetActive(true);
        // Removing the first pick keeps the second pick from choosing the same index.
        flower.RemoveAt(RandomNumber);
        RandomNumber = Random.Range(0, flower.Count);
        ParticleObject[flower[RandomNumber]].gameObject.SetActive(true);
    }
}
