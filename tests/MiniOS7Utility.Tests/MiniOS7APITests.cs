using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using MiniOS7_Utility;
using Xunit;

namespace MiniOS7Utility.Tests
{
    public class MiniOS7APITests
    {
        const int DiskUnit = 65536;

        static List<string> Names(MiniOS7API api)
        {
            return api.GetFileList().ConvertAll(file => file.FileName);
        }

        [Fact]
        public void OpenComIsTrueOnTheControllerPortOnly()
        {
            using (StandIn standIn = new StandIn())
            {
                Assert.True(standIn.Api.OpenCOM());
                MiniOS7API missing = new MiniOS7API();
                missing.Init(new SerialPort());
                missing.CommPort = Path.Combine(standIn.Folder, "nothing");
                Assert.False(missing.OpenCOM());
            }
        }

        [Fact]
        public void UploadedFilesAreListedWithTheirDiskAndFreeSpace()
        {
            using (StandIn standIn = new StandIn())
            {
                MiniOS7API api = standIn.Open();
                Assert.Equal("Upload finished, upload totally 4 blocks.", api.UpLoadFile(standIn.MakeFile("short.exe", 600)));
                Assert.Equal("Upload finished, upload totally 3 blocks.", api.UpLoadFile(standIn.MakeFile("whole.dat", 512)));
                List<FileListInfo> files = api.GetFileList();
                Assert.Equal(new[] { "short.exe", "whole.dat" }, files.ConvertAll(file => file.FileName));
                Assert.Equal(new[] { 600, 512 }, files.ConvertAll(file => file.FileSize));
                DateTime written = File.GetLastWriteTime(Path.Combine(standIn.Folder, "short.exe"));
                Assert.Equal(written.AddTicks(-(written.Ticks % TimeSpan.TicksPerSecond)), files[0].LastModify);
                Disk free = api.GetFreeSize().FreeSize;
                Assert.Equal(new[] { 3 * DiskUnit - 1112, -1 }, new[] { free.A, free.B });

                api.SetDiskSize(3, 2);
                Assert.Equal("Upload finished, upload totally 2 blocks.", api.UpLoadFileB(standIn.MakeFile("b.dat", 100)));
                Assert.Equal(new[] { "short.exe(Disk A)", "whole.dat(Disk A)", "b.dat(Disk B)" }, Names(api));
                free = api.GetFreeSize().FreeSize;
                Assert.Equal(new[] { 3 * DiskUnit - 1112, 2 * DiskUnit - 100 }, new[] { free.A, free.B });
            }
        }

        [Fact]
        public void UploadsThatCannotBeDoneAreRefused()
        {
            using (StandIn standIn = new StandIn())
            {
                MiniOS7API api = standIn.Open();
                Assert.Equal("File did not upload, the size is 0 byte !", api.UpLoadFile(standIn.MakeFile("empty.exe", 0)));
                Assert.Equal("Upload error on 1 of 770 blocks.", api.UpLoadFile(standIn.MakeFile("large.exe", 3 * DiskUnit + 1)));
                Assert.Empty(api.GetFileList());
                api.CloseCOM();
                Assert.Equal("Port not open.", api.UploadData(standIn.MakeFile("small.exe", 10)));
                Assert.Equal("Port not Open.", api.SendCommand(""));
            }
        }

        [Fact]
        public void OsImageIsUploadedAndWritten()
        {
            using (StandIn standIn = new StandIn())
            {
                MiniOS7API api = standIn.Open();
                Assert.Equal("Upload finished, upload totally 2 blocks.\r\nWait about 10 sec and check Information.", api.UpLoadOSImage(standIn.MakeFile("os.img", 100)));
                // bios1 has written the image, so none is left to write.
                Assert.Contains("no OS image", api.SendCommand("bios1"));
            }
        }

