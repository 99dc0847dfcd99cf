/*
 * Undead subtype that adds nothing of its own, so it behaves exactly as the base enemy.
 */
using UnityEngine;

public class UndeadSoldier : Undead
{

	
}
