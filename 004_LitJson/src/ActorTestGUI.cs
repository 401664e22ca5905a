/*
 * Builds a three-column grid of generated actors at start and starts each one on a random looping
 * clip. OnGUI then draws buttons that step the generator's face, head, shirt, pants and shoes
 * indices or set its sex, plus shape and height sliders and a scrollable list of clips. Any button
 * change destroys the actor in `actor` and regenerates it. `actor` always holds the most recently
 * generated actor, so the sliders and the clip list affect only that one.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(ActorGenerator))]
public class ActorTestGUI:MonoBehaviour
{
	private int numActors = 20;
	private GameObject actor;
	private ActorGenerator generator;
	private XdtTableScript tables;
	private Vector2 scrollPos;

	void Start()
	{
		generator = (ActorGenerator)GetComponent(typeof(ActorGenerator));
		tables = generator.tables;

		for (int i=0; i<this.numActors; ++i)
		{
			// Generate is called twice: first with null, then again with that result after its
			// wrap mode is set to Loop.
			actor = generator.Generate(null);
			actor.animation.wrapMode = WrapMode.Loop;
			actor = generator.Generate(actor);
			// i%3 picks the x offset -1, 0 or 1 and i/3 moves each row back along -z. For example,
			// i=7 gives x offset 0 and z offset -2.
			actor.transform.position += Vector3.right * (-1 + (i%3)) - Vector3.forward * (i/3);

			int randAni = UnityEngine.Random.Range(0, actor.animation.GetClipCount());
			// Plays the default clip first, so the actor still animates if the loop below plays
			// nothing.
			actor.animation.Play();
			int count = 0;
			foreach (AnimationState animation in this.actor.animation)
			{
				if (count == randAni)
				{
					// When the chosen state's name contains "upper", randAni is bumped so the next
					// state is tried instead. If the last state is an "upper" one, no named clip
					// is played.
					if (animation.name.Contains("upper"))
					{
						randAni++;
					}
					else
					{
						actor.animation.Play(animation.name);
					}
				}

				count++;
			}
		}
	}

	void OnGUI()
	{
		bool rebuild = false;

		if (GUI.Button(new Rect(10, 10, 100, 20), "Face +"))
		{
			generator.face++;
			// Indices wrap inside the table. "+" goes back to 2 once it reaches Length; for
			// example, with Length 10, 9 becomes 10 and then 2. "-" below 2 jumps to Length-2 (8
			// in that example).
			if (generator.face >= tables.m_pFaceItemTable.m_pItemMeshData.Length) generator.face = 2;
			rebuild = true;
		}

		if (GUI.Button(new Rect(10, 40, 100, 20), "Face -"))
		{
			generator.face--;
			if (generator.face < 2) generator.face = tables.m_pFaceItemTable.m_pItemMeshData.Length - 2;
			rebuild = true;
		}

		if (GUI.Button(new Rect(10, 70, 100, 20), "Head +"))
		{
			generator.head++;
			if (generator.head >= tables.m_pHeadItemTable.m_pItemMeshData.Length) generator.head = 2;
			rebuild = true;
		}

		if (GUI.Button(new Rect(10, 100, 100, 20), "Head -"))
		{
			generator.head--;
			if (generator.head < 2) generator.head = tables.m_pHeadItemTable.m_pItemMeshData.Length - 2;
			rebuild = true;
		}

		if (GUI.Button(new Rect(10, 130, 100, 20), "Shirt +"))
		{
			generator.shirt++;
			if (generator.shirt >= tables.m_pShirtsItemTable.m_pItemMeshData.Length) generator.shirt = 2;
			rebuild = true;
		}

		if (GUI.Button(new Rect(10, 160, 100, 20), "Shirt -"))
		{
			generator.shirt--;
			if (generator.shirt < 2) generator.shirt = tables.m_pShirtsItemTable.m_pItemMeshData.Length - 2;
			rebuild = true;
		}

		if (GUI.Button(new Rect(10, 190, 100, 20), "Pants +"))
		{
			generator.pants++;
			if (generator.pants >= tables.m_pPantsItemTable.m_pItemMeshData.Length) generator.pants = 2;
			rebuild = true;
		}

		if (GUI.Button(new Rect(10, 220, 100, 20), "Pants -"))
		{
			generator.pants--;
			if (generator.pants < 2) generator.pants = tables.m_pPantsItemTable.m_pItemMeshData.Length - 2;
			rebuild = true;
		}

		if (GUI.Button(new Rect(10, 250, 100, 20), "Shoes +"))
		{
			generator.shoes++;
			if (generator.shoes >= tables.m_pShoesItemTable.m_pItemMeshData.Length) generator.shoes = 2;
			rebuild = true;
		}

		if (GUI.Button(new Rect(10, 280, 100, 20), "Shoes -"))
		{
			generator.shoes--;
			if (generator.shoes < 2) generator.shoes = tables.m_pShoesItemTable.m_pItemMeshData.Length - 2;
			rebuild = true;
		}

		if (GUI.Button(new Rect(10, 310, 100, 20), "Girl"))
		{
			generator.sex = ActorGenerator.Sex.Female;
			rebuild = true;
		}
		
		if (GUI.Button(new Rect(10, 330, 100, 20), "Boy"))
		{
			generator.sex = ActorGenerator.Sex.Male;
			rebuild = true;
		}

		ActorSkinCombiner skinCombiner = (ActorSkinCombiner)actor.GetComponent(typeof(ActorSkinCombiner));

		Rect rectShape = new Rect(10, 360, 100, 20);
		skinCombiner.shape = GUI.HorizontalSlider(rectShape, skinCombiner.shape, 0.0f, 1.0f);

		Rect rectHeight = new Rect(10, 390, 100, 20);
		// The range is given as 1 to 0, so the left end of this slider is 1.
		skinCombiner.height = GUI.HorizontalSlider(rectHeight, skinCombiner.height, 1.0f, 0.0f);
	
		// Copying the slider values into the generator lets regenerated actors keep them.
		generator.shape = skinCombiner.shape;
		generator.height = skinCombiner.height;
		
		if (this.actor.animation)
		{
			int idx=0;
			Rect rectAniView = new Rect (Screen.width-200, 10, 180, 400);
			Vector2 vRetScrPos = scrollPos;
			// The content height is fixed at 2500, which at 20 px per button holds 125 clip
			// buttons.
			Rect rectScroll = new Rect(0, 0, 160, 2500);

			scrollPos = GUI.BeginScrollView (rectAniView, vRetScrPos, rectScroll);

			// Draw animation list
			foreach (AnimationState state in this.actor.animation)
			{
				if (GUI.Button(new Rect(0, (idx++) * 20, 160, 20), state.name))
				{
					this.actor.animation.Play(state.name);
				}
			}

			GUI.EndScrollView();
		}

		// Regeneration happens after drawing, so this frame's sliders and clip list used the old
		// actor.
		if (rebuild)
		{
			GameObject.Destroy(this.actor);

			actor = generator.Generate(null);
			actor.animation.wrapMode = WrapMode.Loop;
			actor = generator.Generate(actor);
		}
	}
}
