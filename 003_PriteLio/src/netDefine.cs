using UnityEngine;

/*
 * Implements 
 * Network Model define Class
 */


public class netDefine
{
    
};

/// <summary>
/// Packet IDs of the client itself. VSvrFlag marks a packet that must reach the real server even
/// while the virtual server takes the others; no server packet type is 0.
/// </summary>
public static class PlayerPacket
{
	public enum ePacketID : uint
	{
		VSvrFlag = 0,
	}
}
