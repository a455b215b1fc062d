/*
 * Supplies fixed key strings for the player's name, coin count and owned characters, each one
 * exposed only through a read-only static property.
 */
using UnityEngine;

public class PlayerAttributes1 {
	public static class Keys {
		private static string name = "PlayerName";
		private static string coin = "PlayerCoin";
		private static string owningCharacters = "PlayerOwningChars";
		
		public static string Name{
			get{return name;}
		}
		
		public static string Coin{
			get{return coin;}
		}
		
		public static string OwningCharacters{
			get{return owningCharacters;}
		}
	}
}
