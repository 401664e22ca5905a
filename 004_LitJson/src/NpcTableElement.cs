using UnityEngine;

/// <summary>
/// One serialized NPC row. NpcTableScript hands these out by array position through GetAt.
/// </summary>
[System.Serializable]
public class NpcTableElement: BaseTableElement 
{
    public int m_iNpcNumber;

    public int m_iDifficulty;   // monster grade 몬스터 등급
	public int m_iNpcName;
	public int m_iComment;

    public int m_iTeam;         // DEFAULT / CREEP / AKA / RED
    public int m_iNpcLevel;
    public int m_iNpcType;      // Normal / Sub_Leader / Leader
    public int m_iHNpc;         // 그룹내 행동 규칙 No / Solo(0) / Friend_Boss / Area_Boss
                                // Monster_Group_Table 참고 
    public int m_iHNpcNum;      // 그룹내 몬스터 랜덤 수(항상 출력되는 마릿수도 포함).
    public int m_iNpcStyle;     // WALK / FLY / CRAWL / SWIM
    public int m_iAiType;       // AI 타입.

    public int m_iHP;

	public int   m_iHPRegen;    // 초당 hp 재생량  [current Not Used]

	public int m_iDropType;     // 사용되지 않는 데이터 (17.09.20 기준)
	public int m_iRegenTime;    // 인스턴스 id 조건(17.09.20 기준) : 
                                // 3001~3037, 3101~3137, 3201~3237, 3301~3337, 3401~3437, 
                                // 3501~3537, 3601~3637, 3701~3737, 4101~4137, 4201~4237, 
                                // 4301~4337, 4401~4437
	public int m_iHeight;       // NPC Scale Height
	public int m_iRadius;       // NPC Scale Hitbox Radius XZ
	/// <summary>
	/// This is the only float among the size fields; m_iHeight and m_iRadius are ints.
	/// </summary>
	public float m_fScale;       // 17.09.20 기준 사용되지 않은 데이터

    public int m_iPower;        // 공격력 
	public int m_iAccuracy;     // 명중 
	public int m_iProtection;   // 방어력
    public int m_iDodge;        // 회피 }
	public int m_iRunSpeed;     // 이동(달리기) 속도 / 클라를 믿지 말기 위해 서버에서 NPC에 갖고 있다.
	public int m_iSwimSpeed;    // 이동(수영) 속도
	public int m_iJumpHeight;   // 만으로 끝나는 점프 높이
	public int m_iJumpDistance; // 초기 점프 후 목표 지점까지 도달 속도.[5s로 끝나는 데이터. 사용되지 않는 데이터 (17.09.20 기준) ]
	
                                // NPC AI관련 거리 정보. 17.09.20 기준으로 필드 값에 해당하는 정보가 들어가지 않음.
	public int m_iSightRange;   // 필드에서 NPC가 나를 인지하는 범위.
	public int m_iIdleRange;    // 이동 가능한 최대 거리(기본 정보만 사용중 [ 17.09.20 기준 ])
	public int m_iCombatRange;  // 인지 범위에서 본진으로 돌아가는 거리(기본 정보만 사용중 [ 17.09.20 기준 ])
	public int m_iAtkRange;     // 공격 거리(관련 정보 사용 [ 17.09.20 기준 ])
	public int m_iAtkAngle;     // 부채꼴 타입 스킬 범위(관련 정보 사용 [ 17.09.20 기준 ])
	/// <summary>
	/// The value is in milliseconds. 1000 means one attack per second and 2000 means one every two
	/// seconds.
	/// </summary>
	public int m_iAtkRate;      // 공속(spell delivery rate) [ mili-sec 사용 ]
                                // 17.09.20 기준 대부분의 몬스터 1000 / 2000 에 해당하는 값.

	public int m_iEffectArea;   // 스킬 영역 관련 데이터 사용되지 않는 데이터 (17.09.20 기준)
	public int m_iTargetMode;   // 단일 스킬에 대한 타겟 설정 데이터
								// 다중 스킬을 가진 NPC 에 대한 타겟 설정 데이터 (17.09.20 기준 사용하는 타겟모드는 2개)
	public int m_iTargetNumber; // 17.09.20 기준 사용되지 않은 데이터

	public int m_iInitalTime;   // 초기 스킬 사용 지연 시간 (17.09.20 기준 사용되지 않은 데이터)
	public int m_iDeliverTime;  // 스킬 시전 곡선 시간 [ 사용되지 않는 데이터 (17.09.20 기준) ]
	public int m_iDelayTime;    // 스킬 대기 시간 [ 사용되지 않는 데이터 (17.09.20 기준) ]
	public int m_iDurationTime; // 스킬 지속 시간 [ 사용되지 않는 데이터 (17.09.20 기준) ]

