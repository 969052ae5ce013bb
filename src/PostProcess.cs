using UnityEngine;

public class PostProcess : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//added for image effects
	protected virtual void OnRenderImage(RenderTexture s, RenderTexture d){
	}

}
