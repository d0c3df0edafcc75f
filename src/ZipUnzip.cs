/*
 * Extracts a story zip archive from the app's persistent data folder into that same folder, then
 * activates a linked GameObject to signal the data is ready. Unzip sets the base directory, checks
 * that the archive exists and calls ExtractZipFile, which writes each file entry to disk and skips
 * any entry whose resolved path falls outside the output folder. The base directory is shared by
 * the zipPath getter, Unzip and OpenDir, so Unzip should run before the others if they are to use
 * the persistent data path.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using UnityEngine;
using ICSharpCode.SharpZipLib.Core;
using System.IO;
using System.Diagnostics;



public class ZipUnzip : MonoBehaviour
{
    private string zipName = "story_0.zip";
    private string baseDirectoryPath = "ZipDir";

    public GameObject gameObj;

    /// <summary>
    /// Every read creates the base directory as a side effect.
    /// </summary>
    private string zipPath
    {
        get
        {
            Directory.CreateDirectory(baseDirectoryPath);
            return Path.Combine(baseDirectoryPath, zipName);
        }
    }

    public void Unzip()
    {
        // Must be set before zipPath is read, otherwise the getter builds the path under the
        // relative "ZipDir" folder.
        baseDirectoryPath = Application.persistentDataPath;

        if (!File.Exists(zipPath))
        {
            UnityEngine.Debug.LogError(zipPath + "is not found!");

            return;
        }

        // Extracting into the folder that holds the archive leaves the zip itself beside the
        // extracted files.
        ExtractZipFile(zipPath, null, baseDirectoryPath);

        gameObj.SetActive(true);
    }

    public void ExtractZipFile(string archiveFilenameIn, string password, string outFolder)
    {
        ZipFile zf = null;
        try
        {
            FileStream fs = File.OpenRead(archiveFilenameIn);
            zf = new ZipFile(fs);

            if (!string.IsNullOrEmpty(password))
            {
                zf.Password = password;
            }

            // An empty outFolder resolves to the current directory; the trailing separator keeps
            // the prefix check exact, so "/data/out/" does not accept "/data/outside/x".
            string baseFullPath = Path.GetFullPath(string.IsNullOrEmpty(outFolder) ? "." : outFolder);
            if (!baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFullPath += Path.DirectorySeparatorChar;
            }

            foreach (ZipEntry zipEntry in zf)
            {
                if (!zipEntry.IsFile)
                {
                    continue;           // Ignore directories
                }

                String entryFileName = zipEntry.Name;

                // GetFullPath collapses ".." segments, so an entry such as "../x" resolves outside
                // the base and fails the check below.
                String fullZipToPath = Path.GetFullPath(Path.Combine(outFolder, entryFileName));
                if (!fullZipToPath.StartsWith(baseFullPath, StringComparison.Ordinal))
                {
                    continue;           // Ignore entries outside the output folder
                }

                byte[] buffer = new byte[4096];
                Stream zipStream = zf.GetInputStream(zipEntry);

                string directoryName = Path.GetDirectoryName(fullZipToPath);
                if (directoryName.Length > 0)
                    Directory.CreateDirectory(directoryName);

                using (FileStream streamWriter = File.Create(fullZipToPath))
                {
                    StreamUtils.Copy(zipStream, streamWriter, buffer);
                }
            }
        }
        finally
        {
            if (zf != null)
            {
                // The FileStream opened above is never closed directly, so ownership is handed to
                // the ZipFile and released by Close, even when extraction throws.
                zf.IsStreamOwner = true; // Makes close also shut the underlying stream
                zf.Close(); // Ensure we release resources
            }
        }
    }

    public void AllreadyDownloadedLoadingData()
    {
        gameObj.SetActive(true);
    }

    public void OpenDir()
    {
        Directory.CreateDirectory(baseDirectoryPath);
        // Opens the folder through the OS shell; before Unzip runs, this is the relative "ZipDir"
        // folder.
        Process.Start(new ProcessStartInfo(baseDirectoryPath) { UseShellExecute = true });
    }
}
