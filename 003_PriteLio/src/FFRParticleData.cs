using UnityEngine;

public class FFRParticleData
{
    public Vector3 position;
    public Vector3 velocity;
    public float lifetime;
    public float age;
    public float size;
    public Color color;
    public Vector3 rotation;
    public Vector3 angularVelocity;
    public int currentFrame;
    public float flipbookTimer;

    // Spiral emit: stored at spawn time so the axis stays fixed in world space
    public float	initialSpiralAngle;    // starting angle (radians) around the axis
    public Vector3  initialSpiralOffset;   // starting offset from emit position in axis plane

    // 궤적(Trail) 전용 필드
    public GameObject trailObject;  // 파티클에 붙은 Trail 게임오브젝트
    public FFRTrailSystem trail;    // 궤적 시스템 참조

    // Mesh emit: source triangle and barycentric coordinates
    public int		triIndex;
    public Vector3	baryCoords;
}
