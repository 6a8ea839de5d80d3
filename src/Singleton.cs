/*
 * Lazy singleton per type: Instance returns the cached object or searches the scene, which yields
 * null if none exists. Awake keeps the first instance across scene loads and destroys the
 * GameObjects of later duplicates.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class Singleton<T> : SerializedMonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }

            return _instance;
        }
    }

    protected virtual void Awake()
    {
        if (_instance == null || _instance == this)
        {
            _instance = this as T;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            if(_instance != this)
                Destroy(gameObject);
        }
    }
}
