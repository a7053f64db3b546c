using System;
using System.IO.Ports;

namespace MiniOS7_Utility
{
    /*Runs one job of MiniOS7API on the controller at the given serial port*/
    public static class Program
    {
        const string Usage = "usage: MiniOS7Utility PORT info|dir|load FILE|loadb FILE|upload FILE|date|setdate|ip|setip IP MASK GATEWAY|setip2 IP MASK GATEWAY|disksize|setdisksize A B|reserve R|del|delb|reset|eepsave FILE|eepwrite FILE [FROM TO]|send TEXT";

        public static int Main(string[] args)
        {
            // The number of arguments each job word takes after it.
            int iArgs = args.Length < 2 ? -1 : ArgumentCount(args[1]);
            if ((iArgs < 0) || (args.Length < iArgs + 2) || ((args[1] == "eepwrite") && (args.Length == 4)))
            {
                Console.WriteLine(Usage);
                return 2;
            }

            MiniOS7API api = new MiniOS7API();
            api.Init(new SerialPort());
            api.CommPort = args[0];
            if (!api.OpenCOM())
            {
                Console.WriteLine("Port " + args[0] + " could not be opened.");
                return 1;
            }
            RunJob(api, args);
            api.CloseCOM();
            return 0;
        }

        static int ArgumentCount(string word)
        {
            switch (word)
            {
                case "info": case "dir": case "date": case "setdate": case "ip": case "disksize": case "del": case "delb": case "reset":
                    return 0;
                case "load": case "loadb": case "upload": case "reserve": case "eepsave": case "eepwrite": case "send":
                    return 1;
                case "setdisksize":
                    return 2;
                case "setip": case "setip2":
                    return 3;
                default:
                    return -1;
            }
        }

        static void RunJob(MiniOS7API api, string[] args)
        {
            switch (args[1])
            {
                case "info":
                    foreach (SystemInfo info in api.GetSystemInfo())
                    {
                        Console.WriteLine(info.Name + ": " + info.Value);
                    }
                    break;
                case "dir":
                    foreach (FileListInfo file in api.GetFileList())
                    {
                        Console.WriteLine(file.FileName + " " + file.FileSize + " " + file.LastModify.ToString("yyyy/MM/dd HH:mm:ss"));
                    }
                    Disk free = api.GetFreeSize().FreeSize;
                    Console.WriteLine("Free space: Disk A=" + free.A + " Disk B=" + free.B);
                    break;
                // UploadData names the file on the controller from the text after the last '\'.
                case "load":
                    Console.WriteLine(api.UpLoadFile(args[2].Replace('/', '\\')));
                    break;
                case "loadb":
                    Console.WriteLine(api.UpLoadFileB(args[2].Replace('/', '\\')));
                    break;
                case "upload":
                    Console.WriteLine(api.UpLoadOSImage(args[2].Replace('/', '\\')));
                    break;
                case "date":
                    Console.WriteLine(api.GetDate().ToString("yyyy/MM/dd") + " " + api.GetTime().ToString("HH:mm:ss"));
                    break;
                case "setdate":
                    api.SetDate();
                    api.SetTime();
                    break;
                case "ip":
                    Console.WriteLine("IP: " + api.GetIP() + "\nMask: " + api.GetMask() + "\nGateway: " + api.GetGateway());
                    Console.WriteLine("IP2: " + api.GetIP2() + "\nMask2: " + api.GetMask2() + "\nGateway2: " + api.GetGateway2());
                    break;
                case "setip":
                    api.SetIP(args[2]);
                    api.SetMask(args[3]);
                    api.SetGateway(args[4]);
                    break;
                case "setip2":
                    api.SetIP2(args[2]);
                    api.SetMask2(args[3]);
                    api.SetGateway2(args[4]);
                    break;
                case "disksize":
                    int[] size = api.GetDiskSize();
                    Console.WriteLine("Disk A: " + size[0] + "\nDisk B: " + size[1] + "\nReserved: " + size[2]);
                    break;
                case "setdisksize":
                    api.SetDiskSize(Int32.Parse(args[2]), Int32.Parse(args[3]));
                    break;
                case "reserve":
                    api.SetReserved(Int32.Parse(args[2]));
                    break;
                case "del":
                    api.EraseDisk();
                    break;
                case "delb":
                    api.EraseDiskB();
                    break;
                case "reset":
                    api.Reset();
                    break;
                case "eepsave":
                    Console.WriteLine(api.DumpAllEEPROM(args[2]));
                    break;
                case "eepwrite":
                    if (args.Length == 5)
                    {
                        // WriteEEPROM needs the helper that RunEEP starts.
                        api.RunEEP();
                        Console.WriteLine(api.WriteEEPROM(args[2], Int32.Parse(args[3]), Int32.Parse(args[4])));
                    }
                    else
                    {
                        Console.WriteLine(api.WriteAllEEPROM(args[2]));
                    }
                    break;
                case "send":
                    Console.Write(api.SendCommand(String.Join(" ", args, 2, args.Length - 2)));
                    break;
            }
        }
    }
}
