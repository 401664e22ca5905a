/*
 * Keeps a static list of GameObjects that must reapply render options, and pushes the current
 * options to them on registration and on each NotifySettingChange. Each object is handled by its
 * TerrainDetailManager, else its ActorShadowCaster, else a SetupRenderOptions message with
 * argument 1. Destroyed objects are pruned every 1000th registration and during each notification.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OptionObserver
{
    // Interested in changes of Options:
    private static ArrayList interestedInChanges = new ArrayList();
    /// <summary>
    /// Counts registrations only; it drives the periodic sweep below.
    /// </summary>
    private static int notifyCount = 0;

    public static void RegisterForNotifications( GameObject addGO )
    {
        interestedInChanges.Add( addGO );
        
        // apply settings for new object:
        TerrainDetailManager tdm = addGO.GetComponent( typeof( TerrainDetailManager ) ) as TerrainDetailManager;
        if (tdm)
            tdm.SetupRenderOptions();
        else
        {
            ActorShadowCaster asc = addGO.GetComponent( typeof( ActorShadowCaster ) ) as ActorShadowCaster;
            if (asc)
                asc.SetupRenderOptions();
            else
                addGO.SendMessage("SetupRenderOptions", 1);
        }
        
        notifyCount++;
        // At the 1000th, 2000th and later registrations the list is swept backwards so RemoveAt
        // never shifts entries not yet visited; the GameObject cast lets Unity's overloaded ==
        // treat destroyed objects as null.
        if (notifyCount % 1000 == 0)
        {
            Logger.Log("OptionObserver Garbage Collect");
            for (int i = interestedInChanges.Count - 1; i >= 0; --i)
            {
                if((GameObject)interestedInChanges[i] == null)
                    interestedInChanges.RemoveAt( i );
            }
        }
    }

    public static void NotifySettingChange()
    {
        // Destroyed entries are collected here and removed after the loop so removal does not
        // disturb the indices being iterated.
        ArrayList toRemove = new ArrayList();
        int interestedObjectsCount = interestedInChanges.Count;
        // The loop stops at the count taken before it began, so objects registered by the
        // callbacks are not visited in this pass, and it also stops early if the list shrinks.
        for ( int i = 0; i < interestedObjectsCount && i < interestedInChanges.Count; i++ )
        {
            GameObject go = (GameObject)interestedInChanges[i];
            if (go == null)
                toRemove.Add( go );
            else
            {
                TerrainDetailManager tdm = go.GetComponent( typeof( TerrainDetailManager ) ) as TerrainDetailManager;
                if (tdm)
                    tdm.SetupRenderOptions();
                else
                {
                    ActorShadowCaster asc = go.GetComponent( typeof( ActorShadowCaster ) ) as ActorShadowCaster;
                    if (asc)
                        asc.SetupRenderOptions();
                    else
                        go.SendMessage("SetupRenderOptions", 1);
                }
            }
        }

        foreach ( GameObject go in toRemove )
        {
            interestedInChanges.Remove( go );
        }
    }
}
