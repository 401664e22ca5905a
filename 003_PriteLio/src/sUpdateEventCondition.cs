/*
 * Pairs a condition callback with its own freshly created state object.
 */
using UnityEngine;
public class sUpdateEventCondition {
    public ConditionDelegate pFunc;
    public sEventConditionState sECState = new sEventConditionState();
    public sUpdateEventCondition () {
    }
}
