/*
 * Keeps a single T component alive across scene loads: Instance finds or creates it on demand, and
 * Awake keeps the first one and destroys the GameObjects of later copies.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Component
{
	private static T instance;
    public Singleton() { }

	public static T Instance
	{
		get 
		{
            if (instance == null)
                instance = FindObjectOfType<T>();
			
		   if (instance == null)
		   {
		      var obj = new GameObject();
		      // Falls back to a new empty GameObject when the scene holds no T.
		      instance = obj.AddComponent<T>();
		   }
            return instance;
		}
	}

	void Awake()
    {
        DontDestroyOnLoad(gameObject);
        gameObject.name = GetComponentName();
		if (instance == null)
        {
			instance = this as T;
        } 
		else if (instance != this as T)
		{
			// Destroys the whole duplicate GameObject, not just this component.
			Destroy (this.gameObject);
		}
	}

    private string GetComponentName()
    {
        string str = this.ToString();

        // Takes the text inside the last parentheses, e.g. "Obj (Audio)" gives "Audio".
        int startIndex = str.LastIndexOf("(") + 1;
        int endIndex = str.IndexOf(")", startIndex);
        return str.Substring(startIndex, endIndex - startIndex);
    }
}
