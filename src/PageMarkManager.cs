using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The page marks under the stage pages. Each child is one mark; the mark of the shown page is lit.
/// </summary>
public class PageMarkManager : SingletonMonoBehaviour<PageMarkManager>
{
    //pageは0か負の数 (PageScrollRectの計算どおり)
    public void ChangeMark(int page)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Image mark = transform.GetChild(i).GetComponent<Image>();
            if (mark)
            {
                mark.color = (i == -page) ? Color.white : new Color(1f, 1f, 1f, 0.3f);
            }
        }
    }
}
