/*
 * Adds fade and color tween shortcuts for UI sprites, labels and widgets. Each method passes
 * DOTween a getter and a setter closure over the target's color property, so the tween reads and
 * writes the live color on every update. It returns the Tweener for the caller to chain or
 * control.
 */
using UnityEngine;
using DG.Tweening;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this UISprite target, float endValue, float duration)
        {
            // ToAlpha moves only the alpha channel toward endValue; the red, green and blue values
            // the getter reads are written back unchanged.
            return DOTween.ToAlpha(() => target.color, delegate(Color x) { target.color = x; }, endValue,
                                   duration);
        }

        public static Tweener DOFade(this UILabel target, float endValue, float duration)
        {
            return DOTween.ToAlpha(() => target.color, delegate(Color x) { target.color = x; }, endValue,
                                   duration);
        }

        public static Tweener DOFade(this UIWidget target, float endValue, float duration)
        {
            return DOTween.ToAlpha(() => target.color, delegate(Color x) { target.color = x; }, endValue,
                                   duration);
        }

        public static Tweener DOColor(this UISprite target, Color endColor, float duration)
        {
            // To interpolates all four channels from the color read at start toward endColor.
            return DOTween.To(() => target.color, delegate(Color x) { target.color = x; }, endColor, duration);
        }

        public static Tweener DOColor(this UILabel target, Color endColor, float duration)
        {
            return DOTween.To(() => target.color, delegate(Color x) { target.color = x; }, endColor, duration);
        }

    }
}
