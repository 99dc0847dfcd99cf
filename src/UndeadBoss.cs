/*
 * Undead subtype. Base targeting checks for this type so that it still goes after players standing
 * higher than 4 units.
 */
using UnityEngine;

public class UndeadBoss : Undead
{



}
