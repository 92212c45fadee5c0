/*
 * Builds four local notifications once in Awake, each with its own ID, a shared title, a localized
 * message, sound on and vibration off. Schedule picks the prebuilt notification for a type,
 * cancels it through CancelLocalNotification, then sets its fire date and sends it again. Both
 * public methods use the fields filled in Awake, so Awake must have run before either is called.
 */
using UnityEngine;

public class NotificationManager : MonoBehaviour {

	public enum NotificationType{
		Lives,
		Roulette,
		Comeback,
		UnlockGate
	}

	private ELANNotification notificationLives;
	private ELANNotification notificationRoulette;
	private ELANNotification notificationComeback;
	private ELANNotification notificationUnlockGate;

	private static NotificationManager instance;

	public static NotificationManager Instance 
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<NotificationManager>();
			}
			return instance;
		}
	}

	void Awake(){
		// Setting the instance here means the getter only falls back to FindObjectOfType if it is
		// used before this Awake runs.
		instance = this;

		notificationLives = new ELANNotification();

		notificationLives.ID = 0;
		notificationLives.title = "Candy World Quest";
		notificationLives.message = Localization.Get("LivesNotification");
		notificationLives.useSound = true;
		notificationLives.useVibration = false;
		
		notificationRoulette = new ELANNotification();
		
		notificationRoulette.ID = 1;
		notificationRoulette.title = "Candy World Quest";
		notificationRoulette.message = Localization.Get("RouletteNotification");
		notificationRoulette.useSound = true;
		notificationRoulette.useVibration = false;
		
		notificationComeback = new ELANNotification();
		
		notificationComeback.ID = 2;
		notificationComeback.title = "Candy World Quest";
		notificationComeback.message = Localization.Get("ComebackNotification");
		notificationComeback.useSound = true;
		notificationComeback.useVibration = false;

		notificationUnlockGate = new ELANNotification();
		
		notificationUnlockGate.ID = 3;
		notificationUnlockGate.title = "Candy World Quest";
		notificationUnlockGate.message = Localization.Get("UnlockGateNotification");
		notificationUnlockGate.useSound = true;
		notificationUnlockGate.useVibration = false;		
	}

#region _Local_Notifications_
	public void Schedule(NotificationType type,System.DateTime fireDate)
	{
		// For each of the four enum values the switch swaps this fresh object for the matching
		// prebuilt one. It stays in use only for a value outside the enum.
		var notification = new ELANNotification();

		switch (type)
		{
			case NotificationType.Lives:
				notification = notificationLives;
				break;
			case NotificationType.Roulette:
				notification = notificationRoulette;
				break;
			case NotificationType.Comeback:
				notification = notificationComeback;
				break;
			case NotificationType.UnlockGate:
				notification = notificationUnlockGate;
				break;
		}

		// Cancelling first clears any pending notification of this type before the new fire date
		// is set and sent.
		CancelLocalNotification (type);
		notification.setFireDate(fireDate);
		notification.send();
	}
	
	/// <summary>
	/// A type outside the four enum values matches no case, so nothing is cancelled.
	/// </summary>
	public void CancelLocalNotification(NotificationType type)
	{
		switch (type)
		{
		case NotificationType.Lives:
			notificationLives.cancel();
			break;
		case NotificationType.Roulette:
			notificationRoulette.cancel();
			break;
		case NotificationType.Comeback:
			notificationComeback.cancel();
			break;
		case NotificationType.UnlockGate:
			notificationUnlockGate.cancel();
			break;
		}
	}
#endregion
}
