using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace EvneTec
{
    // One class, so that the tests, which share port 31001, run one after another.
    public class LauncherTests
    {
        private static readonly string Folder = AppContext.BaseDirectory;

        private static Process[] Tools()
        {
            return Process.GetProcesses().Where(p => p.ProcessName.Contains("Obvelor SSL")).ToArray();
        }

        private static int RunLauncher(string workingDirectory)
        {
            using (Process launcher = Process.Start(new ProcessStartInfo(Folder + "Security") { WorkingDirectory = workingDirectory }))
            {
                Assert.True(launcher.WaitForExit(30000));
                return launcher.ExitCode;
            }
        }

        [Fact]
        public void StartsTheToolWhenNoneRuns()
        {
            Assert.Equal(0, RunLauncher(Folder));
            Process[] tools = Tools();
            foreach (Process tool in tools)
            {
                tool.Kill();
                tool.WaitForExit(15000);
            }
            Assert.Single(tools);
        }

        [Fact]
        public void EndsItselfWhileTheToolRuns()
        {
            Process tool = Process.Start(Folder + "Obvelor SSL.exe");
            try
            {
                Assert.Equal(137, RunLauncher(Folder));
                Assert.Single(Tools());
            }
            finally
            {
                tool.Kill();
                tool.WaitForExit(15000);
            }
        }

        [Fact]
        public void FailsWhenNoToolLiesBeside()
        {
            DirectoryInfo empty = Directory.CreateTempSubdirectory();
            Assert.Equal(1, RunLauncher(empty.FullName));
            empty.Delete();
            Assert.Empty(Tools());
        }

        [Fact]
        public async Task SendsHelloToTheListener()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 31001);
            listener.Start();
            try
            {
                Task<TcpClient> accepted = listener.AcceptTcpClientAsync();
                Assert.Equal(0, RunLauncher(Folder));
                using (TcpClient client = await accepted.WaitAsync(TimeSpan.FromSeconds(10)))
                {
                    client.ReceiveTimeout = 10000;
                    Assert.Equal("Hello", new StreamReader(client.GetStream()).ReadToEnd());
                }
                Assert.Empty(Tools());
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
