/*
 * Extension methods that jump a ScrollRect to its top (normalized y of 1) or its bottom
 * (normalized y of 0), with x set to 0 in both cases.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ScrollRectExtensions
{
    public static void ScrollToTop (this ScrollRect scrollRect)
    {
        scrollRect.normalizedPosition = new Vector2 (0, 1);
    }

    public static void ScrollToBottom (this ScrollRect scrollRect)
    {
        scrollRect.normalizedPosition = new Vector2 (0, 0);
    }
}
