/*
 * Talks to a controller over a serial port by sending text commands that end in a carriage return
 * and gathering whatever comes back within a time window. Most replies are then cut up by fixed
 * offsets and marker substrings. SendCommand is the hub: each getter or setter sends one command
 * and slices its reply, and GetSystemInfo chains many of them into a list of name/value pairs.
 * Uploads first send a command that puts the device in receive mode. UploadData then streams a
 * header frame and 256-byte data frames, each closed by a CRC16, through SendCmdFileData, which
 * waits for one reply byte. The EEPROM routines start with RunEEP, which uploads and runs a helper
 * program and reads a block count, and then move one block per text line; Init must come first,
 * since the instance methods use ComPort and share iTimeout and the tick fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Timers;
using System.Globalization;
using MiniOS7_Utitlity_UDP;

namespace MiniOS7_Utility
{
    public class MiniOS7API
    {        
        /// <summary>
        /// Environment.TickCount counts milliseconds and is cast to uint here. Differences taken in
        /// uint arithmetic still hold across a wrap: t1 = 4294967000 and t2 = 200 give t2 - t1 =
        /// 496.
        /// </summary>
        public static uint GetTickCount()	/*腮亥켸鑒，몸륜눔撻뜩취앎槨25쌂취*/
        {
            return (uint)Environment.TickCount;
        }
        /// <summary>
        /// Copies the first len bytes into a new array so the checksum covers only that prefix,
        /// which lets callers keep the CRC slots at the end of the same buffer. len must not exceed
        /// buffer.Length, or Array.Copy throws.
        /// </summary>
        public static int GetCRC16(Byte[] buffer, long len)
        {
            Byte[] data = new Byte[len];
            Array.Copy(buffer, data, len);
            return new Crc16().ComputeChecksum(data);
        }
        /// <summary>
        /// Set by Init and used directly by every method that talks to the device.
        /// </summary>
        public SerialPort ComPort;			/*눈잚慤숭*/
        /// <summary>
        /// Length in milliseconds of SendCommand's reply window. Init sets 300, and RunEEP raises
        /// it to 500 for one command and then sets it back to 300.
        /// </summary>
        private int iTimeout;				/*낚珂珂쇌，딧貫槨났취*/
        /// <summary>
        /// Start tick of the wait loops in SendCommand and SendCmdFileData; t2 holds the latest
        /// tick in those loops.
        /// </summary>
        private uint t1;					/*딧槨속룻珂쇌돨췄가珂쇌，됴데攣瞳속첼鑒*/
        private uint t2;					/*딧槨속鑒앴딧痰珂쇌，됴데攣瞳속첼鑒*/
        /// <summary>
        /// Start tick of the 3000 ms prompt poll after UpLoadFile and UpLoadFileB; x2 is the latest
        /// tick of that poll.
        /// </summary>
        private uint x1;					/*딧槨속룻珂쇌돨췄가珂쇌，됴데攣瞳속첼鑒*/
        private uint x2;					/*딧槨속筠令致珂쇌，됴데攣瞳속첼鑒*/
        /// <summary>
        /// Total frames of the current upload, header included. UploadData resets it, and
        /// iBlockCount counts the frames handled so far.
        /// </summary>
        public Int32 iBlock;					/*鑒앴뵀돨目뎠，槨80綾*/
        public Int32 iBlockCount;				/*寧竟鑒앴뵀제鑒*/
        /// <summary>
        /// Lowercased hardware text taken from the ver reply by RunEEP. The EEPROM writers test it
        /// before writing block 7.
        /// </summary>
        public string  hardware_Ver;

        /*눔왯땡崎叫쌔뭐芚，嶠포槨MiniOS7API눔왯塘뷷눗왯땡崎叫*/
        public void Init(SerialPort port)
        {
            // Only stores the port and resets the reply window; the port is not opened here.
            ComPort = port;
            iTimeout = 300;
        }

        /*눔왯땡崎叫嶠포눈잚槨왼畇녑係槨READ*/
        public string CommPort
        {
            get
            {
                return ComPort.PortName;
            }
            set
            {
                // The line settings are fixed at 115200 baud, 8 data bits, no parity and one stop
                // bit whatever the port was set to before. SerialPort refuses a new PortName while
                // open, so set this before OpenCOM.
                ComPort.PortName = value;
                ComPort.BaudRate = 115200;
                ComPort.Parity = Parity.None;
                ComPort.DataBits = 8;
                ComPort.StopBits = StopBits.One;
            }
        }

        /*눔왯땡崎叫嶠포눈잚낚珂珂쇌槨WRIGHT&READ*/
	    public int Timeout
        {
		    get 
            {
			    return iTimeout;
		    }
		    // Every SendCommand call lasts the full value in milliseconds, because its loop never
		    // ends early, so raising this slows every command.
		    set 
            {
			    iTimeout = value;
		    }
	    }
 
        /*MiniOS7API눔왯땡崎叫嶠포눈잚돨눈왯*/
	    public bool OpenCOM()
        {
		    try
            {
			    string stemp;
                // Open throws when the port is missing or busy; the catch below turns that into
                // false.
                ComPort.Open();
                
                /*畇→몸륜눔錦맣눈잚是랙죄젯쌈，呵겨뻠녑藁놔*/
			    stemp = SendCommand("");

                /*흔벎젯쌈눈잚柬썩륩蛟ok，럿쀼1*/
			    if(stemp.IndexOf(">") > -1)
                {
				    return true;
                }
			    else
                {
                    /*흔벎딧痰쪽낚珂，앎뇹밑균눈잚꼇맏槨역迦令，릿콘밑균*/
				    ComPort.Close();
				    // The port is closed again on a reply without '>', so a failed attempt leaves
				    // nothing open.
				    return false;
			    }
            }
		    catch(Exception)
            {
		        return false;
            }
	    }

        /* MiniOS7API눔왯땡崎叫嶠포밑균눈잚돨눈왯 */
	    public void CloseCOM()
        {
            ComPort.Close();
	    }
	
        /*MiniOS7API눔왯땡崎叫쌥뻠FAT긍陋<'8', "FAT16", "TENDOS">匡숭苟唐竟契된덤厘냘瓊刻薦땍캥*/
	    public List<FileListInfo> GetFileList()
        {
		    // Builds the file list from the text of the dir command. Only lines that are exactly
		    // 68 characters long count as entries, and fields are read from fixed columns.
		    List<FileListInfo> result = new List<FileListInfo>();
            /*刻鑒圈헙FAT괏닸포鑒莉<FileName, FileSize, Last Modify>*/
            string RetDisk;
            string sDiskid = "";
            /*界岺鑒莉俚륜눔*/
            string[] sSplit = new string[] {"\r\n", "\n\r", "\n"};
            /*렴賈\n俚륜눔돨FAT긍陋<a, b, c>*/
            int i;
            // One Disk(0, 0) value is passed as the size argument to every entry.
            Disk fsize = new Disk(0, 0);
            /*斤口膠좆narray긍陋=，럽칵훰꼇畇뻔돨腮랙膠좆寧땍俚륜눔잚narray*/

		    RetDisk = SendCommand("dir");
            string [] LineSplit;
		    // Splitting on any of the three line endings and dropping empty entries makes the line
		    // indexes independent of how the device ends its lines.
		    LineSplit = RetDisk.Split(sSplit, System.StringSplitOptions.RemoveEmptyEntries);
		    // A reply without "Disk B" is read as a single disk, and its names are left without a
		    // disk suffix.
		    if(RetDisk.IndexOf("Disk B") == -1)
            {
                if(LineSplit.Length > 3)
                {
                    // Starts at 1, so the first reply line is never treated as an entry.
                    for(i = 1; i < LineSplit.Length; i++)
                    {
                        /*렘뺌寧璘親*/
                        if(LineSplit[i].Length == 68)
                        {
			                // The name is the 12 characters after the first ')', with all spaces
			                // removed afterward, so "AUTOEXEC BAT" becomes "AUTOEXECBAT".
			                RetDisk = LineSplit[i].Substring(LineSplit[i].IndexOf(")") + 1, 12) ;
			                // Columns 35 to 41 hold the size and columns 16 to 34 the date.
			                // Int32.Parse and DateTime.Parse throw if those columns hold anything
			                // else, and DateTime.Parse reads the date in the PC's current culture.
			                result.Add(new FileListInfo(RetDisk.Replace(" ", ""), Int32.Parse(LineSplit[i].Substring(35, 7)), DateTime.Parse(LineSplit[i].Substring(16, 19)), fsize));
                        }
                    }
                }
            }
		    else
            {
                if(LineSplit.Length > 7)
                {
                    for(i = 1; i < LineSplit.Length; i++)
                    {
                        /*覩욋俚륜눔壇角렷닸뇨Disk A*/
                        if(LineSplit[i].IndexOf("Disk A") != -1)
                        {
                            sDiskid = "Disk A";
                        }
                        else if (LineSplit[i].IndexOf("Disk B") != -1)/*壇角닸뇨Disk B*/
                        {
                            sDiskid = "Disk B";
                        }

                        /*렘뺌寧璘親*/
                        if(LineSplit[i].Length == 68)
                        {
			                RetDisk = LineSplit[i].Substring(LineSplit[i].IndexOf(")") + 1, 12) ;
			                // Entries here carry their disk, for example "TEST.EXE(Disk B)".
			                result.Add(new FileListInfo(RetDisk.Replace(" ", "") + "(" + sDiskid + ")", Int32.Parse(LineSplit[i].Substring(35, 7)), DateTime.Parse(LineSplit[i].Substring(16, 19)), fsize));
                        }
                    }
                }
            }
            return result;
	    }
	
        /*MiniOS7API눔왯땡崎叫覩FFS돨吏뺐왱곕쇌（桿甘돨）*/
	    public FileListInfo GetFreeSize()
        {
            Disk fsize = new Disk(0, 0);
		    // The fallback result has an empty name, size 0 and the date 1911/1/1, and it is
		    // returned unchanged if no "Free space=" line appears.
		    FileListInfo result = new FileListInfo("", 0, DateTime.Parse("1911/1/1"), fsize);
		    string RetDisk;
		    string sDiskid = "";
            string[] sSplit = { "\r\n", "\n\r", "\n" };
		    RetDisk = SendCommand("dir");
            string[] LineSplit;
		    /*Split a string into a varient array, using \n or \n\r as a delimiter*/
            LineSplit = RetDisk.Split(sSplit, System.StringSplitOptions.RemoveEmptyEntries);
            /*벎닿Free space=艱*/
                
            /*눔왯돨렴賈속돨俚륜눔뗍舅쥼膠좆긍陋meStr*/
            for(int i = 0; i < LineSplit.Length; i++)
            {
                if(LineSplit[i].IndexOf("Disk A") != -1)
                {
                    sDiskid = "Disk A";
                }
                else if(LineSplit[i].IndexOf("Disk B") != -1)
                {
                    sDiskid = "Disk B";
                }
                // The free size is the text between '=' and the next space. "Free space=12345
                // bytes" has '=' at 10 and the space at 16, so Substring(11, 5) gives 12345. The
                // number must be followed by a space, or the negative length makes Substring
                // throw.
                if(LineSplit[i].IndexOf("Free space=")!=-1)
                {/*桿俚륜눔壇角벎잚"Free space="俚륜璘친*/
                    if(sDiskid == "Disk A")
                    {/*Disk A돨왱곕쇌*/
                        result.FreeSize.A = Int32.Parse(LineSplit[i].Substring(LineSplit[i].IndexOf("=") + 1, LineSplit[i].IndexOf(" ", LineSplit[i].IndexOf("=")) - LineSplit[i].IndexOf("=") - 1));
                    }
                    else if(sDiskid == "Disk B")
                    {/*Disk B돨왱곕쇌*/
                        result.FreeSize.B = Int32.Parse(LineSplit[i].Substring(LineSplit[i].IndexOf("=") + 1, LineSplit[i].IndexOf(" ", LineSplit[i].IndexOf("=")) - LineSplit[i].IndexOf("=") - 1));
                    }
                    else
                    {
                        // Before any disk heading has appeared, the value goes to A, and B is set
                        // to -1 to mark a single-disk reply.
                        result.FreeSize.A = Int32.Parse(LineSplit[i].Substring(LineSplit[i].IndexOf("=") + 1, LineSplit[i].IndexOf(" ", LineSplit[i].IndexOf("=")) - LineSplit[i].IndexOf("=") - 1));
                        result.FreeSize.B = -1;
                    }
                }
            }
            return result;
	    }
	
	    /*MiniOS7API눔왯땡崎叫嶠포昑콘돨斤口査乞多鑒莉*/
	    public List<SystemInfo> GetSystemInfo()
        {
		    // Gathers device details in a fixed order: ver fields, disk sizes, date and time, diag
		    // lines, COM1 to COM4, alias, MAC, then both address sets. It costs about 16 device
		    // round trips, each of at least iTimeout milliseconds.
		    List<SystemInfo> result = new List<SystemInfo>();
		    string sRet;
		    /*刻鑒圈헙FAT괏닸포鑒莉<FileName, FileSize, Last Modify>*/
        string[] sSplit = new string[]{"\r\n", "\n\r", "\n"};
		    /*렴賈\n俚륜눔돨FAT긍陋<a, b, c>*/
		    int i;
            string[] LineSplit;
		    int[] iDisk;
		    /*斤口膠좆narray긍陋=，럽칵훰꼇畇뻔돨腮랙膠좆寧땍俚륜눔잚narray*/
		    DateTime date1, time1;
		
		    /*亶駱눈잚槨GetSystemInfo*/
		    sRet = SendCommand("ver");
		    LineSplit = sRet.Split(sSplit, System.StringSplitOptions.RemoveEmptyEntries);
		    for(i = 1; i < LineSplit.Length; i++)
            {
                // Any line containing '>' is taken as the prompt and stored without its last
                // character. Insert(0) puts it at the head of the list, so if several such lines
                // appear, the last one ends up first.
                if(LineSplit[i].IndexOf(">") != -1)
                {
				    result.Insert(0, new SystemInfo("Prompt", LineSplit[i].Substring(0, LineSplit[i].Length - 1)));
                }
			    else if(LineSplit[i].IndexOf("LANNOTRA") != -1)/*耶苟duc>눈잚陋구槨ver눈잚*/
                {
				    // Turning " build " into one space makes the OS slice below run straight from
				    // the version to the build number.
				    LineSplit[i] = LineSplit[i].Replace(" build ", " ");/*늚덜6235등槨6235*/
				    // OS is the text from after the first space to two characters before "for".
				    // Hardware is the text from four past "for" to five before "Ver". Build is
				    // everything from five past "Ver". All three use the first match of each
				    // marker on the line.
				    result.Add(new SystemInfo("OS", LineSplit[i].Substring((LineSplit[i].IndexOf(" ") + 1), LineSplit[i].IndexOf("for") - LineSplit[i].IndexOf(" ") - 2)));
				    result.Add(new SystemInfo("Hardware", LineSplit[i].Substring(LineSplit[i].IndexOf("for") + 4, LineSplit[i].IndexOf("Ver") - LineSplit[i].IndexOf("for") - 5)));
				    result.Add(new SystemInfo("Build", LineSplit[i].Substring(LineSplit[i].IndexOf("Ver") + 5, LineSplit[i].Length - LineSplit[i].IndexOf("Ver") - 5)));

			    }
			    else if(LineSplit[i].IndexOf("OS id") != -1)/*耶苟duc>눈잚뻠닸OS id*/
                {
				    // Takes exactly the two characters after '=' and prefixes "0x".
				    result.Add(new SystemInfo("OS Type", "0x" + LineSplit[i].Substring(LineSplit[i].IndexOf("=") + 1, 2)));
                }
			    else if(LineSplit[i].IndexOf("SRAM") != -1)/*bios괏닸鑒莉SRAM="FFFF"，芚Flash ROM="D7210"*/
                {
				    // Both values are four characters long, read right after "M:" and right after
				    // "Y:" on the same line.
				    result.Add(new SystemInfo("SRAM", LineSplit[i].Substring(LineSplit[i].IndexOf("M:") + 2, 4)));
				    result.Add(new SystemInfo("Flash Memory", LineSplit[i].Substring(LineSplit[i].IndexOf("Y:") + 2, 4)));
			    }
			    else if(LineSplit[i].IndexOf("[CPU=") != -1)/*bios괏닸鑒莉[CPU=83nite.]*/
                {
				    // Takes the text from after '=' to the end, dropping the final character,
				    // which is the closing bracket.
				    result.Add(new SystemInfo("CPU", LineSplit[i].Substring(LineSplit[i].IndexOf("=") + 1, LineSplit[i].Length - LineSplit[i].IndexOf("=") - 2)));
                }
			    else if(LineSplit[i].IndexOf("Serial number") != -1)/*bios괏닸鑒莉*/
                {
				    // Starts two past '=' to step over the separator, and runs to the end of the
				    // line.
				    result.Add(new SystemInfo("Serial number", LineSplit[i].Substring(LineSplit[i].IndexOf("=") + 2, LineSplit[i].Length - LineSplit[i].IndexOf("=") - 2)));
                }
            }
            // Each disk size is a single digit counted in 64 K units, so a digit of 4 shows as
            // "256 K".
            iDisk = GetDiskSize();
		    result.Add(new SystemInfo("Disk A", (iDisk[0] * 64).ToString() + " K"));
		    result.Add(new SystemInfo("Disk B", (iDisk[1] * 64).ToString() + " K"));
		    result.Add(new SystemInfo("Reserved", (iDisk[2] * 64).ToString() + " K"));
		    /*땍혐*/
            date1 = GetDate();
            time1 = GetTime();

            // Date and time come from separate commands. "d" and "T" format them in the PC's
            // culture, so the fallback 1000/1/1 or midnight appears here as a normal-looking
            // value.
            result.Add(new SystemInfo("DateTime", date1.ToString("d") + " " + time1.ToString("T")));
		    /*diag*/
		    sRet = SendCommand("diag");
            string[] LineSplit2 = sRet.Split(sSplit, StringSplitOptions.RemoveEmptyEntries);
		    for(i = 1; i < LineSplit2.Length; i++)
            {
			    /*칵훰duc>diag륩蛟鑒莉AInit* pin is normal(in 254 ~ 260ms), level=1.Init*/
                if (LineSplit2[i].IndexOf("Init* pin") != -1)
                {
				    // The pin state is the text between "is " and "(": for "Init* pin is
				    // normal(...)" this gives "normal".
				    result.Add(new SystemInfo("Init* pin", LineSplit2[i].Substring(LineSplit2[i].IndexOf("is") + 3, LineSplit2[i].IndexOf("(") - LineSplit2[i].IndexOf("is") - 3)));
			    }
                else if (LineSplit2[i].IndexOf("reset by") != -1)/*duc>diag륩蛟鑒莉Breset by[RESET/WDT].*/
                {
				    // Keeps the text inside the brackets by dropping the '[' and the last
				    // character of the line.
				    result.Add(new SystemInfo("Reset by", LineSplit2[i].Substring(LineSplit2[i].IndexOf("[") + 1, LineSplit2[i].Length - LineSplit2[i].IndexOf("[") - 2)));
                }
			    else if(LineSplit2[i].IndexOf("Slot ") != -1)/*duc>diag륩蛟鑒莉ASlot number=0*/
                {
				    if(LineSplit2[i].IndexOf("Slot number") != -1)
                    {
					    // Reads one character after '=', so a slot number of 10 or more would show
					    // only its first digit.
					    result.Add(new SystemInfo("Slot number", LineSplit2[i].Substring(LineSplit2[i].IndexOf("=") + 1, 1)));
                    }
				    else
                    {/*esigo,앎뇹밑*/
                        // Other "Slot " lines are read as "name = value" with one space on each
                        // side of '='. For "Slot 1 = X", '=' is at 7, so the name is Substring(0,
                        // 6) = "Slot 1" and the value is Substring(9, 1) = "X".
                        result.Add(new SystemInfo(LineSplit2[i].Substring(0,
                            LineSplit2[i].IndexOf("=") - 1),
                            LineSplit2[i].Substring(
                                LineSplit2[i].IndexOf("=") + 2,
                                LineSplit2[i].Length - LineSplit2[i].IndexOf("=") - 2)));
				    }
			    }
            }
		
		    /*setcom*/
		    for(i = 1; i <= 4; i++)
            {
                // Each setcom reply must have at least two non-empty lines, and the second must
                // contain "is:". The value is everything after "is: ".
                sRet = SendCommand("setcom " + i);
                string[] LineSplit1 = sRet.Split(sSplit, StringSplitOptions.RemoveEmptyEntries);
			    result.Add(new SystemInfo("COM" + i, LineSplit1[1].Substring(LineSplit1[1].IndexOf("is:") + 4, LineSplit1[1].Length - LineSplit1[1].IndexOf("is:") - 4)));
		    }
		
		    /*Alias*/
            sRet = SendCommand("alias");
            string[] LineSplit3 = sRet.Split(sSplit, StringSplitOptions.RemoveEmptyEntries);
            // The alias is the whole second line after its first '='.
            result.Add(new SystemInfo("Alias", LineSplit3[1].Substring(LineSplit3[1].IndexOf("=") + 1, LineSplit3[1].Length - LineSplit3[1].IndexOf("=") - 1)));

            sRet = SendCommand("mac");
            // The MAC is taken as 17 characters starting two before the first ':' in the reply, or
            // "Null" when the reply has no ':' (a controller without Ethernet).
            result.Add(new SystemInfo("Mac", sRet.IndexOf(":") == -1 ? "Null" : sRet.Substring(sRet.IndexOf(":") - 2, 17)));

            /*IP : Mask : Gateway*/
            result.Add(new SystemInfo("IP", GetIP()));
            result.Add(new SystemInfo("Mask", GetMask()));
            result.Add(new SystemInfo("Gateway", GetGateway()));

            /*IP2: Mask2 : Gateway2*/
            result.Add(new SystemInfo("IP2", GetIP2()));
            result.Add(new SystemInfo("Mask2", GetMask2()));
            result.Add(new SystemInfo("Gateway2", GetGateway2()));
		    return result;
	    }

	    public String UpLoadFile(string sPath)
	    {
		    // The 500 ms pause gives the device time to enter receive mode before the first frame
		    // is sent.
		    SendCommand("load");
		    Thread.Sleep(500);
		    string sResult = UploadData(sPath);
		    // Polls with empty commands until something comes back or more than 3000 ms have
		    // passed. Each pass costs iTimeout plus 100 ms, so at the default timeout there are
		    // about nine tries. DoEvents keeps the window responsive meanwhile.
		    x1 = GetTickCount();
		    do
		    {
		        x2 = GetTickCount();
                if ((SendCommand("")!= "") || (x2 - x1 > 3000))
                    break;
                Application.DoEvents();
                Thread.Sleep(100);
		    } while (true);

		    // Returns UploadData's message, whatever the poll found.
		    return sResult;
	    }
	    public String UpLoadFileB(string sPath)
	    {
		    // Runs the same steps as UpLoadFile but opens the transfer with "loadb".
		    SendCommand("loadb");
		    Thread.Sleep(500);
		    string sResult = UploadData(sPath);
		    x1 = GetTickCount();
		    do
		    {
                x2 = GetTickCount();
                if ((SendCommand("") != "") || (x2 - x1 > 3000))
                    break;
                Application.DoEvents();
                Thread.Sleep(100);
            } while (true);

		    return sResult;
	    }

	    /*눔왯땡崎叫嶠포MiniOS7돨斤口휑퍅*/
	    public DateTime GetDate()
	    {
		    string stemp;
		    string sDate = "";
		    DateTime resultTime;
		    stemp = SendCommand("date");
		    if(stemp != "")
            {
			    // The date is the text from three past the first "is" up to the first "(". A reply
			    // with text but no "(" gives a negative length and Substring throws.
			    sDate = stemp.Substring(stemp.IndexOf("is") + 3, stemp.IndexOf("(") - stemp.IndexOf("is") - 3);
            }

		    if(DateTime.TryParse(sDate, out resultTime))
            {
                return resultTime;
            }
            else
            {
                // An empty or unparsable reply yields 1000/1/1 instead of an exception.
                return DateTime.Parse("1000/1/1");
            }
	    }
	    /*눔왯땡崎叫嶠포MiniOS7돨칵훰珂쇌*/
	    public DateTime GetTime()
	    {
		    string stemp;
		    string sTime = "";
            DateTime resultTime;
		    stemp = SendCommand("time");
		    if(stemp != "")
            {
                // The time runs from three past "is" to the first CRLF after it, so the reply must
                // have a CRLF after the time.
                sTime = stemp.Substring(stemp.IndexOf("is") + 3, stemp.IndexOf("\r\n", stemp.IndexOf("is")) - stemp.IndexOf("is") - 3);
            }

		    if(DateTime.TryParse(sTime, out resultTime))
            {
                return resultTime;
            }
            else
            {
                // A time-only string parses to midnight of the PC's current date, which is the
                // fallback here.
                return DateTime.Parse("00:00:00");
            }
	    }
	
	    /*눔왯땡崎叫嶠포MiniOS7돨斤口剂*/
	    public void SetDate()
	    {
		    // Sends the PC's local date. The invariant culture keeps the '/' in the format string,
		    // whatever the PC's date separator; SetTime keeps its ':' the same way.
		    SendCommand("date " + DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture));
	    }
	    /*눔왯땡崎叫嶠포MiniOS7돨누쇌*/
	    public void SetTime()
	    {
		    SendCommand("time " + DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture));
	    }
	
	    /*MiniOS7API눔왯圈헙IP源*/
	    public string GetIP()
	    {
		    string stemp;
            string sRet;
		    stemp = SendCommand("ip");
		    sRet = "0.0.0.0";
		    if(stemp.IndexOf("=") > -1)
            {
			    sRet = stemp.Substring(stemp.IndexOf("=") + 1, stemp.IndexOf("\r\n", stemp.IndexOf("=")) - stemp.IndexOf("=") - 1);
            }
		    return sRet;
	    }
	    /*MiniOS7API눔왯塘뷷누IP돨譚鯤*/
	    public string GetMask()
	    {
		    string stemp;
            string sRet;
		    stemp = SendCommand("mask");
		    sRet = "0.0.0.0";
		    if(stemp.IndexOf("=") > -1)
            {
			    sRet = stemp.Substring(stemp.IndexOf("=") + 1, stemp.IndexOf("\r\n", stemp.IndexOf("=")) - stemp.IndexOf("=") - 1);
            }
		    return sRet;
	    }
	    /*MiniOS7API눔왯圈헙IP돨芚쯧*/
	    public string GetGateway()
	    {
		    string stemp;
            string sRet;
		    stemp = SendCommand("gateway");
		    sRet = "0.0.0.0";
		    if(stemp.IndexOf("=") > -1)
            {
			    sRet = stemp.Substring(stemp.IndexOf("=") + 1, stemp.IndexOf("\r\n", stemp.IndexOf("=")) - stemp.IndexOf("=") - 1);
            }
		    return sRet;
	    }
	    /*MiniOS7API눔왯圈헙IP源*/
	    public string GetIP2()
        {
		    string stemp;
            string sRet;
		    // Unlike GetIP, a reply without '=' gives "Null", the text GetSystemInfo shows for a
		    // missing second interface.
		    stemp = SendCommand("ip2");
		    if(stemp.IndexOf("=") == -1 ) 
			    return "Null";
		    else
            {
			    sRet = stemp.Substring(stemp.IndexOf("=") + 1, stemp.IndexOf("\r\n", stemp.IndexOf("=")) - stemp.IndexOf("=") - 1);
			    return sRet;
            }
	    }
	    /*MiniOS7API눔왯塘뷷누IP돨譚鯤*/
	    public string GetMask2()
        {
		    string stemp;
            string sRet;
		    stemp = SendCommand("mask2");
		    if(stemp.IndexOf("=") == -1) 
			    return "Null";
		    else
            {
			    sRet = stemp.Substring(stemp.IndexOf("=") + 1, stemp.IndexOf("\r\n", stemp.IndexOf("=")) - stemp.IndexOf("=") - 1);
                return sRet;
            }
	    }
	    /*MiniOS7API눔왯圈헙IP돨芚쯧*/
	    public string GetGateway2()
        {
		    string stemp;
            string sRet;
		    stemp = SendCommand("gateway2");
		    if(stemp.IndexOf("=") == -1 ) 
			    return "Null";
		    else
            {
			    sRet = stemp.Substring(stemp.IndexOf("=") + 1, stemp.IndexOf("\r\n", stemp.IndexOf("=")) - stemp.IndexOf("=") - 1);
                return sRet;
            }
	    }

	    /*MiniOS7API눔왯땡崎叫嶠포IPEthernetIP돨譚鯤*/
	    public void SetIP(string ip)
        {
		    // The setters send the command and ignore the reply, so a rejected value goes
		    // unnoticed.
		    SendCommand("ip " + ip);
	    }
	    public void SetMask(string mask)
        {
		    SendCommand("mask " + mask);
	    }
	    public void SetGateway(string gate)
        {
		    SendCommand("gateway " + gate);
	    }
	
	    /*MiniOS7API눔왯땡崎叫嶠포IP2峻팁돨IP*/
	    public void SetIP2(string ip2)
        {
		    SendCommand("ip2 " + ip2);
	    }
	    /*MiniOS7API눔왯땡崎叫嶠포IP2峻팁돨譚鯤*/
	    public void SetMask2(string mask2)
        {
		    SendCommand("mask2 " + mask2);
	    }
	    /*눔왯땡崎叫嶠포IP2峻팁돨噩棺덜*/
	    public void SetGateway2(string gate2)
        {
		    SendCommand("gateway2 " + gate2);
	    }

	    /*МjAMD疳돨댄轎*/
	    public int[] GetDiskSize()
        {
		    string RetDisk;
		    int[] diskResult = new int[3];
		    // A reply without '=' leaves all three sizes at 0.
		    RetDisk = SendCommand("disksize");
		    if(RetDisk.IndexOf("=") > -1)
            {
			    // Each size is exactly one character. A and B are read two past "A=" and "B=", and
			    // the third three past "e=", which steps over one more character.
			    diskResult[0] = Int32.Parse(RetDisk.Substring(RetDisk.IndexOf("A=") + 2, 1));
			    diskResult[1] = Int32.Parse(RetDisk.Substring(RetDisk.IndexOf("B=") + 2, 1));
			    diskResult[2] = Int32.Parse(RetDisk.Substring(RetDisk.IndexOf("e=") + 3, 1));
		    }
		    return diskResult;
	    }
	
	    /*MiniOS7API눔왯땡崎叫ɉèjAMD돨댄轎*/
        public void SetDiskSize(int a, int b)
        {
		    // Sizes go to the device as plain numbers separated by a space, in the same units
		    // GetDiskSize reads back.
		    SendCommand("disksize " + a + " " +  b);
	    }
	    /*MiniOS7API눔왯땡崎叫嶠포괏닸BIOS뵀댄轎*/
        public void SetReserved(int r)
        {
		    SendCommand("reserve " + r);
	    }

	    /*MiniOS7API눔왯땡崎叫嶠포젯쌈FFS뒈긍陋돨꾸鱗*/
        public void EraseDisk()
        {
		    // The "/y" argument is sent so the device erases without asking for confirmation.
		    SendCommand("del /y");
	    }
	    /*MiniOS7API눔왯땡崎叫嶠포젯쌈FFS뒈긍陋돨꾸鱗*/
	    public void EraseDiskB()
        {
		    SendCommand("delb /y");
	    }
	
	    /*MiniOS7API눔왯땡崎叫嶠포Reset젯쌈잚aλ돨든貫*/
        public void Reset()
        {
		    // The reply is ignored, and the connection may stop answering while the device
		    // restarts.
		    SendCommand("reset");
	    }
	
	    /*MiniOS7API눔왯땡崎GUI꾸鱗OS Image匡刻貫돨묘콘。*/
	    public String UpLoadOSImage(string sPath)
        {
		    // Sends "upload", gives the device 300 ms to get ready, and streams the image.
		    SendCommand("upload");
		    Thread.Sleep(300);

		    string sResult =  UploadData(sPath);
		    // Waits 2.5 s after the last frame and then sends "bios1". The note is added to
		    // UploadData's message even when the upload failed.
		    Thread.Sleep(2500);

		    SendCommand("bios1");
		    return sResult + "\r\nWait about 10 sec and check Information.";
	    }
	
	    /*暠터貢녑돨눔왯땡崎，젯쌈OS Image돨綱츠묘콘，눔왯槨MiniOS7API돨刻栗都*/
        public String UploadData(String sPath)
        {
		    #region 寧땍긴좆倪狂痙
		    // The standard ASCII acknowledge and negative-acknowledge codes, as returned by
		    // SendCmdFileData.
		    const Byte ACK = 0x06;
		    const Byte NAK = 0x15;
		    // Each frame is 2 length bytes plus 256 data bytes, which is 258 bytes under the CRC.
		    // The CRC fills bytes 258 and 259, so a frame is 260 bytes.
		    const long CRC16_LEN = 258;

		    int i;
		    int ii;
		    int j;
		    int iOffset = 0;
		    Byte Rec;
            Byte[] FCB = new Byte[256 + 4];	/*긍陋놓迦뺏槨double俚륜눔壇角槨80綾*/
            Byte[] Tempbyte = new Byte[256 + 4];
		    long crc;

		    Int32 iTempBlock;
		    int iTemp256 = 0;
		    #endregion 

            // TryTime counts resends of the current frame. It is reset to 0 before each data frame
            // but is not reset before the header.
            int TryTime = 0;
 		    iBlock = 0;
            iBlockCount = 0;

            // FileMode.Open throws if the file does not exist; the file is read whole into memory
            // and closed before any frame is sent.
            FileStream ReadFile = new FileStream(sPath, FileMode.Open);
            BinaryReader br = new BinaryReader(ReadFile);
            long lbr;			/*뗍혐뚤蹶댄轎，쏵契lbr꺄prog_size = lbr*/
            lbr = ReadFile.Length;
            // An empty file is refused before anything is sent to the device.
            if(lbr == 0)
            {
                br.Close();
                ReadFile.Close();
                return "File did not upload, the size is 0 byte !";
            }

		    byte[] fBuffer;	/*돨쀼飈*/
            fBuffer = br.ReadBytes((int)lbr);
            br.Close();
            ReadFile.Close();

            /*삿혤匡숭돨딜묩珂쇌，딧제2001/11/16衣槨DateTime.Parse("2001/11/16")*/
            DateTime dtTime = File.GetLastWriteTime(sPath);

            /*삿혤匡숭츤냔*/
            sPath = sPath.Substring(sPath.LastIndexOf("\\") + 1, sPath.Length - sPath.LastIndexOf("\\") - 1);
			/*伽菉V.expg0928_cs.exe륩蛟v.expg0928_cs.exe*/

            Byte[] ByteFileName;
            ByteFileName = Encoding.Default.GetBytes(sPath);

            // The count is one header frame plus the data frames rounded up. A 600-byte file gives
            // (600 + 255) / 256 = 3 data frames, so 4 in total.
            iBlock = (int)((lbr + 256 - 1) / 256 + 1);	/*뚤蹶댄轎별鑒槨narray*/
		    // For 600 bytes there are 2 full 256-byte blocks and 88 bytes left over. The header
		    // records both numbers.
		    iTempBlock = (int)lbr / 256;
		    iTemp256 = (int)lbr % 256;

            while (iBlockCount < iBlock)
            {
                #region
                if (iBlockCount == 0)
                {
                    FCB[0] = (Byte)'q';
                    // Byte 0 is 'q' and byte 1 is 136; the name fills bytes 2 to 13.
                    FCB[1] = 136;//匡숭륩蛟暠*store as 8.3*匡숭츤냔절鹿

                    // A name longer than 12 bytes keeps only its last 12, copied backward from
                    // byte 13 down to byte 2.
                    if (ByteFileName.Length > 12)//살叫쌍
                    {
                        for (i = ByteFileName.Length - 1, j = 13; i > ByteFileName.Length - 13; i--, j--)
                        {
                            FCB[j] = ByteFileName[i];
                        }
                    }
                    else//휑퍅匡숭醵똑沂鬼稜괵*/
                    {
                        // A shorter name is copied from byte 2 on, and the zeros after it fill the
                        // slot up to byte 13.
                        for (i = 0, j = 2; i < ByteFileName.Length; i++, j++)
                        {
                            FCB[j] = ByteFileName[i];
                        }
                        for (i = j + 1; i < 14; i++)
                        {
                            FCB[i] = 0;
                        }
                    }
                    FCB[14] = 0;

                    // Byte 15 holds the leftover byte count, and bytes 16 and 17 hold the
                    // full-block count low byte first. A 600-byte file gives 88, 2 and 0.
                    // Convert.ToByte throws when the full-block count reaches 65536, which means
                    // files of 16 MiB or more.
                    FCB[15] = Convert.ToByte(iTemp256);			/*뚤薑긍陋낇똑*/
                    FCB[16] = Convert.ToByte(iTempBlock % 256);	/*뚤薑긍陋膠좆*/
                    FCB[17] = Convert.ToByte(iTempBlock / 256);	/*뚤薑긍陋琦잚돨churl_start*/

                    FCB[18] = 0;
                    // Each time field takes two bytes with the zero byte first. The year is stored
                    // as an offset from 1980, so only years 1980 to 2235 fit.
                    FCB[19] = Convert.ToByte(dtTime.Year - 1980);//돨2001/11/16
                    FCB[20] = 0;
                    FCB[21] = Convert.ToByte(dtTime.Month);
                    FCB[22] = 0;
                    FCB[23] = Convert.ToByte(dtTime.Day);
                    FCB[24] = 0;
                    FCB[25] = Convert.ToByte(dtTime.Hour);
                    FCB[26] = 0;
                    FCB[27] = Convert.ToByte(dtTime.Minute);
                    FCB[28] = 0;
                    FCB[29] = Convert.ToByte(dtTime.Second);

                    // Zeros bytes 30 to 257, so the CRC covers a fixed header no matter what the
                    // buffer held before.
                    for (i = 30; i < CRC16_LEN; i++)
                    {
                        FCB[i] = 0;
                    }
                    // GetCRC16 gets the array and reads its first CRC16_LEN bytes. The array must
                    // hold at least 258 bytes before the CRC slots.
                    crc = GetCRC16(FCB, CRC16_LEN);/*칵懃절儺雹*/
                    // The CRC is stored high byte first in bytes 258 and 259.
                    FCB[CRC16_LEN] = Convert.ToByte((crc / 256));
                    FCB[CRC16_LEN + 1] = Convert.ToByte((crc % 256));

                    // Rec is 6 for ACK, 21 for NAK, 0 when no byte arrives within 700 ms, 1 when
                    // the port is closed, or any other first byte the device sent.
                    Rec = SendCmdFileData(FCB);	/*럿쀼堵0，딧痰쪽낚珂，럿쀼1，딧痰눈왯꼇塘；럿쀼6딧痰륩붚，럿쀼21딧痰륩붚鬧릿곱땍캥*/

                    // A NAK is followed by a resend only while TryTime is below 2, so a frame is
                    // sent at most three times. ACK ends the loop; any other code ends the upload
                    // with a message.
                    for (i = 1; i < 4; i++)
                    {
                        if (Rec == ACK)
                        {
                            break;
                        }
                        if (Rec == NAK)/*교鬧땍*/
                        {
                            if (TryTime < 2)//딱덜숩옵鹿2늬
                            {
                                Rec = SendCmdFileData(FCB);
                                TryTime++;
                            }
                            else
                            {
                                return ("Upload error on " + (iBlockCount + 1).ToString() + " of " + iBlock + " blocks.");
                            }
                        }
                        else if (Rec == 0)/*낚珂頓契*/
                        {
                            return ("Timeout on " + (iBlockCount + 1).ToString() + " of " + iBlock + " blocks.Please retry.");
                        }
                        else if (Rec == 1)/*눔왯됴꼇욜*/
                        {
                            return ("Port not open.");
                        }
                        else
                        {
                            return ("Upload error on " + (iBlockCount + 1).ToString() + " of " + iBlock + " blocks.");
                        }
                    }
                }
                else
                {
                    // The first two bytes give the payload length, low byte first. Full frames
                    // carry 0, 1 (256). The last frame of a 600-byte file carries 88, 0.
                    if (iBlockCount == (iBlock - 1))
                    {
                        if (iTemp256 != 0)/*촉뵀俚쌘，bios쏵契꼇"얌괩"*/
                        {
                            Tempbyte[0] = (Byte)iTemp256;
                            Tempbyte[1] = 0;
                        }
                        else
                        {
                            Tempbyte[0] = 0;
                            Tempbyte[1] = 1;
                        }
                    }
                    else
                    {
                        Tempbyte[0] = 0;
                        Tempbyte[1] = 1;
                    }

                    // Copies from iOffset until the next 256-byte boundary or the end of the file.
                    // On a boundary, iOffset moves there, so the first frame takes bytes 0 to 255
                    // and leaves iOffset at 256.
                    for (i = 2, ii = iOffset; ii < fBuffer.Length; i++, ii++)
                    {
                        if ((ii % 256 == 0) && (ii != iOffset))
                        {
                            iOffset = ii;
                            break;
                        }
                        else
                        {
                            Tempbyte[i] = fBuffer[ii];
                        }
                    }
                    // A short last frame is padded with zeros to 256 data bytes, so the CRC always
                    // covers 258 bytes. With 88 data bytes, i runs from 90 to 258 over 168 zeros.
                    if ((iTemp256 != 0) && (ii == fBuffer.Length))
                    {
                        for(ii = 0; ii < (256- iTemp256); ii++)
                        {
                            Tempbyte[i] = 0;
                            i++;
                        }
                    }

                    crc = GetCRC16(Tempbyte, CRC16_LEN);/*칵懃절儺雹*/
                    Tempbyte[CRC16_LEN] = Convert.ToByte((crc / 256));
                    Tempbyte[CRC16_LEN + 1] = Convert.ToByte((crc % 256));

                    TryTime = 0;
                    Rec = SendCmdFileData(Tempbyte);
                    for (i = 1; i < 4; i++)
                    {
                        if (Rec == ACK)
                        {
                            // An ACK on the last frame ends the upload with the total frame count,
                            // header included.
                            if (iBlockCount == (iBlock-1))
                            { 
                                return ("Upload finished, upload totally " + (iBlockCount + 1) + " blocks.");
                            }
                            break;
                        }
                        else if (Rec == NAK)
                        {
                            if (TryTime < 2)//딱덜숩옵鹿2늬
                            {
                                Rec = SendCmdFileData(Tempbyte);
                                TryTime++;
                            }
                            else
                            {
                                return ("Upload error on " + (iBlockCount + 1).ToString() + " of " + iBlock + " blocks.");
                            }
                        }
                        else if (Rec == 0)/*낚珂頓契*/
                        {
                            return ("Timeout on " + (iBlockCount + 1).ToString() + " of " + iBlock + " blocks.Please retry.");
                        }
                        else if (Rec == 1)/*눔왯됴꼇욜*/
                        {
                            return ("Port not open.");
                        }
                        else
                        {
                            return ("Upload error on " + (iBlockCount + 1).ToString() + " of " + iBlock + " blocks.");
                        }
                    }
                }
                iBlockCount++;
                #endregion
            }
            return ("Upload Cancelled");
        }

        /*눔왯땡崎叫槻벎륩蛟눔왯，]append \r*/
        public String SendCommand(String sbuffer)
        {
            // Returns "Port not Open." instead of throwing when the port is closed, so parsers may
            // get that text as the reply.
            bool TimeouterErr;
            String RetBuffer;
            if (ComPort.IsOpen)
            {
                // Drops unread input so leftover bytes from an earlier exchange do not mix into
                // this reply.
                if (ComPort.BytesToRead > 0)
                    ComPort.ReadExisting();/*칵훰，꼇벎젯쌈샀덜쯤*/
                TimeouterErr = false;
                t1 = GetTickCount();
                ComPort.Write(sbuffer + '\r');
                RetBuffer = "";
                // Gathers everything that arrives until iTimeout milliseconds have passed and
                // never stops early. Each command takes at least that long, and a reply still
                // arriving after the window is cut short.
                while (!TimeouterErr)
                {
                    if (ComPort.BytesToRead > 0)
                    {
                        RetBuffer = RetBuffer + ComPort.ReadExisting();
                    }
                    t2 = GetTickCount();/*칵훰몸였딧痰珂쇌*/
                    if ((t2 - t1) > iTimeout)
                        TimeouterErr = true;
                }

                return RetBuffer;
            }
            else
            {
                return ("Port not Open.");
            }
        }

        /*눔왯땡崎叫槻벎륩蛟눔왯，럽칵꼇젯쌈\r*/
        public Byte SendCmdFileData(Byte[] sbuffer)
        {
            // Returns the first byte of the first chunk that arrives and discards the rest of that
            // chunk. Because 0 and 1 are also the timeout and closed-port codes, a device byte of
            // 0 or 1 cannot be told apart from those.
            bool TimeouterErr;
            Byte[] RetBytes = new Byte[1];
            if (ComPort.IsOpen)
            {
                if (ComPort.BytesToRead > 0)
                    ComPort.ReadExisting();/*칵훰，꼇벎젯쌈샀덜쯤*/
                TimeouterErr = false;
                t1 = GetTickCount();
                ComPort.Write(sbuffer, 0, sbuffer.Length);
                while (!TimeouterErr)
                {
                    if (ComPort.BytesToRead > 0)
                    {
                        // The buffer is resized to however many bytes are waiting, so Read takes
                        // the whole pending chunk at once.
                        Array.Resize(ref RetBytes, ComPort.BytesToRead);
                        ComPort.Read(RetBytes, 0, RetBytes.Length);
                        return RetBytes[0];
                    }
                    else
                    {
                        t2 = GetTickCount();
                        // The wait is a fixed 700 ms and ignores iTimeout.
                        if ((t2 - t1) > 700)
                        {
                            TimeouterErr = true;
                        }
                    }
                }
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /*눔왯땡崎叫暠EEPROM*/
        public string DumpAllEEPROM(string fPath)
        {
            byte[] fBuffer = new byte[512];
            int i = 0;
            int iEEPROM_Size = 0;
            string sRet;
            string s;
            Byte[] sbyteBuffer;
            // RunEEP uploads and starts the helper, then returns how many blocks to read.
            iEEPROM_Size = RunEEP();
            FileStream fs2 = new FileStream(fPath, FileMode.Create, FileAccess.Write);
            BinaryWriter bw2 = new BinaryWriter(fs2,Encoding.Default);
            int ifsLength;
            // The file is closed even when a short block reply makes Substring throw.
            try
            {
                for (i = 0; i < iEEPROM_Size; i++)
                {
                    // Each block is requested by sending its index alone. The 512 characters after
                    // the first '.' of the reply are kept, and a shorter reply makes Substring
                    // throw.
                    sRet = SendCommand(i.ToString());
                    // Each block becomes one 514-character line with its CRLF. For ASCII text, 64
                    // blocks make a file of 64 × 514 = 32,896 bytes, the line size WriteEEPROM
                    // expects.
                    s = sRet.Substring(sRet.IndexOf(".") + 1, 512) + "\r\n";
                    sbyteBuffer = Encoding.Default.GetBytes(s);
                    bw2.Write(sbyteBuffer);
                }
                ifsLength = (int)fs2.Length;
            }
            finally
            {
                bw2.Close();
                fs2.Close();
            }
            Thread.Sleep(300);
            Application.DoEvents();
            // "quit" ends the helper session after the pause, on the same path WriteAllEEPROM and
            // WriteEEPROM use.
            SendCommand("quit");
            if (i == iEEPROM_Size)
            { return "Save EEPROM successfully at: " + fPath + " , Size= " + ifsLength + " bytes."; }
            else
            { return "Save EEPROM errored!"; }
        }
        /*눔왯땡崎叫蹶홈뇹*/
        public string WriteAllEEPROM(string fPath)
        {
            string stemp;
            int i = 0;
            string sRet;
            string s1;
            string s2;
            int iEEPROM_Size = 0;
            string sBuffer;
            // Starts the helper session and sets hardware_Ver, which the block 7 test below needs.
            // The returned size is not used to limit how many lines are written.
            iEEPROM_Size = RunEEP();
            StreamReader sr = new StreamReader(fPath);
            // Line i of the file is written as block i with "write i.<line>".
            while ((stemp = sr.ReadLine()) != null)
            {
                // On hardware whose text contains "i-8000e" or "7188e", block 7 is not written as
                // saved. The device's current block is read, and the 44 characters at offset 421
                // of that reply replace the 44 characters at offset 416 of the file line, so that
                // part keeps the device's own value.
                if (i == 7)//ieco88돨룀龜호CheckSum꼇혼눔왯욦
                {
                    if ((hardware_Ver.IndexOf("i-8000e") > -1) || (hardware_Ver.IndexOf("7188e") > -1))
                    {
                        sRet = SendCommand(i.ToString());//륩蛟"set checksum off"돨륩蛟
                        s1 = sRet.Substring(421, 44);
                        // The two Console.WriteLine calls print the device part and the file part
                        // that it replaces.
                        Console.WriteLine("stemp2: " + s1);
                        s2 = stemp.Remove(416, 44).Insert(416, s1);
                        Console.WriteLine("sSend " + stemp.Substring(416, 44));
                        sBuffer = SendCommand("write " + i + "." + s2);
                    }
                    else
                    {
                        sBuffer = SendCommand("write " + i + "." + stemp);
                    }
                }
                else
                {
                    sBuffer = SendCommand("write " + i + "." + stemp);
                }

                // A write fails only when the reply echoes "write i" without "Ok". A reply with no
                // echo at all counts as success.
                if ((sBuffer.IndexOf("write " + i) > -1) && (sBuffer.IndexOf("Ok") == -1))
                {
                    sr.Close();
                    Thread.Sleep(300);
                    Application.DoEvents();
                    SendCommand("quit");
                    return ("Write Error on " + i);
                }
                i++;
            }
            sr.Close();
            Thread.Sleep(300);
            Application.DoEvents();
            SendCommand("quit");
            return ("Write all successfully!");
        }
        public string WriteEEPROM(string fPath, int index, int index2)
        {
            int i = 0;
            string sRet;
            string s1;
            string s2;
            string sBuffer;
            string[] s;
            string stemp;
            StreamReader sr = new StreamReader(fPath);
            // Sizes the array as file length / 514, the line size DumpAllEEPROM writes, so the
            // file must hold no more lines than that or indexing past the array throws.
            s = new String[(sr.BaseStream.Length / 514)];
            for (i = 0; (stemp = sr.ReadLine()) != null; i++)
            {
                s[i] = stemp;
            }
            
            sr.Close();
            i = index;
            // Writes blocks index through index2 inclusive, and both must be valid line indexes.
            // It does not call RunEEP, so the device must already accept write commands, and
            // hardware_Ver must be set when block 7 is in range.
            while (i <= index2)
            {
                if (i == 7)//ieco88돨룀龜호CheckSum꼇혼눔왯욦
                {
                    if ((hardware_Ver.IndexOf("i-8000e") > -1) || (hardware_Ver.IndexOf("7188e") > -1))
                    {
                        sRet = SendCommand(i.ToString());//륩蛟"set checksum off"돨륩蛟
                        s1 = sRet.Substring(421, 44);
                        Console.WriteLine("stemp2: " + s1);
                        s2 = s[i].Remove(416, 44).Insert(416, s1);
                        Console.WriteLine("sSend " + s[i].Substring(416, 44));
                        sBuffer = SendCommand("write " + i + "." + s2);
                    }
                    else
                    {
                        sBuffer = SendCommand("write " + i + "." + s[i]);
                    }
                }
                else
                {
                    sBuffer = SendCommand("write " + i + "." + s[i]);
                }

                if ((sBuffer.IndexOf("write " + i) > -1) && (sBuffer.IndexOf("Ok") == -1))
                {
                    Thread.Sleep(300);
                    Application.DoEvents();
                    SendCommand("quit");
                    return ("Write Error on " + i);
                }
                i++;
            }
            Thread.Sleep(300);
            Application.DoEvents();
            SendCommand("quit");
            return ("Write block from " + index + " to " + index2 + " successfully!");
        }

        /*눔왯땡崎叫댔역eep.exe俚숭빈譚MiniOS7돨EEPROM角뤠槨8KB */
        public int RunEEP()
        {
            string sRet;
            string sEEPROMVer = "";
            int iResult;
            /*刻鑒圈헙FAT괏닸포鑒莉<FileName, FileSize, Last Modify>*/
            string[] sSplit = new string[] {"\r\n", "\n\r", "\n"};
            /*렴賈\n俚륜눔돨FAT긍陋<a, b, c>*/
            int i;
            /*斤口膠좆narray긍陋=，럽칵훰꼇畇뻔돨腮랙膠좆寧땍俚륜눔잚narray*/
            hardware_Ver = "";

            /*duc>ver륩蛟
            OS id=0x4c
            6235 OS Ver 2.06 build 100
            6235 for the 80188 CPU
            Flash Memory Ver 5.00
            SRAM=000FFFFF
            EEPROM=2048
            [CPU=80188Xr.f]
            */
            sRet = SendCommand("ver");
            string []LineSplit;
            LineSplit = sRet.Split(sSplit, System.StringSplitOptions.RemoveEmptyEntries);

            for(i = 1; i < LineSplit.Length; i++)
            {
                if(LineSplit[i].IndexOf("OS id") != -1)
                {
                    // The two characters after '=' on the "OS id" line name the folder under EEP
                    // that holds the helper.
                    sEEPROMVer = LineSplit[i].Substring(LineSplit[i].IndexOf("=") + 1, 2);
                }
                else if((LineSplit[i].IndexOf("LANNOTRA")!= -1))/*4.00턱절維槨duc> ver륩蛟뵀눔，렷록摩맏槨릿륩蛟*/
                {
            		// Uses the same "for" and "Ver" slice as the Hardware field in GetSystemInfo,
            		// lowercased so the writers' substring tests do not depend on case.
            		hardware_Ver = LineSplit[i].Substring(LineSplit[i].IndexOf("for") + 4, LineSplit[i].IndexOf("Ver") - LineSplit[i].IndexOf("for") - 5).ToLower();
                }
            }

		    Application.DoEvents();
		    // "loadr" puts the device in receive mode, and the helper is sent with UploadData. Its
		    // result message is ignored.
		    SendCommand("loadr");
    		Thread.Sleep(300);
		    /*뷾잚AMD瞌彊윌꼇닸BIOS眠瞳，슥盧□뷟AMD눈왯*/
		    UploadData(Application.StartupPath + "\\EEP\\" + sEEPROMVer + "\\eep.exe");	/*눈왯eep.exe삿혤EEPROM딧痰돨긍陋*/
		    Thread.Sleep(300);
		    // The timeout goes up to 500 ms for "runr", and then there is a 2 s pause for the
		    // helper to start. Setting it back to 300 also replaces any value set through Timeout.
		    iTimeout = 500;
		    SendCommand("runr");
		    Thread.Sleep(2000);
		    iTimeout = 300;
		    /*duc>blocknum륩蛟	Result : blocknum = 0040    much zero less ???*/
		    sRet = SendCommand("blocknum");
		    // The two characters starting ten past "blocknum" are parsed as hex, so "2A" would
		    // give 42 blocks.
		    string sRetPara = sRet.Substring(sRet.IndexOf("blocknum") + 10, 2);
		    iResult = Int32.Parse(sRetPara, NumberStyles.HexNumber);/*0x23 = 35  may be error*/
		    /*앎뇹밑：牟塘경槨8KB는槨512俚쌘*/
		    return iResult;
        }
    }
}
