using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public partial class ObstacleJump : MonoBehaviour, IObstacle
{
   public bool playOnAwake;
   private float jumpInterval=2.2f;

   public Transform obstacle;
   public float jumpHeight;
   public Vector3 myPosition;
   
   private float animationDelay;
   
   public Vector3 originalScale;
   
   private Rigidbody cachedRigidbody;
   void Awake()
   {
      cachedRigidbody = GetComponent<Rigidbody>();
      originalScale=obstacle.localScale;
      if (playOnAwake)
      {
         myPosition = transform.position;
         // Scene-placed jumpers peak 5 units above their local height.
         jumpHeight = transform.localPosition.y + 5f;
         
         // The id "DelayVar" lets PauseAnimation pause this timer by id, which affects every tween
         // with that id.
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
      // Peak is 5 units plus the extra distance above the start, e.g. y 2 and distance 1 gives 6.
      jumpHeight = transform.position.y + 5f+obstacleInfo.animationDistance;
      // Restores the child's scale, which may be changed while jumping, before the next run.
      obstacle.localScale = originalScale;
      animationDelay = obstacleInfo.animationDelay;
      
      DOTween.To(()=> delayVar,x=> delayVar = x, delayVar+0.1f, animationDelay+1f).OnComplete(PlayAnimation).SetId("DelayVar");
   }
   
   
   void PlayAnimation()
   {
      Jump();
   }
   
   
   
   public Transform objects;
   List<int> hitHoopsIds;
   void UpdatePosition()
   {
      cachedRigidbody.MovePosition(new Vector3(cachedRigidbody.position.x, myPosition.y,cachedRigidbody.position.z));
   }
   
   public void PauseAnimation()
   {
      // Pausing by id and by target covers tweens started elsewhere under these ids and on the
      // child transform.
      DOTween.Pause("MyPosition");
      DOTween.Pause("DelayVar");
      DOTween.Pause(obstacle);
   }
   
}
