using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using MiniOS7_Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiniOS7Utility.Tests
{
    // Starts the stand-in controller of stubs/ on a pseudo-terminal pair of its own, in a folder
    // of its own, and joins MiniOS7API to it as the start does.
    sealed class StandIn : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        public readonly string Port;
        public readonly MiniOS7API Api = new MiniOS7API();
        readonly Process socat;
        readonly Process controller;

        public StandIn(string hardware = "STUB-7188E")
        {
            Directory.CreateDirectory(Folder);
            Port = Path.Combine(Folder, "port");
            socat = Process.Start("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + Port + ".controller");
            // socat makes the links after it starts, so this polls until the path handed to the
            // controller exists.
            while (!File.Exists(Port + ".controller"))
            {
                Thread.Sleep(50);
            }
            ProcessStartInfo info = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Controller.exe") + " " + Port + ".controller " + hardware);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            controller = Process.Start(info);
            // Blocks until the controller writes its first line, which this fixture takes as its
            // ready signal.
            controller.StandardOutput.ReadLine();
            // Drains the rest of the output in the background so the redirected pipe cannot fill
            // up and stall the controller.
            new Thread(() => controller.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
            Api.Init(new SerialPort());
            Api.CommPort = Port;
        }

        public MiniOS7API Open()
        {
            Assert.True(Api.OpenCOM());
            return Api;
        }

        // Writes a file of random bytes and gives its path as the start hands it on, with '\'.
        public string MakeFile(string name, int size)
        {
            string path = Path.Combine(Folder, name);
            byte[] data = new byte[size];
            // Seeding with the size gives the same bytes for the same size on every run.
            new Random(size).NextBytes(data);
            File.WriteAllBytes(path, data);
            return path.Replace('/', '\\');
        }

        public void Dispose()
        {
            // Closes the port only if it is still open, since a test may already have closed it.
            if (Api.ComPort.IsOpen)
            {
                Api.CloseCOM();
            }
            controller.Kill();
            socat.Kill();
            controller.WaitForExit();
            socat.WaitForExit();
            Directory.Delete(Folder, true);
        }
    }
}
