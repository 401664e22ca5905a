/*
 * Plain data holder pairing a MissionElement with its text, two Transforms and an icon Texture.
 */
using UnityEngine;

public class MissionText
{
	public MissionElement Mission;
	public string MissionString;
	public Transform pGiver;
	public Transform pTerminator;
	public Texture MissionIcon;
}
