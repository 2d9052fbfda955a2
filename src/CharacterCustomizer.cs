/*
 * Cycles a shown character's hair color, skin color and gender. Each new value is copied into
 * static fields, and then all three are reapplied to the character's equipment controller.
 */
using UnityEngine;

public class CharacterCustomizer : MonoBehaviour {

	public Player character;
	public static bool female;
	public static int hairColor = 1;
	public static int skinColor = 3;
    
	void Start () {
		RefreshCharacter ();
	}
	
	public void ToggleHairColor()
	{
		// Hair color cycles through 0 to 5: from 5, (5+1)%6 gives 0; skin color below wraps the
		// same way through 0 to 4.
		int newValue = (character.hairColor+1)%6;
		hairColor = newValue;
		character.hairColor = newValue;
		RefreshCharacter ();
	}

	public void ToggleSkinColor() 
	{
		int newValue = (character.skinColor + 1) % 5;
		skinColor = newValue;
		character.skinColor = newValue;
		RefreshCharacter ();
	}


	public void ToggleGender()
	{
		bool gender = !character.female;
		female = gender;
		character.female = gender;
		RefreshCharacter ();
	}


	private void RefreshCharacter()
	{
		character.equipmentController.SetSkinColor(character.skinColor);
		character.equipmentController.SetHairColor (character.hairColor);
		character.equipmentController.SetFemale(character.female);
	}

}
