/*
 * Quits the application when the animator enters this state; the Editor ignores it.
 */
using UnityEngine;

using UnityEngine.SceneManagement;


/**Outdated**/
public class QuitOnEnter : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Quit();
    }


    public void Quit()
    {
        Application.Quit();
    }
}
