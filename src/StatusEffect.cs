using System;

/// <summary>
/// A timed effect on a GameCharacter. SPEED is 0, the default type, because the berserker rage
/// effect is created without setting a type. Written as "type,value,rounds" inside the
/// ';'-separated character string.
/// </summary>
public class StatusEffect {

	public const int SPEED = 0;
	public const int FREEZE = 1;
	public const int POISON = 2;
	public const int WEAKNESS = 3;
	public const int DEFENSE = 4;
	public const int DAMAGE = 5;
	public const int HITCHANCE = 6;

	private const char SEPARATOR = ',';

	public int type;
	public int value;
	public int rounds;

	public override String ToString() {
		return type.ToString() + SEPARATOR + value + SEPARATOR + rounds;
	}

	public void FromString(String effectString) {
		String[] split = effectString.Split(SEPARATOR);
		type = int.Parse(split[0]);
		value = int.Parse(split[1]);
		rounds = int.Parse(split[2]);
	}
}
