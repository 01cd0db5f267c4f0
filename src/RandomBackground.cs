/*
 * Each time it is enabled, shows a random sprite from the array on the first child's Image; the
 * array must not be empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomBackground : MonoBehaviour
{
    [SerializeField]
    public Sprite[] sprite;

    Image image;
    Sprite randomSprite;

    void OnEnable()
    {
        image = transform.GetChild(0).GetComponent<Image>();
        RandomizeBackground();
        image.sprite = randomSprite;
    }

    private void RandomizeBackground()
    {
        var randomIndex = Random.Range(0, sprite.Length);
        randomSprite = sprite[randomIndex];
    }
}
