/*
 * Cycles test gear across six equipment rigs: each change method advances that slot's counter,
 * then equips the matching piece on every controller, with one ItemFactory item and one
 * ResourceUtils model load per controller. Armour slots cycle through four variants using counter
 * % 4 and the weapon slot through six weapon kinds using % 6. die only sets the skeleton boss
 * animator's Dying flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestEquipController : MonoBehaviour {
	public EquipmentController orcController;
	public EquipmentController skeletonController;
	public EquipmentController beastController;
	public EquipmentController vampireController;
	public EquipmentController mageController;

	public EquipmentController characterController;
	public Animator skeletonBossAnimator;

	/// <summary>
	/// Counters start at 0 and are incremented before lookup, so the first press shows variant 1;
	/// for heads, 0 becomes 1 and 1 % 4 = 1 picks the legionary helmet, and the fourth press wraps
	/// back to plate.
	/// </summary>
	private int currentHead;
	private int currentTorso;
	private int currentHands;
	private int currentFeet;
	private int currentWeapon;

	public void changeHead() {
		currentHead++;
		// GetNextHead runs once per controller, so each gets its own loaded model; an unassigned
		// controller field throws partway and leaves the controllers before it already changed.
		orcController.equipHair(GetNextHead());
		skeletonController.equipHair(GetNextHead());
		beastController.equipHair(GetNextHead());
		vampireController.equipHair(GetNextHead());
		mageController.equipHair(GetNextHead());
		characterController.equipHair(GetNextHead());
	}

	public void changeTorso() {
		currentTorso++;
		orcController.equipTorso(GetNextTorso());
		skeletonController.equipTorso(GetNextTorso());
		beastController.equipTorso(GetNextTorso());
		vampireController.equipTorso(GetNextTorso());
		mageController.equipTorso(GetNextTorso());
		characterController.equipTorso(GetNextTorso());
	}

	public void changeHands() {
		currentHands++;
		orcController.equipHands(GetNextHands());
		skeletonController.equipHands(GetNextHands());
		beastController.equipHands(GetNextHands());
		vampireController.equipHands(GetNextHands());
		mageController.equipHands(GetNextHands());
		characterController.equipHands(GetNextHands());
	}

	public void changeFeet() {
		currentFeet++;
		orcController.equipFeet(GetNextFeet());
		skeletonController.equipFeet(GetNextFeet());
		beastController.equipFeet(GetNextFeet());
		vampireController.equipFeet(GetNextFeet());
		mageController.equipFeet(GetNextFeet());
		characterController.equipFeet(GetNextFeet());
	}

	public void changeWeapon() {
		currentWeapon++;
		// Each controller triggers its own factory call, so whatever those factories pick for the
		// chosen kind can differ between controllers.
		orcController.equipRightHand(GetNextWeapon(), 5f);
		skeletonController.equipRightHand(GetNextWeapon(), 5f);
		beastController.equipRightHand(GetNextWeapon(), 5f);
		vampireController.equipRightHand(GetNextWeapon(), 5f);
		mageController.equipRightHand(GetNextWeapon(), 5f);
		characterController.equipRightHand(GetNextWeapon(), 5f);
	}

	public void die() {
		// Only ever sets the flag to true; nothing in this class clears it.
		skeletonBossAnimator.SetBool("Dying", true);
	}

	private GameObject GetNextHead() {
		Item item = GetNextHelmetItem();
		// The head slot loads the item's hairModel.
		return ResourceUtils.LoadModel(item.hairModel);
	}

	private Item GetNextHelmetItem() {
		// Remainders 0 to 3 map to plate, legionary, leather and mithril, with the default branch
		// covering 3, as in the torso, hands and feet lookups below.
		switch(currentHead % 4) {
			case 0: return ItemFactory.GetPlateHelmet(1);
			case 1: return ItemFactory.GetLegionaryHelmet(1);
			case 2: return ItemFactory.GetLeatherHelmet(1, false);
			default: return ItemFactory.GetMithrilHelmet(1);
		}
	}

	private GameObject GetNextTorso() {
		Item item = GetNextTorsoItem();
		return ResourceUtils.LoadModel(item.torsoModel);
	}

	private Item GetNextTorsoItem() {
		switch(currentTorso % 4) {
			case 0: return ItemFactory.GetPlateTorso(1);
			case 1: return ItemFactory.GetLegionaryTorso(1);
			case 2: return ItemFactory.GetLeatherTorso(1, false);
			default: return ItemFactory.GetMithrilTorso(1);
		}
	}

	private GameObject GetNextHands() {
		Item item = GetNextHandsItem();
		return ResourceUtils.LoadModel(item.handsModel);
	}

	private Item GetNextHandsItem() {
		switch(currentHands % 4) {
			case 0: return ItemFactory.GetPlateHands(1);
			case 1: return ItemFactory.GetLegionaryHands(1);
			case 2: return ItemFactory.GetLeatherHands(1, false);
			default: return ItemFactory.GetMithrilHands(1);
		}
	}

	private GameObject GetNextFeet() {
		Item item = GetNextFeetItem();
		return ResourceUtils.LoadModel(item.feetModel);
	}

	private Item GetNextFeetItem() {
		switch(currentFeet % 4) {
			case 0: return ItemFactory.GetPlateFeet(1);
			case 1: return ItemFactory.GetLegionaryFeet(1);
			case 2: return ItemFactory.GetLeatherFeet(1, false);
			default: return ItemFactory.GetMithrilFeet(1);
		}
	}

	private GameObject GetNextWeapon() {
		Item item = GetNextWeaponItem();
		return ResourceUtils.LoadModel(item.attachObjectRightModel);
	}

	private Item GetNextWeaponItem() {
		// Remainders 0 to 4 pick dagger, sword, axe, hammer and club; the default branch covers 5,
		// the mace.
		switch(currentWeapon % 6) {
			case 0: return ItemFactory.GetRandomDagger(1);
			case 1: return ItemFactory.GetRandomSword(1);
			case 2: return ItemFactory.GetRandomAxe(1);
			case 3: return ItemFactory.GetRandomHammer(1);
			case 4: return ItemFactory.GetRandomClub(1);
			default: return ItemFactory.GetRandomMace(1);
		}
	}
}
