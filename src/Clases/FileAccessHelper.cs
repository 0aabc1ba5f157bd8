/*
 * Builds a path for a file name inside the app's data directory.
 */
namespace AldeNor.Clases;
internal class FileAccessHelper
{
    public static string GetLocalFilePath(string filename)
    {
        return Path.Combine(FileSystem.AppDataDirectory, filename);
    }
}
