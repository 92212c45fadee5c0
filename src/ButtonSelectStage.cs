using UnityEngine;

public class ButtonSelectStage : MonoBehaviour {

    public UIButton button;
    public UISprite buttonSprite;
    [HideInInspector]
    public int stageNumber;
    public UILabel labelStageNumber;
    public GameObject[] stars;
    public GameObject starsParent;
    public bool isEnabled;

	//inicialização
    void Start()
    {
        // The object name must be the stage number, or int.Parse throws.
        stageNumber = int.Parse(transform.name);
        labelStageNumber.text = stageNumber.ToString();
    }

    public void DisableButton(int stageNum){
        isEnabled = false;
        // Stage numbers start at 1, so subtract one for the list index.
        Stage s = StageManager.Instance.stages[stageNum-1];
        // This is kept for stage types the switch does not list.
        string sprite = "donut-disabled";
        switch (s.stageType){
            case Consts.StageType.DONUT:
                sprite = "donut-disabled";
                break;
            case Consts.StageType.TARGET:
                sprite = "target-disabled";
                break;
            case Consts.StageType.PURPPY:
                sprite = "purppy-disabled";
                break;
                
        }

        //desativa número da fase
        labelStageNumber.enabled = false;
        //desativa as estrelas
        starsParent.SetActive(false);
        //vai desabilitar o botão setando o sprite dele
        buttonSprite.spriteName = sprite.ToString();
        //e no UIButton
        button.normalSprite = sprite.ToString();
    }

    public void SetButton(int stageNum){
        //vai verificar a stage e colocar o sprite correto no botão
        Stage s = StageManager.Instance.stages[stageNum-1];
        System.Text.StringBuilder spriteName = new System.Text.StringBuilder();
        // This gives names like "map-pin-target" or "map-pin-target-disabled". An unmatched type
        // leaves just "map-pin-".
        spriteName.Append("map-pin-");
        switch (s.stageType){
            case Consts.StageType.DONUT:
                spriteName.Append("donut");
                break;
            case Consts.StageType.TARGET:
                spriteName.Append("target");
                break;
            case Consts.StageType.PURPPY:
                spriteName.Append("purppy");
                break;
        }
        
        //monta o sprite do botão e o desabilita seu o button for maior que o current stage atual da save
        if (s.number > SaveManager.Instance.CurrentStage)
        {
            spriteName.Append("-disabled");
            //desativo os componentes que não devem aparecer
            GetComponent<Collider>().enabled = false;
            labelStageNumber.enabled = false;
            starsParent.SetActive(false);
            isEnabled = false;
        }
        else
        {
            //ativa os componentes
            GetComponent<Collider>().enabled = true;
            labelStageNumber.enabled = true;
            SetStars(s.stars);
            isEnabled = true;
        } 
        //aplica o sprite no botão
        buttonSprite.spriteName = spriteName.ToString();
        //e no UIButton
        button.normalSprite = spriteName.ToString();
        
    }

    void EnableUIButton(){
        GetComponent<UIButtonScale>().enabled = true;
    }

    public void SetStars(int qtyStars){
        if (qtyStars > 0){
            for (int i=0; i<3; i++){
                // Only the star at index qtyStars-1 is shown. With 2 stars, stars[1] is on and 0
                // and 2 are off. Above 3, all three are off but the parent is still shown.
                if (i == qtyStars-1){
                    stars[qtyStars-1].SetActive(true);
                } else {
                    stars[i].SetActive(false);
                }    
            }
            starsParent.SetActive(true);
        }
        else {
            starsParent.SetActive(false);
        }
    }
}
