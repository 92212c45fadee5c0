/*
 * Three public handlers schedule a Lives, Roulette or Comeback notification through
 * NotificationManager, 30, 10 and 10 seconds from the local time; the other methods are empty.
 */
using UnityEngine;
using System;

public class PushNotificationTest : MonoBehaviour
{
    void Start()
    {
    }
    void CriarNoti()
    {
    }
    void  Update()
    {
    }

    public void Button1()
    {
        NotificationManager.Instance.Schedule(NotificationManager.NotificationType.Lives, DateTime.Now.AddSeconds(30));
    }
    public void Button2()
    {
        NotificationManager.Instance.Schedule(NotificationManager.NotificationType.Roulette, DateTime.Now.AddSeconds(10));
    }
    public void Button3()
    {
        NotificationManager.Instance.Schedule(NotificationManager.NotificationType.Comeback, DateTime.Now.AddSeconds(10));
   }
}
