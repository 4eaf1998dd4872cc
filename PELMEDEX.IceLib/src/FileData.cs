/*
 * Holds a file's path and creation time through the base type, plus its size in bytes.
 */
namespace PELMEDEX.IceLib
{
    using System;

    internal class FileData : FileSystemData
    {
        public FileData(string path, DateTime createdOn, long size)
            : base(path, createdOn)
        {
            this.Size = size;
        }

        public long Size { get; private set; }
    }
}
