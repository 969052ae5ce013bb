/*
 * Appends timestamped lines to a log file in the app's data folder, rotating it to one backup once
 * it passes 1 MiB; the first call after load also writes a header.
 */
using System;
using System.IO;
using UnityEngine;

public class Journal
{
	protected static bool s_initialized = false;

	#region Public interface
	public static void Log(string msg)
	{
		string path = Path.Combine(Application.persistentDataPath, "journal.txt");
		if(File.Exists(path))
		{
			FileInfo fi = new FileInfo(path);
			// Checked before writing, so the file may exceed 1,048,576 bytes by one message.
			if(fi.Length > 1024*1024)
			{
				// shit's too long, delete old backup and rename current file
				string spath = Path.Combine(Application.persistentDataPath, "journal_backup.txt");
				if(File.Exists(spath))
					File.Delete(spath);
				File.Move(path, spath);
			}
		}

		// Append mode creates the file if it is missing, as it is right after rotation.
		FileStream fs = new FileStream(path, FileMode.Append);
		StreamWriter sw = new StreamWriter(fs);
		if( ! s_initialized)
		{
			sw.WriteLine(DateTime.Now.ToString("s") + ": JOURNAL OPENED");

			sw.WriteLine(DateTime.Now.ToString("s") + ": VERSION 20150218_150_47");

			s_initialized = true;
		}

		sw.WriteLine(DateTime.Now.ToString("s") + ": " + msg);
		sw.Close();
		fs.Close();
	}
	#endregion
}
