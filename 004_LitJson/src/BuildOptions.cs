/*
 * Fixed build settings and asset folder paths, all static getters. IsBuild and IsDebug always
 * return true, so IsRuntime is always false. Each path is relative to the project and ends with
 * the platform directory separator, ready for a file name to be appended.
 */
using System.IO;

internal class BaseOptions
{
	public static bool IsBuild
	{
		get { return true; }
	}

	public static bool IsRuntime
	{
		get { return !IsBuild; }
	}

	public static bool IsDebug
	{
		get { return true; }
	}
}

internal class BuildOptions : BaseOptions
{
	public static AssetData.Source AssetDataSrc
	{
		get { return AssetData.Source.XDT; }
	}

	public static string BuildProductsPath
	{
		get { return "Assets/_BuildProducts" + Path.DirectorySeparatorChar.ToString(); }
	}

	public static string BuildPlayerPath
	{
		get { return BuildProductsPath + Path.DirectorySeparatorChar.ToString(); }
	}

	public static string ExternalAssetsPath
	{
		get { return "Assets/_ExternalAssets" + Path.DirectorySeparatorChar.ToString(); }
	}

	public static string XdtTablesPath
	{
		get { return ExternalAssetsPath + "Tables/1us_client_table" + Path.DirectorySeparatorChar.ToString(); }
	}
}
