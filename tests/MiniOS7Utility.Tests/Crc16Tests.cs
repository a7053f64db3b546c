using System;
using System.Text;
using MiniOS7_Utitlity_UDP;
using Xunit;

namespace MiniOS7Utility.Tests
{
    public class Crc16Tests
    {
        [Fact]
        public void ChecksumIsCrc16WithPolynomial1021StartingAtZero()
        {
            Crc16 crc = new Crc16();
            Assert.Equal(0x1021, crc.ComputeChecksum(new byte[] { 0x01 }));
            Assert.Equal(0x31C3, crc.ComputeChecksum(Encoding.ASCII.GetBytes("123456789")));
            Assert.Equal(BitConverter.GetBytes((ushort)0x31C3), crc.ComputeChecksumBytes(Encoding.ASCII.GetBytes("123456789")));
        }
    }
}
