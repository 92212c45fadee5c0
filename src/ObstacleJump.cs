/*
 * Makes an obstacle hop in place: its child body squashes, the root rises to a fixed peak and
 * falls back, and the cycle repeats. SetObstacle, or Awake when playOnAwake is set, places the
 * obstacle and sets the peak, then starts a timer tween that begins the first Jump. Each Jump
 * starts the squash, the rise-and-fall tween and a timer that calls Jump again, so the cycle runs
 * until it is paused. Height changes reach the Rigidbody through MovePosition in UpdatePosition.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public partial class ObstacleJump : MonoBehaviour, IObstacle
{
   public bool playOnAwake;
   /// <summary>
   /// Seconds from the start of one jump to the next. A jump lasts 1.35 s (a 0.15 s delay, 0.6 s up
   /// and 0.6 s down), which leaves about 0.85 s at rest.
   /// </summary>
   private float jumpInterval=2.2f;

   public Transform obstacle;
   public float jumpHeight;
   public Vector3 myPosition;
   
   private float animationDelay;
   
   /// <summary>
   /// Rest scale of the child body, captured in Awake; both the squash tween and SetObstacle work
   /// from it.
   /// </summary>
   public Vector3 originalScale;
   
   private Rigidbody cachedRigidbody;
   void Awake()
   {
      cachedRigidbody = GetComponent<Rigidbody>();
      originalScale=obstacle.localScale;
      if (playOnAwake)
      {
         myPosition = transform.position;
         jumpHeight = transform.localPosition.y + 5f;
         
         DOTween.To(()=> delayVar,x=> delayVar = x, delayVar+0.1f, animationDelay+1f).OnComplete(PlayAnimation).SetId("DelayVar");
      }
   }

   
   
   [HideInInspector]
   public float delayVar;
   
   public void SetObstacle(StageObject.ObstacletInfo obstacleInfo)
   {
      hitHoopsIds = new List<int>();
      
      transform.position = obstacleInfo.position;
      transform.localScale = obstacleInfo.size;
      myPosition = transform.position;
      // This is an absolute peak y, not an offset: at y = 1 with animationDistance 2, the body
      // rises to 8.
      jumpHeight = transform.position.y + 5f+obstacleInfo.animationDistance;
      // Clears any squash left over from an earlier use.
      obstacle.localScale = originalScale;
      animationDelay = obstacleInfo.animationDelay;
      
      DOTween.To(()=> delayVar,x=> delayVar = x, delayVar+0.1f, animationDelay+1f).OnComplete(PlayAnimation).SetId("DelayVar");
   }
   
   
   void PlayAnimation()
   {
      Jump();
   }
   
   /// <summary>
   /// Squashes the body, then rises to jumpHeight and falls back; the next jump comes jumpInterval
   /// seconds later.
   /// </summary>
   void Jump()
   {
      // A 0.15 s squash played forward and back once, so the body returns to its rest scale after
      // 0.3 s.
      obstacle.DOScale(new Vector3(originalScale.x * 1.2f, originalScale.y * 0.7f, originalScale.z * 1.2f), 0.15f).SetLoops(2, LoopType.Yoyo);
      // Starts after the 0.15 s squash, and the yoyo brings y back to where the rise began.
      DOTween.To(()=> myPosition.y,y=> myPosition.y = y, jumpHeight, 0.6f).SetEase(Ease.InOutQuad).SetLoops(2, LoopType.Yoyo).SetDelay(0.15f).SetUpdate(UpdateType.Fixed).OnUpdate(UpdatePosition).SetId("MyPosition");
      // The next jump is driven by this timer alone, not by the end of the rise and fall.
      DOTween.To(()=> delayVar,x=> delayVar = x, delayVar+1f, jumpInterval).OnComplete(Jump).SetId("DelayVar");
   }
   
   
   
   public Transform objects;
   List<int> hitHoopsIds;
   void UpdatePosition()
   {
      cachedRigidbody.MovePosition(new Vector3(cachedRigidbody.position.x, myPosition.y,cachedRigidbody.position.z));
   }
   
   public void PauseAnimation()
   {
      DOTween.Pause("MyPosition");
      DOTween.Pause("DelayVar");
      // Pauses the squash tween through its target transform.
      DOTween.Pause(obstacle);
   }
   
   public void RestartAnimation()
   {
      DOTween.Play("MyPosition");
      DOTween.Play("DelayVar");
      DOTween.Play(obstacle);
   }
   
   /// <summary>
   /// Scores each hoop once per setup, with the same rising combo as the bomb.
   /// </summary>
   public void HitObstacle(Hoop hoop)
   {
      hoop.ScoreObstacle(hitHoopsIds, transform);
   }
   
}
