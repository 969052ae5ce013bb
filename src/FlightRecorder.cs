/*
 * Appends semicolon-separated event rows to one text file per level, in a BlackBox folder beside
 * the game's data folder. Each public WriteLine overload builds a full eight-column row, filling
 * the columns it has and leaving the rest empty. It then passes the row, with levelName + ".txt"
 * as the file name, to WriteToFile, which does nothing unless GameManager.s_recordFlightData is
 * set. WriteToFile writes a header row when it creates the file and appends on later calls,
 * opening and closing the file for each entry. GetTimestamp and GetSystemTimestamp fill the
 * level-time and wall-clock columns, and GetDamageString turns a damage object into text for a
 * message or extra-data column.
 */
using UnityEngine;
using System.IO;

public class FlightRecorder
{
    /// <summary>
    /// Tags are written by name through ToString into the first column, so renaming a member
    /// changes what new rows contain.
    /// </summary>
    public enum EventTag
    {
        Application,
        Level,
        Pickup,
        Spawn,
        Death,
        Kill,
        Generic
    }

    /// <summary>
    /// Strips the last path segment from Application.dataPath and appends /BlackBox, so a data path
    /// of /Game/Game_Data gives /Game/BlackBox. As a static initializer it is worked out once, when
    /// the class is first used.
    /// </summary>
    static string logDirectory = Application.dataPath.Remove(Application.dataPath.LastIndexOf('/')) + @"/BlackBox"; 

    /// <summary>
    /// Makes sure the log folder exists, deletes any old file at the path and returns a new writer,
    /// which the caller must close. The delete is reached only when the folder already existed,
    /// since a folder just created cannot hold the file.
    /// </summary>
    protected static StreamWriter CreateFile(string filePath)
    {
        if (!Directory.Exists(logDirectory))
        {
            Directory.CreateDirectory(logDirectory);
        }
        else if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }

