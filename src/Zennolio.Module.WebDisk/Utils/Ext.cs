namespace Zennolio.Module.WebDisk.Utils
{
    /// <summary>
    /// 扩展名分组 -- a group's code and its extensions joined by "、"
    /// </summary>
    public class Ext
    {
        public int Code { get; set; }
        public string Names { get; set; }
    }
}
