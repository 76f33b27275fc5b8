/*
 * Every frame, resizes this UI element to a square whose side is its parent's shorter side,
 * rounded to a whole number, so the square fits inside the parent.
 */
using UnityEngine;

namespace HeroQuest
{
    /// <summary>
    /// Scales a child game object to be a square to to fit it's parent.
    /// </summary>
    public class ScaleGameObjectToSquareToFit : MonoBehaviour
    {
        /// <summary>
        /// Runs each frame, so the square follows any change in the parent's size.
        /// </summary>
        private void Update()
        {
            ScaleOurGameObject();
        }

        /// <summary>
        /// Scales this game object.
        /// </summary>
        private void ScaleOurGameObject()
        {
            RectTransform parentTransform = gameObject.transform.parent.GetComponent<RectTransform>();

            int nearesIntParentWidth = (int)Mathf.Round(parentTransform.rect.width);
            int nearesIntParentHeight = (int)Mathf.Round(parentTransform.rect.height);

            // Example: a 300.4 by 200.6 parent rounds to 300 and 201, so the side is 201; equal
            // sides take the else branch.
            if (nearesIntParentWidth > nearesIntParentHeight)
            {
                GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, nearesIntParentHeight);
                GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, nearesIntParentHeight);
            }
            else
            {
                GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, nearesIntParentWidth);
                GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, nearesIntParentWidth);
            }
        }
    }
}
