/*
 * Reacts to a collider entering the water, once per root object. A collider on its own root picks
 * a splash by the volume of its bounds: tiny bodies get a bullet splash, very large ones a big
 * splash, other non-player bodies a small splash, and a player none. Each case is followed by
 * Sink, which starts the player's water death or destroys the body. A collider under another root
 * is handled only when the root is a dead gunship, which gets a huge splash, or when the root is
 * named roothandle or gun_model, which gets a small splash and is destroyed at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

namespace CompilerGenerated {
    [Serializable]
    internal class WaterSplashEnumerator : Boo.Lang.GenericGeneratorEnumerator<UnityEngine.WaitForSeconds>, System.Collections.IEnumerator {
        internal UnityEngine.GameObject RootObject;
        internal Player Player;
        internal float Volume;
        internal UnityEngine.Vector3 SplashPosition;
        internal Gunship GunshipTarget;
        internal UnityEngine.Collider Collider;
        internal WaterOfDoom Water;
        public WaterSplashEnumerator(UnityEngine.Collider col, WaterOfDoom self_) {
            Collider = col;
            Water = self_;
        }

        public override bool MoveNext() {
            switch (_state) {
            case 0:
                RootObject = Collider.transform.root.gameObject;
                // Colliders from the same root as the previous call are ignored, so a
                // multi-collider object splashes only once in a row.
                if (RootObject == Water.GetLastRoot()) {
                    return false;
                }
                Water.SetLastRoot(RootObject);
                if (RootObject == Collider.gameObject) {
                    Player = (Player)Collider.GetComponent(typeof(Player));
                    // Volume is the size of the world bounding box. For example, 0.5 × 0.5 × 0.5
                    // gives 0.125.
                    Volume = Collider.bounds.size.x * Collider.bounds.size.y * Collider.bounds.size.z;
                    // The tiny check comes first. A player whose volume falls below tinyVolume
                    // still gets a bullet splash and then the water death in Sink.
                    if (Volume < Water.tinyVolume) {
                        SplashPosition = Collider.transform.position;
                        return Yield(1, new UnityEngine.WaitForSeconds(0.01f));
                    }
                    if (Volume > Water.seperateAtVolume) {
                        SplashPosition = Collider.transform.position;
                        return Yield(2, new UnityEngine.WaitForSeconds(0.13f));
                    }
                    if (!Player) {
                        SplashPosition = Collider.transform.position;
                        return Yield(3, new UnityEngine.WaitForSeconds(0.05f));
                    }
                    return Sink();
                }
                GunshipTarget = (Gunship)RootObject.GetComponent(typeof(Gunship));
                // A gunship that is not dead falls through to the name check. It is only handled
                // if its root has one of the two listed names.
                if (GunshipTarget && GunshipTarget.dead) {
                    SplashPosition = RootObject.transform.position;
                    return Yield(4, new UnityEngine.WaitForSeconds(0.25f));
                }
                // Any other child collider is ignored.
                if (RootObject.name != "roothandle" && RootObject.name != "gun_model") {
                    return false;
                }
                UnityEngine.Object.Instantiate(Water.smallSplash, RootObject.transform.position, UnityEngine.Quaternion.identity);
                UnityEngine.Object.Destroy(RootObject);
                return Finish();
            case 1:
                UnityEngine.Object.Instantiate(Water.bulletSplash, SplashPosition, UnityEngine.Quaternion.identity);
                return Sink();
            case 2:
                UnityEngine.Object.Instantiate(Water.bigSplash, SplashPosition, UnityEngine.Quaternion.identity);
                return Sink();
            case 3:
                UnityEngine.Object.Instantiate(Water.smallSplash, SplashPosition, UnityEngine.Quaternion.identity);
                return Sink();
            case 4:
                UnityEngine.Object.Instantiate(Water.hugeSplash, SplashPosition, UnityEngine.Quaternion.identity);
                UnityEngine.Object.Destroy(RootObject);
                return Finish();
            default:
                return false;
            }
        }

        /// <summary>
        /// A player is not destroyed here; the player's WaterDeath coroutine is started instead.
        /// </summary>
        private bool Sink() {
            if (Player) {
                Player.StartCoroutine_Auto(
                    Player.WaterDeath()
                );
            }
            else {
                // Null checks apply because the collider may already be gone after the splash
                // wait. A body with a rigidbody has the rigidbody's object destroyed instead of
                // the collider's object.
                if (Collider && Collider.rigidbody) {
                    UnityEngine.Object.Destroy(Collider.rigidbody.gameObject);
                }
                else {
                    if (Collider) {
                        UnityEngine.Object.Destroy(Collider.gameObject);
                    }
                }
            }
            return Finish();
        }

        /// <summary>
        /// Moves to the terminal state 5, so any later MoveNext returns false.
        /// </summary>
        private bool Finish() {
            Yield(5, null);
            return false;
        }
    }
}
