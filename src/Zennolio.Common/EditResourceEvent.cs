using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;

namespace Zennolio.Common
{ /// <summary>
    /// 编辑资源
    /// 种类型进入：string list元素依次为：FileName（Type=0时不存在）、Type、ID（Type=0子目录ID，Type=1资源缩略图waveID）
    /// type = 0： 传入子目录ID，打开子目录
    /// type = 1： 传入资源waveID，打开资源缩略图
    /// </summary>
    public class EditResourceEvent : CompositePresentationEvent<List<String>>
    {

    }
}
