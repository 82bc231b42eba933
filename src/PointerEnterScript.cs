/*
 * Hover effect for a UI image: entering stops SEManager's Cutter sound, if a manager exists, and
 * tweens the scale to 1.1 in x and y over 0.2 s; leaving tweens it back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

[RequireComponent(typeof(Image))]
public class PointerEnterScript : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler
{

    public Image image { get { return GetComponent<Image>(); } }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (SEManager.Instance)
        {
            SEManager.Instance.Cutter.Stop();
        }
        transform.DOScale(new Vector3(1.1f, 1.1f, 1f), 0.2f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f);
    }


}
