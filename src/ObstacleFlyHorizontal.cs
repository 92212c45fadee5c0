/*
 * Moves a winged obstacle back and forth along x between two bounds with DOTween, driving its
 * Rigidbody through MovePosition on fixed updates. SetObstacle, or Awake when playOnAwake is set,
 * computes the bounds and the sweep time, then starts a timer tween whose completion calls
 * PlayAnimation. PlayAnimation starts an endless wing flap and one of FlyRight or FlyLeft, and
 * each of those schedules the other when its sweep time runs out. Pausing and restarting go
 * through the tween ids "MyPosition" and "DelayVar" and through the wing transforms as tween
 * targets.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public partial class ObstacleFlyHorizontal : MonoBehaviour, IObstacle
{
   public Transform wingLeft;
   public Transform wingRight;
   /// <summary>
   /// Captured in Awake so that each setup can put the wings back at rest before they flap again,
   /// which means Awake must run before SetObstacle.
   /// </summary>
   Vector3 wingLeftStartRotation;
   Vector3 wingRightStartRotation;
   
   public bool playOnAwake;
   
   private float animationDistance=10f;
   private float animationSpeed=1f;private float executionTime=4f;
   
   public float leftPos;
   public float rightPos;
   
   /// <summary>
   /// FlyRight and FlyLeft tween the x of this field, and UpdatePosition copies it to the
   /// Rigidbody; its y stays at the height set during setup.
   /// </summary>
   public Vector3 myPosition;
   
   private float animationDelay;
   private int animationDirection;
   
   private Rigidbody _rigidbody;
   void Awake()
   {
      _rigidbody = GetComponent<Rigidbody>();
      wingLeftStartRotation=wingLeft.localEulerAngles;
      wingRightStartRotation=wingRight.localEulerAngles;
      if (playOnAwake)
      {
         
         executionTime = 4f / animationSpeed;
         myPosition = transform.position;
         rightPos = transform.localPosition.x + animationDistance;
         leftPos = transform.localPosition.x;
         
         // animationDirection is still 0 at this point, so PlayAnimation takes its FlyLeft branch
         // first.
         DOTween.To(()=> delayVar,x=> delayVar = x, delayVar+0.1f, animationDelay+1f).OnComplete(PlayAnimation);
      }
   }
   
   
   
   /// <summary>
   /// The tweens here animate this value only so that their duration can serve as a timer.
   /// </summary>
   [HideInInspector]
   public float delayVar;
   
   public void SetObstacle(StageObject.ObstacletInfo obstacleInfo)
   {
      // A fresh list for each setup, so hoops recorded during an earlier use of this obstacle can
      // score again.
      hitHoopsIds = new List<int>();
      
      // Zero keeps the base sweep of 10 units; any other value is added to it, so 5 gives a sweep
      // of 15.
      if (obstacleInfo.animationDistance==0f)
         animationDistance = 10f;
      else
         animationDistance = 10f+obstacleInfo.animationDistance;  
      
      animationSpeed = obstacleInfo.animationSpeed;
      animationDirection = obstacleInfo.animationDirection;
      // Sweep time falls as speed rises: speed 1 gives 4 s and speed 2 gives 2 s.
      executionTime = 4f / animationSpeed;      
      transform.position = obstacleInfo.position;
      
      transform.localEulerAngles = new Vector3(0f, -89 * animationDirection, 0f);
      
      // Direction 1 puts the start at the left bound and flies right first; any other value puts
      // it at the right bound. For example, x = 3 with distance 15 gives 3..18 for direction 1 and
      // -12..3 otherwise.
      if (animationDirection == 1)
      {
         rightPos = obstacleInfo.position.x + animationDistance;
         leftPos = obstacleInfo.position.x;
      }
      else
      {
         rightPos = obstacleInfo.position.x;
         leftPos = obstacleInfo.position.x - animationDistance;
      }
      
      myPosition = transform.position;
      
      transform.localScale = obstacleInfo.size;
      animationDelay = obstacleInfo.animationDelay;
      // Reset before the new flap tween starts, so that the +40 degree swing is measured from
      // rest.
      wingLeft.localEulerAngles = wingLeftStartRotation;
      wingRight.localEulerAngles = wingRightStartRotation;
      // Waits animationDelay + 1 seconds, so even a zero delay holds the obstacle still for one
      // second.
      DOTween.To(()=> delayVar,x=> delayVar = x, delayVar+0.1f, animationDelay+1f).OnComplete(PlayAnimation);
   }
   
   

  

   public Transform objects;
   List<int> hitHoopsIds;
   
   void UpdatePosition()
   {
      // Keeps the Rigidbody's current z and takes x and y from myPosition; it is called on each
      // fixed-update step of the position tweens.
      _rigidbody.MovePosition(new Vector3(myPosition.x,myPosition.y,_rigidbody.position.z));
   }
   
   /// <summary>
   /// Flaps the wings and starts the sweep: direction 1 flies right first, any other left.
   /// </summary>
   void PlayAnimation()
   {
      // Each wing swings 40 degrees about z and back in 0.1 s steps, and the loop runs until it is
      // paused or killed.
      wingLeft.DOLocalRotate(wingLeftStartRotation + new Vector3(0f, 0f, 40f), 0.1f).SetLoops(-1, LoopType.Yoyo);
      wingRight.DOLocalRotate(wingRightStartRotation + new Vector3(0f, 0f, 40f), 0.1f).SetLoops(-1, LoopType.Yoyo);
      if (animationDirection == 1)
         FlyRight();
      else
         FlyLeft();
   }
   
   void FlyRight()
   {
      // Faces the way it flies: -89 about Y is right.
      transform.localEulerAngles = new Vector3(0f, -89f, 0f);
      DOTween.To(()=> myPosition.x,x=> myPosition.x = x, rightPos, executionTime).SetEase(Ease.InOutQuad).SetUpdate(UpdateType.Fixed).OnUpdate(UpdatePosition).SetId("MyPosition");
      // This timer has the same length as the move, and its completion, not the position tween's,
      // starts the return leg, which makes the sweep an endless ping-pong.
      DOTween.To(()=> delayVar,x=> delayVar = x, delayVar+1f, executionTime).OnComplete(FlyLeft).SetId("DelayVar");
   }
   
   void FlyLeft()
   {
      transform.localEulerAngles = new Vector3(0f, 89f, 0f);
      DOTween.To(()=> myPosition.x,x=> myPosition.x = x, leftPos, executionTime).SetEase(Ease.InOutQuad).SetUpdate(UpdateType.Fixed).OnUpdate(UpdatePosition).SetId("MyPosition");
      DOTween.To(()=> delayVar,x=> delayVar = x, delayVar+1f, executionTime).OnComplete(FlyRight).SetId("DelayVar");
   }
   
   /// <summary>
   /// Scores each hoop once per setup, with the same rising combo as the bomb.
   /// </summary>
   public void HitObstacle(Hoop hoop)
   {
      hoop.ScoreObstacle(hitHoopsIds, transform);
   }
   
   public void PauseAnimation()
   {
      // These ids are plain strings used by every obstacle of these kinds, so DOTween pauses the
      // matching tweens on all of them, not only on this one.
      DOTween.Pause("MyPosition");
      DOTween.Pause("DelayVar");
      // Passing the transform pauses the tweens that target it, which here is the wing flap.
      DOTween.Pause(wingLeft);
      DOTween.Pause(wingRight);
   }
   
   public void RestartAnimation()
   {
      DOTween.Play("MyPosition");
      DOTween.Play("DelayVar");
      DOTween.Play(wingLeft);
      DOTween.Play(wingRight);
   }
   
}
