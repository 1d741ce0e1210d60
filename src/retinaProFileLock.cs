/*
 * A shared static lock object and the data path, read once at type initialization.
 */
using UnityEngine;

public class retinaProFileLock
{
	public static readonly object fileLock = new object();
	public static string baseDataPath = Application.dataPath;
}
