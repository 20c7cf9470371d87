// A stand-in for the tool that the launcher starts, not the tool itself.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace EvneTec
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            Console.WriteLine("Tool started");
            TcpListener listener = new TcpListener(IPAddress.Loopback, 31001);
            listener.Start();
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    Console.WriteLine(new StreamReader(client.GetStream()).ReadToEnd());
                }
            }
        }
    }
}
