/*
 * Helpers prepare avatar and nano models for a GUI preview. SetupPlayerAvatarModel makes sure the
 * model has a cnAvatarStatus, applies dye and equipment from the character info, sets the look and
 * starts the idle clip that matches iAniStyle. SetAvatarPosInGUI and SetNanoPosInGUI then frame a
 * model for a cnSimpleCharRenderCamera. PlayDummyAnimation replays an idle or named clip on a
 * model that already carries cnAvatarStatus.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Helpers
{
    public class AvatarHelper : CnBehaviour
    {
        public static void SetupPlayerAvatarModel(GameObject avatarModel, sCharacterInfo sCharacterInfo, int[] dyeColors = null)
        {
            // An existing cnAvatarStatus is reused, so running setup again on the same model does
            // not stack components.
            cnAvatarStatus cnAvatarStatus = avatarModel.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
            if (cnAvatarStatus == null)
            {
                cnAvatarStatus = avatarModel.AddComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;
            }

            cnAvatarStatus.bHighQualitySkin = true;

            DyeManager.SetExplicitDye(cnAvatarStatus, dyeColors);

            DyeManager.WarmExplicitDye(dyeColors, sCharacterInfo.arrItems);

            sItemBase[] arrItems = sCharacterInfo.arrItems;

            for (int k = 0; k < arrItems.Length; k++)
            {
                sCharacterInfo.arrItems[k].iID = arrItems[k].iID;
                // The upper 16 bits of iOpt hold an alternate id. iOpt 0x00050003 gives num 5, and
                // under the HERO combine that 5 fills the slot instead of iID.
                int num = sCharacterInfo.arrItems[k].iOpt >> 16 & 65535;
                if (localized.combine == eCombine.HERO && num > 0)
                {
                    cnAvatarStatus.iEquipSlot[k] = num;
                }
                else
                {
                    cnAvatarStatus.iEquipSlot[k] = sCharacterInfo.arrItems[k].iID;
                }
            }

            // Attribute and option arrays are filled only up to the shorter of the item list and
            // iEquipAttri.
            for (int l = 0; l < arrItems.Length && l < cnAvatarStatus.iEquipAttri.Length; l++)
            {
                cnAvatarStatus.iEquipAttri[l] = sCharacterInfo.arrItems[l].iID;
                cnAvatarStatus.iEquipOpt[l] = sCharacterInfo.arrItems[l].iOpt;
            }

            cnAvatarStatus.SetGuiLook(sCharacterInfo.sStyle);

            DyeManager.HealPreviewLater(cnAvatarStatus);

            // Styles 0 and 1, and any unlisted style, play stand1. Styles 2, 3 and 4 play the
            // pistol, rifle and rocket stands.
            switch (cnAvatarStatus.iAniStyle)
            {
                case 0:
                case 1:
                    cnAvatarStatus.Model.animation.Play("stand1");
                    return;
                case 2:
                    cnAvatarStatus.Model.animation.Play("pistolstand1");
                    return;
                case 3:
                    cnAvatarStatus.Model.animation.Play("riflestand1");
                    return;
                case 4:
                    cnAvatarStatus.Model.animation.Play("rocketstand1");
                    return;
                default:
                    cnAvatarStatus.Model.animation.Play("stand1");
                    return;
            }
        }

        public static void SetAvatarPosInGUI(GameObject avatarModel,
        cnSimpleCharRenderCamera cnSimpleCharRenderCamera,
            float depthY = -2000f, float distance = 2.65f, float height = 1f)
        {
            // The model goes on the OwnAvatar layer with x and z at zero, y at depthY and identity
            // rotation, and the camera yaw is reset before its transform is handed to the camera.
            avatarModel.layer = LayerMask.NameToLayer("OwnAvatar");
            avatarModel.transform.position = new Vector3(0f, depthY, 0f);
            cnSimpleCharRenderCamera.vAngle.y = 0f;
            cnSimpleCharRenderCamera.Distance = distance;
            cnSimpleCharRenderCamera.fHeight = height;
            avatarModel.transform.rotation = Quaternion.identity;
            cnSimpleCharRenderCamera.SetAvatar(avatarModel.transform);
        }

        public static void SetNanoPosInGUI(GameObject nanoModel,
            cnSimpleCharRenderCamera cnSimpleCharRenderCamera,
            float depthY = -3000f, float distance = 0.8f, float height = 0.3f)
        {
            // Only distance, height and target are set here, so the nano keeps its current layer,
            // position and rotation.
            cnSimpleCharRenderCamera.Distance = distance;
            cnSimpleCharRenderCamera.fHeight = height;
            cnSimpleCharRenderCamera.SetAvatar(nanoModel.transform);
        }

        /// <summary>
        /// Maps an equip type to a name prefix: 1 gives board_, 2 and 3 give scooter_, and any
        /// other value gives an empty string.
        /// </summary>
        public static string GetVehicleStr(int equipType)
        {
            switch (equipType)
            {
                case 1:
                    return "board_";
                case 2:
                case 3:
                    return "scooter_";
                default:
                    return "";
            }
        }

        public static void PlayDummyAnimation(GameObject avatarModel, string customAnimName = "")
        {
            cnAvatarStatus cnAvatarStatus = avatarModel.GetComponent(typeof(cnAvatarStatus)) as cnAvatarStatus;

            // A non-empty name plays that clip directly. Otherwise iAniStyle indexes the list,
            // which matches the switch in SetupPlayerAvatarModel for styles 0 to 4.
            if (customAnimName != "")
            {
                cnAvatarStatus.Model.animation.Play(customAnimName);
                return;
            }

            List<string> aniNames = new List<string> { "stand1", "stand1", "pistolstand1", "riflestand1", "rocketstand1" };
            var aniName = aniNames[cnAvatarStatus.iAniStyle];
            cnAvatarStatus.Model.animation.Play(aniName);
        }
    }
}
