/*
 * Holds a board's id, name and ownership, and reads its price, model, skin and attributes from
 * ConfigManager.boardConfig arrays indexed by Id. ConstructGameObject instantiates its model from
 * Resources.
 */
using UnityEngine;

public class Board {

	public int Id ;
	public bool OwnedByPlayer ;
	public string Name ;
	
	public Board( int id, string name, bool ownedByPlayer )
	{
		Id = id ;
		Name = name ;
		OwnedByPlayer = ownedByPlayer ;
	}

	public Board()
	{
	}

	public Character.Attributes attrs{
		// Builds a fresh Attributes on each call, mapping move speed, in-air gravity and roll
		// speed onto maxForwardSpeed, inAirGravAcc and skillingSpeed.
		get{ return new Character.Attributes( 
		                                       ConfigManager.boardConfig.moveSpeeds[ Id ],
		                                       ConfigManager.boardConfig.inAirGravAcc[ Id ],
		                                       ConfigManager.boardConfig.rollSpeeds[ Id ]
		                                      );
		}
	}

	public int Price{
		get{ return ConfigManager.boardConfig.prices[ Id ] ; }
	}

	public string ModelName{
		get{ return ConfigManager.boardConfig.modelNames[ Id ] ; }
	}

	public string SkinName{
		get{ return ConfigManager.boardConfig.skinNames[ Id ] ; }
	}


	public GameObject ConstructGameObject()
	{

		string boardPath = "Models/Board/" ;
		string skinPath = "Models/Board/" ;
		GameObject go = Resources.Load( boardPath + ModelName ) as GameObject;
		GameObject target  = Object.Instantiate( go ) as GameObject ;
		target.name = Name;
		// Only the huaban model gets a texture swap, with the texture loaded by SkinName from the
		// same folder.
		if ( ModelName == "huaban" )
		{
			Texture tex = Resources.Load( skinPath + SkinName ) as Texture;

			target.renderer.material.mainTexture = tex ;
	 	}

		return target ;
	}

}