    public int m_iMegaType;     // Mega NPC 재생에 필요한 물품 데이터
    /// <summary>
    /// This is a probability code, not a percent. Code 3 is 90% and code 4 is 30%, so a larger code
    /// does not mean a higher chance.
    /// </summary>
    public int m_iMegaTypeProb; // All Monster / Mega Traits Item : 0 모든 몬스터가 아이템 재생
                                //  / 1 - 2 % / 2 - 15 % / 3 - 90 % / 4 - 30 %
    public int m_iCorruptionType;   // 오염체 재생에 필요한 물품 데이터 
    /// <summary>
    /// This uses the same code table as m_iMegaTypeProb: 0 means every monster, and 1 to 4 map to
    /// 2%, 15%, 90% and 30%.
    /// </summary>
    public int m_iCorruptionTypeProb;   // All Monster / Corruption Traits Item : 0 모든 몬스터가 아이템 재생 
                                //  / 1 - 2 % / 2 - 15 % / 3 - 90 % / 4 - 30 %

									// 17.09.20 기준 사용되지 않는 데이터
    public int m_iActiveSkill1; // 액티브 스킬 1 중 한가지 ? [current not used]. ID 테이블은 UCPSkillTable.i 에 기록됨
	// 17.09.20 기준 사용되지 않는 데이터
	public int m_iActiveSkill1Prob; // 액티브 스킬 1 발동 확률 [current not used]

									// 17.09.20 기준 사용되지 않는 데이터
    public int m_iActiveSkill2; // 액티브 스킬 2 중 한가지 ? [current not used]. ID 테이블은 UCPSkillTable.i 에 기록됨
	// 17.09.20 기준 사용되지 않는 데이터
	public int m_iActiveSkill2Prob; // 액티브 스킬 2 발동 확률 [current not used]

									// 17.09.20 기준 사용되지 않는 데이터
    public int m_iActiveSkill3; // 액티브 스킬 3 중 한가지 ? [current not used]. ID 테이블은 UCPSkillTable.i 에 기록됨
	// 17.09.20 기준 사용되지 않는 데이터
	public int m_iActiveSkill3Prob; // 액티브 스킬 3 발동 확률 [current not used]

                                    // 17.09.20 기준 사용되지 않는 데이터
    public int m_iSupportSkill; // 발동형 스킬. 복제 시 사용 [current not used]. ID 테이블은 UCPSkillTable.i 에 기록됨

                                // 17.09.20 기준 사용되지 않는 데이터
    public int m_iPassiveBuff;  // 버프 [current not used]. ID 테이블은 이펙트(UCPEffectTable.i) 에 기록됨

                                //...appearance  [ mesh texture effect sound ]
    public int m_iNeck;         // neck -> it refers to -> withFile[ NPC Attachment Table.i ] in deNeedle
                                // 그림자 매쉬 아니면 중복 사용 거치고 그 외 사용중.
                                // 데이터 복제 후 연결하지 않고 사용하는 것들도 있음. (17.09.20 기준 랜덤 배럴 버섯 등.)
	public int m_iMesh;         // A table of NPC mesh data. withFile[ Mesh Name Table.i ] in deNeedle
	public int m_iTexture;      // Texture Name Table
	public int m_iTexture2;     // Texture Name Table2 17.09.20 기준 사용되지 않는 데이터
    public int m_iIcon1;        // Unimplemented (17.09.20 기준)
    public int m_iEffect;       // Effect
    public int m_iSound;
    public float m_fAnimationSpeed;

    //..new features..
    public int m_iWalkSpeed; // 일반 속도일 경우 walking
    public float m_fWalkAnimationSpeed;
    public float m_fRunAnimationSpeed;
    public int m_iMapIcon;

    //...tuning
    public int m_iLegStyle; // 0 - fly / 1 - walk / 2 - sit
    public int m_iBarkerType; // 0 - bark only / 1 - message only / 2 - general

	//...skill animation
	public int m_iMegaAni; //skill number = animation(0~8)
	public int m_iActiveSkill1Ani;
	public int m_iActiveSkill2Ani;
	public int m_iSupportSkillAni;

    //...Shout
    public int m_iMegaString;
    public int m_iCorruptionString;
    public int m_iActiveSkill1String;
    public int m_iActiveSkill2String;
    public int m_iSupportSkillString;

    public int m_iBarkerNumber;

    public int m_iServiceNumber;
}
