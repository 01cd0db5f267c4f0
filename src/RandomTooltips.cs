/*
 * Each time it is enabled, shows a random entry from tips on this object's text; the integer range
 * excludes tips.Length, so every index is valid.
 */
using UnityEngine;
using TMPro;

public class RandomTooltips : MonoBehaviour
{
    TextMeshProUGUI textDisplay;
    [SerializeField]
    public string[] tips;
    int randomTip;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnEnable()
    {
        textDisplay = GetComponent<TextMeshProUGUI>();

        RandomTips();
    }

    void RandomTips()
    {
        randomTip = Random.Range(0, tips.Length);
        textDisplay.text = tips[randomTip];
    }
}
