/*
 * Trap element that holds only an attack interval and attack power.
 */
using UnityEngine;

public class EpTrapTrigger : EpTrigger
{
	public float attackInterval;
	public float attackPower;
}
