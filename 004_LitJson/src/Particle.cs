/*
 * Reads one particle definition from a binary stream into plain fields and lists. The record holds
 * a 128-byte name, then counted runs of color, texture and animation keys, a texture property
 * block and a generation block. ImportUtilities copies each key or block byte-for-byte into a
 * sequential struct. Nothing marks field boundaries, so ReadParticle must read in exactly the
 * stream's order and consume each struct by its marshalled size. While reading, keys that share a
 * time collapse to one, blend types are clamped, rotations become degrees and vectors are remapped
 * into Unity's axes.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections;

public class Particle
{
	/// <summary>
	/// Color key at a point in time; five 4-byte floats, so Marshal.SizeOf gives 20 and that many
	/// bytes are read per key.
	/// </summary>
	public struct sMaterialKey
	{
		[MarshalAs(UnmanagedType.R4) ]public float r;
		[MarshalAs(UnmanagedType.R4) ]public float g;
		[MarshalAs(UnmanagedType.R4) ]public float b;
		[MarshalAs(UnmanagedType.R4) ]public float a;
		[MarshalAs(UnmanagedType.R4) ]public float time;
	};
	
	/// <summary>
	/// Texture offset and scale key; also 20 bytes per key in the stream.
	/// </summary>
	public struct sTextureKey
	{
		[MarshalAs(UnmanagedType.R4)] public float  posX;
		[MarshalAs(UnmanagedType.R4)] public float  posY;
		[MarshalAs(UnmanagedType.R4)] public float  scaleX;
		[MarshalAs(UnmanagedType.R4)] public float  scaleY;
		[MarshalAs(UnmanagedType.R4)] public float time;
	}
	
	/// <summary>
	/// UnmanagedType.Bool marshals as a 4-byte value and the name is a fixed 128-character buffer,
	/// so changing any attribute here changes how many bytes ReadParticle consumes.
	/// </summary>
	public struct sTextureProperty
	{
		[MarshalAs(UnmanagedType.I4)] public int 	blendOP;
		[MarshalAs(UnmanagedType.I4)] public int	srcBlendType;
		[MarshalAs(UnmanagedType.I4)] public int	destBlendType;
		[MarshalAs(UnmanagedType.Bool)] public bool uvScroll;	
		[MarshalAs(UnmanagedType.ByValTStr,SizeConst=128)] public string textureName;
	}
	
	/// <summary>
	/// Rotation and scale key, 16 bytes; rotation arrives in radians.
	/// </summary>
	public struct sAnimationKey
	{
        [MarshalAs(UnmanagedType.R4)] public float rotation;
		[MarshalAs(UnmanagedType.R4)] public float scaleX;
		[MarshalAs(UnmanagedType.R4)] public float scaleY;
		[MarshalAs(UnmanagedType.R4)] public float time;
	};
	
	/// <summary>
	/// Each Vector3 marshals as three floats, so the block is 72 bytes: 36 for the vectors and 36
	/// for the nine scalar fields.
	/// </summary>
	public struct sGenerateProperty
	{
		[MarshalAs(UnmanagedType.Struct)] public Vector3 initVelocity;				
		[MarshalAs(UnmanagedType.Struct)] public Vector3 gravityForce;					
		[MarshalAs(UnmanagedType.Struct)] public Vector3 plane;
		[MarshalAs(UnmanagedType.R4)] public float  randomPosition;						
		[MarshalAs(UnmanagedType.R4)] public float  randomAngle;							
		[MarshalAs(UnmanagedType.R4)] public float  randomVelocity;						
		[MarshalAs(UnmanagedType.R4)] public float  randomTime;							
		[MarshalAs(UnmanagedType.I4)] public int    genType;								
		[MarshalAs(UnmanagedType.I4)] public int    billboardType;							
        [MarshalAs(UnmanagedType.R4)] public float lifeTime;								
		[MarshalAs(UnmanagedType.I4)] public int    genPerSec;								
        [MarshalAs(UnmanagedType.I4)] public int NumPerGen;		
	}
	
	public int index;
	public string particleName;
	/// <summary>
	/// These counts hold the numbers read from the stream; after same-time keys are dropped the
	/// matching list can be shorter, so loop over the list's Count.
	/// </summary>
	public int materialKeyCount;
	public int textureKeyCount;
	public sTextureProperty textureProperty;
	public int animationKeyCount;
	public sGenerateProperty generateProperty;
	
	/// <summary>
	/// ArrayLists of boxed key structs in read order, except that a key replacing an earlier
	/// same-time key sits at the end.
	/// </summary>
	public ArrayList materialKeys = new ArrayList();
	public ArrayList textureKeys = new ArrayList();
	public ArrayList animationKeys = new ArrayList();
	
	public void ReadParticle(System.IO.BinaryReader binReader)
	{
		// The name is a fixed 128-byte field at the start of each particle record.
		byte[] binData = new byte[128];
		binReader.Read(binData,0,128);
		ImportUtilities.ConvertToString(binData,ref particleName,128);
		
		materialKeyCount = binReader.ReadInt32();
		for(int i = 0; i < materialKeyCount; ++i)
		{
			sMaterialKey key = new sMaterialKey();
			binData = ImportUtilities.ReadBinaryStream(binReader,Marshal.SizeOf(key));
			ImportUtilities.ConvertToType<sMaterialKey>(binData, ref key);

			// Scanning backwards lets RemoveAt work without skipping elements; any earlier key
			// with exactly the same time is dropped and the new one appended, so the last
			// duplicate wins. Example: times 0, 0.5, 0.5 leave two keys, the second 0.5 one.
			for(int j = materialKeys.Count - 1; j >= 0; --j)
			{
				if(((sMaterialKey)materialKeys[j]).time == key.time)
					materialKeys.RemoveAt(j);				
			}
			
			materialKeys.Add(key);
		}
		
		// The texture property block follows the color keys; its blend types are then clamped to
		// 1..10, the range of D3DBLEND's Zero (1) through Invdestcolor (10), so 0 becomes 1 and 11
		// becomes 10.
		binData = ImportUtilities.ReadBinaryStream(binReader,Marshal.SizeOf(textureProperty));
		ImportUtilities.ConvertToType<sTextureProperty>(binData,ref textureProperty);
		
		// RenderType에 설정되어 있는 Index가 Unity에는 없으므로, 
		// Index를 넘어가면 무조건 Index가 Min 한 값을 사용하도록 한다..
		textureProperty.srcBlendType = (int)Mathf.Clamp(textureProperty.srcBlendType,1,10);
		textureProperty.destBlendType = (int)Mathf.Clamp(textureProperty.destBlendType,1,10);

		
		textureKeyCount = binReader.ReadInt32();
		for(int i = 0; i < textureKeyCount; ++i)
		{
			sTextureKey key = new sTextureKey();
			binData = ImportUtilities.ReadBinaryStream(binReader,Marshal.SizeOf(key));
			ImportUtilities.ConvertToType<sTextureKey>(binData, ref key);

			for(int j = textureKeys.Count - 1; j >= 0; --j)
			{
				if(((sTextureKey)textureKeys[j]).time == key.time)
					textureKeys.RemoveAt(j);				
			}
			
			textureKeys.Add(key);			
		}
		
		animationKeyCount = binReader.ReadInt32();
		for(int i = 0; i < animationKeyCount; ++i)
		{
			sAnimationKey key = new sAnimationKey();
			binData = ImportUtilities.ReadBinaryStream(binReader,Marshal.SizeOf(key));
			ImportUtilities.ConvertToType<sAnimationKey>(binData, ref key);
			
			// Converted to degrees for Unity, e.g. 1.5708 becomes about 90.
			key.rotation *= Mathf.Rad2Deg;
			
			for(int j = animationKeys.Count - 1; j >= 0; --j)
            {
                    if (((sAnimationKey)animationKeys[j]).time == key.time)
                        animationKeys.RemoveAt(j);				
            }
			
			animationKeys.Add(key);			
		}
		
		generateProperty = new sGenerateProperty();
		binData = ImportUtilities.ReadBinaryStream(binReader,Marshal.SizeOf(generateProperty));

		ImportUtilities.ConvertToType<sGenerateProperty>(binData,ref generateProperty);
		
		// Source axes are remapped: velocity and gravity swap y and z and negate x, so (1, 2, 3)
		// becomes (-1, 3, 2); plane only swaps y and z, giving (1, 3, 2).
		generateProperty.initVelocity = new Vector3(-generateProperty.initVelocity.x,generateProperty.initVelocity.z,generateProperty.initVelocity.y);
		generateProperty.gravityForce = new Vector3(-generateProperty.gravityForce.x,generateProperty.gravityForce.z,generateProperty.gravityForce.y);
		generateProperty.plane = new Vector3(generateProperty.plane.x,generateProperty.plane.z,generateProperty.plane.y);
	}
}
