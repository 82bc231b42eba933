using UnityEngine;

/// <summary>
/// The first instance is kept across scene loads; copies that a later scene brings destroy themselves.
/// </summary>
public class SingletonMonoBehaviourWithDestroy<T> : MonoBehaviour where T : MonoBehaviour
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
        if (this != Instance)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
    }
}
