using System.ComponentModel;

namespace Zennolio.Module.WebDisk.Custom
{
    /// <summary>
    /// 传输记录 -- a row of the transfer list: the file and where it was saved
    /// </summary>
    public class FileTransfer : INotifyPropertyChanged
    {
        public string FileName { get; set; }
        public string LocalPath { get; set; }

        private string _state;
        public string State
        {
            get { return _state; }
            set { _state = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("State")); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
