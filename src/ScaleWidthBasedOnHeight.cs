/*
 * Keeps this UI element square, with each side equal to the shorter side of its parent, and
 * recomputes the size every frame so it follows parent resizes.
 */
using System;
using UnityEngine;

public class ScaleWidthBasedOnHeight : MonoBehaviour
{
    void Update()
    {
        ScaleOurGameObject();
    }

    void ScaleOurGameObject()
    {
        var parentRectTransform = gameObject.transform.parent.GetComponent<RectTransform>();

        // Sizes are rounded to whole units before comparing.
        int parentWidth = (int)Math.Round(parentRectTransform.rect.width);
        int parentHeight = (int)Math.Round(parentRectTransform.rect.height);

        // Example: a parent of 800x600 gives 600x600; equal sides take the else branch with the
        // same result.
        if (parentWidth > parentHeight)
        {
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, parentHeight);
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, parentHeight);
        }
        else
        {
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, parentWidth);
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, parentWidth);
        }
    }
}
