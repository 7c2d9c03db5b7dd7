using System;
using System.IO;

namespace FenteDex.Library.Extensions;

public static class IOExtensions
{
    /// <summary>
    /// Takes a file path and ensures its parent directory exists; always returns true.
    /// </summary>
    public static bool Create(this string value)
    {
        value = Path.GetDirectoryName(value);
        if (!Directory.Exists(value))
        {
            Directory.CreateDirectory(value);
        }
        return true;
    }
    public static bool IsLocked(this string path)
    {
        try
        {
            // FileShare.None makes the open fail while any other handle on the file is held.
            using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                stream.Close();
            }
        }
        catch (Exception)
        {
            //the file is unavailable because it is:
            //still being written to
            //or being processed by another thread
            //or does not exist (has already been processed)
            return true;
        }
        return false;
    }
}
