/*
 * Scrolls two texture layers sideways from one shared offset, moving the foreground three times
 * faster than the background.
 */
using UnityEngine;

public class ParallaxScroll : MonoBehaviour {
		
	public Renderer background;
	public Renderer foreground;
	public float offset;
	
	public float backgroundSpeed = 0.02f;
	public float foregroundSpeed = 0.06f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		float backgroundFinalOffset = offset * backgroundSpeed;
		float foregroundFinalOffset = offset * foregroundSpeed;
		
		background.material.mainTextureOffset = new Vector2( backgroundFinalOffset, 0 );
		foreground.material.mainTextureOffset = new Vector2( foregroundFinalOffset, 0 );
	}
}