        [Fact]
        public void SystemInformationComesFromTheController()
        {
            using (StandIn standIn = new StandIn())
            {
                Dictionary<string, string> info = new Dictionary<string, string>();
                foreach (SystemInfo entry in standIn.Open().GetSystemInfo())
                {
                    info.Add(entry.Name, entry.Value);
                }
                Assert.InRange(DateTime.Parse(info["DateTime"]), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
                info.Remove("DateTime");
                Assert.Equal(new Dictionary<string, string>
                {
                    { "Prompt", "STUB-7188E" }, { "OS Type", "0x4C" }, { "OS", "StubOS" }, { "Hardware", "STUB-7188E" },
                    { "Build", "2.06 100" }, { "SRAM", "512K" }, { "Flash Memory", "512K" }, { "CPU", "80188" },
                    { "Serial number", "01-00-00-00-00-01" }, { "Disk A", "192 K" }, { "Disk B", "0 K" }, { "Reserved", "64 K" },
                    { "Init* pin", "normal" }, { "Reset by", "Power on" }, { "Slot number", "0" },
                    { "COM1", "115200,N,8,1" }, { "COM2", "9600,N,8,1" }, { "COM3", "9600,N,8,1" }, { "COM4", "9600,N,8,1" },
                    { "Alias", "STUB" }, { "Mac", "02:00:00:00:00:01" }, { "IP", "127.0.0.2" }, { "Mask", "255.0.0.0" },
                    { "Gateway", "127.0.0.1" }, { "IP2", "Null" }, { "Mask2", "Null" }, { "Gateway2", "Null" }
                }, info);
            }
            using (StandIn withoutEthernet = new StandIn("STUB-7188"))
            {
                Assert.Contains(withoutEthernet.Open().GetSystemInfo(), entry => entry.Name == "Mac" && entry.Value == "Null");
            }
        }

        [Fact]
        public void SetDateAndSetTimeGiveTheControllerThisComputersClock()
        {
            using (StandIn standIn = new StandIn())
            {
                MiniOS7API api = standIn.Open();
                api.SendCommand("date 01/02/2003");
                api.SendCommand("time 04:05:06");
                Assert.Equal(new DateTime(2003, 1, 2), api.GetDate());
                // Finnish writes dates and times with '.', which the controller does not take.
                CultureInfo culture = CultureInfo.CurrentCulture;
                CultureInfo.CurrentCulture = new CultureInfo("fi-FI");
                api.SetDate();
                api.SetTime();
                CultureInfo.CurrentCulture = culture;
                Assert.Equal(DateTime.Today, api.GetDate());
                Assert.InRange(api.GetTime(), DateTime.Now.AddSeconds(-5), DateTime.Now.AddSeconds(5));
            }
        }

        [Fact]
        public void NetworkSettingsAreReadBack()
        {
            using (StandIn standIn = new StandIn())
            {
                MiniOS7API api = standIn.Open();
                api.SetIP("127.0.0.5");
                api.SetMask("255.255.0.0");
                api.SetGateway("127.0.0.6");
                api.SetIP2("127.0.1.5");
                api.SetMask2("255.255.255.0");
                api.SetGateway2("127.0.1.6");
                Assert.Equal(new[] { "127.0.0.5", "255.255.0.0", "127.0.0.6", "127.0.1.5", "255.255.255.0", "127.0.1.6" },
                    new[] { api.GetIP(), api.GetMask(), api.GetGateway(), api.GetIP2(), api.GetMask2(), api.GetGateway2() });
            }
        }

        [Fact]
        public void DiskSizesAreSetAndDisksErased()
        {
            using (StandIn standIn = new StandIn())
            {
                MiniOS7API api = standIn.Open();
                api.SetDiskSize(4, 2);
                api.SetReserved(2);
                Assert.Equal(new[] { 4, 2, 2 }, api.GetDiskSize());
                api.UpLoadFile(standIn.MakeFile("a.exe", 10));
                api.UpLoadFileB(standIn.MakeFile("b.exe", 10));
                api.EraseDisk();
                Assert.Equal(new[] { "b.exe(Disk B)" }, Names(api));
                api.EraseDiskB();
                Assert.Empty(api.GetFileList());
            }
        }

        [Fact]
        public void ResetDropsTheProgramInRam()
        {
            using (StandIn standIn = new StandIn())
            {
                MiniOS7API api = standIn.Open();
                api.SendCommand("loadr");
                api.UploadData(standIn.MakeFile("prog.exe", 10));
                Assert.Contains("cannot run prog.exe", api.SendCommand("runr"));
                api.Reset();
                Assert.Contains("no program in RAM", api.SendCommand("runr"));
                Assert.Contains(">", api.SendCommand(""));
            }
        }
    }
}
