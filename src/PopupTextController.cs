/*
 * Declares static fields, none assigned here; the constructor and Start do nothing.
 */
using UnityEngine;

public class PopupTextController : MonoBehaviour
{
    public static PopupTextController instance;
    private static PopupText popupText;
    private static GameObject canvas;

    public PopupTextController()
    {

    }

    public void Start()
    {
    }
}
