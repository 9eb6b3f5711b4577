/*
 * Interface for objects that take incoming damage and its source, returning an int.
 */
using UnityEngine;

public interface IDamageAbsorber
{
	int AbsorbDamage(int damage, GameObject source);
}
