using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;

public class ZipUnzipTests : GameTest
{
    private static ZipUnzip Zip => Host.Behaviour<ZipUnzip>();

    private static void MakeArchive(string path, string password, params string[] entries)
    {
        // Disposing the stream finishes the archive so it can be read back; a null password writes
        // it unencrypted.
        using var zip = new ZipOutputStream(File.Create(path)) { Password = password };
        foreach (var entry in entries)
        {
            zip.PutNextEntry(new ZipEntry(entry));
            // Content is "new " plus the entry name, so each file shows which entry wrote it.
            zip.Write(Encoding.UTF8.GetBytes("new " + entry));
        }
    }

    [Fact]
    public void UnzipExtractsTheStoryArchiveIntoTheDataFolder()
    {
        var data = Application.persistentDataPath;
        Load(1);
        Type("Unzip");
        Assert.Contains("story_0.zip" + "is not found!", Logged.ToString());
        Assert.False(Zip.gameObj.activeSelf);

        MakeArchive(Path.Combine(data, "story_0.zip"), null, "story.json", "pozadine/room.png");
        // Shows that extraction overwrites existing files and creates the pozadine subfolder.
        File.WriteAllText(Path.Combine(data, "story.json"), "old");
        Type("Unzip");
        Assert.Equal("new story.json", File.ReadAllText(Path.Combine(data, "story.json")));
        Assert.Equal("new pozadine/room.png", File.ReadAllText(Path.Combine(data, "pozadine", "room.png")));
        Assert.True(Zip.gameObj.activeSelf);
    }

    [Fact]
    public void ExtractingOpensWithThePasswordAndSkipsEntriesOutsideTheFolder()
    {
        var archive = Path.Combine(Application.persistentDataPath, "locked.zip");
        var output = Path.Combine(Application.persistentDataPath, "out");
        // "../x.txt" would resolve to the data path, one level above the output folder.
        MakeArchive(archive, "secret", "../x.txt", "in.txt");
        Load(1);
        Zip.ExtractZipFile(archive, "secret", output);
        Assert.Equal("new in.txt", File.ReadAllText(Path.Combine(output, "in.txt")));
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "x.txt")));
    }

    [Fact]
    public void AlreadyDownloadedShowsTheData()
    {
        Load(1);
        Type("AllreadyDownloadedLoadingData");
        Assert.True(Zip.gameObj.activeSelf);
    }

    [Fact]
    public void OpenDirCreatesTheFolderAndOpensIt()
    {
        Directory.SetCurrentDirectory(Application.persistentDataPath);
        Load(1);
        // OpenDir prints nothing here.
        Assert.Equal("", Type("OpenDir"));
        Assert.True(Directory.Exists(Path.Combine(Application.persistentDataPath, "ZipDir")));
    }
}