        return File.CreateText(filePath);
    }
    
    /// <summary>
    /// Each call opens, writes, flushes and closes the file, so every row is on disk when the call
    /// returns, at the cost of one file open per entry.
    /// </summary>
    protected static void WriteToFile( string entry, string fileName )
    {
        // Returning here skips all file access, including creating the folder, while recording is
        // off.
        if (!GameManager.s_recordFlightData)
            return;

        string fullPath = logDirectory + "/" + fileName;

        StreamWriter fileWriter;
        if (!File.Exists(fullPath))        
        {
            fileWriter = CreateFile(fullPath);
            // The header is written only when the file is created, so this column order must match
            // the order every WriteLine overload builds.
            fileWriter.WriteLine("Tag;LevelTime;CpId;PlayerPosition;Message;ExtraData1;ExtraData2;SystemTime");
        }
        else
        {
            // The true argument opens the existing file for appending instead of overwriting it.
            fileWriter = new StreamWriter(fullPath, true);
        }

        fileWriter.WriteLine(entry);

        fileWriter.Flush();
        fileWriter.Close();
    }

    //The number of different overloads are because so it can automatically write the timestamp (ms or "HH:mm:ss") and the checkpoint id when available.
    public static void WriteLine(string message, string levelName)
    {
        // Four semicolons leave LevelTime, CpId and PlayerPosition empty, and the three after the
        // message leave both extra columns empty. For example, WriteLine("start", "Level1")
        // appends Generic;;;;start;;; and then the system time to Level1.txt. A message that holds
        // a semicolon spills into the columns after it.
        WriteToFile( EventTag.Generic.ToString() + ";;;;" + message  + ";;;" + GetSystemTimestamp(), levelName + ".txt"); 
    }
    public static void WriteLine(EventTag tag,  string message, string levelName)
    {
        WriteToFile( tag.ToString() + ";;;;" + message + ";;;" + GetSystemTimestamp(), levelName + ".txt" ); 
    }
    public static void WriteLine(EventTag tag, string message, string levelName, string extraData1)
    {
        WriteToFile( tag.ToString() + ";;;;" + message + ";" + extraData1 + ";;" + GetSystemTimestamp(), levelName + ".txt" ); 
    }
    public static void WriteLine(EventTag tag, string message, string levelName, string extraData1, string extraData2)
    {
        WriteToFile( tag.ToString() + ";;;;" + message + ";" + extraData1 + ";" + extraData2 + ";" + GetSystemTimestamp(), levelName + ".txt" ); 
    }


    public static void WriteLine(EventTag tag,  string message, double levelTime, string levelName)
    {
        // Level time follows the tag, then two empty columns for CpId and PlayerPosition. The
        // double and long overloads differ only in which GetTimestamp they call.
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";;;" + message + ";;;" + GetSystemTimestamp(), levelName + ".txt" ); 
    }
    public static void WriteLine(EventTag tag, string message, long levelTime, string levelName)
    {
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";;;" + message + ";;;" + GetSystemTimestamp(), levelName + ".txt" ); 
    }

    public static void WriteLine(EventTag tag, string message, double levelTime, string levelName, string extraData1)
    {
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";;;" + message + ";" + extraData1 + ";;" + GetSystemTimestamp(), levelName + ".txt" ); 
    }
    public static void WriteLine(EventTag tag, string message, long levelTime, string levelName, string extraData1)
    {
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";;;" + message + ";" + extraData1 + ";;" + GetSystemTimestamp(), levelName + ".txt" ); 
    }


    public static void WriteLine(EventTag tag, string message, double levelTime, string levelName, string extraData1, string extraData2)
    {
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";;;" + message + ";" + extraData1 + ";" + extraData2 + ";" + GetSystemTimestamp(), levelName + ".txt" ); 
    }
    public static void WriteLine(EventTag tag, string message, long levelTime, string levelName, string extraData1, string extraData2)
    {
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";;;" + message + ";" + extraData1 + ";" + extraData2 + ";" + GetSystemTimestamp(), levelName + ".txt" ); 
    }


    public static void WriteLine(EventTag tag, string message, Vector3 playerPosition, double levelTime, string levelName)
    {
        // The position is written through Vector3's own ToString, which separates its parts with
        // commas, so it stays in a single semicolon column.
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";;" + playerPosition + ";" + message + ";;;" + GetSystemTimestamp(), levelName + ".txt" ); 
    }
    public static void WriteLine(EventTag tag, string message, Vector3 playerPosition, long levelTime, string levelName)
    {
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";;" + playerPosition + ";" + message + ";;;" + GetSystemTimestamp(), levelName + ".txt" ); 
    }


    public static void WriteLine( EventTag tag, string message, Vector3 playerPosition, long levelTime, string levelName, string extraData1 )
    {
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";;" + playerPosition + ";" + message + ";" + extraData1 + ";;" + GetSystemTimestamp(), levelName + ".txt" ); 
    }
    public static void WriteLine(EventTag tag, string message, Vector3 playerPosition, double levelTime, string levelName, string extraData1)
    {
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";;" + playerPosition + ";" + message + ";" + extraData1 + ";;" + GetSystemTimestamp(), levelName + ".txt" ); 
    }
    

    public static void WriteLine(EventTag tag, string message, Vector3 playerPosition, long levelTime, string levelName, string extraData1, string extraData2)
    {
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";;" + playerPosition + ";" + message + ";" + extraData1 + ";" + extraData2 + ";" + GetSystemTimestamp(), levelName + ".txt" ); 
    }
    public static void WriteLine(EventTag tag, string message, Vector3 playerPosition, double levelTime, string levelName, string extraData1, string extraData2)
    {
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";;" + playerPosition + ";" + message + ";" + extraData1 + ";" + extraData2 + ";" + GetSystemTimestamp(), levelName + ".txt" ); 
    }

    public static void WriteLine(EventTag tag, string message, Vector3 playerPosition, int activeCheckpoint, double levelTime, string levelName)
    {
        // The checkpoint id goes into the third column as a plain integer.
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";" + activeCheckpoint + ";" + playerPosition + ";" + message + ";;;" + GetSystemTimestamp(), levelName + ".txt" ); 
    }
    public static void WriteLine(EventTag tag, string message, Vector3 playerPosition, int activeCheckpoint, long levelTime, string levelName)
    {
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";" + activeCheckpoint + ";" + playerPosition + ";" + message + ";;;" + GetSystemTimestamp(), levelName + ".txt" ); 
    }


    public static void WriteLine(EventTag tag, string message, Vector3 playerPosition, int activeCheckpoint, long levelTime, string levelName, string extraData1)
    {
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";" + activeCheckpoint + ";" + playerPosition + ";" + message + ";" + extraData1 + ";;" + GetSystemTimestamp(), levelName + ".txt" ); 
    }
    public static void WriteLine(EventTag tag, string message, Vector3 playerPosition, int activeCheckpoint, double levelTime, string levelName, string extraData1)
    {
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";" + activeCheckpoint + ";" + playerPosition + ";" + message + ";" + extraData1 + ";;" + GetSystemTimestamp(), levelName + ".txt" ); 
    }


    public static void WriteLine(EventTag tag, string message, Vector3 playerPosition, int activeCheckpoint, long levelTime, string levelName, string extraData1, string extraData2)
    {
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";" + activeCheckpoint + ";" + playerPosition + ";" + message + ";" + extraData1 + ";" + extraData2 + ";" + GetSystemTimestamp(), levelName + ".txt" ); 
    }
    public static void WriteLine(EventTag tag, string message, Vector3 playerPosition, int activeCheckpoint, double levelTime, string levelName, string extraData1, string extraData2)
    {
        WriteToFile( tag.ToString() + ";" + GetTimestamp(levelTime) + ";" + activeCheckpoint + ";" + playerPosition + ";" + message + ";" + extraData1 + ";" + extraData2 + ";" + GetSystemTimestamp(), levelName + ".txt" ); 
    }

    /// <summary>
    /// Builds year/month/day hour:minute:second from local time. Any part below 10 gets a leading
    /// zero, giving two digits.
    /// </summary>
    public static string GetSystemTimestamp()
    {
        string timeStamp = string.Empty
            + System.DateTime.Now.Year + "/"
            + (System.DateTime.Now.Month > 9 ? string.Empty + System.DateTime.Now.Month : "0" + System.DateTime.Now.Month) + "/"
            + (System.DateTime.Now.Day > 9 ? string.Empty + System.DateTime.Now.Day : "0" + System.DateTime.Now.Day) + " "
            + (System.DateTime.Now.Hour > 9 ? string.Empty + System.DateTime.Now.Hour : "0" + System.DateTime.Now.Hour) + ":"
            + (System.DateTime.Now.Minute > 9 ? string.Empty + System.DateTime.Now.Minute : "0" + System.DateTime.Now.Minute) + ":"
            + (System.DateTime.Now.Second > 9 ? string.Empty + System.DateTime.Now.Second : "0" + System.DateTime.Now.Second);
                                

        return timeStamp;
    }

    /// <summary>
    /// Splits a count of seconds into hours, minutes and whole seconds and drops the fraction. For
    /// 3725.8: h = 1 leaves 125.8, m = 2 leaves 5.8, and s = 5, giving 01:02:05. Hours do not wrap
    /// at 24, and values above 99 print every digit.
    /// </summary>
    public static string GetTimestamp(double time)
    {
        double t = time;
        int h = (int)(t/3600);
        t -= h*3600;
        int m = (int)(t/60);
        t -= m*60;
        int s = Mathf.FloorToInt((float)t);


        return ( h > 9 ? string.Empty + h : "0" + h ) + ":" + ( m > 9 ? string.Empty + m : "0" + m ) + ":" + ( s > 9 ? string.Empty + s : "0" + s );
    }
    /// <summary>
    /// Does the same split in integer arithmetic, so no rounding happens: 59 gives 00:00:59 and
    /// 3600 gives 01:00:00.
    /// </summary>
    public static string GetTimestamp(long time)
    {
        long t = time;
        int h = (int)(t/3600);
        t -= h*3600;
        int m = (int)(t/60);
        t -= m*60;
        int s = (int)t;


        return ( h > 9 ? string.Empty + h : "0" + h ) + ":" + ( m > 9 ? string.Empty + m : "0" + m ) + ":" + ( s > 9 ? string.Empty + s : "0" + s );
    }

    /// <summary>
    /// Returns the class name plus the impact type for point and radial damage, "Null DamageType"
    /// for null, and an empty string for any other type.
    /// </summary>
    public static string GetDamageString( DamageType damageType )
    {
        string s = string.Empty;

        if (damageType != null)
        {
            // The exact GetType comparison means a subclass of PointDamageType or RadialDamageType
            // does not match and produces the empty string.
            if (damageType.GetType() == typeof(PointDamageType))
            {
                s = "PointDamageType." + ((PointDamageType)damageType).m_impactType.ToString();
            }
            else if (damageType.GetType() == typeof(RadialDamageType))
            {
                s = "RadialDamageType." + ((RadialDamageType)damageType).m_impactType.ToString();
            }
        }
        else
        {
            s = "Null DamageType";
        }

        return s;
    }

}
