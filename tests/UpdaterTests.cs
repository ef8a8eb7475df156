/*
 * Runs the updater end to end in throwaway install folders. UpdateExeTests start update.exe under
 * mono with a comma-separated argument, then check which files remain, whether the main program
 * was closed and whether _start_.log appears. UpdaterClassTests run each scenario in a process of
 * its own, so Application.StartupPath, Program.VersionFile and config.ini belong to a fresh folder
 * and no static value carries over between facts. Cached versions live under
 * ClientUpdateCache/<channel>/<version> and are copied into the folder root; ConfigMgrTests check
 * reading and saving appSettings keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using updater;
using updater.Common;
using updater.Download;
using updater.Updater;
using Xunit;

/// <summary>
/// update.exe started with a version list, in an install folder that caches two versions and holds
/// the main program's file and its .config.
/// </summary>
public class UpdateExeTests : IDisposable
{
    private readonly InstallFolder _folder = new InstallFolder();

    public UpdateExeTests()
    {
        _folder.Write("ClientUpdateCache/release/1.0.0.2/a.txt", "v2");
        _folder.Write("ClientUpdateCache/release/1.0.0.2/sub/b.txt", "v2");
        _folder.Write("ClientUpdateCache/release/1.0.0.3/a.txt", "v3");
        _folder.Write("Cashier.exe", "main");
        _folder.Write("Cashier.exe.config", "<configuration />");
    }

    public void Dispose()
    {
        _folder.Dispose();
    }

    /// <summary>
    /// Polls for _start_.log up to 30 times at 100 ms, about 3 s, then checks once more, so a file
    /// that appears during the last sleep still counts.
    /// </summary>
    private bool StartScriptRan()
    {
        for (int i = 0; i < 30 && !File.Exists(_folder.PathOf("_start_.log")); i++)
        {
            Thread.Sleep(100);
        }
        return File.Exists(_folder.PathOf("_start_.log"));
    }

    [Fact]
    public void AppliesTheVersionsInOrderAndRestartsTheMainProgram()
    {
        // The main program is started first so that the test can see the update close it.
        using (Process mainProgram = InstallFolder.StartMainProgram(_folder.PathOf("")))
        using (Process update = _folder.Start("mono", "update.exe \"1.0.0.3,1,Cashier.exe,1.0.0.2,1.0.0.3\""))
        {
            Assert.True(update.WaitForExit(60000));
            Assert.Equal(0, update.ExitCode);
            Assert.True(mainProgram.HasExited);
        }
        Assert.False(File.Exists(_folder.PathOf("Cashier.exe")));
        Assert.False(File.Exists(_folder.PathOf("Cashier.exe.config")));
        Assert.Equal("v3", File.ReadAllText(_folder.PathOf("a.txt")));
        Assert.Equal("v2", File.ReadAllText(_folder.PathOf("sub/b.txt")));
        Assert.True(StartScriptRan());
    }

    /// <summary>
    /// A version that CopyFile refuses, and one that is not in the cache, so that the copy fails.
    /// </summary>
    [Theory]
    [InlineData("1.0.%")]
    [InlineData("1.0.0.9")]
    public void RefusedVersionShowsTheFailureAndRestartsNothing(string version)
    {
        using (Process update = _folder.Start("mono", "update.exe \"1.0.0.3,1,Cashier.exe," + version + ",1.0.0.3\""))
        {
            // A finished update closes itself 5 s after its first 2 s tick; the failure stays up.
            bool exited = update.WaitForExit(12000);
            if (!exited)
            {
                // Killed so that the update does not outlive the test.
                update.Kill();
            }
            Assert.False(exited);
        }
        Assert.False(StartScriptRan());
    }

    [Fact]
    public void WithoutArgumentsExitsAtOnce()
    {
        using (Process update = _folder.Start("mono", "update.exe"))
        {
            Assert.True(update.WaitForExit(10000));
            Assert.Equal(0, update.ExitCode);
        }
        // Without a version list nothing is restarted.
        Assert.False(File.Exists(_folder.PathOf("_start_.log")));
    }
}

/// <summary>
/// The updater's classes: each fact runs its scenario, the static method of the same name
/// with "Scenario" after it, in a process of its own in a new install folder.
/// </summary>
public class UpdaterClassTests
{
    private static void Run(string scenario)
    {
        using (var folder = new InstallFolder())
        {
            folder.RunScenario(scenario);
        }
    }

    private static List<ToBeDownloadFileInfo> Versions(params string[] versions)
    {
        // Only CurrentVersion is set; every other field of each entry keeps its default.
        return versions.Select(version => new ToBeDownloadFileInfo { CurrentVersion = version }).ToList();
    }

    /// <summary>
    /// Caches a file for the version and returns where it is installed.
    /// </summary>
    private static string CachedFile(string version, string name)
    {
        File.WriteAllText(Path.Combine(UpdateHelper.GetCacheDirectory(version), name), version);
        return Path.Combine(Application.StartupPath, name);
    }

    [Fact]
    public void ConfirmUpdateClosesTheMainProgramRecordsEachCopiedVersionAndStopsAtARefusedOne()
    {
        Run(nameof(ConfirmUpdateClosesTheMainProgramRecordsEachCopiedVersionAndStopsAtARefusedOneScenario));
    }

    internal static void ConfirmUpdateClosesTheMainProgramRecordsEachCopiedVersionAndStopsAtARefusedOneScenario()
    {
        Program.VersionFile = "release";
        string first = CachedFile("1.0.0.1", "first.txt");
        string second = CachedFile("1.0.0.2", "second.txt");
        string fourth = CachedFile("1.0.0.4", "fourth.txt");
        using (Process mainProgram = InstallFolder.StartMainProgram(Application.StartupPath))
        using (var form = new ConfirmUpdate())
        {
            Assert.False(form.DeployFile(Versions("1.0.0.1", "1.0.0.2", "..", "1.0.0.4")));
            // DeployFile has closed the running main program.
            Assert.True(mainProgram.HasExited);
        }
        Assert.True(File.Exists(first));
        Assert.True(File.Exists(second));
        Assert.False(File.Exists(fourth));
        Assert.Equal("1.0.0.2", InIHelper.ReadConfig<string>("UpdateConfig", "VersionNo"));

        // A copy that fails, with an error for each of many folders that would replace a file.
        string failing = UpdateHelper.GetCacheDirectory("1.0.0.3");
        for (int i = 0; i < 500; i++)
        {
            Directory.CreateDirectory(Path.Combine(failing, "folder" + i));
            // Each cached folder meets a file of the same name in the install folder, so every one
            // of the 500 copies fails.
            File.WriteAllText(Path.Combine(Application.StartupPath, "folder" + i), "");
        }
        using (var form = new ConfirmUpdate())
        {
            Assert.False(form.DeployFile(Versions("1.0.0.3", "1.0.0.4")));
        }
        Assert.False(File.Exists(fourth));
        Assert.Equal("1.0.0.2", InIHelper.ReadConfig<string>("UpdateConfig", "VersionNo"));
    }

    [Fact]
    public void ForcedUpdateDeploysOnItsOwnAndClosesWithOk()
    {
        Run(nameof(ForcedUpdateDeploysOnItsOwnAndClosesWithOkScenario));
    }

    internal static void ForcedUpdateDeploysOnItsOwnAndClosesWithOkScenario()
    {
        Program.VersionFile = "release";
        string installed = CachedFile("1.0.0.5", "forced.txt");
        var watch = Stopwatch.StartNew();
        using (var form = new ConfirmUpdate { IsForceUpdate = true, ToBeDownloadFilesInfo = Versions("1.0.0.5") })
        {
            // With IsForceUpdate set, the dialog deploys ToBeDownloadFilesInfo without any click
            // and closes itself with OK.
            Assert.Equal(DialogResult.OK, form.ShowDialog());
        }
        // The dialog waits before closing, so at least 6 s pass; a dialog that closed at once
        // would fail here.
        Assert.True(watch.ElapsedMilliseconds >= 6000);
        Assert.True(File.Exists(installed));
        Assert.Equal("1.0.0.5", InIHelper.ReadConfig<string>("UpdateConfig", "VersionNo"));
    }

    /// <summary>
    /// An OSS bucket in the folder that config.ini's OSSAddress names, with one object a key.
    /// </summary>
    private static OSSUpdater Bucket(params string[] keys)
    {
        foreach (string key in keys)
        {
            string path = Path.Combine(Constant.OSSAddress, "bucket", key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "new");
        }
        // Sets the channel, so keys under test/ lie outside it.
        Program.VersionFile = "release";
        return new OSSUpdater("bucket", Constant.OSSAddress, "id", "secret");
    }

    [Fact]
    public void ListsTheChannelFromTheNextVersionOnThroughEveryPage()
    {
        Run(nameof(ListsTheChannelFromTheNextVersionOnThroughEveryPageScenario));
    }

    internal static void ListsTheChannelFromTheNextVersionOnThroughEveryPageScenario()
    {
        List<string> newer = Enumerable.Range(0, 150).Select(i => "release/1.0.1.0/file" + i.ToString("000") + ".dll").ToList();
        newer.Add("release/1.0.1.1/new.dll");
        OSSUpdater updater = Bucket(newer.Concat(new[] { "release/1.0.0.9/old.dll", "release/1.0.1.0/ForceUpdate", "test/1.0.1.0/other.dll" }).ToArray());

        Assert.Equal(newer, updater.ListFileNameNewerThan("1.0.0.9"));
        Assert.True(updater.IsForceUpdate);
    }

    [Fact]
    public void DownloadsIntoTheCacheAndSkipsAKeyCachedWithTheSameLength()
    {
        Run(nameof(DownloadsIntoTheCacheAndSkipsAKeyCachedWithTheSameLengthScenario));
    }

    internal static void DownloadsIntoTheCacheAndSkipsAKeyCachedWithTheSameLengthScenario()
    {
        OSSUpdater updater = Bucket("release/1.0.1.1/new.dll");
        // The key's path below the bucket is kept below ClientUpdateCache.
        string cached = Path.Combine(Application.StartupPath, "ClientUpdateCache", "release", "1.0.1.1", "new.dll");

        Assert.True(updater.DownloadFile("release/1.0.1.1/new.dll"));
        Assert.Equal("new", File.ReadAllText(cached));

        File.WriteAllText(cached, "old");
        // "old" has the same 3 bytes as "new", so the cached file is taken as current and is not
        // downloaded again.
        Assert.True(updater.DownloadFile("release/1.0.1.1/new.dll"));
        Assert.Equal("old", File.ReadAllText(cached));

        File.WriteAllText(cached, "older");
        // "older" is 5 bytes, so the lengths differ and the object is downloaded over it.
        Assert.True(updater.DownloadFile("release/1.0.1.1/new.dll"));
        Assert.Equal("new", File.ReadAllText(cached));

        Assert.False(updater.DownloadFile("release/1.0.1.1/missing.dll"));
    }
}

public class ConfigMgrTests
{
    [Fact]
    public void ReadsAndChangesAnAppSettingsKeyAndSavesAtOnce()
    {
        string path = Path.GetTempFileName();
        try
        {
            File.WriteAllText(path, "<configuration><appSettings><add key=\"Shop\" value=\"1\" /><add key=\"Till\" value=\"2\" /></appSettings></configuration>");
            var config = new ConfigMgr(path);
            // Keys match without regard to case, and a missing key reads as an empty string, not
            // null.
            Assert.Equal("1", config.GetSettingValue("SHOP"));
            Assert.Equal("", config.GetSettingValue("Missing"));
            config.SetSettingValue("till", "3");
            // Setting a key that is not there adds nothing, as the reread below shows.
            config.SetSettingValue("Missing", "4");

            // A second instance rereads the file, so the change to Till was saved by
            // SetSettingValue itself.
            var saved = new ConfigMgr(path);
            Assert.Equal("3", saved.GetSettingValue("Till"));
            Assert.Equal("", saved.GetSettingValue("Missing"));
        }
        finally
        {
            File.Delete(path);
        }
        // The file has been deleted by now, so the constructor throws instead of starting empty.
        Assert.Throws<FileNotFoundException>(() => new ConfigMgr(path));
    }
}
