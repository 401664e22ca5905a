/*
 * Gun coroutines that share state through the Gun instance. GunNoiseEnumerator alerts enemies that
 * are in front of the player's gun after it fires. GunTriggerEnumerator keeps running Fire while
 * the trigger is held and the gun is usable. GunShotEnumerator is one shot: it aims, spends ammo,
 * adds heat, spawns the projectile and effects, and waits refireRate. GunReloadEnumerator moves
 * ammo from reserve into the clip, timed to the reload animation. GunOverheatEnumerator locks the
 * gun while the overheat effect plays, then clears the heat. The flags gunIsHot, loaded, reloading
 * and doneReloading are set and cleared across these coroutines, and firing depends on gunIsHot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using Boo.Lang;

namespace CompilerGenerated {
    [Serializable]
    internal class GunNoiseEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
        internal EnemyAI Enemy;
        internal UnityEngine.Vector3 Direction;
        internal System.Collections.IEnumerator EnemyEnumerator;
        internal Gun Owner;
        public GunNoiseEnumerator(Gun self_) {
            Owner = self_;
        }

        public override bool MoveNext() {
            if (_state == 2) {
                return false;
            }
            // The loop repeats every 0.3 seconds only while a player is assigned. Clearing player
            // ends it at state 2.
            if (Owner.player) {
                // The enemy list is rebuilt on every pass, whether or not the gun has fired.
                Owner.SetEnemies((UnityScript.Lang.Array)UnityEngine.Object.FindObjectsOfType(typeof(EnemyAI)));
                if (Owner.HasTriggerSinceLastAlertUpdate()) {
                    EnemyEnumerator = UnityRuntimeServices.GetEnumerator(Owner.GetEnemies());
                    while (EnemyEnumerator.MoveNext()) {
                        Enemy = (EnemyAI)RuntimeServices.Coerce(EnemyEnumerator.Current, typeof(EnemyAI));
                        Direction = Enemy.transform.position - Owner.transform.position;
                        UnityRuntimeServices.Update(EnemyEnumerator, Enemy);
                        // Only enemies within 35 degrees of the gun's forward direction hear the
                        // shot. An enemy straight ahead is at 0 degrees and is alerted; one at 40
                        // degrees is not.
                        if (UnityEngine.Vector3.Angle(Direction, Owner.transform.forward) < 35) {
                            Enemy.StartCoroutine_Auto(
                                Enemy.Hear("boom", Enemy.transform.position)
                            );
                            UnityRuntimeServices.Update(EnemyEnumerator, Enemy);
                        }
                    }
                    // The flag is cleared after the alert, so one trigger pull alerts enemies only
                    // once.
                    Owner.SetTriggerSinceLastAlertUpdate(false);
                }
                return Yield(1, new UnityEngine.WaitForSeconds(0.3f));
            }
            Yield(2, null);
            return false;
        }
    }

    [Serializable]
    internal class GunTriggerEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.Coroutine>, System.Collections.IEnumerator {
        internal Gun Owner;
        public GunTriggerEnumerator(Gun self_) {
            Owner = self_;
        }

        /// <summary>
        /// State 0 and state 1 both fall through to the same condition check. The coroutine
        /// therefore loops for as long as the trigger is held.
        /// </summary>
        public override bool MoveNext() {
            switch (_state) {
            case 0:
                break;
            case 1:
                // Reached after Fire has finished. The gun is marked loaded again.
                Owner.loaded = true;
                // With a locking trigger, the lock and trigger state are cleared after each shot,
                // so the shot does not repeat without a new press.
                if (Owner.lockTrigger) {
                    Owner.triggerLock = false;
                    Owner.triggerIsDown = false;
                }
                break;
            default:
                return false;
            }
            // Firing requires the trigger to be down and the gun to be hot, plus either the
            // grenade flag or the selected flag.
            if (Owner.triggerIsDown && (Owner.gunIsHot && (Owner.grenade || Owner.selected))) {
                Owner.loaded = false;
                // Yielding the Coroutine returned by StartCoroutine makes this loop wait until
                // Fire completes.
                return Yield(1, Owner.StartCoroutine_Auto(
                    Owner.Fire()
                ));
            }
            Yield(2, null);
            return false;
        }
    }

    [Serializable]
    internal class GunShotEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
        internal UnityEngine.RaycastHit Hit;
        internal bool DidHit;
        internal UnityEngine.Quaternion Rotation;
        internal UnityEngine.GameObject ProjectileObject;
        internal Projectile Projectile;
        internal object MuzzleFlare;
        internal UnityEngine.Transform GunTransform;
        internal object FlareTransform;
        internal Gun Owner;
        public GunShotEnumerator(Gun self_) {
            Owner = self_;
        }

        public override bool MoveNext() {
            switch (_state) {
            case 0:
                // With an empty clip, the dry-fire branch runs instead, and the refire wait still
                // applies.
                if (Owner.clip.shotsInClip > 0) {
                    Hit = default(UnityEngine.RaycastHit);
                    DidHit = false;
                    if (Owner.fromPlayer) {
                        // Player shots use the gun's layer mask and unlimited range. Other
                        // shooters raycast with default settings.
                        if (UnityEngine.Physics.Raycast(Owner.transformToAimBy.position, Owner.transformToAimBy.TransformDirection(UnityEngine.Vector3.forward), out Hit, float.PositiveInfinity, (int)Owner.layerMask)) {
                            // On a hit, the projectile is aimed from the gun toward the hit point.
                            // On a miss, it keeps the aiming transform's rotation.
                            Rotation = UnityEngine.Quaternion.LookRotation(Hit.point - Owner.transform.position);
                            DidHit = true;
                        }
                        else {
                            Rotation = Owner.transformToAimBy.rotation;
                        }
                    }
                    else {
                        if (UnityEngine.Physics.Raycast(Owner.transformToAimBy.position, Owner.transformToAimBy.TransformDirection(UnityEngine.Vector3.forward), out Hit)) {
                            Rotation = UnityEngine.Quaternion.LookRotation(Hit.point - Owner.transform.position);
                            DidHit = true;
                        }
                        else {
                            Rotation = Owner.transformToAimBy.rotation;
                        }
                    }
                    // The shot goes ahead on a miss, or when the hit point is less than 90 degrees
                    // from the gun's forward direction. A hit behind the muzzle, such as a wall
                    // the barrel has passed into, sets hitWall and fires nothing.
                    if (!DidHit || UnityEngine.Vector3.Angle(Hit.point - Owner.transform.position, Owner.transform.TransformDirection(UnityEngine.Vector3.forward)) < 90f) {
                        Owner.SetHitWall(false);
                        Owner.curHeat = Owner.curHeat + Owner.heat;
                        // Only one shot is required to enter this branch. With 1 shot left and 3
                        // used per shot, the count becomes -2. The checked block throws on integer
                        // overflow.
                        Owner.clip.shotsInClip = checked(Owner.clip.shotsInClip - Owner.bulletsUsedPerShot);
                        if (Owner.projectile) {
                            ProjectileObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(Owner.projectile, Owner.transform.position, Rotation);
                            Projectile = (Projectile)ProjectileObject.GetComponent(typeof(Projectile));
                            if (Projectile) {
                                // Heat widens the projectile's spread. With randomForce 2, curHeat
                                // 0.5 and inacuracyFromHeat 1, the result is 2 + 2 × 0.5 × 1 = 3.
                                Projectile.randomForce = Projectile.randomForce + Projectile.randomForce * Owner.curHeat * Owner.inacuracyFromHeat;
                                Projectile.gun = Owner;
                            }
                        }
                        if (Owner.GetMouseLook()) {
                            // Adds this gun's recoil on top of any recoil already pending on the
                            // mouse look.
                            Owner.GetMouseLook().recoil = Owner.GetMouseLook().recoil + Owner.recoil;
                        }
                        if (Owner.instantiateMuzzleFlare) {
                            MuzzleFlare = UnityEngine.Object.Instantiate(Owner.instantiateMuzzleFlare, Owner.transform.position, Owner.transform.rotation);
                            GunTransform = Owner.transform;
                            FlareTransform = RuntimeServices.GetProperty(MuzzleFlare, "transform");
                            // The flare is parented to the gun so it follows the muzzle after
                            // spawning.
                            RuntimeServices.SetProperty(FlareTransform, "parent", GunTransform);
                            UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(MuzzleFlare, "transform", FlareTransform) });
                        }
                        if (Owner.audio && Owner.shootSound) {
                            Owner.audio.PlayOneShot(Owner.shootSound);
                        }
                    }
                    else {
                        Owner.SetHitWall(true);
                    }
                }
                else {
                    if (Owner.audio && Owner.dryFireSound) {
                        Owner.audio.PlayOneShot(Owner.dryFireSound);
                    }
                }
                // The refire wait runs after a real shot, a blocked shot and a dry fire alike.
                return Yield(1, new UnityEngine.WaitForSeconds(Owner.refireRate));
            case 1:
                Yield(2, null);
                return false;
            default:
                return false;
            }
        }
    }

    [Serializable]
    internal class GunReloadEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
        internal int AmmoToLoad;
        internal UnityEngine.Animation ReloadAnimation;
        internal int AnimationIndex;
        internal UnityEngine.Animation[] ReloadAnimations;
        internal int AnimationCount;
        internal Gun Owner;
        public GunReloadEnumerator(Gun self_) {
            Owner = self_;
        }

        public override bool MoveNext() {
            switch (_state) {
            case 0:
                // Without reserve ammo, the coroutine ends at once and no flags change.
                if (!(Owner.clip.ammo > 0)) {
                    Yield(3, null);
                    return false;
                }
                Owner.reloading = true;
                if (Owner.switchOnReload) {
                    // With switchOnReload set, the coroutine stops here. reloading stays true and
                    // no ammo moves.
                    return false;
                }
                if (Owner.audio && Owner.reloadSound) {
                    Owner.audio.PlayOneShot(Owner.reloadSound);
                }
                // Clearing gunIsHot blocks the trigger loop from firing during the reload.
                Owner.gunIsHot = false;
                // Loads the missing rounds, limited by the reserve. For example, with clipSize 30,
                // 12 shots in the clip and 10 in reserve, 18 are missing and 10 are loaded. A clip
                // holding more than clipSize gives a negative value, which is clamped to 0.
                AmmoToLoad = UnityEngine.Mathf.Clamp(checked(Owner.clip.clipSize - Owner.clip.shotsInClip), 0, Owner.clip.ammo);
                if (Owner.reloadAnimation) {
                    Owner.reloadAnimation.CrossFade("reload");
                }
                AnimationIndex = 0;
                ReloadAnimations = Owner.unityMadeReloads;
                AnimationCount = ReloadAnimations.Length;
                for (; AnimationIndex < AnimationCount; AnimationIndex = checked(AnimationIndex + 1)) {
                    // Every clip in unityMadeReloads plays alongside the named reload cross-fade.
                    ReloadAnimations[AnimationIndex].Play();
                }
                // Together with the 0.2-second wait in state 1, the total wait equals
                // reloadAnimationLength. doneReloading is raised 0.2 seconds before the ammo is
                // transferred.
                return Yield(1, new UnityEngine.WaitForSeconds(Owner.reloadAnimationLength - 0.2f));
            case 1:
                Owner.doneReloading = true;
                return Yield(2, new UnityEngine.WaitForSeconds(0.2f));
            case 2:
                // Ammo moves only at the end, so if the coroutine is stopped early, the counts
                // stay as they were.
                Owner.clip.ammo = checked(Owner.clip.ammo - AmmoToLoad);
                Owner.clip.shotsInClip = checked(Owner.clip.shotsInClip + AmmoToLoad);
                Owner.loaded = true;
                Owner.gunIsHot = true;
                Owner.reloading = false;
                Owner.doneReloading = false;
                Yield(3, null);
                return false;
            default:
                return false;
            }
        }
    }

    [Serializable]
    internal class GunOverheatEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
        internal object HeatEffect;
        internal UnityEngine.Transform HeatPortTransform;
        internal object HeatEffectTransform;
        internal UnityEngine.Vector3 HeatScale;
        internal object HeatEffectScaleTransform;
        internal Gun Owner;
        public GunOverheatEnumerator(Gun self_) {
            Owner = self_;
        }

        public override bool MoveNext() {
            switch (_state) {
            case 0:
                if (Owner.audio && Owner.overheatSound) {
                    Owner.audio.PlayOneShot(Owner.overheatSound);
                }
                Owner.gunIsHot = false;
                // The heat effect spawns at the heat port's position and rotation.
                HeatEffect = UnityEngine.Object.Instantiate(Owner.heatPrefab, Owner.heatPort.transform.position, Owner.heatPort.transform.rotation);
                HeatPortTransform = Owner.heatPort.transform;
                HeatEffectTransform = RuntimeServices.GetProperty(HeatEffect, "transform");
                RuntimeServices.SetProperty(HeatEffectTransform, "parent", HeatPortTransform);
                UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(HeatEffect, "transform", HeatEffectTransform) });
                HeatScale = UnityEngine.Vector3.one;
                HeatEffectScaleTransform = RuntimeServices.GetProperty(HeatEffect, "transform");
                // The local scale is set after parenting, so the scale of one is relative to the
                // heat port.
                RuntimeServices.SetProperty(HeatEffectScaleTransform, "localScale", HeatScale);
                UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[] { new UnityRuntimeServices.MemberValueTypeChange(HeatEffect, "transform", HeatEffectScaleTransform) });
                if (Owner.reloadAnimation) {
                    Owner.reloadAnimation.CrossFade("overheat");
                }
                // The gun stays unusable for the whole overheat animation.
                return Yield(1, new UnityEngine.WaitForSeconds(Owner.overheatAnimationLength));
            case 1:
                // Heat is reset to zero only when the animation wait finishes, and the gun becomes
                // usable again at the same moment.
                Owner.curHeat = 0;
                Owner.gunIsHot = true;
                Yield(2, null);
                return false;
            default:
                return false;
            }
        }
    }
}
