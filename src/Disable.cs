/*
 * After a delay of whole seconds, fades the sprite to transparent over 0.15 seconds, and the
 * object stays active.
 */
using UnityEngine;
using DG.Tweening;

public class Disable : MonoBehaviour
{
    public UISprite sprite;

    public void Hide(int time)
    {
        Invoke("HideAfter", time);
    }

    void HideAfter()
    {
        sprite.DOFade(0f, .15f);
    }
}
