using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{

    // Use this for initialization
    private void Awake()
    {
        // Keeps this object alive across scene loads. It only works on root objects.
        DontDestroyOnLoad(this.gameObject);
    }

}
