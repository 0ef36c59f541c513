/*
 * Holds one plugin record as plain settable properties: identity, whether it is an external
 * executable and its path, display data such as name, picture and remark, and ranking, grouping,
 * install and tab-style values. It has no logic of its own, so callers give the values their
 * meaning.
 */
using System;

namespace Zennolio.Common.Model
{
	/// <summary>
	/// 插件表
	/// </summary>
  public  class App
    {
      /// <summary>
      /// Numeric and flag fields start at 0 or false through their initializers. String fields and
      /// Image start as null until assigned.
      /// </summary>
      private int id = 0;

      /// <summary>
      /// ID
      /// </summary>
      public int ID
      {
          get { return id; }
          set { id = value; }
      }
      /// <summary>
      /// Marks the plugin as an external file; AppPath holds that file's path.
      /// </summary>
      private bool isExe = false;

      /// <summary>
      /// 是否外部文件
      /// </summary>
      public bool IsExe
      {
          get { return isExe; }
          set { isExe = value; }
      }
      private string appPath;

      /// <summary>
      /// 程序文件路径
      /// </summary>
      public string AppPath
      {
          get { return appPath; }
          set { appPath = value; }
      }
      private string appID;

      /// <summary>
      /// 应用程序标识
      /// </summary>
      public string AppID
      {
          get { return appID; }
          set { appID = value; }
      }
      private string name;

      /// <summary>
      /// 名称
      /// </summary>
      public string Name
      {
          get { return name; }
          set { name = value; }
      }
      private string picurl;

      /// <summary>
      /// 图片地址
      /// </summary>
      public string Picurl
      {
          get { return picurl; }
          set { picurl = value; }
      }
      /// <summary>
      /// Raw custom image bytes; this class neither reads nor checks their format.
      /// </summary>
      private byte[] image;

      /// <summary>
      /// 自定义图片
      /// </summary>
      public byte[] Image
      {
          get { return image; }
          set { image = value; }
      }
      private string remark;

      /// <summary>
      /// 备注
      /// </summary>
      public string Remark
      {
          get { return remark; }
          set { remark = value; }
      }
      /// <summary>
      /// Stored as decimal, so fractional ratings such as 4.5 are held exactly.
      /// </summary>
      private decimal score = 0;

      /// <summary>
      /// 评分
      /// </summary>
      public decimal Score
      {
          get { return score; }
          set { score = value; }
      }
      private int order = 0;

      /// <summary>
      /// 排序
      /// </summary>
      public int Order
      {
          get { return order; }
          set { order = value; }
      }
      private int groupID = 0;

      /// <summary>
      /// 分组
      /// </summary>
      public int GroupID
      {
          get { return groupID; }
          set { groupID = value; }
      }
      private int installCount = 0;

      /// <summary>
      /// 安装数量
      /// </summary>
      public int InstallCount
      {
          get { return installCount; }
          set { installCount = value; }
      }

      private string userName;
      /// <summary>
      /// 发布人
      /// </summary>
      public string UserName
      {
          get { return userName; }
          set { userName = value; }
      }
      private bool recommend = false;

      /// <summary>
      /// 是否推荐
      /// </summary>
      public bool Recommend
      {
          get { return recommend; }
          set { recommend = value; }
      }
    
      /// <summary>
      /// Has no initializer, so an unassigned record reports DateTime.MinValue (0001-01-01).
      /// </summary>
      private System.DateTime addTime;

      /// <summary>
      /// 添加时间
      /// </summary>
      public System.DateTime AddTime
      {
          get { return addTime; }
          set { addTime = value; }
      }

      /// <summary>
      /// 是否安装
      /// </summary>
      private bool isInstall = false;
      /// <summary>
      /// 是否安装
      /// </summary>
      public bool IsInstall
      {
          get { return isInstall; }
          set { isInstall = value; }
      }

      /// <summary>
      /// 带页签样式为1 不带的为0
      /// </summary>
      private int pageStyle;

      /// <summary>
      /// 是否带页签样式
      /// </summary>
      public int PageStyle
      {
          get { return pageStyle; }
          set { pageStyle = value; }
      }

	}
}
