using UnityEngine;

/// <summary>
/// The first instance is kept across scene loads; copies that a later scene brings destroy themselves.
/// </summary>
public class SingletonMonoBehaviourWithDestroy<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
{
    protected override void Awake()
    {
        if (this != Instance)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
    }
}
