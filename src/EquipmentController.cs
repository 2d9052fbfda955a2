using UnityEngine;

/// <summary>
/// Puts the worn models on a character. The bare body parts (torso, hair, hands, feet and, for a
/// character that can be female, the female torso and hair) are children set in the inspector; a
/// worn model is a copy of the model Resources loads, put in the part's place while the bare part
/// is hidden. The weapon hangs on the right hand.
/// </summary>
public class EquipmentController : MonoBehaviour {

	public GameObject m_torso;
	public GameObject m_hair;
	public GameObject m_hands;
	public GameObject m_feet;
	public GameObject m_femaleTorso;
	public GameObject m_femaleHair;
	public Transform m_rightHand;
	/** the female torso and hair are the bare parts shown */
	public bool female;

	/** hair colours 0..5 (CharacterCustomizer) */
	public Color[] hairColors = {
		new Color(0.1f, 0.08f, 0.06f, 1), new Color(0.4f, 0.25f, 0.12f, 1), new Color(0.9f, 0.8f, 0.45f, 1),
		new Color(0.65f, 0.2f, 0.08f, 1), new Color(0.55f, 0.55f, 0.55f, 1), new Color(0.95f, 0.95f, 0.92f, 1)
	};
	/** skin colours: 0..4 human (CharacterCustomizer), 5..15 the enemies' (EnemyFactory) */
	public Color[] skinColors = {
		new Color(1f, 0.87f, 0.77f, 1), new Color(0.96f, 0.78f, 0.64f, 1), new Color(0.84f, 0.63f, 0.46f, 1),
		new Color(0.65f, 0.45f, 0.3f, 1), new Color(0.38f, 0.25f, 0.16f, 1),
		new Color(0.35f, 0.55f, 0.25f, 1), new Color(0.25f, 0.42f, 0.2f, 1),
		new Color(0.5f, 0.38f, 0.28f, 1), new Color(0.36f, 0.3f, 0.26f, 1),
		new Color(0.55f, 0.5f, 0.75f, 1), new Color(0.4f, 0.45f, 0.7f, 1), new Color(0.6f, 0.35f, 0.55f, 1),
		new Color(0.85f, 0.82f, 0.7f, 1), new Color(0.75f, 0.72f, 0.62f, 1),
		new Color(0.82f, 0.82f, 0.88f, 1), new Color(0.7f, 0.68f, 0.8f, 1)
	};

	private GameObject wornTorso;
	private GameObject wornHair;
	private GameObject wornHands;
	private GameObject wornFeet;
	private GameObject weapon;

	public void equipTorso(GameObject model) {
		equip(ref wornTorso, model, female ? m_femaleTorso : m_torso);
	}

	public void equipHair(GameObject model) {
		equip(ref wornHair, model, female ? m_femaleHair : m_hair);
	}

	public void equipHands(GameObject model) {
		equip(ref wornHands, model, m_hands);
	}

	public void equipFeet(GameObject model) {
		equip(ref wornFeet, model, m_feet);
	}

	/// <summary>
	/// Hangs a copy of the model in the right hand at the given scale; null leaves the hand empty.
	/// </summary>
	public void equipRightHand(GameObject model, float scale) {
		GameObject copy = null;
		if (model != null) {
			copy = wear(model, m_rightHand);
			copy.transform.localScale = Vector3.one * scale;
		}
		exchangeGameObjects(weapon, copy, 0);
		weapon = copy;
	}

	public GameObject GetHair() {
		return m_hair;
	}

	public void SetHairColor(int color) {
		paint(m_hair, hairColors[color]);
		paint(m_femaleHair, hairColors[color]);
	}

	public void SetSkinColor(int color) {
		paint(m_torso, skinColors[color]);
		paint(m_femaleTorso, skinColors[color]);
		paint(m_hands, skinColors[color]);
		paint(m_feet, skinColors[color]);
	}

	/// <summary>
	/// Switches to the female (or male) bare torso and hair, and puts on the variant of the worn
	/// armour and helmet that the character's items name for it.
	/// </summary>
	public void SetFemale(bool isFemale) {
		if (female == isFemale) {
			return;
		}
		GameObject oldTorso = female ? m_femaleTorso : m_torso;
		GameObject oldHair = female ? m_femaleHair : m_hair;
		female = isFemale;
		if (wornTorso == null) {
			exchangeGameObjects(oldTorso, female ? m_femaleTorso : m_torso, 1);
		}
		if (wornHair == null) {
			exchangeGameObjects(oldHair, female ? m_femaleHair : m_hair, 1);
		}
		GameCharacter character = GetComponent<GameCharacter>();
		if (character != null && character.equippedArmor != null) {
			equipTorso(ResourceUtils.LoadModel(female ? character.equippedArmor.f_torsoModel : character.equippedArmor.torsoModel));
		}
		if (character != null && character.equippedHelmet != null) {
			equipHair(ResourceUtils.LoadModel(female ? character.equippedHelmet.f_hairModel : character.equippedHelmet.hairModel));
		}
	}

	/// <summary>
	/// Shows replacement instead of current. With i == 0 current goes for good (a worn copy, or
	/// hair a bald character never gets back); otherwise it is only hidden (a bare body part).
	/// </summary>
	public static void exchangeGameObjects(GameObject current, GameObject replacement, int i) {
		if (replacement != null) {
			replacement.SetActive(true);
		}
		if (current != null && current != replacement) {
			if (i == 0) {
				Destroy(current);
			} else {
				current.SetActive(false);
			}
		}
	}

	// The worn copy (or with none the bare part) gives way to a copy of model, or to the bare part
	// when model is null.
	private void equip(ref GameObject worn, GameObject model, GameObject bare) {
		GameObject copy = model != null ? wear(model, transform) : null;
		if (worn != null) {
			exchangeGameObjects(worn, copy != null ? copy : bare, 0);
		} else if (copy != null) {
			exchangeGameObjects(bare, copy, 1);
		}
		worn = copy;
	}

	private GameObject wear(GameObject model, Transform parent) {
		GameObject copy = Instantiate(model, parent.position, parent.rotation);
		copy.name = model.name;
		copy.transform.parent = parent;
		return copy;
	}

	private static void paint(GameObject part, Color color) {
		if (part != null) {
			part.GetComponent<Renderer>().material.color = color;
		}
	}
}
