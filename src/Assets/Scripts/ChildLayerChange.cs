/*
 * Temporarily overrides the sorting order of every sprite and particle renderer under this object,
 * then restores it. StartlayerChange walks the hierarchy recursively and saves each renderer's old
 * order in a dictionary keyed by its Transform. ResetLayerChange writes those orders back and
 * empties the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChildLayerChange : MonoBehaviour {

	public int LayerToChange;

	private Dictionary<Transform,int> ChangedObj = new Dictionary<Transform, int>();

	public void StartlayerChange() {
		ChangeSortingLayers(transform);
	}

	/// <summary>
	/// Add throws for a Transform already in ChangedObj, so running this a second time needs a
	/// ResetLayerChange first.
	/// </summary>
	public void ChangeSortingLayers(Transform obj) {

        foreach (Transform child in obj) {


            if (child.GetComponent<ParticleSystem>() != null) {
				ChangedObj.Add(child, child.GetComponent<ParticleSystemRenderer>().sortingOrder);
				child.GetComponent<ParticleSystemRenderer>().sortingOrder = LayerToChange;
			} else if (child.GetComponent<SpriteRenderer>() != null) {
				ChangedObj.Add(child, child.GetComponent<SpriteRenderer>().sortingOrder);
				child.GetComponent<SpriteRenderer>().sortingOrder = LayerToChange;
			}
            if (child.childCount > 0) {
				ChangeSortingLayers(child);
			}
		}
	}

	public void ResetLayerChange() {
		if (ChangedObj.Count > 0) {
			foreach (KeyValuePair<Transform,int> pair in ChangedObj) {
                // Children destroyed since the change compare equal to null and are skipped, and
                // all recorded entries are cleared afterwards either way.
                if (pair.Key != null) {
                    if (pair.Key.GetComponent<ParticleSystem>() != null) {
                        pair.Key.GetComponent<ParticleSystemRenderer>().sortingOrder = pair.Value;
                    } else if (pair.Key.GetComponent<SpriteRenderer>() != null) {
                        pair.Key.GetComponent<SpriteRenderer>().sortingOrder = pair.Value;
                    }
                }

			}
			ChangedObj.Clear ();
		}
	}
}
