/*
 * Lists the player's Facebook friends who can receive a life as a scrolling checkbox list, and
 * sends a Facebook app request to the checked ones. Show filters the friends into allFriendsList,
 * and CreateFriendList then builds at most ten rows that UIWrapContent recycles, filling each
 * through SetItemData by its list position. Selection lives in uncheckedFriends, which runs
 * parallel to allFriendsList, with false meaning checked. qtyActive counts the checked friends and
 * decides whether the send button is enabled. EndHide destroys the rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ScreenSendLives : MonoBehaviour, IScreen
{
    public UIWrapContent wrapContent;
    public UIScrollView scrollView;
    public Transform friendPrefab;
    List<FBFriend> allFriendsList;

    /// <summary>
    /// Same order as allFriendsList; a new array is all false, so every friend starts checked.
    /// </summary>
    public bool[] uncheckedFriends;
    public UIButton buttonSend;
    /// <summary>
    /// Count of checked friends; the handlers below enable the send button only while it is above
    /// zero.
    /// </summary>
    public int qtyActive;
    public UISprite backgroundMask;
    /// <summary>
    /// Direction of the next ButtonSelectAll; true means the last action selected everyone.
    /// </summary>
    private bool selectedAll = true;
    #region Callback methods

    public void Show()
    {
        ScreenManager.Instance.screenStageSelect.PauseAnimations();
        ScreenPopup.AnimateShow(gameObject, backgroundMask, null, EndAnimation);
        // EndHide clears the grid, so the list is built again on every show.
        if (CheckFriendsSendLives())
            SetFriendList(FacebookManager.Instance.friendsList);
    }

    public void Hide()
    {
        ScreenPopup.AnimateHide(gameObject, backgroundMask, null, EndHide);
    }

    public void Back()
    {
        ButtonClose();
    }

    void EndAnimation()
    {
        ScreenManager.Instance.animating = false;
    }

    void EndHide()
    {
        ScreenManager.Instance.screenStageSelect.PlayAnimations();
        ScreenManager.Instance.animating = false;
        gameObject.SetActive(false);

        ClearGrid();
    }
    
    #endregion

    #region Unity methods

    void Awake()
    {
        // NGUI wrap indices run from 0 down to minIndex, which is why SetItemData uses
        // Mathf.Abs(realIndex). CreateFriendList narrows it to the filtered allFriendsList.
        wrapContent.minIndex = -(FacebookManager.Instance.friendsList.Count - 1);
        wrapContent.onInitializeItem = SetItemData;
    }
    
    #endregion

    public void SetFriendList(List<FBFriend> friendsList)
    {
        StartCoroutine(CreateFriendList(friendsList));        
    }

    void SetItemData(GameObject go, int wrapIndex, int realIndex)
    {
        // realIndex runs 0, -1, -2 and so on down the list, so its absolute value is the list
        // position; e.g. realIndex -4 fills the row with the fifth friend and that friend's saved
        // check state.
        int getChild = Mathf.Abs(realIndex);
        go.GetComponent<FriendCheckboxPrefab>().Initialize(allFriendsList[getChild], !uncheckedFriends[getChild]);
    }

    /// <summary>
    /// Returns false when no friend can currently receive a life; Show then builds no rows.
    /// </summary>
    public bool CheckFriendsSendLives()
    {
        allFriendsList = new List<FBFriend>();
        foreach (FBFriend friend in FacebookManager.Instance.friendsList)
        {
            if (friend.CanSendLive())
                allFriendsList.Add(friend);
        }

        return allFriendsList.Count > 0;
    }
    public IEnumerator CreateFriendList(List<FBFriend> friendsList)
    {
        scrollView.ResetPosition();

        // Waits a frame after resetting the scroll, so rows are added to a settled view.
        yield return new WaitForEndOfFrame();

        uncheckedFriends = new bool[allFriendsList.Count];
        selectedAll = true;
        wrapContent.minIndex = -(allFriendsList.Count - 1);

        // At most ten rows are created; e.g. 25 friends give 10 rows and a minIndex of -24, and
        // scrolling reuses those rows for the rest.
        for (int i = 0; i < Mathf.Clamp(allFriendsList.Count, 0, 10); i++)
        {
            GameObject friend = NGUITools.AddChild(wrapContent.gameObject, friendPrefab.gameObject);
            friend.name = i.ToString();
            friend.GetComponent<FriendCheckboxPrefab>().Initialize(allFriendsList[i], true);
            friend.SetActive(true);
        }

        yield return new WaitForEndOfFrame();
        // Rows are named by index, 0 to 9, so name order matches list order.
        wrapContent.SortAlphabetically();

        qtyActive = allFriendsList.Count;
        buttonSend.isEnabled = qtyActive > 0;
    }

    void ClearGrid()
    {
        // The loop needs each destroyed child to leave the transform at once, so that childCount
        // falls on every pass.
        while (wrapContent.transform.childCount > 0)
        {
            NGUITools.Destroy(wrapContent.transform.GetChild(0).gameObject);
        }
    }

    public void ButtonSelectAll()
    {
        if (!selectedAll)
        {
            SelectAll();
            selectedAll = true;
        }
        else
        {
            DeselectAll();
            selectedAll = false;
        }
    }
    void DeselectAll()
    {
        for (int i = 0; i < allFriendsList.Count; i++)
        {
            uncheckedFriends[i] = true;
        }

        for (int i = 0; i < wrapContent.transform.childCount; i++)
        {
            // Only existing rows change here; rows scrolled into view later read uncheckedFriends
            // in SetItemData.
            wrapContent.transform.GetChild(i).GetComponent<UIToggle>().value = false;
        }
        buttonSend.isEnabled = false;
        qtyActive = 0;
    }

    void SelectAll()
    {
        for (int i = 0; i < allFriendsList.Count; i++)
        {
            uncheckedFriends[i] = false;
        }

        for (int i = 0; i < wrapContent.transform.childCount; i++)
        {
            wrapContent.transform.GetChild(i).GetComponent<UIToggle>().value = true;
        }
        qtyActive = allFriendsList.Count;

        if (qtyActive > 0)
        {
            buttonSend.isEnabled = true;
        }
    }

    public void ButtonSend()
    {
        StringBuilder fbIDs = new StringBuilder();

        int qtyTarget = 0;

        // Collects the ids of checked friends in list order, stopping at 49.
        for (int i = 0; i < uncheckedFriends.Length; i++)
        {
            if (uncheckedFriends[i] == false)
            {
                fbIDs.Append(allFriendsList[i].id + ",");
                qtyTarget++;
                if (qtyTarget >= 49)
                    break;
            }
        }

        if (fbIDs.Length > 0)
        {
            // Drops the trailing comma so that Split yields no empty id; e.g. "a,b," becomes "a,b"
            // and then two ids.
            fbIDs.Length -= 1;
            ScreenManager.Instance.Hide(this);

            ScreenPopup.Instance.ShowPopupLoading("Wait", "Processing");
            // The loading popup is closed in the callback, whatever the result of the request.
            Facebook.Unity.FB.AppRequest("Here is a life for you!", fbIDs.ToString().Split(','), callback: result => ScreenPopup.Instance.popup.SetActive(false));
        }
    }

    public void CheckboxFriend()
    {
        // The row's index maps the toggle back to its friend's slot; a checked toggle stores
        // false.
        uncheckedFriends[UIToggle.current.GetComponent<FriendCheckboxPrefab>().index] = !UIToggle.current.value;

        if (UIToggle.current.value == true)
            qtyActive++;
        else
            qtyActive--;

        if (qtyActive > 0)
            buttonSend.isEnabled = true;
        else
            buttonSend.isEnabled = false;
    }

    public void ButtonClose()
    {
        ScreenManager.Instance.Hide(this);
    }
}
