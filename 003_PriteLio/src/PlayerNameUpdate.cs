/*
 * Holds inspector settings: a camera, cycle parameters and a team-name flag.
 */
using UnityEngine;

public class PlayerNameUpdate : MonoBehaviour
{
	public Camera cameraMain;
	public CycleParameters cycleParameters;
	public bool isTeamName = false;
}
