/*
 * Reads one effect definition from a binary stream. The data is an optional 128-byte name, a float
 * length, an optional 128-byte model file name, then a counted list of particle keys. Each
 * particle key holds a 128-byte name and a counted array of fixed-size timed keys copied straight
 * from bytes into sScriptKey. iVersion decides which optional names are present, so it must match
 * the data being read.
 */
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public class EffectScript
{
    public int index = 0;
    public string effectName;
    public string nifFileName;
    public float maxTimer = 0.0f;
    public int particleKeyCount = 0;

    public class ParticleKey
    {
        public struct sScriptKey
        {
            /// <summary>
            /// These attributes fix the layout that Marshal.SizeOf measures: a float, three floats
            /// and an int, so 20 bytes per key.
            /// </summary>
            [MarshalAs(UnmanagedType.R4)]
            public float time;

            [MarshalAs(UnmanagedType.Struct)]
            public Vector3 translate;

            [MarshalAs(UnmanagedType.I4)]
            public int genType;
        }

        public string m_strParticleName;
        public int scriptKeyCount = 0;
        public sScriptKey[] scriptKeys;

        public void ReadParticleKey(BinaryReader binReader)
        {
            byte[] buffer = new byte[128];

            binReader.Read(buffer, 0, 128);
            ImportUtilities.ConvertToString(buffer, ref m_strParticleName, 128);

            scriptKeyCount = binReader.ReadInt32();
            scriptKeys = new sScriptKey[scriptKeyCount];
            for (int i = 0; i < scriptKeyCount; ++i)
            {
                sScriptKey readKey = new sScriptKey();

                buffer = ImportUtilities.ReadBinaryStream(binReader, Marshal.SizeOf(readKey));
                ImportUtilities.ConvertToType<sScriptKey>(buffer, ref readKey);

                // Swaps y and z; for example, (1, 2, 3) in the file becomes (1, 3, 2).
                readKey.translate = new Vector3(readKey.translate.x, readKey.translate.z, readKey.translate.y);		// 좌표계 보정

                scriptKeys[i] = readKey;
            }
        }
    }

    public ParticleKey[] particleKeys;

    public void ReadEffect(BinaryReader binReader, int iVersion)
    {
        
        byte[] buffer = new byte[128];
        // Version 3 adds the effect name and version 2 the model name, so version 1 data starts
        // directly with maxTimer.
        if (iVersion >= 3)
        {
            binReader.Read(buffer, 0, 128);
            ImportUtilities.ConvertToString(buffer, ref effectName, 128);
        }
        maxTimer = binReader.ReadSingle();
        if (iVersion >= 2)
        {
            binReader.Read(buffer, 0, 128);
            ImportUtilities.ConvertToString(buffer, ref nifFileName, 128);
        }
        particleKeyCount = binReader.ReadInt32();
        particleKeys = new ParticleKey[particleKeyCount];
        
        for (int i = 0; i < particleKeyCount; ++i)
        {
            ParticleKey readKey = new ParticleKey();

            readKey.ReadParticleKey(binReader);

            particleKeys[i] = readKey;
        }
    }
}
