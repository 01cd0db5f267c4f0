/*
 * Shop button for one tower. Start reads the base price from the Tower on the ghost prefab's
 * towerToBuild. Each frame the label and a fill bar show that price plus TowerCostMultiplier's
 * running surcharge. A click the player can afford spawns the ghost, makes it the SelectionManager
 * selection and charges the energy at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyTowerButton : MonoBehaviour
{
    public static BuyTowerButton instance;
    private BuildManager buildManager;
    public GameObject towerGhost;
    private float towerCost;
    public Text towerNameText;
    public Text towerCostText;
    public Image fillImage;

    void Start()
    {
        towerCost = towerGhost.GetComponent<TowerGhost>().towerToBuild.GetComponent<Tower>().towerCost;
    }

    private void Update()
    {
        if (!TowerCostMultiplier.instance)
        {
            Debug.LogError("No instance of TowerCostMultiplier.cs in scene...");
            return;
        }

        towerCostText.text = towerCost + TowerCostMultiplier.instance.towerCostRaiseAmountCurrent + " Energy";
        // Fill is energy divided by the full price. 75 energy against 100 base plus 50 surcharge
        // gives 0.5, shown yellow; the bar turns green once energy covers the price.
        fillImage.fillAmount = CurrencyManager.instance.currentEnergy / (towerCost + TowerCostMultiplier.instance.towerCostRaiseAmountCurrent);

        if(fillImage.fillAmount >= 1)
        {
            fillImage.color = Color.green;
        } else
        {
            fillImage.color = Color.yellow;
        }

    }
    public void OnButtonClick()
    {
        GameObject currentSelection = SelectionManager.instance.currentSelection;

        if (CurrencyManager.instance.currentEnergy >= towerCost + TowerCostMultiplier.instance.towerCostRaiseAmountCurrent)
        { 
            
            // Refuses while a ghost is already selected, so only one placement is pending and paid
            // for at a time.
            if (currentSelection && currentSelection.tag == "TowerGhost")
            {
                Debug.Log("Already building tower!");
                return;
            }
            SoundList.instance.UITowerBuild();
            SelectionManager.instance.currentSelection = Instantiate(towerGhost);
            CurrencyManager.instance.SubtractEnergy(towerCost + TowerCostMultiplier.instance.towerCostRaiseAmountCurrent);
            return;
        } else
        {
            SoundList.instance.PlayNotEnoughEnergy();
            SoundList.instance.UICannotDo();
        }
    }
}
