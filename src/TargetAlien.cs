/*
 * Animates an alien target that idles, opens and closes its mouth, and scores hoops that hit it.
 * SetTarget resets its state, plays Idle in reverse and starts a timer tween whose completion
 * switches Idle to forward play. OpenMouth and CloseMouth drive the "OpenMouth" clip forward and
 * backward, and Invoke schedules the close and the return to Idle. HitTarget scores a hoop and
 * uses the hit flag to give the first hit its own effects.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class TargetAlien : MonoBehaviour,ITarget
{
   public Transform target;
   public Animation alienAnimation;
   
   bool hit;

   public bool mouthOpened;
   public Transform mouthCenter;

   private float animationDelay;

   public ParticleSystem particleTargetHit;
   
   [HideInInspector]
   public float delayVar;
   public GameObject targetIndicator;
   
   public void SetTarget(StageObject.TargetInfo targetInfo)
   {
      mouthOpened = false;
      hit = false;

      targetIndicator.SetActive(true);
      
      transform.position = targetInfo.position;
      transform.localEulerAngles = targetInfo.rotation;

      animationDelay = targetInfo.animationDelay;
      
      // A negative speed plays Idle backwards until PlayAnimation switches it forward.
      alienAnimation["Idle"].speed = -0.4f;
      alienAnimation.Play("Idle");
      
      // Starts after animationDelay + 1 s plus a random extra delay of 0 to 0.5 s, so aliens set
      // up together do not move in step.
      DOTween.To(()=> delayVar,x=> delayVar = x, delayVar+0.1f, animationDelay+1f).OnComplete(PlayAnimation).SetDelay(UnityEngine.Random.Range(0,0.5f));
   }

   // Use this for initialization
   void Awake () {
	   
   }

   void PlayAnimation()
   {
      alienAnimation["Idle"].speed = 0.4f;
      alienAnimation.CrossFade("Idle");
   }

   public void OpenMouth()
   {
      // The int overload of Range excludes its max, so this picks clip 1 or 2.
      SoundManager.PlaySFX("purppy-open-mouth-" + UnityEngine.Random.Range(1,3));
      
      // Cancels a pending close or return to Idle, so an earlier cycle cannot cut this opening
      // short.
      CancelInvoke("Idle");
      CancelInvoke("CloseMouth");
      
      alienAnimation["OpenMouth"].speed = 2f;
      alienAnimation.CrossFade("OpenMouth");
      mouthOpened = true;
      // With the drag power-up on, the mouth stays open until CloseMouth is called.
      if (!GameManager.Instance.dragPowerupEnabled)
      {
         Invoke("CloseMouth", 1f);
      }
      
   }

   public void CloseMouth()
   {
      CancelInvoke("Idle");
      CancelInvoke("CloseMouth");
      
      // Plays the opening clip backwards from its end, which closes the mouth.
      alienAnimation["OpenMouth"].speed = -1f;
      alienAnimation["OpenMouth"].time = alienAnimation["OpenMouth"].length;
      alienAnimation.CrossFade("OpenMouth");      

      // Returns to Idle after one clip length, the time the reverse play takes at speed -1.
      Invoke("Idle", alienAnimation["OpenMouth"].time);
      mouthOpened = false;
   }
   
   void Idle()
   {
      alienAnimation["Idle"].speed = 0.4f;
      alienAnimation.CrossFade("Idle");
   }

   /// <summary>
   /// As TargetNormal: every hit disables the hoop, only the first scores 10000 with effects, later
   /// ones 2000. Each eaten donut counts toward the purppy achievement.
   /// </summary>
   public void HitTarget(Hoop hoop)
   {
      hoop.StartCoroutine("DisableHoop");
      hoop.hitTarget = true;
      // Only SetTarget resets hit, so the first-hit branch runs once per setup.
      if (!hit)
      {
         hit = true;
         SoundManager.PlaySFX("target-hit-explosion");
         particleTargetHit.Play();
         targetIndicator.SetActive(false);
         GameManager.Instance.HitTarget();
         // The score popup appears 2 units above the alien and 1.5 units toward -z from it.
         ScreenManager.Instance.AnimateScore(GameManager.pointsHitTarget, new Vector3(transform.localPosition.x, transform.localPosition.y + 2f, transform.localPosition.z - 1.5f));
      }
      else
      {
         GameManager.Instance.HitTargetAgain();
         ScreenManager.Instance.AnimateScore(GameManager.pointsHitTargetAgain, new Vector3(transform.localPosition.x, transform.localPosition.y + 2f, transform.localPosition.z - 1.5f));
      }
      SaveManager.Instance.QtyPurppy++;
   }

   public void PauseAnimation()
   {
      
   }
   
   public void RestartAnimation()
   {
      
   }

}
