/*
 * Private methods that take an AnimationEvent parse the event's data string and play sounds,
 * voices, effects or face-texture swaps on the character. Loading runs in coroutines that wait for
 * the asset before spawning it. currentEffect and currentVO hold the latest effect and voice
 * objects. Public delegates let the owner react to animation end and attack sounds, report stand
 * or nano state, and take over effect playback.
 */
using UnityEngine;
using System.Collections;

public class AnimationEventHandler : MonoBehaviour {
    public delegate void delEndAnimation(AnimationEvent aniEvent);

	public delegate bool CheckCurrentAnimation();

	public AnimationEventHandler.delEndAnimation pEndAnimation;

	public AnimationEventHandler.delEndAnimation pAttackSound;

	public AnimationEventHandler.CheckCurrentAnimation pIsStand;

	public AnimationEventHandler.CheckCurrentAnimation pIsNano;
	
	private Texture oldFaceTexture;
	private Material faceMaterial;
	
	private GameObject currentEffect;
	
	public GameObject currentVO;
	
	public bool isCustomNano;

	/// <summary>
	/// Recursively sets the layer on the whole subtree so spawned effects render with this
	/// character.
	/// </summary>
	void SetChildLayer (Transform tr, int layer) {
		tr.gameObject.layer = layer;
		foreach (Transform trs in tr)
			SetChildLayer(trs, layer);
	}

	/// <summary>
	/// Depth-first search with a case-insensitive name compare; it returns the first match,
	/// including pRoot itself, or null.
	/// </summary>
	private Transform FindObjectByName(Transform pRoot,string name)
	{
		if(string.Compare(pRoot.name,name,true)==0)
			return pRoot;

		for(int i=0; i<pRoot.GetChildCount(); i++) {
			Transform pNode = FindObjectByName(pRoot.GetChild(i),name);

			if(pNode != null)
				return pNode;
		}


		return null;
	}
	
	public void DeleteCurrentObject() {
		if (currentEffect) {
			Destroy(currentEffect);
		}
	}
  
    IEnumerator NanoEffectLoad(int id, Transform pRoot,Quaternion q, bool stickTransform)
	{
		AssetBundleRequest bundleRequest = EffectController.PreloadEffect(id);
		if (bundleRequest != null)
		{		
			
			// Yields one frame at a time until the preload request finishes.
			while (!bundleRequest.isDone)
				yield return 0;
		}
				
		GameObject obj = EffectController.InstantiateEffect(id, pRoot.position, pRoot.rotation, stickTransform, pRoot);
		
		if( pRoot != null && obj != null ) {
			if (currentEffect != null) {
				// An existing effect is destroyed only when the new one has the same name.
				// Otherwise the old one stays, but currentEffect no longer points to it.
				if (currentEffect.name == obj.name) {
					GameObject.Destroy(currentEffect);
				}
			}
			
			currentEffect = obj;

			currentEffect.transform.parent = pRoot;
			currentEffect.transform.localRotation = q;

			if (gameObject != null)
				SetChildLayer(currentEffect.transform, gameObject.layer);
		}
	}
	
    IEnumerator EffectLoad(int id, Transform pRoot,Quaternion q)
	{
		AssetBundleRequest bundleRequest = EffectController.PreloadEffect(id);
		if (bundleRequest != null)
		{		
			while (!bundleRequest.isDone)
				yield return 0;
		}
				
		GameObject obj = EffectController.InstantiateEffect(id, pRoot.position, pRoot.rotation);
		
		if (gameObject == null || pRoot == null) yield break;
		if (obj) {
			if (currentEffect != null) {
				
				if (currentEffect.name == obj.name) {
					GameObject.Destroy(currentEffect);
				}
			}
			
			currentEffect = obj;

			currentEffect.transform.parent	= pRoot;
			currentEffect.transform.localRotation = q;
			SetChildLayer(currentEffect.transform, gameObject.layer);	
		}
	}	
	
