using UnityEngine;

/// <summary>
/// Base class of the game's single components. Instance is the live T found in the scene, or a new
/// GameObject named after T holding it, kept across scene loads.
/// </summary>
public class mtaSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _Instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so it is found or created again.
            if (_Instance == null)
            {
                _Instance = FindObjectOfType(typeof(T)) as T;
                if (_Instance == null)
                {
                    // AddComponent also builds components whose constructor is private
                    // (mtaLevelLoader).
                    GameObject go = new GameObject(typeof(T).Name);
                    _Instance = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
            }
            return _Instance;
        }
    }
}
