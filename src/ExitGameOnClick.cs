/*
 * Calls Application.Quit, which ends a built player but not Editor play mode.
 */
using UnityEngine;

/**Outdated**/
public class ExitGameOnClick : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
