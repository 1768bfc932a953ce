/*
 * Sets the bird image once, at Start, from birdId by picking one of the assigned sprite fields;
 * changing birdId later has no effect.
 */
using UnityEngine;

public class BirdSpriteId : MonoBehaviour {

    public Sprite bird_1, bird_2, bird_3, bird_4, bird_6, bird_7, bird_11, bird_15, bird_20, bird_21, bird_22;
    public int birdId;
    public SpriteRenderer birdImage;

	void Start () {
        Sprite NewBirdSprite = null;
        switch (birdId)
        {
            case 1: NewBirdSprite = bird_1;
                break;
            case 2: NewBirdSprite = bird_2;
                break;
            case 3: NewBirdSprite = bird_3;
                break;
            case 4: NewBirdSprite = bird_4;
                break;
            case 6: NewBirdSprite = bird_6;
                break;
            case 7: NewBirdSprite = bird_7;
                break;
            case 11: NewBirdSprite = bird_11;
                break;
            case 15: NewBirdSprite = bird_15;
                break;
            case 20: NewBirdSprite = bird_20;
                break;
            case 21: NewBirdSprite = bird_21;
                break;
            case 22: NewBirdSprite = bird_22;
                break;
            // Ids without a case, such as 5 or 8, leave the sprite null, so the image is cleared
            // rather than kept.
            default:
                break;
        }

        birdImage.sprite = NewBirdSprite;
	}
}
