/*
 * Opens or closes one or two door parts by sliding them 4 units or turning them 90 degrees,
 * according to openType. Each frame, Update moves the inherited timer toward 1 while activated, or
 * toward 0 otherwise. UpdateDoor then places each part at its start pose plus the offset scaled by
 * timer. The component registers with its parent's EpSynchronizer on Awake and disables itself
 * when timer reaches either end.
 */
using UnityEngine;

public class EpDoorTrigger : EpTrigger
{
    public enum OpenType 
    {
		Closed,
		SlideLeft,				// left 오브젝트 -4
		SlideRight,				// left 오브젝트 4
		SlideUp,				// left 오브젝트 up 4
		SlideBottom,			// left 오브젝트 bottom 4
		SlideHorizontal,		// left 오브젝트 -4 right 오브젝트 4
		SlideVertical,			// left 오브젝트 up 4 right 오브젝트 bottom 4
		TurnFrontOne,			// 한개만 앞으로 문연다.
		TurnBackOne,			// 한개만 뒤로 문연다.
		TurnFrontDuel,			// 양쪽문 다 앞으로 문연다.
		TurnBackDuel			// 양쪽문 다 뒤로 문연다.
	}
    
    /// <summary>
    /// Local poses each part has at timer 0; the open offsets are added to these.
    /// </summary>
    public Vector3 leftObjectStartPosition = Vector3.zero;
    public Vector3 rightObjectStartPosition = Vector3.zero;
    
    public Vector3 leftObjectStartRotation = Vector3.zero;
    public Vector3 rightObjectStartRotation = Vector3.zero;
    
    public OpenType openType;
	
	public int leftOpenObjectIndex;
	public int rightOpenObjectIndex;

    public Transform leftObject;
    public Transform rightObject;

	void Update()
	{
		if (activated)
		{
			OpenDoor(Time.deltaTime);
		}
		else
		{
			CloseDoor(Time.deltaTime);
		}
	}
	
	/// <summary>
	/// At 50 frames of 0.02 s the door opens fully. It then clears firstStep and disables itself,
	/// which stops Update.
	/// </summary>
	public void OpenDoor(float fTime)
	{
		timer += fTime;
		
		// Clamping makes timer land exactly on 1, so the equality test below can succeed.
		timer = Mathf.Clamp01(timer);
		
		UpdateDoor();

		if (timer == 1)
		{
			firstStep = false;
			enabled = false;
		}
	}
	
	/// <summary>
	/// Mirror of OpenDoor: timer falls to 0, then the component disables itself.
	/// </summary>
	public void CloseDoor(float fTime)
	{
		timer -= fTime;
		
		timer = Mathf.Clamp01(timer);
		
		UpdateDoor();
		
		if (timer == 0)
		{
			firstStep = false;
			enabled = false;
		}
	}
	
	void Awake()
	{
		// The parent must carry an EpSynchronizer, since the GetComponent result is used without a
		// check.
		if (transform.parent)
		{
            (transform.parent.GetComponent(typeof(EpSynchronizer)) as EpSynchronizer).AddEpTrigger(this);
		}
	}
	
	void UpdateDoor()
	{
		// Once firstStep is false, the parts stay where they are.
		if (!firstStep)
			return;

		// Example: SlideLeft at timer 0.25 puts both parts 1 unit along −x from their start
		// positions.
		if (openType == OpenType.SlideLeft)
		{
			if (leftObject)
				leftObject.localPosition = leftObjectStartPosition + (new Vector3(-4, 0, 0)) * timer;
			if (rightObject)
				rightObject.localPosition = rightObjectStartPosition + (new Vector3(-4, 0, 0)) * timer;
		}
		if (openType == OpenType.SlideRight)
		{
			if (leftObject)
				leftObject.localPosition = leftObjectStartPosition + (new Vector3(4, 0, 0)) * timer;
			if (rightObject)
				rightObject.localPosition = rightObjectStartPosition + (new Vector3(4, 0, 0)) * timer;
		}
		if (openType == OpenType.SlideUp)
		{
			if (leftObject)
				leftObject.localPosition = leftObjectStartPosition + (new Vector3(0, 4, 0)) * timer;
			if (rightObject)
				rightObject.localPosition = rightObjectStartPosition + (new Vector3(0, 4, 0)) * timer;
		}
		if (openType == OpenType.SlideBottom)
		{
			if (leftObject)
				leftObject.localPosition = leftObjectStartPosition + (new Vector3(0, -4, 0)) * timer;
			if (rightObject)
				rightObject.localPosition = rightObjectStartPosition + (new Vector3(0, -4, 0)) * timer;
		}
		// Horizontal and Vertical move the two parts in opposite directions.
		if (openType == OpenType.SlideHorizontal)
		{
			if (leftObject)
				leftObject.localPosition = leftObjectStartPosition + (new Vector3(-4, 0, 0)) * timer;
			if (rightObject)
				rightObject.localPosition = rightObjectStartPosition + (new Vector3(4, 0, 0)) * timer;
		}
		if (openType == OpenType.SlideVertical)
		{
			if (leftObject)
				leftObject.localPosition = leftObjectStartPosition + (new Vector3(0, 4, 0)) * timer;
			if (rightObject)
				rightObject.localPosition = rightObjectStartPosition + (new Vector3(0, -4, 0)) * timer;
		}
		// Turn types rotate about local y by ±90 × timer. One turns both parts the same way, and
		// Duel turns them opposite ways.
		if (openType == OpenType.TurnFrontOne)
		{
			if (leftObject)
				leftObject.localRotation = Quaternion.Euler(leftObjectStartRotation + (new Vector3(0, 90 * (timer), 0)));
			if (rightObject)
				rightObject.localRotation = Quaternion.Euler(rightObjectStartRotation + (new Vector3(0, 90 * (timer), 0)));
		}
		if (openType == OpenType.TurnBackOne)
		{
			if (leftObject)
				leftObject.localRotation = Quaternion.Euler(leftObjectStartRotation + (new Vector3(0, -90 * (timer), 0)));
			if (rightObject)
				rightObject.localRotation = Quaternion.Euler(rightObjectStartRotation + (new Vector3(0, -90 * (timer), 0)));
		}
		if (openType == OpenType.TurnFrontDuel)
		{
			if (leftObject)
				leftObject.localRotation = Quaternion.Euler(leftObjectStartRotation + (new Vector3(0, 90 * (timer), 0)));
			if (rightObject)
				rightObject.localRotation = Quaternion.Euler(rightObjectStartRotation + (new Vector3(0, -90 * (timer), 0)));
		}
		if (openType == OpenType.TurnBackDuel)
		{
			if (leftObject)
				leftObject.localRotation = Quaternion.Euler(leftObjectStartRotation + (new Vector3(0, -90 * (timer), 0)));
			if (rightObject)
				rightObject.localRotation = Quaternion.Euler(rightObjectStartRotation + (new Vector3(0, 90 * (timer), 0)));
		}
	}
}
