using UnityEngine;

/// <summary>
/// Finds the scene's object of T the first time Instance is asked for, and again once that object is gone.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        Init();
    }

    protected virtual void Init()
    {
    }
}
