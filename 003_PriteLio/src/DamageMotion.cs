/*
 * Plays a short squash-and-recover scale wobble on a model when damage arrives, and manages a
 * child shadow object. SetModel moves the model into this object's layer and sizes an
 * ActorShadowCaster from the controller radius and the largest renderer extent. It then hands that
 * caster to any NpcMoveController. Damage enables the component and stamps the time. Update then
 * scales the model around its saved scale until fMaxDamageTime passes, restores the scale and
 * disables itself. Shadow visibility follows the graphic option that matches the object's tag.
 */
using UnityEngine;

public class DamageMotion : MonoBehaviour
{
    public float fMaxDamageTime = 0.5f;
    bool bDamage;
    
    float fDamageTime;
    Vector3 vLastVector;
    Transform Model;
    GameObject pshadow;
    /// <summary>
    /// Starts disabled, so Update runs only between a Damage call and the end of the wobble.
    /// </summary>
    void Awake()
    {
        enabled = false;
    }

    public void SetModel(Transform tr)
    {
        Model = tr;
        tr.gameObject.layer = this.gameObject.layer;
        AvatarUtil.SetChildLayer(tr, this.gameObject.layer);
        Component[] p = tr.GetComponentsInChildren(typeof(Renderer));
        // Starts at 2 and becomes a diameter. A CharacterController radius of 0.5 gives 1.0. An
        // NPC whose m_iHNpc is 1 uses half of fRadius, so an fRadius of 2 gives 2.0 instead of
        // 4.0. Any renderer whose bounds extent magnitude is larger replaces the value.
        float maxsize = 2.0f;
        CharacterController Character = (CharacterController)GetComponent(typeof(CharacterController));
        NpcMoveController moveController = (NpcMoveController)GetComponent(typeof(NpcMoveController));
        if (Character)
        {
            maxsize *= Character.radius;
        }
        else if (moveController)
        {
            maxsize = (moveController.pTable.m_iHNpc != 1 ? maxsize * moveController.fRadius : maxsize * (moveController.fRadius / 2));
        }
        foreach (Renderer r in p)
        {
            float cv = r.bounds.extents.magnitude;
            if (cv > maxsize)
                maxsize = cv;
        }
        // SetShadow creates pshadow on first use, so it has to run before the GetComponent call on
        // pshadow below.
        SetShadow();
        ActorShadowCaster pActorShadowCaster = (ActorShadowCaster)pshadow.GetComponent(typeof(ActorShadowCaster));
        pActorShadowCaster.scale = maxsize;
        if (moveController)
        {
            moveController.pShadowCaster = pActorShadowCaster;
        }
    }

    public void SetShadow()
    {
        if (pshadow == null)
        {
            pshadow = new GameObject("shadow");
            pshadow.transform.parent = this.transform;
            pshadow.AddComponent(typeof(ActorShadowCaster));
        }
        ActiveShadow();
    }

    public void VisibleShadow(bool bFlag)
    {
        if (pshadow)
            pshadow.active = bFlag;
    }

    /// <summary>
    /// Showing re-applies the tag-based option instead of forcing the shadow on, so a shadow option
    /// that is turned off keeps the shadow hidden.
    /// </summary>
    public void SetVisible(bool bFlag)
    {
        Debug.Log("hide npc");
        if (pshadow)
        {
            if (bFlag == false)
            {
                pshadow.active = false;
            }
            else
            {
                ActiveShadow();
            }
        }
    }

    private void ActiveShadow()
    {
        if (pshadow)
        {
            // Each tag is tested on its own; an object with none of these tags keeps its current
            // shadow state.
            if (this.gameObject.CompareTag("Player"))
            {
                pshadow.active = cnOption.graphicOption.GetOwnPlayerShadow();
            }
            if (this.gameObject.CompareTag("User"))
            {
                pshadow.active = cnOption.graphicOption.GetPlayerShadows();
            }
            if (this.gameObject.CompareTag("Npc"))
            {
                pshadow.active = cnOption.graphicOption.GetNpcShadows();
            }
        }
    }
    public void Damage(CnEvent myEvent)
    {
        enabled = true;
        // Only the first hit of an overlapping series saves the model scale. Later hits just
        // restart the timer, so an already-shrunk scale is never captured as the base.
        if (!bDamage)
        {
            bDamage = true;
            vLastVector = Vector3.one;
            if (Model != null)
                vLastVector = Model.localScale;
        }
        fDamageTime = Time.time;
    }
    void Update()
    {
        if (bDamage)
        {
            float fTime = Time.time - fDamageTime;
            if (fTime > fMaxDamageTime)
            {
                bDamage = false;
                if (Model != null)
                {
                    Model.localScale = vLastVector;
                }
                enabled = false;
                return;
            }
            if (Model != null)
            {
                // Damped cosine over two full cycles. At fTime 0 the factor is (1+1)*1*0.05+0.9 =
                // 1.0. At a quarter of fMaxDamageTime the cosine is -1, giving 0.9+0.025 = 0.925.
                // At the end the damped term is 0, giving 0.9+0.1 = 1.0, so the scale returns
                // smoothly to its base.
                float fScale = (Mathf.Cos((fTime * 3.14f * 4) / fMaxDamageTime) + 1.0f) * ((fMaxDamageTime - fTime) / fMaxDamageTime) * 0.05f + 0.9f + fTime / fMaxDamageTime * 0.1f;
                Model.localScale = vLastVector * fScale;
            }
        }
    }

}
