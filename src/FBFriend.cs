/*
 * Holds one Facebook friend's id, name, picture and stage data. It numbers friends in creation
 * order and uses a saved timestamp to tell whether a life can be sent to that friend again.
 */
using UnityEngine;
using System;

public class FBFriend
{
    /// <summary>
    /// Shared counter: the two constructors without an index take its value and then advance it, so
    /// friends made that way get 0, 1, 2 and so on. The third constructor neither reads nor
    /// advances it.
    /// </summary>
    public static int indexStatic = 0;

    public int index;

    public string id;
    public string firstName;
    public string pictureUrl;
    public Texture pictureTexture;

    public int currentStage;
    public int[] scores = new int[0];

    public FBFriend(string id, string firstName)
    {
        scores = new int[0];

        this.index = FBFriend.indexStatic;
        this.id = id;
        this.firstName = firstName;

        indexStatic++;
    }

    public FBFriend(string id, string firstName, string pictureUrl)
    {
        scores = new int[0];

        this.index = FBFriend.indexStatic;
        this.id = id;
        this.firstName = firstName;
        this.pictureUrl = pictureUrl;

        indexStatic++;
    }

    public FBFriend(int index, string id, string firstName)
    {
        this.index = index;
        this.id = id;
        this.firstName = firstName;
    }

    public bool CanSendLive()
    {
        // The stored time is keyed by the logged-in account's id and this friend's id. When
        // nothing is stored it defaults to one day before now.
        DateTime lastTimeSended = DateTime.Parse(PlayerPrefs.GetString(SaveManager.Instance.LastFacebookID + "TimeSentLive" + this.id, DateTime.Now.AddDays(-1d).ToString()));
        // minutesSendLive (21 hours) must pass between sends.
        return (DateTime.Now - lastTimeSended).TotalMinutes >= SaveManager.minutesSendLive;
    }
}
