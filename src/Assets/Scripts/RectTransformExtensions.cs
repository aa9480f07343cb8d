/*
 * RectTransform helpers that reset scale to one, move the transform in localPosition and set
 * sizeDelta.
 */
using UnityEngine;

namespace MyExtensions
{
    public static class RectTransformExtensions
    {
        public static void SetDefaultScale(this RectTransform trans)
        {
            trans.localScale = new Vector3(1, 1, 1);
        }

        public static void SetPositionOfPivot(this RectTransform trans, Vector2 newPos)
        {
            // Keeps the current z, so only x and y change.
            trans.localPosition = new Vector3(newPos.x, newPos.y, trans.localPosition.z);
        }

        public static void SetSize(this RectTransform trans, Vector2 newSize)
        {
            trans.sizeDelta = newSize;
        }
    }
}
