/*
 * Forwards footstep calls to the cnAvatarFootsteps component found in this object's children,
 * looking it up once and caching it.
 */
using UnityEngine;

public class FFAnimationEventHandler : CnBehaviour
{
    public cnAvatarFootsteps cnAvatarFootsteps;

    public void footstep()
    {
        if (cnAvatarFootsteps == null)
        {
            cnAvatarFootsteps = CnComponentManager.GetCnComponentInChildren<cnAvatarFootsteps>(GameObject);
        }

        cnAvatarFootsteps?.PerformStep();
    }
}
