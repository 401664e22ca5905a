 /*
  * Computes a file's MD5 hash as a lowercase hex string and checks a file against a saved hash.
  * One hash object is created lazily and shared by every call.
  */
 using System;
 using System.IO;
 using System.Security.Cryptography;
 using System.Text;
 using UnityEngine;
 
public class MD5Hasher
{
    static MD5 _md5;
    
    static MD5 md5
    {
        get
        {
            if (_md5 == null)
            {
                _md5 = new MD5CryptoServiceProvider();
            }
            return _md5;
        }
    }
    
    public static string Compute(string filename)
    {
        byte[] md5Results;
        using(FileStream fileStream = new FileStream(filename, FileMode.Open))
        {
            md5Results = md5.ComputeHash(fileStream);
        }

        StringBuilder resultString = new StringBuilder();
        foreach(byte b in md5Results)
        {
            // "x2" gives two lowercase hex digits per byte, so the 16-byte digest becomes 32
            // characters.
            resultString.Append(b.ToString("x2")); // hex format
        }
      
        return resultString.ToString();
    }
    
    public static bool Verify(string inputFile, string md5File)
    {
            string hash;
			using(StreamReader sr = new StreamReader(md5File))
			{
				// The whole file is read with no trimming, so it must hold only the hex digits, as
				// SaveMD5 writes them.
				hash = sr.ReadToEnd();
			}
        
            string inputFileHash = Compute(inputFile);
        
            // An ordinal, case-insensitive comparison lets stored hashes in upper case still
            // match.
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;
            return comparer.Compare(inputFileHash, hash) == 0;
    }
}
