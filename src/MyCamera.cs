using UnityEngine;

public class MyCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Needs a camera tagged MainCamera when this starts. Otherwise Camera.main is null.
		transform.GetComponent<Canvas>().worldCamera= Camera.main;
	}
}
