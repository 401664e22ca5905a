/*
 * Refreshes the kicker's cached arrays of every Kickable and Debris in the scene every 0.7
 * seconds, without end. States 0 and 1 share one body, so the loop never stops on its own.
 * KickerStrikeRoutine reads these arrays, so objects spawned later are picked up on the next
 * refresh.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System.Collections;

namespace CompilerGenerated
{
    [System.Serializable]
    class KickerFindRoutine : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal Kicker kicker;

        public KickerFindRoutine(Kicker self_)
        {
            kicker = self_;
        }

        public override bool MoveNext()
        {
            switch (_state)
            {
                case 0:
                case 1:
                    // Each refresh replaces the whole array. Objects destroyed since the last
                    // refresh can still sit in the old array until then.
                    kicker.kickables = (Array) Object.FindObjectsOfType(typeof (Kickable));
                    kicker.debris = (Array) Object.FindObjectsOfType(typeof (Debris));
                    return Yield(1, new WaitForSeconds(0.7f));
            }
            return false;
        }
    }
}
