using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;

namespace EvneTec
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            foreach (var process in Process.GetProcesses())
            {
                // Contains is a case-sensitive substring match on the process name.
                if (process.ProcessName.Contains("Obvelor SSL"))
                {
                    // Killing the launcher's own process ends it at once, so the port check and
                    // start below never run while a matching process exists.
                    Process.GetCurrentProcess().Kill();
                }
            }

            try
            {
                // The constructor throws if nothing accepts a connection on this port. That
                // exception is the only path that starts the tool.
                TcpClient tcpClient = new TcpClient("127.0.0.1", 31001);
                Byte[] sendBytes = Encoding.ASCII.GetBytes("Hello");
                NetworkStream stream = tcpClient.GetStream();
                stream.Write(sendBytes, 0, sendBytes.Length);
                stream.Close();
                tcpClient.Close();
            }
            catch
            {
                var currentPath = Assembly.GetEntryAssembly().Location;
                var exeName = currentPath.Split('\\').Last();
                var currentDir = currentPath.Remove(currentPath.Length - exeName.Length);
                try
                {
                    Process process = new Process();
                    ProcessStartInfo info = new ProcessStartInfo();
                    info.WindowStyle = ProcessWindowStyle.Normal;
                    info.CreateNoWindow = true;
                    // Verb is honoured only with shell execute, so this must stay true for the
                    // elevation request.
                    info.UseShellExecute = true;
                    info.Verb = "runas";

                    info.FileName = currentDir + @"Obvelor SSL.exe";
                    process.StartInfo = info;
                    // If elevation is refused or fails, Start throws and the plain start below is
                    // tried.
                    process.Start();

                }
                catch
                {
                    try
                    {
                        Process process = new Process();
                        ProcessStartInfo info = new ProcessStartInfo();
                        info.WindowStyle = ProcessWindowStyle.Normal;
                        info.CreateNoWindow = true;
                        info.UseShellExecute = true;
                        info.FileName = currentDir + @"Obvelor SSL.exe";
                        process.StartInfo = info;
                        process.Start();
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(e.Message);
                        Environment.ExitCode = 1;
                    }
                }
            }
        }
    }
}
