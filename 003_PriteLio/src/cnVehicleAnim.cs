using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 탈것 애니메이션 — 이동 클립("stand1")을 반복 재생하고, 탑승 아바타가
/// 정지해 있으면 대기 시간이 지난 뒤 가끔 나머지 클립 중 하나를 한 번 재생한다.
/// </summary>
public class cnVehicleAnim : CnBehaviour
{
	private const string MOVE_ANIM = "stand1";    // 경주/비행 — 이동+라이딩 공용

	public float fIdleMinWait = 4f;               // 정지 후 재생 대기 하한
	public float fIdleMaxWait = 12f;              // 정지 후 재생 대기 상한
	public float fIdleChance = 0.7f;              // 대기 끝나면 재생("가끔") 비율
	public float fCrossFade = 0.25f;

	Animation anim;
	cnAvatarAnimation rider;      // 탑승 아바타 ani.CurMoveDir로 이동 여부 판별

	string moveName;              // MOVE_ANIM 이름케이스 그대로
	string[] idleNames;

	bool bInit;
	bool bInert;

	float fWait;                  // 다음 idle 재생 시도까지 남은 대기(초)
	float fIdleLeft;              // 현재 idle 클립 남은 시간(초), 0이면 이동 상태
	bool bMovePlaying;            // 이동 클립이 재생 중인지

	/// <summary>탑승 아바타 ani를 지정한다.</summary>
	public void SetRider(cnAvatarAnimation ani)
	{
		rider = ani;
	}

	public override void Update()
	{
		if (!bInit)
			Init();
		if (bInert || anim == null)
			return;

		float dt = Time.deltaTime;
		bool moving = IsMoving();

		// idle 클립 재생 중 — 이동 시작하면 즉시 전환, 끝나면 다음 idle 예약
		if (fIdleLeft > 0)
		{
			fIdleLeft -= dt;
			if (moving || fIdleLeft <= 0)
			{
				PlayMove();
				ScheduleNext();
			}
			return;
		}

		if (!bMovePlaying)
			PlayMove();

		if (moving)
		{
			// While the rider moves, the wait keeps being reset, so an idle clip can only start
			// after a full uninterrupted stop.
			ScheduleNext();
			return;
		}

		fWait -= dt;
		if (fWait > 0)
			return;

		// A failed chance roll starts a fresh wait instead of retrying on the next frame.
		if (idleNames.Length > 0 && Random.value <= fIdleChance)
			PlayIdle();
		else
			ScheduleNext();
	}

	void Init()
	{
		bInit = true;
		anim = GameObject != null ? GameObject.animation : null;
		if (anim == null)
		{
			bInert = true;
			return;
		}

		var idle = new List<string>();
		int count = 0;
		foreach (AnimationState st in anim)
		{
			count++;
			// The name match ignores case, but moveName keeps the clip's own casing so that
			// anim[moveName] and the wrap-mode check hit the exact state.
			if (string.Compare(st.name, MOVE_ANIM, true) == 0)
				moveName = st.name;
			else
				idle.Add(st.name);
		}
		// The vehicle needs the move clip plus at least one other clip. Otherwise it stays inert
		// and Update returns early on every later frame.
		if (count < 2 || moveName == null)
		{
			bInert = true;
			return;
		}
		foreach (AnimationState st in anim)
			st.wrapMode = (st.name == moveName) ? WrapMode.Loop : WrapMode.Once;
		idleNames = idle.ToArray();

		if (rider == null)
			rider = FindRider();

		// 기본 이동 클립으로 시작.
		anim.Play(moveName);
		bMovePlaying = true;
		fIdleLeft = 0f;
		ScheduleNext();

		Logger.LogWarning("cnVehicleAnim: " + count + " clips, ride=" + moveName + ", idle=" + idleNames.Length);
	}

	cnAvatarAnimation FindRider()
	{
		// The search starts at this transform itself and walks up the parents. The nearest
		// cnAvatarAnimation found becomes the rider.
		for (Transform t = Transform; t != null; t = t.parent)
		{
			var a = t.GetComponent(typeof(cnAvatarAnimation)) as cnAvatarAnimation;
			if (a != null)
				return a;
		}
		return null;
	}

	bool IsMoving()
	{
		return rider != null && rider.CurMoveDir != 0;
	}

	void PlayMove()
	{
		anim.CrossFade(moveName, fCrossFade);
		bMovePlaying = true;
		fIdleLeft = 0f;
	}

	void PlayIdle()
	{
		string idle = idleNames[Random.Range(0, idleNames.Length)];
		AnimationState st = anim[idle];
		if (st == null)
		{
			ScheduleNext();
			return;
		}
		st.time = 0f;
		anim.CrossFade(idle, fCrossFade);
		float spd = Mathf.Abs(st.speed);
		// A speed near zero is treated as 1 so the length is never divided by zero.
		float len = st.length / (spd > 0.01f ? spd : 1f);
		// The idle timer ends one crossfade early so the fade back overlaps the clip's tail. For
		// example, a 2 s clip at speed 0.5 lasts 4 s, minus 0.25 gives 3.75 s; the result is never
		// below 0.1 s.
		fIdleLeft = Mathf.Max(0.1f, len - fCrossFade);
		bMovePlaying = false;
	}

	void ScheduleNext()
	{
		fWait = Random.Range(fIdleMinWait, fIdleMaxWait);
	}
}
