/*
 * Controls a tower's expandable menu through Animator triggers. Clicks toggle it between open and
 * closed with matching sounds, and LateUpdate snaps it shut when the selection changes. UIState
 * mirrors the animator so each call sends the right trigger, and the sell button can be switched
 * on or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class TowerUI : MonoBehaviour
{
    enum TowerUIState
    {
        CLOSED,
        OPEN
    }
    private Animator animator;
    private TowerUIState UIState = TowerUIState.CLOSED;
    private GameObject oldSelection;
    public GameObject towerRangeEffect;
    public Button sellButton;

    void Start()
    {
        animator = GetComponent<Animator>();
        // Swaps the prefab reference for a child instance of the range effect.
        towerRangeEffect = Instantiate(towerRangeEffect, transform);
    }

    private void LateUpdate()
    {
        // collapse ui on selecting different tower
        if(oldSelection != null && oldSelection != SelectionManager.instance.currentSelection)
        {
            SoundList.instance.UICursorHover();
            if (UIState == TowerUIState.OPEN)
            {
                CollapseTowerUIInstant();
                UIState = TowerUIState.CLOSED;
            }
        }

        oldSelection = SelectionManager.instance.currentSelection;
    }

    public void SwitchTowerUIState()
    {
        switch (UIState)
        {
            case TowerUIState.CLOSED:
                SoundList.instance.UICursorHover();
                ExpandTowerUI();
                UIState = TowerUIState.OPEN;
                break;

            case TowerUIState.OPEN:
                SoundList.instance.UICursorHover();
                CollapseTowerUI();
                UIState = TowerUIState.CLOSED;
                break;
            default:
                break;
        }
    }

    void ExpandTowerUI()
    {
        animator.SetTrigger("ExpandTowerUI");
        SoundList.instance.WindowOpen();
    }

    public void CollapseTowerUI()
    {
        animator.SetTrigger("CollapseTowerUI");
        SoundList.instance.WindowClose();
    }

    void CollapseTowerUIInstant()
    {
        animator.SetTrigger("CollapseTowerUIInstant");
        SoundList.instance.WindowClose();
    }

    public void EnableSellButton()
    {
        // Only the Button component is switched; the GameObject stays active.
        sellButton.enabled = true;
    }

    public void DisableSellButton()
    {
        sellButton.enabled = false;
    }
}
