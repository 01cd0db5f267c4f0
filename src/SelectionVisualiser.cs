/*
 * Tints this object's material: the hover colour while the mouse is over it, and the click colour
 * after a press, which hovering then leaves alone. When the mouse exits, it restores the colour
 * read in Start.
 */
using UnityEngine;

public class SelectionVisualiser : MonoBehaviour
{

    Color defaultColor;
    public Color onHoverColor = Color.cyan;
    public Color onClickColor = new Color( 0.0f, 0.9f, 0.0f);

    // Start is called before the first frame update
    void Start()
    {
        defaultColor = GetComponent<Renderer>().material.color;
    }

    private void OnMouseDown()
    {
        GetComponent<Renderer>().material.color = onClickColor;
    }

    private void OnMouseOver()
    {
        if (GetComponent<Renderer>().material.color != onClickColor)
            GetComponent<Renderer>().material.color = onHoverColor;
    }

    private void OnMouseExit()
    {
        GetComponent<Renderer>().material.color = defaultColor;
    }
}
