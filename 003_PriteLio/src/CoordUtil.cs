/*
 * Converts positions between the server's integer coordinates and Unity vectors with y up. Server
 * coordinates are in hundredths of a unit with the vertical axis third, so each conversion scales
 * by 100 and swaps y and z. It also holds small angle, distance and string helpers.
 */
using UnityEngine;

public class CoordUtil
{
	public static void ServerToClient(ref int x, ref int y, ref int z, ref Vector3 kVec)
	{
		kVec.x = (float)x * 0.01f;
		kVec.y = (float)z * 0.01f;
		kVec.z = (float)y * 0.01f;
	}

	public static void ClientToServer(ref int x, ref int y, ref int z, ref Vector3 kVec)
	{
		// The cast truncates toward zero, so 1.5 becomes 150 and -0.015 becomes -1, and anything
		// finer than a hundredth is lost.
		x = (int)(kVec.x * 100f);
		y = (int)(kVec.z * 100f);
		z = (int)(kVec.y * 100f);
	}

	public static void ServerToClientF(ref float x, ref float y, ref float z, ref Vector3 kVec)
	{
		kVec.x = x;
		kVec.y = z;
		kVec.z = y;
	}

	public static void ClientToServerF(ref float x, ref float y, ref float z, ref Vector3 kVec)
	{
		x = kVec.x;
		y = kVec.z;
		z = kVec.y;
	}

	public static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360f)
		{
			angle += 360f;
		}
		if (angle > 360f)
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}

	public static float DegreeToRad(int iAngle)
	{
		return (float)iAngle * 3.14f / 180f;
	}

	public static float Distance_SToC(int iDist)
	{
		return (float)iDist * 0.01f;
	}

	public static string StringSplit(string source, char cha = '\n')
	{
		string[] array = source.Split(cha);
		string text = "";
		string[] array2 = array;
		foreach (string text2 in array2)
		{
			text += text2;
		}
		return text;
	}
}
