/*
 * Ep trigger subclass adding no members; all behavior comes from EpTrigger.
 */
using UnityEngine;

public class EpXcomTrigger : EpTrigger
{

}
