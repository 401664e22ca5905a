/*
 * Single-argument bundles for Patcher's recursive coroutines. Each one pairs the installed root
 * with a patch or MD5 root and a subfolder path that is relative to both.
 */
using UnityEngine;
using System.Security.Cryptography;

struct PatchFilesDirs
{
public string oldRoot;
public string patchRoot;
public string subDir;
	
	public PatchFilesDirs(string oldRoot, string patchRoot, string subDir)
	{
		this.oldRoot = oldRoot;
		this.patchRoot = patchRoot;
		this.subDir = subDir;
	}
}

struct VerifyFilesDirs
{
public string oldRoot;
public string md5Root;
public string subDir;
	
	public VerifyFilesDirs(string oldRoot, string md5Root, string subDir)
	{
		this.oldRoot = oldRoot;
		this.md5Root = md5Root;
		this.subDir = subDir;
	}
}
