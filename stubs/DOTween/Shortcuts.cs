// Stand-in for the DOTween plug-in's shortcut extensions on Transform and Component; the project's own ShortcutExtensions adds the NGUI ones.
using UnityEngine;

namespace DG.Tweening
{
	public static class StandInShortcuts
	{
		static Tweener On(Tweener t, Transform target) { t.target = target; return t; }

		/// <summary>
		/// The snapping argument is ignored here; DOTween rounds the tweened values to whole
		/// numbers when it is true.
		/// </summary>
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return On(DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration), target);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return On(DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration), target);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
		{
			return On(DOTween.To(() => target.localRotation, x => target.localRotation = x, endValue, duration), target);
		}

		public static int DOPause(this Component target) { return DOTween.Pause(target); }
		public static int DOPlay(this Component target) { return DOTween.Play(target); }
	}
}
