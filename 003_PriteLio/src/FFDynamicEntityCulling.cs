/*
 * A coroutine counts NPCs and users every tickInterval seconds, with each user counting double. As
 * the count grows, it shrinks the main camera's cull distances for the OwnUser, User and Npc
 * layers, and when the count falls below 100 it restores the saved distances. The baseline
 * distances are taken from the camera on the first tick and again after cnOption.bResetCulls is
 * set.
 */
using System.Collections;
using UnityEngine;

public class FFDynamicEntityCulling : CnBehaviour
{
    public float tickInterval = 5f;
    private float[] previousCulls;
    private NpcContainer npcContainer;
    private UserContainer userContainer;
    private int entityCount;

    public override void Start()
    {
        Cached.MonoBehaviour.StartCoroutine(CullingTickCoroutine());
    }

    private IEnumerator CullingTickCoroutine()
    {
        while (true)
        {
            if (cnOption.bResetCulls)
            {
                ResetCulls();
            }

            UpdateEntityCount();
            UpdateCulls();
            yield return new WaitForSeconds(tickInterval);
        }
    }

    private void UpdateEntityCount()
    {
        // Containers are fetched lazily, so on the tick when one is first cached its members are
        // not counted yet.
        entityCount = 0;
        if (npcContainer != null)
        {
            this.entityCount += npcContainer.GetMember().Count;
        }
        else
        {
            this.npcContainer = NpcContainer.ms_npcContainer;
        }

        if (this.userContainer != null)
        {
            // For example, 40 NPCs and 80 users give 40 + 160 = 200, which selects factor 5.
            this.entityCount += userContainer.GetMember().Count * 2;
        }
        else
        {
            this.userContainer = UserContainer.ms_userContainer;
        }
    }

    private void UpdateCulls()
    {
        if (this.previousCulls == null)
        {
            // The array is cloned so that later assignments to the camera leave the baseline
            // unchanged.
            this.previousCulls = (float[])Camera.main.layerCullDistances.Clone();
        }

        // At factor 5 a baseline of 100 becomes 20. Layers whose baseline is 0 stay at 0.
        if (this.entityCount >= 300)
        {
            this.SetCulls(7.5f);
        }
        else if (this.entityCount >= 200)
        {
            this.SetCulls(5f);
        }
        else if (this.entityCount >= 100)
        {
            this.SetCulls(2.5f);
        }
        else
        {
            Camera.main.layerCullDistances = this.previousCulls;
        }
    }

    private void SetCulls(float factor)
    {
        var newCulls = (float[])Camera.main.layerCullDistances.Clone();

        // If a layer name is not defined, NameToLayer returns -1 and indexing the array throws.
        var ownUserLayer = LayerMask.NameToLayer("OwnUser");
        var userLayer = LayerMask.NameToLayer("User");
        var npcLayer = LayerMask.NameToLayer("Npc");

        // Each tick divides the baseline rather than the current value, so repeated ticks at the
        // same count do not compound.
        newCulls[ownUserLayer] = this.previousCulls[ownUserLayer] / factor;
        newCulls[userLayer] = this.previousCulls[userLayer] / factor;
        newCulls[npcLayer] = this.previousCulls[npcLayer] / factor;

        Camera.main.layerCullDistances = newCulls;

        Logger.LogWarning("DynamicEntityCulling SetCulls");
    }

    private void ResetCulls()
    {
        // The next UpdateCulls takes whatever distances the camera holds at that moment as the new
        // baseline.
        previousCulls = null;
        cnOption.bResetCulls = false;
    }
}
