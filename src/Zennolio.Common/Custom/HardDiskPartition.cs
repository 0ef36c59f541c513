namespace Zennolio.Common.Custom
{
    /// <summary>
    /// 磁盘分区 -- one fixed disk's free and total space in GB
    /// </summary>
    public class HardDiskPartition
    {
        public double FreeSpace { get; set; }
        public double SumSpace { get; set; }
        public string PartitionName { get; set; }
    }
}
