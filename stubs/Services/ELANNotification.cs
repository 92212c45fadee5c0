// Stand-in for the ELAN local notifications plug-in: nothing is shown; scheduled notifications are kept in ELANNotification.pending.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ELANNotification
{
	// Notifications sent and not cancelled (copies taken at send).
	public static readonly List<ELANNotification> pending = new List<ELANNotification>();
	static ELANNotification() { Engine.SceneReset += pending.Clear; }

	public int ID;
	public string title, message;
	public bool useSound, useVibration;
	public DateTime fireDate;

	public void setFireDate(DateTime fireDate) { this.fireDate = fireDate; }
	public void send() { pending.Add((ELANNotification)MemberwiseClone()); }
	public void cancel() { pending.RemoveAll(n => n.ID == ID); }
}
