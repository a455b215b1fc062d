/*
 * Describes a playable character: id, name, ownership and three Attributes sets. Price, model and
 * skin are read from ConfigManager.charactersConfig by Id, and ConstructGameObject builds the
 * model from Resources.
 */
using UnityEngine;

public class Character
{
	public class Attributes
	{
		public double maxForwardSpeed ;
		public double inAirGravAcc ;
		public double skillingSpeed ;
		
		public Attributes()
		{
		}

		public Attributes( double maxForwardSpeed ,
		                  double inAirGravAcc,
		                  double skillingSpeed  )
		{
			this.maxForwardSpeed = maxForwardSpeed ;
			this.inAirGravAcc = inAirGravAcc ;
			this.skillingSpeed = skillingSpeed ;
		}

		/// <summary>
		/// Adds field by field into a new object, leaving both operands unchanged.
		/// </summary>
		public static Attributes operator +( Attributes lhs, Attributes rhs )
		{

			return new Attributes(
				lhs.maxForwardSpeed + rhs.maxForwardSpeed,
				lhs.inAirGravAcc + rhs.inAirGravAcc,
				lhs.skillingSpeed + rhs.skillingSpeed );

		}
	}

	public int Id;
	public Attributes DefaultAttr ;
	public Attributes AjustedAttr ;
	public Attributes UpperLimitAttr ;
	public bool OwnedByPlayer ;
	public string Name ;
	
	public Character( int id, string name,
	                 Attributes defaultAttr,
	                 Attributes upperLimitAttr,
	                 bool ownedByPlayer )
	{
		Id = id ;
		Name = name ;
		DefaultAttr = defaultAttr ;
		// Attributes is a class, so AjustedAttr and DefaultAttr start as the same object. Changing
		// a field through one changes the other until AjustedAttr is reassigned.
		AjustedAttr = defaultAttr ;
		UpperLimitAttr = upperLimitAttr ;
		OwnedByPlayer = ownedByPlayer ;
	}

	public Character()
	{
	}
	
	public int Price{
		get{ return ConfigManager.charactersConfig.prices[ Id ] ; }
	}
	
	public string ModelName{
		get{ return ConfigManager.charactersConfig.modelNames[ Id ] ; }
	}
	
	public string SkinName{
		get{ return ConfigManager.charactersConfig.skinNames[ Id ] ; }
	}


	public GameObject ConstructGameObject()
	{
		string charaPath = "Models/Player/Prefab/" ;
		GameObject go = Resources.Load( charaPath + ModelName ) as GameObject;
		GameObject target  = Object.Instantiate( go ) as GameObject ;
		target.name = Name ;

		return target;
	}

}
