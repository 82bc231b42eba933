// Small working replacement for the Sprite Slicer 2D asset: fades a sliced fragment out over about a second, then destroys it.
using UnityEngine;

public class FadeAndDestroy : MonoBehaviour
{
    private const float FadeTime = 1f;
    private float elapsed;

    void Update()
    {
        elapsed += Time.deltaTime;
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr)
        {
            Color c = sr.color;
            c.a = Mathf.Clamp01(1f - elapsed / FadeTime);
            sr.color = c;
        }
        if (elapsed >= FadeTime)
        {
            Destroy(gameObject);
        }
    }
}
