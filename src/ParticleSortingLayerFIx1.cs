using UnityEngine;

public class ParticleSortingLayerFIx1 : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Sets this sprite's sorting layer and order from code at start.
		GetComponent<SpriteRenderer>().GetComponent<Renderer>().sortingLayerName = "bbbb";
		GetComponent<SpriteRenderer>().GetComponent<Renderer>().sortingOrder = 1;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
