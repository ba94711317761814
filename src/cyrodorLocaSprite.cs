/*
 * Chooses between the French and English sprite once in Awake from the device's system language,
 * and assigns it to the SpriteRenderer on the object, or to its UI Image when there is none. Every
 * language other than French gets the English sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class cyrodorLocaSprite : MonoBehaviour {

    public Sprite EnglishSprite;
    public Sprite FrenchSprite;

    void Awake() {
        SpriteRenderer sprRend = this.gameObject.GetComponent<SpriteRenderer>();
        Image image = this.gameObject.GetComponent<Image>();

        switch (Application.systemLanguage) {
            case SystemLanguage.French:
                if (sprRend) {
                    sprRend.sprite = FrenchSprite;
                } else if (image) {
                    image.sprite = FrenchSprite;
                }
                break;

            default:
                if (sprRend) {
                    sprRend.sprite = EnglishSprite;
                } else if (image) {
                    image.sprite = EnglishSprite;
                }
                break;
        }
    }

}
