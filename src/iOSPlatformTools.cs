/*
 * Empty iOS subclass of PlatformTools, adding no members of its own.
 */
using UnityEngine;

public class	iOSPlatformTools : PlatformTools
{
	public iOSPlatformTools()
	{
	}
}
