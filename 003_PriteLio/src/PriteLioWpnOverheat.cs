/*
 * Tracks weapon overheat each frame and draws a vertical gauge for the main weapon. Update does
 * nothing until InitOverheat supplies the avatar's attack and status components, and it runs only
 * under the English locale. The main weapon's overheat changes by a per-second rate, is floored at
 * zero and becomes a ratio capped at 1, which OnOwnGUI draws. The sub-weapon value is updated but
 * never drawn here.
 */
using UnityEngine;

public class PriteLioWpnOverheat : MonoBehaviour
{
    public GUISkin  curSkin;

    private Transform   myuser;
    private cnAvatarAttack  avattack;
    private cnAvatarStatus  avstatus;

    private int     iOverheatMax;
    private float   fOverheatRatio;

    public Texture texOverheatNormal;

    /// <summary>
    /// Must be called before Update has any effect; it caches the user's attack and status
    /// components.
    /// </summary>
    public void InitOverheat(Transform user)
    {
        myuser = user;
        avattack = user.GetComponent(typeof(cnAvatarAttack)) as cnAvatarAttack;
        avstatus = user.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
    }
    
    // Update is called once per frame
    void Update()
    {
        if (localized.local != eLocal.ENG || !avattack || !avstatus)
            return;

        if (avstatus.iEquipSlot[0] > 0 && avattack.pMainWpnOverheat != null) // Main Weapon
        {
            // While the Time_Wpn1Overheat cool time is active, the value changes at m_iUseCool per
            // second, otherwise at m_iUnuseCool. The sign of each rate decides whether it heats or
            // cools.
            if (GameCondition.IsCoolTime(GameCondition.Time_Wpn1Overheat))
                avattack.fMainWpnOverheat += Time.deltaTime * avattack.pMainWpnOverheat.m_iUseCool;
            else
                avattack.fMainWpnOverheat += Time.deltaTime * avattack.pMainWpnOverheat.m_iUnuseCool;

            if (avattack.fMainWpnOverheat < 0)
                avattack.fMainWpnOverheat = 0;

            if (avattack.pMainWpnOverheat != null)
                iOverheatMax = avattack.pMainWpnOverheat.m_iOverheatMax;
            else
                fOverheatRatio = 0;

            // For example, overheat 45 with a maximum of 60 gives 0.75, and 75 gives 1.
            fOverheatRatio = Mathf.Min(1, avattack.fMainWpnOverheat / avattack.pMainWpnOverheat.m_iOverheatMax);
        }
        else
            fOverheatRatio = 0;

        if (avstatus.iEquipSlot[7] > 0 && avattack.pSubWpnOverheat != null) // Sub Weapon
        {
            avattack.fSubWpnOverheat += Time.deltaTime * avattack.pSubWpnOverheat.m_iUnuseCool;

            if (avattack.fSubWpnOverheat < 0)
                avattack.fSubWpnOverheat = 0;
        }
    }

    public void OnOwnGUI()
    {
        Cached.GlobalUIScaler.ApplyUIScale();
        if (!GameFrame.IsReadyForPlay())
            return;

        if (cnSystemMessageManager.IsSysPopUp())
            GUI.enabled = false;
        else
            GUI.enabled = true;

        GUI.depth = 10;
        GUI.skin = curSkin;

        // GUI state is set before this check, but drawing happens only on repaint events.
        if (Event.current.type != EventType.Repaint)
            return;

        if (fOverheatRatio > 0)
        {
            GUI.Label(new Rect(Screen.width / 2 - 60, Screen.height / 2, 17, 86),
                        "", "OverheatBG"); // BG

            // A full gauge shows the "OverheatMax" label instead of the bar.
            if (fOverheatRatio == 1)
            {
                GUI.Label(new Rect(Screen.width / 2 - 61, Screen.height / 2 - 4, 22, 95),
                            "", "OverheatMax"); // OVERHEAT MAX

            }
            else
            {
                Rect pos = new Rect(Screen.width / 2 - 53, Screen.height / 2 + 4,
                                        6, 80);  // Bar
                // The bar grows upward from the bottom: at ratio 0.25 the height is 20 and y moves
                // down by 60.
                pos.height *= fOverheatRatio;
                pos.y += 80 - pos.height;

                GUI.DrawTexture(pos, texOverheatNormal);
            }
        }
    }
}
