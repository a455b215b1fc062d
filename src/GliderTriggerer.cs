/*
 * Spinning pickup that gives the player the glider. On the first entry by an object whose root is
 * named Player, it waits until the end of that frame. Then it shows the glide button, fills the
 * player's glide energy, plays a sound and destroys each linked object in gliderTriggerers.
 */
using UnityEngine;
using System.Collections;

public class GliderTriggerer : MonoBehaviour {
	private bool triggered = false;
	public GameObject[] gliderTriggerers;
	public GameObject circle;
	private Material circleMat;
	private string PlayerName = "Player";
	// Use this for initialization
	void Awake () {
		circleMat = circle.GetComponent<MeshRenderer>().material;
		if( !circleMat )
			Debug.LogError( "Material of flag not found!" );
		circleMat.color =new Color( 72.0f/255, 247.0f/255, 1, 1 );
	}
	
	void OnTriggerEnter( Collider other ){
		if( !triggered && other.transform.root.name==PlayerName ){
			StartCoroutine( DelayTriggerGlide() );
			// This flag is set in the same call that starts the coroutine, so another player
			// collider entering before the coroutine runs does not start it again.
			triggered = true;
		}
	}
	IEnumerator DelayTriggerGlide(){
		yield return new WaitForEndOfFrame();
		UIController.Instance.ShowGlideBtn();
		MainSceneContainer.Instance.GetCharContainer( PlayerName ).scoreCtrl.SetFullGlideEnergy();
		AudioManager.Instance.PlayCatchGlider();
		for( int i=0;i<gliderTriggerers.Length;i++ ){
				if( gliderTriggerers[i] )
				Destroy( gliderTriggerers[i] );
		}
		gliderTriggerers=null;
	}
	void Update(){
		transform.RotateAround( transform.up, 10.0f*Time.deltaTime );
	}
}
