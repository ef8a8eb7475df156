using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

/// <summary>
/// A new install folder of update.exe: the test build's own files, which hold update.exe and what
/// it loads, with config.ini. Programs start there as update.exe's users start them, under mono,
/// with stubs/ on PATH, MONO_IOMAP=all and a display from the test command's environment.
/// </summary>
internal sealed class InstallFolder : IDisposable
{
    private readonly string _path = Path.Combine(Path.GetTempPath(), "update-" + Guid.NewGuid().ToString("N"));

    public InstallFolder()
    {
        Directory.CreateDirectory(_path);
        foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
        {
            File.Copy(file, PathOf(Path.GetFileName(file)));
        }
    }

    public void Dispose()
    {
        Directory.Delete(_path, true);
    }

    public string PathOf(string name)
    {
        return Path.Combine(_path, name);
    }

    public void Write(string name, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(PathOf(name)));
        File.WriteAllText(PathOf(name), text);
    }

    public Process Start(string fileName, string arguments, bool readErrors = false)
    {
        var info = new ProcessStartInfo(fileName, arguments) { WorkingDirectory = _path, UseShellExecute = false, RedirectStandardError = readErrors };
        return Process.Start(info);
    }

    /// <summary>
    /// Starts a stand-in for the main program in the folder: a copy of sleep under the process
    /// name Cashier, which config.ini's CommonConfig/ProcessName gives. Its stderr is its own, so
    /// a scenario's reader does not wait for it when the scenario fails to close it.
    /// </summary>
    public static Process StartMainProgram(string folder)
    {
        string path = Path.Combine(folder, "Cashier");
        File.Copy("/bin/sleep", path);
        Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
        return Process.Start(new ProcessStartInfo(path, "120") { UseShellExecute = false, RedirectStandardError = true });
    }

    /// <summary>
    /// Runs a static method of UpdaterClassTests in a process of its own started from this
    /// folder, so that Application.StartupPath, where the updater keeps config.ini and its cache,
    /// is this folder. One that has not ended in a minute is stopped and fails.
    /// </summary>
    public void RunScenario(string name)
    {
        using (Process scenario = Start("mono", "Tests.exe " + name, true))
        {
            var errors = scenario.StandardError.ReadToEndAsync();
            bool exited = scenario.WaitForExit(60000);
            if (!exited)
            {
                scenario.Kill();
            }
            Assert.True(exited && scenario.ExitCode == 0, exited ? errors.Result : name + " did not end");
        }
    }

    private static int Main(string[] args)
    {
        try
        {
            typeof(UpdaterClassTests).GetMethod(args[0], BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            return 0;
        }
        catch (TargetInvocationException e)
        {
            Console.Error.WriteLine(e.InnerException);
            return 1;
        }
    }
}
