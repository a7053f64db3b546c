using System;
using System.IO;
using MiniOS7_Utility;
using Xunit;

namespace MiniOS7Utility.Tests
{
    public class EepromTests
    {
        // The stand-in's EEPROM as it starts, one block of 512 hex digits.
        static string Original(int block)
        {
            byte[] data = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                int offset = block * 256 + i;
                data[i] = (byte)(offset * 7 + offset / 256 * 31);
            }
            return BitConverter.ToString(data).Replace("-", "");
        }

        static string Save(string folder, string name, string[] blocks)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, String.Join("\r\n", blocks) + "\r\n");
            return path;
        }

        static string[] Dump(MiniOS7API api, string folder, string name)
        {
            string path = Path.Combine(folder, name);
            Assert.Equal("Save EEPROM successfully at: " + path + " , Size= 4112 bytes.", api.DumpAllEEPROM(path));
            return File.ReadAllLines(path);
        }

        [Fact]
        public void EepromIsSavedAndWrittenWhole()
        {
            using (StandIn standIn = new StandIn())
            {
                MiniOS7API api = standIn.Open();
                // An older, longer file is saved over.
                File.WriteAllText(Path.Combine(standIn.Folder, "saved.txt"), new string('x', 6000));
                string[] blocks = Dump(api, standIn.Folder, "saved.txt");
                Assert.Equal(new[] { Original(0), Original(1), Original(2), Original(3), Original(4), Original(5), Original(6), Original(7) }, blocks);

                // Block 7 repeats itself, as an erased EEPROM does: only its characters 416 to 459
                // are the controller's own after the write.
                blocks[3] = new string('A', 512);
                blocks[7] = new string('F', 512);
                Assert.Equal("Write all successfully!", api.WriteAllEEPROM(Save(standIn.Folder, "changed.txt", blocks)));
                blocks[7] = blocks[7].Remove(416, 44).Insert(416, Original(7).Substring(416, 44));
                Assert.Equal(blocks, Dump(api, standIn.Folder, "written.txt"));

                blocks[1] = new string('Z', 512);
                Assert.Equal("Write Error on 1", api.WriteAllEEPROM(Save(standIn.Folder, "bad.txt", blocks)));
            }
        }

        [Fact]
        public void WriteEepromWritesOnlyTheBlocksGivenAndKeepsTheControllersPartOfBlock7()
        {
            using (StandIn standIn = new StandIn())
            {
                MiniOS7API api = standIn.Open();
                string[] blocks = new string[8];
                for (int i = 0; i < 8; i++)
                {
                    blocks[i] = new string('0', 512);
                }
                string path = Save(standIn.Folder, "zeros.txt", blocks);
                Assert.Equal(8, api.RunEEP());
                Assert.Equal("Write block from 2 to 3 successfully!", api.WriteEEPROM(path, 2, 3));
                api.RunEEP();
                Assert.Equal("Write block from 7 to 7 successfully!", api.WriteEEPROM(path, 7, 7));
                string block7 = blocks[7].Remove(416, 44).Insert(416, Original(7).Substring(416, 44));
                Assert.Equal(new[] { Original(0), Original(1), blocks[2], blocks[3], Original(4), Original(5), Original(6), block7 },
                    Dump(api, standIn.Folder, "written.txt"));
            }
        }
    }
}
