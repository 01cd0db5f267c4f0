/*
 * Button handlers that play a hover sound, find the object tagged EnemyDetails and fire its
 * animator trigger for the basic, fast or tank enemy panel.
 */
using UnityEngine;

public class EnemyInfoAnimationTrigger : MonoBehaviour {

    GameObject details;
    Animator animator;

    public void OnClickBasicButton()
    {
        SoundList.instance.UICursorHover();
        // Looked up again on every click; the fields only hold the latest result.
        details = GameObject.FindGameObjectWithTag("EnemyDetails");
        animator = details.GetComponent<Animator>();
        animator.SetTrigger("ShowBasicOn");
    }

    public void OnClickFastButton()
    {
        SoundList.instance.UICursorHover();
        details = GameObject.FindGameObjectWithTag("EnemyDetails");
        animator = details.GetComponent<Animator>();
        animator.SetTrigger("ShowFastOn");
    }

    public void OnClickTankButton()
    {
        SoundList.instance.UICursorHover();
        details = GameObject.FindGameObjectWithTag("EnemyDetails");
        animator = details.GetComponent<Animator>();
        animator.SetTrigger("ShowTankOn");
    }
}
