/*
 * Wraps process operations: ending processes by name, running one cmd.exe command line while
 * capturing its output and exit code, and starting an executable hidden without waiting for it.
 */
using System;
using System.Diagnostics;
using System.IO;


namespace updater.Common
{
    public class ProcessHelper
    {
        /// <summary>
        /// 杀进程
        /// </summary>
        /// <param name="processName"></param>
        public static void KillTargetProcess(string processName)
        {
            if(string.IsNullOrEmpty(processName))
            {
                return;
            }
            var processes = Process.GetProcesses();
            foreach (var process in processes)
            {
                if (string.Equals(process.ProcessName, processName, StringComparison.OrdinalIgnoreCase))
                {
                    process.Kill();
                }
            }
        }
        /// <summary>
        /// 运行命令行
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="exitCode">cmd.exe's exit code, which "&exit" leaves at the command's ERRORLEVEL</param>
        /// <returns></returns>
        public static string RunCommand(string cmd, out int exitCode)
        {
            cmd = cmd.Trim().TrimEnd('&') + "&exit";
            using (Process p = new System.Diagnostics.Process())
            {
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                p.BeginErrorReadLine();
                p.StandardInput.WriteLine(cmd);
                p.StandardInput.AutoFlush = true;
                // Output is read before WaitForExit, and stderr is drained in the background, so
                // a full pipe cannot leave both processes waiting.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                exitCode = p.ExitCode;
                p.Close();
                return output;
            }
        }
        /// <summary>
        /// 启动进行
        /// </summary>
        /// <param name="processFileFullName"></param>
        /// <param name="argument"></param>
        public static void StartProcess(string processFileFullName, string argument)
        {
            if (!File.Exists(processFileFullName))
            {
                Logger.WriteLog("指定的可执行文件不存在:" + processFileFullName);
                return;
            }
            using (var process = new Process())
            {
                process.StartInfo.FileName = processFileFullName;
                process.StartInfo.Arguments = argument;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardInput = false;
                process.StartInfo.RedirectStandardOutput = false;
                process.StartInfo.RedirectStandardError = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.Start();
            }
        }
    }
}
