/*
 * Gives each component type T one shared instance that survives scene loads. The instance is found
 * in the scene or created on first access, and any later duplicates are destroyed in Awake.
 */
using UnityEngine;

/// <summary>
///  Singleton Design Pattern
/// </summary>

public class Singleton<T> : MonoBehaviour where T : Component
{

	static private T instance;
	static public T Instance
	{
		get
		{
			if(Singleton<T>.instance == null)
			{
				/* locate */
				Singleton<T>.instance = (T) FindObjectOfType(typeof(T));

				if(Singleton<T>.instance == null)
				{
					GameObject o = new GameObject();
					Singleton<T>.instance = o.AddComponent<T>();
				}
			}
			return Singleton<T>.instance;
		}
	}
	
	void Awake()
	{       
        DontDestroyOnLoad(this.gameObject);

        // On a component, ToString gives the object name followed by the type in parentheses, so
        // the object is renamed to the type name; this happens before the duplicate check.
        gameObject.name = GetComponentName();
		if(Singleton<T>.instance == null)
			Singleton<T>.instance = this as T;
        else if(Singleton<T>.instance != this as T)
        {
            Destroy(this.gameObject);
        }
	}

    string GetComponentName()
    {
        string text1 = this.ToString();
        int index1 = text1.IndexOf("(") + 1;
        int index2 = text1.IndexOf(")", index1);
        return text1.Substring(index1, index2 - index1);
    }

}
