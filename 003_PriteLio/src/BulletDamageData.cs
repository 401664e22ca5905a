/*
 * A bullet component that holds a damage type and value for display. When enabled and floating
 * numbers are on, Crash sends an event with the hit transform from myEvent[0] plus these values.
 * It uses the same three-slot order that ReceiveFloatingPoint reads.
 */
using UnityEngine;

public class BulletDamageData : MonoBehaviour
{
    /// <summary>m_iDamageType of a hit's damage number: 7 a hard hit, 0 an ordinary one (as GameFrame sets it).</summary>
    public enum BULLET_DAMAGE_FALG
    {
        BULLET_DAMAGE_EASY = 0,
        BULLET_DAMAGE_HARD = 7,
    }

    public int m_iDamageType;
    public int m_iDamageValue;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Crash(CnEvent myEvent)
    {
        if (this.enabled)
        {
            if (cnOption.displayOption.bFloatNumber)
            {
                // Event function 8 with three argument slots. It is sent only when the hit
                // transform is not null.
                CnEvent ev = new CnEvent(8, 3);
                Transform dst = (Transform)myEvent[0];

                if (dst != null)
                {
                    ev[0] = dst;
                    ev[1] = m_iDamageType;
                    ev[2] = m_iDamageValue;
                    CnEvent.SendEvent(ev);
                }
            }
        }
    }
}
