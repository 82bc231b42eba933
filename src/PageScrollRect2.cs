/*
 * Subclass of ScrollRect that adds nothing, so it behaves exactly as ScrollRect.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageScrollRect2 : ScrollRect {
}
