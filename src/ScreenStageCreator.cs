/*
 * Stage editor panel that turns NGUI widget events into calls on the StageCreator singleton, which
 * holds the edited stage and its selected object. ChangeCurrentObject fills the inputs from a
 * selected object, and the Change methods send the typed values back as floats. Other scripts
 * reach the panel through Instance, which is set in Awake. The test button switches StageCreator
 * between editing and testing, and hides the edit buttons while a test runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScreenStageCreator : MonoBehaviour
{
    public UILabel labelCurrentObject;
    public UIPopupList popupListStageType;
    public UIPopupList popupListFloor;
    public UIPopupList popupListTargets;
    public UIPopupList popupListObtacles;
    public UIPopupList popupListAnimationDirection;
    public UIInput inputAnimationDelay;
    public UIInput inputAnimationSpeed;
    public UIInput inputAnimationDistance;
    public UIInput inputAvailableLaunches;
    public GameObject editButtons;
    public UILabel labelTestStage;
    public UIInput textBoxXmlText;
    public GameObject content;

    #region Singleton
    /// <summary>
    /// Holds the last instance to wake; it is null until Awake runs.
    /// </summary>
    public static ScreenStageCreator Instance;
    #endregion

    #region Unity methods

    void Awake()
    {
        Instance = this;
    }

    #endregion

    public void Show()
    {
        content.SetActive(true);
    }

    public void Back()
    {
        
    }

    /// <summary>
    /// Shows the selected object's name and its animation values; targets only have a delay.
    /// </summary>
    public void ChangeCurrentObject(StageObject obj)
    {
        labelCurrentObject.text = obj.name;
        if (obj.type == "Target")
        {
            inputAnimationDelay.value = obj.targetInfo.animationDelay.ToString();
        }
        else
        {
            inputAnimationDelay.value = obj.obstacleInfo.animationDelay.ToString();
            inputAnimationSpeed.value = obj.obstacleInfo.animationSpeed.ToString();
            inputAnimationDistance.value = obj.obstacleInfo.animationDistance.ToString();
        }
    }

    public void DeleteObject()
    {
        StageCreator.Instance.DeleteObject();
    }

    /// <summary>
    /// Switches on StageCreator's testing flag. Starting a test shows "||" in red and hides the
    /// edit buttons; ending one restores "&gt;" in green and the buttons.
    /// </summary>
    public void ButtonTestStage()
    {
        if(StageCreator.Instance.testing)
        {
            labelTestStage.text = ">";
            labelTestStage.color = new Color(26 / 255f, 176 / 255f, 27 / 255f);
            StageCreator.Instance.EndTest();
            editButtons.SetActive(true);
        }
        else
        {
            labelTestStage.text = "||";
            labelTestStage.color = new Color(176 / 255f, 26 / 255f, 27 / 255f);
            StageCreator.Instance.TestStage();
            editButtons.SetActive(false);
        }    
    }

    public void ChangeAnimationDelay()
    {
        float value = 0;
        // UIInput.current is the field that raised the event; text that fails to parse sends 0.
        float.TryParse(UIInput.current.value, out value);
        
        StageCreator.Instance.ChangeAnimationDelay(value);
    }

    public void ChangeAnimationSpeed()
    {
        float value = 0;
        float.TryParse(UIInput.current.value, out value);
        
        StageCreator.Instance.ChangeAnimationSpeed(value);
    }

    public void ChangeAnimationDistance()
    {
        float value = 0;
        float.TryParse(UIInput.current.value, out value);

        StageCreator.Instance.ChangeAnimationDistance(value);
    }

    public void DeselectCurrentObject()
    {
        // Clears the selection by writing the field on StageCreator directly.
        StageCreator.Instance.currentObject = null;
    }

    public void SelectStageType()
    {

    }

    public void SelectFloor()
    {
        StageCreator.Instance.SelectFloor();
    }

    public void SelectTarget()
    {
        // The option's first character is read as the index, so an option starting with "3"
        // selects 3. Only one digit is read, and a first character that is not a digit makes
        // int.Parse throw.
        StageCreator.Instance.AddTarget(int.Parse(UIPopupList.current.value[0].ToString()));
    }

    public void SelectObstacle()
    {
        StageCreator.Instance.AddObstacle(int.Parse(UIPopupList.current.value[0].ToString()));
    }

    public void SelectAnimationDirection()
    {
        // The option ">" gives direction 1; any other option gives -1.
        StageCreator.Instance.ChangeAnimationDirection(UIPopupList.current.value == ">" ? 1 : -1);
    }

    public void ButtonDeleteObject()
    {
        StageCreator.Instance.DeleteObject();
    }

    public void ButtonDuplicateObject()
    {
        StageCreator.Instance.DuplicateObject();
    }
}
