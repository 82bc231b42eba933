/*
 * Keeps the layer display and the selected part's layer in step. ChangeLayer asks
 * StageEdditorManager whether a change is allowed, toggles between 1 and 2, applies the new layer
 * to the part, then refreshes the text and tint through UpdateLayer.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the selected part's layer (1 front, 2 back) and switches it with its button.
/// </summary>
public class LayerManager : MonoBehaviour
{
    public static LayerManager Instance;

    [SerializeField]
    private Text layerText;
    [SerializeField]
    private Image layerImage;

    /// <summary>
    /// Set only through UpdateLayer; ChangeLayer toggles from this value.
    /// </summary>
    private int currentLayer = 1;

    void Awake()
    {
        Instance = this;
    }

    public void UpdateLayer(int layer)
    {
        currentLayer = layer;
        if (layerText)
        {
            layerText.text = "" + layer;
        }
        if (layerImage)
        {
            //奥のときは灰色
            layerImage.color = layer == 2 ? new Color(0.65f, 0.65f, 0.65f) : Color.white;
        }
    }

    public void ChangeLayer()
    {
        // The button sound plays even when the change is refused.
        SEManager.Instance.Button.Play();
        if (!StageEdditorManager.Instance.CanChangeLayer())
        {
            return;
        }

        int layer = currentLayer == 1 ? 2 : 1;
        StageEdditorManager.Instance.ChangeLayerIndex(layer);
        UpdateLayer(layer);
    }
}
