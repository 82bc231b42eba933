/*
 * A ScrollRect that hands drags along its non-scrolling axis up to parent handlers, so an inner
 * list can sit inside an outer scroller. The choice is made once per drag in OnBeginDrag from the
 * first delta. It is kept in routeToParent for OnDrag and cleared in OnEndDrag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NestedScrollRect : ScrollRect
{
    bool routeToParent;

    public override void OnInitializePotentialDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Potential-drag setup goes to parents and to this rect alike, since the axis is not known
        // yet.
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
      // Example: for a vertical-only rect, a delta of (5, 2) is routed to the parent. Equal
      // components match neither branch and stay here.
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
    }
}
