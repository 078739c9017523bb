// Stand-in for the DOTween library (DG.Tweening). Nothing is drawn here, so a tween ends at once.
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        public Tweener SetDelay(float delay) => this;
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            target.anchoredPosition = endValue;
            return new Tweener();
        }
    }
}
