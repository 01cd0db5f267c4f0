/*
 * Loads build index 1 whenever the animator enters this state.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public class LoadOnEnter : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        SceneManager.LoadScene(1);
    }
}
