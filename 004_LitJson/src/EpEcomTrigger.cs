/*
 * An EpTrigger subclass with no members of its own.
 */
using UnityEngine;

	public class EpEcomTrigger : EpTrigger 
	{
}
