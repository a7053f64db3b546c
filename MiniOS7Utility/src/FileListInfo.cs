using System;

namespace MiniOS7_Utility
{
    /*One file of the controller's dir listing, or the free space of its disks*/
    public class FileListInfo
    {
        public string FileName;
        public int FileSize;
        public DateTime LastModify;
        public Disk FreeSize;

        public FileListInfo(string fileName, int fileSize, DateTime lastModify, Disk freeSize)
        {
            FileName = fileName;
            FileSize = fileSize;
            LastModify = lastModify;
            FreeSize = freeSize;
        }
    }

    /*Bytes of disk A and disk B*/
    public class Disk
    {
        public int A;
        public int B;

        public Disk(int a, int b)
        {
            A = a;
            B = b;
        }
    }
}