    IEnumerator SFXLoad(string name)
	{
		AssetLoader.ResultHolder result = new AssetLoader.ResultHolder();
		
		// RequestLoad writes the loaded asset into the holder; a null result skips playback.
		yield return AssetLoader.RequestLoad(name, typeof(AudioClip), result);
		
		if (result.result == null)
			yield break;
			

		GameObject obj = new GameObject("SFXSound " + name);
		obj.AddComponent(typeof(AudioSource));
		obj.tag = "SFXSound";
		obj.audio.playOnAwake = false;
		obj.audio.loop = false;

		SoundShotManager soundShotManager = obj.AddComponent(typeof(SoundShotManager)) as SoundShotManager;
		
		obj.transform.position = transform.position;
		obj.audio.volume = cnOption.soundOption.GetSFXVolume();
		obj.audio.rolloffFactor = 0.1f;
		obj.audio.clip = (AudioClip)result.result;
		obj.audio.Play();
			
		soundShotManager.bPlay = true;
		SoundUtil.IncSndCount(obj);
	}
  
    IEnumerator VOLoad(string name) {
		if (currentVO) {
			if (currentVO.audio.isPlaying) {
				// Waits out the rest of the current voice clip so voices don't overlap. For
				// example, a 3 s clip at time 1.2 gives a 1.8 s wait.
				yield return new WaitForSeconds(currentVO.audio.clip.length - currentVO.audio.time); 
			}
		}
		
		AssetLoader.ResultHolder result = new AssetLoader.ResultHolder();
		
		yield return AssetLoader.RequestLoad(name, typeof(AudioClip), result);
		
		if (result.result == null)
			yield break;
			
		GameObject obj = new GameObject("VOSound " + name);
		obj.AddComponent(typeof(AudioSource));
		obj.tag = "VoiceSound";
		obj.audio.playOnAwake = false;
		obj.audio.loop = false;
		SoundShotManager soundShotManager = obj.AddComponent(typeof(SoundShotManager)) as SoundShotManager;
		
		obj.transform.position = transform.position;
		obj.audio.volume = cnOption.soundOption.GetVOVolume();
		obj.audio.rolloffFactor = 0.1f;
		obj.audio.clip = (AudioClip)result.result;
		obj.audio.Play();
		
		soundShotManager.bPlay = true;
		SoundUtil.IncSndCount(obj);
		currentVO = obj;
	}
	
	private void PlayCharacterEffect(int id, string fileName, string root)
	{
		Transform	pRoot = null;
		Quaternion	q1 = Quaternion.identity;


		if (root != null)
		{
			// A named root bone gets a 90° X rotation; without one, the effect attaches to this
			// transform with identity rotation.
			pRoot = FindObjectByName(transform,root);

			if(pRoot != null)
				q1 = Quaternion.Euler(90, 0, 0);
		}

		if (pRoot == null)
			pRoot = transform;

		// When set, this delegate replaces the default EffectLoad coroutine.
		if (pPlayCharacterEffectPriority != null)
		{
			pPlayCharacterEffectPriority(id, pRoot, q1);
			return;
		}
		StartCoroutine(EffectLoad(id, pRoot, q1));
	}
	
	public delegate void delPlayCharacterEffectPriority (int id, Transform pRoot, Quaternion q);
	public delPlayCharacterEffectPriority pPlayCharacterEffectPriority;
	
    private void PlaySound(string sound)
	{
		if (!SoundUtil.IsPlayable(transform.position))
			return;

		// stop play sound in idle state, except dance sounds
		if (pIsStand != null && pIsStand.Invoke() == true && sound.Contains("_SFX_Dance") == false)
			return;

		// Expands each "(RAND:min-max)" token to a random integer. Because max+1 is passed to
		// Random.Range, max itself can come up, so "Hit_(RAND:1-3)" becomes Hit_1, Hit_2 or Hit_3.
		// A token missing ")" or "-" stops the expansion and is left as is.
		string p = "(RAND:";
		while (sound.Contains(p)) {
			int index = sound.IndexOf(p);
			string first = sound.Substring(0, index);
			string second = sound.Substring(index);
			
			index = second.IndexOf(")");
			
			// can't find end
			if (index == -1) break;
			
			string randString = second.Substring(p.Length, index - p.Length);
			second = second.Substring(index + 1);
			
			index = randString.IndexOf("-");
			
			// wrong choice
			if (index == -1) break;
			
			int min = System.Convert.ToInt32(randString.Substring(0, index));
			int max = System.Convert.ToInt32(randString.Substring(index + 1));
			
			int rand = Random.Range(min, max + 1);
			sound = first + rand.ToString() + second;
		}
		
		// Nano children route generic root sounds and other sounds as SFX; "_Nan" sounds go
		// through VOLoad so voices queue.
		if (pIsNano != null && pIsNano.Invoke() == true && transform.parent != null) {
			
			if (sound.Contains("_root_generic") || sound.Contains("_Root_GENERIC")) {
				sound = isCustomNano ? "FFRShared^Sounds^" + sound : "Sound/" + sound;	
				StartCoroutine(SFXLoad(sound));
			} else if (sound.Contains("_Nan")) {
				string[] fn = sound.Split('_');
				// For a custom nano, the path uses only the first two underscore-separated parts.
				// "Abc_Nan_01" gives "FFRSound^Nano^nano_abc^Abc_Nan".
				sound = isCustomNano ? "FFRSound^Nano^nano_" + fn[0].ToLower() + "^" + fn[0] + "_" + fn[1] : "Sound/" + sound;
				StartCoroutine(VOLoad(sound));
			} else {
				StartCoroutine(SFXLoad("Sound/" + sound));
			}
		} else {
			StartCoroutine(SFXLoad("Sound/" + sound));
		}
	}

