/*
 * Moves a winged obstacle up and down along y between two bounds, with the tilt of its nose
 * following the direction of travel. SetObstacle, or Awake when playOnAwake is set, computes the
 * bounds and the sweep time, then starts a timer tween that calls PlayAnimation. PlayAnimation
 * starts the wing flap and one of FlyUp or FlyDown, and each schedules the other through a timer
 * of equal length. Every position step pushes the tweened y into the Rigidbody with MovePosition,
 * and pausing and restarting use the tween ids and the wing transforms.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public partial class ObstacleFlyVertical : MonoBehaviour, IObstacle
{
   public Transform wingLeft;
   public Transform wingRight;
   Vector3 wingLeftStartRotation;
   Vector3 wingRightStartRotation;
   
   public bool playOnAwake;
   /// <summary>
   /// Only the playOnAwake path uses this default of 1; SetObstacle replaces it with 10 or more.
   /// </summary>
   private float animationDistance=1f;
   private float animationSpeed=1f; private float executionTime=4f;

   private float downPos;
   private float upPos;
   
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
         transform.localEulerAngles = new Vector3(17f, 0f, 0f);
         myPosition = transform.position;
         upPos = transform.localPosition.y + animationDistance;
         downPos = transform.localPosition.y;
         
         
      
         // animationDirection is still 0 here, so PlayAnimation takes its FlyDown branch first.
         DOTween.To(()=> delayVar,x=> delayVar = x, delayVar+0.1f, animationDelay+1f).OnComplete(PlayAnimation);
      }
      
   }
   
   
   [HideInInspector]
   public float delayVar;
   
   public void SetObstacle(StageObject.ObstacletInfo obstacleInfo)
   {
      // A fresh list for each setup, so hoops recorded during an earlier use can score again.
      hitHoopsIds = new List<int>();

      // Zero keeps the base 10 units, and any other value is added to it, so 3 gives 13.
      if (obstacleInfo.animationDistance==0f)
         animationDistance = 10f;
      else
         animationDistance = 10f+obstacleInfo.animationDistance;

      animationSpeed = obstacleInfo.animationSpeed;
      animationDirection = obstacleInfo.animationDirection;
      // Speed 1 gives 4 s for each leg and speed 2 gives 2 s.
      executionTime = 4f / animationSpeed;
      transform.position = obstacleInfo.position;
      
      // Direction 1 tilts the nose up by 17 degrees to match FlyUp, and -1 tilts it down to match
      // FlyDown.
      transform.localEulerAngles = new Vector3(17*animationDirection, 0f, 0f);   
      
      // Direction 1 starts at the bottom bound and climbs first; otherwise the obstacle starts at
      // the top and descends. For example, y = 2 with distance 10 gives 2..12 for direction 1 and
      // -8..2 otherwise.
      if (animationDirection == 1)
      {
         upPos = obstacleInfo.position.y + animationDistance;
         downPos = obstacleInfo.position.y;
      }
      else
      {
         upPos = obstacleInfo.position.y;
         downPos = obstacleInfo.position.y - animationDistance;
      }
      
      myPosition = transform.position;
      
      transform.localScale = obstacleInfo.size;
      
      animationDelay = obstacleInfo.animationDelay;
      
      // Reset before the new flap tween, so the +40 degree swing starts from rest.
      wingLeft.localEulerAngles = wingLeftStartRotation;
      wingRight.localEulerAngles = wingRightStartRotation;
      // Even a zero delay waits one second before PlayAnimation runs.
      DOTween.To(()=> delayVar,x=> delayVar = x, delayVar+0.1f, animationDelay+1f).OnComplete(PlayAnimation);
      
      
   }
   
   void PlayAnimation()
   {
      // Endless flap: 40 degrees about z and back in 0.1 s steps.
      wingLeft.DOLocalRotate(wingLeftStartRotation + new Vector3(0f, 0f, 40f), 0.1f).SetLoops(-1, LoopType.Yoyo);
      wingRight.DOLocalRotate(wingRightStartRotation + new Vector3(0f, 0f, 40f), 0.1f).SetLoops(-1, LoopType.Yoyo);
      if (animationDirection == 1)
         FlyUp();
      else
         FlyDown();
   }
   
   /// <summary>
   /// Tilts up 17 degrees and climbs to upPos in executionTime, then flies down.
   /// </summary>
   void FlyUp()
   {
      transform.localEulerAngles = new Vector3(17f, 0f, 0f);
      DOTween.To(()=> myPosition.y,y=> myPosition.y = y, upPos, executionTime).SetEase(Ease.InOutQuad).SetUpdate(UpdateType.Fixed).OnUpdate(UpdatePosition).SetId("MyPosition");
      // Its completion, not the end of the position tween, triggers the descent, so the two legs
      // alternate endlessly.
      DOTween.To(()=> delayVar,x=> delayVar = x, delayVar+1f, executionTime).OnComplete(FlyDown).SetId("DelayVar");
   }
   
   void FlyDown()
   {
      transform.localEulerAngles = new Vector3(-17f, 0f, 0f);
      DOTween.To(()=> myPosition.y,y=> myPosition.y = y, downPos, executionTime).SetEase(Ease.InOutQuad).SetUpdate(UpdateType.Fixed).OnUpdate(UpdatePosition).SetId("MyPosition");
      DOTween.To(()=> delayVar,x=> delayVar = x, delayVar+1f, executionTime).OnComplete(FlyUp).SetId("DelayVar");
   }
   
   
   

   public Transform objects;
   List<int> hitHoopsIds;
   void UpdatePosition()
   {
      // Only y comes from the tween; x and z are read back from the Rigidbody, so any motion it
      // has along those axes is kept.
      _rigidbody.MovePosition(new Vector3(_rigidbody.position.x, myPosition.y,_rigidbody.position.z));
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
      // The string ids are shared by all such obstacles, so this pauses the matching tweens on all
      // of them.
      DOTween.Pause("MyPosition");
      DOTween.Pause("DelayVar");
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
