/*
 * Turns a skill number into a dash for the avatar. Start caches the movement, animation and attack
 * components on the same GameObject, and CallSkill reads and drives them. For each of skills 1 to
 * 4, CallSkill records the current skill and fills a launcher request with a speed, an angle, a
 * point ahead of the avatar and the avatar's own position, both in server coordinates. It then
 * switches movement to skill mode and plays the matching dash. Skills 3 and 4 also start a skill
 * attack first.
 */
using UnityEngine;

public class cnAvatarSkill : MonoBehaviour
{
	public const int Max_Skill = 32;
    /// <summary>
    /// One float per slot, Max_Skill (32) of them, all starting at zero.
    /// </summary>
    private float[] SkillCoolTime = new float[Max_Skill];
    private int iCurSkill;
    private int iNextSkill;

    public int CurSkill
    {
        get { return this.iCurSkill; }
        // Writes the field with no range check, so OnGUI and CallSkill's cases see whatever value
        // is set here.
        set { this.iCurSkill = value; }
    }

    cnAvatarThirdPersonMove move;
    cnAvatarAnimation ani;
    cnAvatarAttack att;

    /// <summary>
    /// CallSkill needs all three components on this GameObject; a missing one leaves its field null
    /// and CallSkill fails when it reaches it.
    /// </summary>
    public void Start()
    {
        ani = (cnAvatarAnimation)GetComponent(typeof(cnAvatarAnimation));
        move = (cnAvatarThirdPersonMove)GetComponent(typeof(cnAvatarThirdPersonMove));
        att = (cnAvatarAttack)GetComponent(typeof(cnAvatarAttack));
    }

    public void SetAvatar(Transform t)
    {
    }

    private void OnGUI()
    {
        // Only skills 1 and 3 build a rectangle covering the whole screen; other values leave
        // OnGUI doing nothing.
        if (iCurSkill == 1 || iCurSkill == 3)
        {
            Rect myRect = new Rect(0.0f, 0.0f, Screen.width, Screen.height );
        }
    }

    private void CallSkill(int iSkill)
    {
        Logger.Log("CallSkill " + iSkill);

        // Numbers outside 1 to 4 match no case, so only the log line runs and iCurSkill keeps its
        // old value.
        switch (iSkill)
        {
            case 1:
                iCurSkill = 1;

                sP_CL2FE_REQ_PC_LAUNCHER launcher;

                launcher = new sP_CL2FE_REQ_PC_LAUNCHER();

                launcher.iSpeed = 2000;

                //target direction
                launcher.iAngle = (int)move.fCurAngle - 180;

                Vector3 destVel = Vector3.zero;
                destVel.z = 1.0f;
                destVel = transform.TransformDirection(destVel);
                // Local forward is turned into world space and scaled by speed / 100, so a speed
                // of 2000 puts the point 20 units ahead; in case 3, 1000 gives 10 units.
                Vector3 pos = transform.position + destVel * (launcher.iSpeed / 100.0f);

                CoordUtil.ClientToServer(ref launcher.iVX, ref launcher.iVY, ref launcher.iVZ, ref pos);

                // The position is copied into a local because a property such as
                // transform.position cannot be passed by ref.
                Vector3 tpos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                Vector3 Normal = new Vector3(0, 0, 0);
                CoordUtil.ClientToServer(ref launcher.iX, ref launcher.iY, ref launcher.iZ, ref tpos);
                // For skill 1 this gives 40001; case 3 adds 60000 instead, and cases 2 and 4 use
                // the bare skill number.
                launcher.iCliTime = (ulong)iSkill + 40000;

                move.SetMoveType(cnAvatarStatus.MoveType.Skill);

                ani.AvatarDash(1);

                break;
            case 2:
                iCurSkill = 2;
                
                sP_CL2FE_REQ_PC_LAUNCHER launcher2;

                launcher2 = new sP_CL2FE_REQ_PC_LAUNCHER();

                launcher2.iSpeed = 0;

                //character direction
                launcher2.iAngle = (int)move.fCurAngle - 180;

                Vector3 destVel2 = Vector3.zero;
                destVel2.z = 1.0f;
                destVel2 = transform.TransformDirection(destVel2);
                // With a speed of 0 the point ahead is the avatar's own position, so both
                // coordinate sets match.
                Vector3 pos2 = transform.position + destVel2 * (launcher2.iSpeed / 100.0f);

                CoordUtil.ClientToServer(ref launcher2.iVX, ref launcher2.iVY, ref launcher2.iVZ, ref pos2);

                Vector3 tpos2 = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                Vector3 Normal2 = new Vector3(0, 0, 0);
                CoordUtil.ClientToServer(ref launcher2.iX, ref launcher2.iY, ref launcher2.iZ, ref tpos2);
                launcher2.iCliTime = (ulong)iSkill;

                move.SetMoveType(cnAvatarStatus.MoveType.Skill);

                ani.AvatarDash(2);

                break;
            case 3:
                
                iCurSkill = 3;


                // The attack runs before the request is built, and it receives the skill number
                // just stored in iCurSkill.
                att.UserSkillAttack(iCurSkill);

                
                sP_CL2FE_REQ_PC_LAUNCHER launcher3;

                launcher3 = new sP_CL2FE_REQ_PC_LAUNCHER();

                launcher3.iSpeed = 1000;

                //target direction
                launcher3.iAngle = (int)move.fCurAngle - 180;

                Vector3 destVel3 = Vector3.zero;
                destVel3.z = 1.0f;
                destVel3 = transform.TransformDirection(destVel3);
                Vector3 pos3 = transform.position + destVel3 * (launcher3.iSpeed / 100.0f);

                CoordUtil.ClientToServer(ref launcher3.iVX, ref launcher3.iVY, ref launcher3.iVZ, ref pos3);
                Vector3 tpos3 = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                Vector3 Normal3 = new Vector3(0, 0, 0);
                CoordUtil.ClientToServer(ref launcher3.iX, ref launcher3.iY, ref launcher3.iZ, ref tpos3);
                launcher3.iCliTime = (ulong)iSkill + 60000;

                move.SetMoveType(cnAvatarStatus.MoveType.Skill);

                ani.AvatarDash(3);

                break;
            case 4:
                iCurSkill = 4;


                att.UserSkillAttack(iCurSkill);

                sP_CL2FE_REQ_PC_LAUNCHER launcher4;

                launcher4 = new sP_CL2FE_REQ_PC_LAUNCHER();

                launcher4.iSpeed = 0;

                //character direction
                launcher4.iAngle = (int)move.fCurAngle - 180;

                Vector3 destVel4 = Vector3.zero;
                destVel4.z = 1.0f;
                destVel4 = transform.TransformDirection(destVel4);
                Vector3 pos4 = transform.position + destVel4 * (launcher4.iSpeed / 100.0f);

                CoordUtil.ClientToServer(ref launcher4.iVX, ref launcher4.iVY, ref launcher4.iVZ, ref pos4);

                Vector3 tpos4 = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                Vector3 Normal4 = new Vector3(0, 0, 0);
                CoordUtil.ClientToServer(ref launcher4.iX, ref launcher4.iY, ref launcher4.iZ, ref tpos4);
                launcher4.iCliTime = (ulong)iSkill;

                move.SetMoveType(cnAvatarStatus.MoveType.Skill);

                ani.AvatarDash(4);
                break;
        }

    }

    public void ForceUpdate()
    {
        
    }
}
