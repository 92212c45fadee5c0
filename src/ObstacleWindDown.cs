/*
 * Runs a fan that pushes whatever enters its trigger downward. SetObstacle places it with the
 * collider off and starts a timer tween; when the timer ends, PlayAnimation turns on the collider,
 * the blade spin and a looping fan sound. The trigger callbacks record the Rigidbody three levels
 * above the entering collider, and FixedUpdate applies a downward force to it while the triggering
 * flag is set. Pausing and restarting switch the sound, spin, collider and particles together.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ObstacleWindDown : MonoBehaviour, IObstacle
{
   public ParticleSystem particleWind;
   public bool playOnAwake;

   public Transform obstacleWindCandy;

   private bool animate;
   private float animationDelay;
   
   [HideInInspector]
   public float delayVar;

   private Transform target;
   private bool triggering;
   private Rigidbody cachedRigidbody;
   
   public void SetObstacle(StageObject.ObstacletInfo obstacleInfo)
   {
      hitHoopsIds = new List<int>();
      
      // Clears any push left over from an earlier use.
      triggering = false;
      target = null;

      transform.position = obstacleInfo.position;
      transform.localScale = obstacleInfo.size;
      // Kept off until PlayAnimation, so nothing is pushed during the start delay.
      GetComponent<Collider>().enabled = false;
      
      animationDelay = obstacleInfo.animationDelay;
      
      // Waits animationDelay + 1 seconds before the fan starts.
      DOTween.To(()=> delayVar,x=> delayVar = x, delayVar+0.1f, animationDelay+1f).OnComplete(PlayAnimation).SetId("DelayVar");
   }
   
   void Awake()
   {
      if (playOnAwake)
      {
         DOTween.To(()=> delayVar,x=> delayVar = x, delayVar+0.1f, animationDelay+1f).OnComplete(PlayAnimation).SetId("DelayVar");
      }
   }

   void FixedUpdate()
   {
      if(animate)
         obstacleWindCandy.Rotate(Vector3.forward * Time.deltaTime * 300);

      if (triggering)
      {
         // The force scales with the step: at 0.02 s that is 600 per step, applied on every step
         // while something is inside.
         cachedRigidbody.AddForce(Vector3.down * 30000f*Time.deltaTime);
      }
            
   }

   

   void PlayAnimation()
   {
      GetComponent<Collider>().enabled = true;
      animate = true;
      SoundManager.PlaySFXLoop(this.gameObject, "fan", true, float.MaxValue, 1.5f);
   }
   
   
   void OnTriggerEnter(Collider col)
   {
      
      triggering = true;
      // The force goes to the Rigidbody three levels up from the collider that entered, not to the
      // collider's own object.
      target = col.transform.parent.parent.parent;
      cachedRigidbody=target.GetComponent<Rigidbody>();
   }

   void OnTriggerExit(Collider col)
   {
      // Any exit ends the push, even if another collider is still inside; OnTriggerStay then picks
      // that collider up again.
      triggering = false;
      target = null;
   }

   void OnTriggerStay(Collider col)
   {
      // Picks a target up again while something stays inside, for example after another collider's
      // exit or after SetObstacle cleared the flag.
      if (!triggering)
      {
         triggering = true;
         target = col.transform.parent.parent.parent;

         cachedRigidbody=target.GetComponent<Rigidbody>();
      }
   }

   public Transform objects;
   List<int> hitHoopsIds;
   
   
   /// <summary>
   /// Scores each hoop once per setup, with the same rising combo as the bomb.
   /// </summary>
   public void HitObstacle(Hoop hoop)
   {
      hoop.ScoreObstacle(hitHoopsIds, transform);
   }
   
   public void PauseAnimation()
   {
      SoundManager.StopSFXObject(this.gameObject);
      animate = false;
      // With the collider off, no new trigger contact starts while the fan is paused.
      GetComponent<Collider>().enabled = false;
      particleWind.Pause();
      
      DOTween.Pause("DelayVar");
   }
   
   public void RestartAnimation()
   {
      SoundManager.PlaySFXLoop(this.gameObject, "fan", true, float.MaxValue, 1.5f);
      animate = true;
      GetComponent<Collider>().enabled = true;
      particleWind.Play();
      DOTween.Play("DelayVar");
   }
   
}
