/*
 * Reads XML and checks or deletes files, either from Unity Resources or from disk. Disk paths are
 * persistentDataPath plus fileName when isPersistentSource is true, and fileName exactly as given
 * otherwise.
 */
using System.IO;
using System.Xml.Linq;
using UnityEngine;

public class XMLParser
{
    private static int version = 1;

    /// <summary>
    /// Returns null when a resource is missing, when a resource fails to parse, or when a disk file
    /// is missing. A disk file that fails to parse is logged and rethrown by the outer catch.
    /// </summary>
    public static XDocument ReadXML(string fileName, bool isResource, bool isPersistentSource)
    {
        try
        {
            if (isResource)
            {
                TextAsset targetFile = (TextAsset)Resources.Load(fileName, typeof(TextAsset));       // (Resources.Load...) is a relative path
                if (targetFile != null)
                {
                    try
                    {
                        return XDocument.Parse(targetFile.text);
                    }
                    catch (System.Exception e){
                        Debug.Log("Error in ReadXML, exception = " + e.ToString());
                        return null;
                    }
                    
                }
                else
                    return null;
            }
            else
            {
                // The persistent path is always built, then replaced by the raw fileName when
                // isPersistentSource is false.
                string path = getPath(fileName);
                if (!isPersistentSource)
                    path = fileName;
                {
                    if (File.Exists(path))
                    {
                        return XDocument.Parse(File.ReadAllText(path));
                    }
                    else {
                        Debug.Log("ReadXML - file does not exists");
                        return null;
                    }
                }
            }
        }
        catch (System.Exception e){
            Debug.Log("Error in ReadXML e = " + e.ToString());
            throw;
        }
        
    }

    public static bool FileExist(string fileName, bool isPersistentSource)
    {
        try
        {
            string path = getPath(fileName);
            if (!isPersistentSource)
                path = fileName;
            return File.Exists(path);
        }
        catch (System.Exception e){
			Debug.Log("Exception while checking if file exists e = " + e.ToString());
            return false;
        }
    }

    public static bool FileDelete(string fileName, bool isPersistentSource)
    {
        try
        {
            string path = getPath(fileName);
            if (!isPersistentSource)
                path = fileName;
            // File.Delete does not throw for a missing file, so this returns true whether or not
            // anything was deleted.
            File.Delete(path);
            return true;
        }
        catch (System.Exception e){
            Debug.Log("Exception while FileDelete e = " + e.ToString());
            return false;
        }
    }

	public static string getPath(string fileName)
	{
		// Concatenates with no separator, so fileName must begin with '/', as in "/save.xml".
		return Application.persistentDataPath + fileName;
	}

    /// <summary>
    /// Drops the last five characters of persistentDataPath, cuts at the last '/', and appends
    /// "/Documents"; for example, "/a/b/Data" becomes "/a/b" and then "/a/Documents".
    /// </summary>
    private static string GetiPhoneDocumentsPath()
    {
        string path = Application.persistentDataPath.Substring
            (0, Application.persistentDataPath.Length - 5);
        path = path.Substring(0, path.LastIndexOf('/'));
        return path + "/Documents";
    }
}
