using UnityEngine;

public class DontDestroy : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

        // Keeps this object across scene loads; each scene containing it adds another copy.
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }


}
