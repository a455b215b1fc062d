/*
 * Marks a checkpoint flag as reached the first time an object whose root is named Player enters
 * its trigger. It reports its Index to the FlagManager on its own hierarchy's root, turns the
 * circle from light blue to green and plays the flag animation.
 */
using UnityEngine;

public class FlagTriggerer : MonoBehaviour {
	
	int index;
	bool triggered=false;
	FlagManager flagManager;
	
	public Transform circle;
	public Transform flag;
	
	Material circleMat;
	
	public int Index{
		get{return index;}
		set{index=value;}
	}
	
	void Start () {
		if( transform.root ){
			flagManager = transform.root.GetComponent<FlagManager>();
			if( !flagManager )
				Debug.LogError( "FlagManager not found!" );
		}
		// Reading .material gives this renderer its own material instance, so recolouring this
		// flag's circle leaves other flags unchanged.
		circleMat = circle.GetComponent<MeshRenderer>().material;
		if( !circleMat )
			Debug.LogError( "Material of flag not found!" );
		circleMat.color =new Color( 72.0f/255, 247.0f/255, 1, 1 );

	}
	void OnTriggerEnter( Collider other ){
		if( !triggered && other.transform.root.name=="Player" ){
			flagManager.TriggerFlag( index );
			triggered = true;
			circleMat.color = Color.green;
			//play animation
			if( flag && flag.animation ){
				flag.animation.Play( "FlagAnim" );	
			}
		}
	}
}
