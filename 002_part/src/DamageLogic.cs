using UnityEngine;

// Damage of one hit: attack * attack / (attack + defense), so equal attack and defense halve the
// attack; at least 1 when there is any attack, none without.
public static class DamageLogic
{
	public static int GetDamage(int attack, int defense)
	{
		if (attack <= 0) return 0;
		return Mathf.Max(1, attack * attack / (attack + Mathf.Max(defense, 0)));
	}
}
