/*
 * On start, looks up the GamePlayUI object by name, fires the StartAnimation trigger on its own
 * Animator if it has one, and turns on the sprite renderers of its direct children.
 */
using UnityEngine;
public class helpBox : MonoBehaviour
{

    GameObject Ui;
    public Sprite handDownSprite;
    public bool resetIsHelpOnScreen = true;

	void Start(){
		Ui = GameObject.Find ("GamePlayUI");
		if (transform.GetComponent<Animator>()) {
			GetComponent<Animator> ().SetTrigger ("StartAnimation");
		}
		
		// Only direct children are visited; deeper descendants keep their renderer state.
		foreach (Transform t in transform) {
			if (t.GetComponent<SpriteRenderer> ()) {
				t.GetComponent<SpriteRenderer> ().enabled = true;
			}
		}

	}

    /// <summary>
    /// Works depth-first: it sets the layer on the given object, then on each child and their
    /// children in turn. A null object ends that branch.
    /// </summary>
    private void SetLayerRecursively(GameObject gameObject, int layer)
    {
        if (gameObject != null)
        {
            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform)
            {
                SetLayerRecursively(child.gameObject, layer);
            }
        }

    }

    /// <summary>
    /// OnEnable runs before Start on the first activation, so Ui is found here first and then
    /// looked up again in Start.
    /// </summary>
    void OnEnable()
    {
        if (Ui != null)
        {
        }
        else
        {
            Ui = GameObject.Find("GamePlayUI");
        }
        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.Portrait)
        {
        }
    }

    void OnDisable()
    {
        if (resetIsHelpOnScreen)
        {
        }
    }
}
