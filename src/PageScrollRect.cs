/*
 * A paging ScrollRect for the Home stage pages, routing cross-axis drags to parents as
 * NestedScrollRect does. Pages are numbered 0 down to -maxPageIndex, and page p sits at content x
 * = -550 + p * pageWidth. On drag end the page is snapped, tweened into place, saved under
 * "pageIndex", and pushed to HomeSceneManager and PageMarkManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class PageScrollRect : ScrollRect {
    public float pageWidth;
    private int prevPageIndex;
    private int nowPageIndex;

    private int maxPageIndex;

    bool routeToParent;

    protected override void Awake()
    {
        base.Awake();
        var layoutGroup = content.GetComponent<GridLayoutGroup>();
        // One page is one grid cell plus spacing. For example, a cell of 1000 with spacing 100
        // gives 1100.
        pageWidth = layoutGroup.cellSize.x + layoutGroup.spacing.x;
        // One page per content child.
        maxPageIndex = content.transform.childCount - 1;
    }

    protected override void Start()
    {
        // Defaults to -1 when no page is saved. The move itself is left to HomeSceneManager.
        int pageIndex = PlayerPrefs.GetInt("pageIndex", -1);

        if (HomeSceneManager.Instance)
        {
            HomeSceneManager.Instance.MoveTargetPage(pageIndex);
        }
    }

    public override void OnInitializePotentialDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        FindInterface.DoParentEventSystemHandler<UnityEngine.EventSystems.IInitializePotentialDragHandler>(transform, parent =>
        {
          parent.OnInitializePotentialDrag(eventData);
        });
        base.OnInitializePotentialDrag(eventData);
    }
 
    public override void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
      if (routeToParent)
      {
        FindInterface.DoParentEventSystemHandler<UnityEngine.EventSystems.IDragHandler>(transform, parent =>
        {
          parent.OnDrag(eventData);
        });
      }
      else
      {
          base.OnDrag(eventData);
      }
    }
    public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
      if (!horizontal && Math.Abs(eventData.delta.x) > Math.Abs(eventData.delta.y))
      {
         routeToParent = true;
      }
      else if (!vertical && Math.Abs(eventData.delta.x) < Math.Abs(eventData.delta.y))
      {
         routeToParent = true;
      }
      else
      {
         routeToParent = false;
      }
 
      if (routeToParent)
      {
        FindInterface.DoParentEventSystemHandler<UnityEngine.EventSystems.IBeginDragHandler>(transform, parent =>
        {
          parent.OnBeginDrag(eventData);
        });
      }
      else
      {
        base.OnBeginDrag(eventData);
      }
    }
 
    public override void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
      if (routeToParent)
      {
        FindInterface.DoParentEventSystemHandler<UnityEngine.EventSystems.IEndDragHandler>(transform, parent =>
        {
          parent.OnEndDrag(eventData);
        });
      }
      else
      {
        base.OnEndDrag(eventData);
      }
      routeToParent = false;

        
        
        StopMovement();
        // On Home the keys, the page buttons and the restored page move it too; each saves the page it is on.
        if (HomeSceneManager.Instance)
        {
            // Reread so that a page set by other controls is the base.
            prevPageIndex = PlayerPrefs.GetInt("pageIndex", -1);
        }
        // Example: with pageWidth 1100 and x -1700, (-1700 + 550) / 1100 = -1.045, which rounds to
        // page -1 and targets x -1650.
        var page = Mathf.RoundToInt((content.anchoredPosition.x + 550f) / pageWidth);
        if (page == prevPageIndex)
        {
            // A drag that ends on its starting page still flips one page when the last x delta is
            // at least 1. A rightward delta moves toward page 0.
            if (Mathf.Abs(eventData.delta.x) >= 1.0f)
            {
                page += (int)Mathf.Sign(eventData.delta.x);
            }
        }

        // Clamp to the range 0 through -maxPageIndex.
        if (page > 0)
        {
            page = 0;
        }

        if (page < -maxPageIndex)
        {
            page = -maxPageIndex;
        }

        float x = -550f + page * pageWidth;


        DOTween.To(() => content.anchoredPosition,
                   value => content.anchoredPosition = value,
                   new Vector2(x, content.anchoredPosition.y), 0.2f)
            ;
        

        // Compares the target with where the content was dropped, so the sound follows the
        // direction of the snap.
        if (x > content.anchoredPosition.x)
        {
            SEManager.Instance.Slide.Play();
        }else
        {
            SEManager.Instance.Slide2.Play();
        }

        prevPageIndex = page;

        // Saved so that Start and later drags resume from this page.
        PlayerPrefs.SetInt("pageIndex", prevPageIndex);

        if (HomeSceneManager.Instance)
        {
            HomeSceneManager.Instance.ChangeSprite(page, false);
        }

        if (PageMarkManager.Instance)
        {
            PageMarkManager.Instance.ChangeMark(page);
        }
    }
}
