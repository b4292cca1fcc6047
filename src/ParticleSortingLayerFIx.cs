using UnityEngine;

public class ParticleSortingLayerFIx : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Sets this particle renderer's sorting layer and order from code at start.
		GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "aaaa";
		GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 2;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
