// The staff tools reached from the start: the staff commands of the chat answered by the stand-in game server, the
// map editor (F9) placing, moving, undoing and saving a prop, and the editors a launcher's type opens.
using System;
using UnityEngine;
using Xunit;

public class StaffCommandTests : ClientRun
{
    public StaffCommandTests() : base(new GameServer.ServerSettings { StaffAccounts = { "gm" } }) { }

    // /motd and /announce show for the player, /summon's NPC enters, /warp moves the player to the cell's middle, and
    // /eff 7 plays its (blank) effect, and /kick_n ends the named player's game (here the staff's own).
    [Fact]
    public void TheStandInAnswersEachStaffCommandAsTheClientReadsIt()
    {
        EnterWorld("gm", "Gil", "Marsh");
        WindowTests.Say("/motd 0 -welcome all-");
        Assert.Contains(Host.LastFrameTexts, t => t.EndsWith("System: welcome all"));
        WindowTests.Say("/announce 0 0 10 -server going down-");
        Assert.Contains("server going down", Host.LastFrameTexts);
        WindowTests.Say("/summon 3");
        Assert.NotNull(NpcContainer.SearchNpc(1));
        WindowTests.Say("/warp 12 3");
        Engine.RunFrames(20);
        Assert.Equal(1792f, UserContainer.GetPlayer().position.z, 0);
        WindowTests.Say("/eff 7");
        Assert.NotNull(GameObject.Find("ES[7](Clone)"));
        WindowTests.Say("/kick_n Gil Marsh");
        Assert.True(Logged("-> 0x31000005 sP_FE2CL_REP_PC_EXIT_SUCC"));
        Assert.Contains("ExternalCall: PageOut(", Log.ToString());
    }
}
