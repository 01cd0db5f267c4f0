/*
 * On enable, schedules destruction after the current layer-0 clip length and caches the animator's
 * Text, which SetText needs set first.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupText : MonoBehaviour
{
    public Animator animator;
    private Text damageText;

    private void OnEnable()
    {
        AnimatorClipInfo[] clipInfo = animator.GetCurrentAnimatorClipInfo(0);
        GameObject.Destroy(this.gameObject, clipInfo[0].clip.length);
        damageText = animator.GetComponent<Text>();
    }

    //Change text of the floaty text
    public void SetText(string _text)
    {
        damageText.text = _text;
    }

}
