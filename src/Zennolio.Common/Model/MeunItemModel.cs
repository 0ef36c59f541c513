/*
 * Describes one menu entry: its header text, the name of its icon image and an integer click state
 * that starts at 0. Plain storage with no behaviour of its own.
 */
namespace Zennolio.Common.Model
{
   public class MeunItemModel  
    {
       /// <summary>
       /// Starts at 0, meaning not clicked; other values are defined by callers.
       /// </summary>
       private int _state=0;
       /// <summary>
       /// 是否点击 默认为0
       /// </summary>
       public int State
       {
           get { return _state; }
           set { _state = value; }
       }

       private string _header;
       /// <summary>
       /// 菜单名
       /// </summary>
       public string Header
       {
           get { return _header; }
           set { _header = value; }
       }
 
       private string _imageName;
       /// <summary>
       /// 图标名
       /// </summary>
       public string ImageName
       {
           get { return _imageName; }
           set { _imageName = value; }
       }
    }
}