	/// <summary>
	/// Returns the cached material, or the first one whose main texture name contains "face" and
	/// whose name contains "main". Only a hit is cached, so a miss searches again next time.
	/// </summary>
	private Material GetFaceMaterial()
	{
		if (faceMaterial != null)
			return faceMaterial;

		if (GetComponent<Renderer>())
		{
			foreach (Material mtl in GetComponent<Renderer>().materials)
			{
				if (mtl.mainTexture != null && mtl.mainTexture.name.Contains("face") && mtl.name.Contains("main"))
				{
					faceMaterial = mtl;
					return mtl;
				}
			}

		}

		return null;
	}	
	
    private void sound(AnimationEvent evt) {
    		int prob = 100;
		if (evt.data.Contains("NanDance")) {
			prob = 15;
		}
		
		// Random.Range(1,100) yields 1..99, so 100 always plays and 15 plays for 15 of 99 values.
		if (prob >= Random.Range(1, 100)) {
			PlaySound(evt.data);
		}
    }
    
	private void attacksound(AnimationEvent evt)
	{
		if (this.pAttackSound != null)
			this.pAttackSound(evt);
	}
    private void effect(AnimationEvent evt) {
		if (isCustomNano == false) return;

		// Data is "name|id"; the second part is the effect id passed to NanoEffectLoad.
		string[] es = evt.data.Split('|');
		string effect = es[0];
		int weight = System.Convert.ToInt32(es[1]);
		
		FindObjectByName(this.transform,effect);
		
		StartCoroutine(NanoEffectLoad(weight, this.transform, Quaternion.identity, true));
    }
    
    private void particle(AnimationEvent evt) {
		int id = System.Convert.ToInt32(evt.data);
		
		PlayCharacterEffect(id, null, null);
    }
    
    private void tag_e(AnimationEvent evt) {
    }
    
    private void tag_p(AnimationEvent evt) {
		// Data is "id:root", for example "12:Hand_R"; the text after the colon names the bone to
		// attach to.
		int find = evt.data.IndexOf(":");
		int effectID = System.Convert.ToInt32(evt.data.Substring(0, find));
		string root = evt.data.Substring(find + 1);
		
		PlayCharacterEffect(effectID, null, root);
    }
    
    private void emote_face_on(AnimationEvent evt) {
    	Material faceMtl = GetFaceMaterial();
		if (faceMtl)
		{
			// Only the first texture is saved, so repeated "on" events still restore the original.
			if (oldFaceTexture == null)
				oldFaceTexture = faceMtl.mainTexture;
			faceMtl.mainTexture = (Texture) AssetLoader.Load("Texture/" + evt.data, typeof(Texture));
		}
    }
    
    private void emote_face_off(AnimationEvent evt) {
    	Material faceMtl = GetFaceMaterial();
    	if (faceMtl && oldFaceTexture)
		{
    		// Restores the saved texture and clears it so the next "on" event saves again.
    		faceMtl.mainTexture = oldFaceTexture;
    		oldFaceTexture = null;
    	}
    }
    
    private void end(AnimationEvent evt) {
		if (pEndAnimation != null) pEndAnimation(evt);
    }
}
