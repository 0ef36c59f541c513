/*
 * Loads a two-level release history from an XML file beside the program and shows it in a modal
 * window each time a ShowVersionHistoryEvent is published. The constructor fills listHistory
 * through LoadDataSource and XMLread, then subscribes, so the file is read once per instance and
 * each later request only opens a new VersionWindow over the same list. XMLread turns each
 * HistoryInfor element into a parent entry that holds its HistoryChild elements. Each child's
 * remark passes through VersionRemarkParse, which rebuilds it as one line per semicolon- or
 * colon-separated item. initDataSource builds the same parent-and-child shape directly in code.
 */
using Microsoft.Practices.Prism.Events;
using Zennolio.Common;
using Zennolio.Common.BaseClasses;
using Zennolio.Common.Custom;
using Zennolio.Common.Enum;
using Zennolio.Module.VersionHistory.Views;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.IO;

namespace Zennolio.Module.VersionHistory.ViewModel
{
    /// <summary>
    /// Holds the release list shown in the version dialog. The list is filled once, from the XML
    /// file, when this view model is constructed, and every dialog is bound to this same instance.
    /// </summary>
    public class VersionHistoryViewModel : ViewModelBase<Object>
    {

        /// <summary>
        /// Backing store for listHistory, created with the instance so that XMLread and
        /// initDataSource can call Add without a null check. Both methods only append to it.
        /// </summary>
        List<VersionHistoryModel> m_listHistory = new List<VersionHistoryModel>();

        /// <summary>
        /// XMLread adds to the existing list instead of assigning a new one. This setter therefore
        /// never runs during loading, and because List&lt;T&gt; raises no collection-change events,
        /// items added after a window has bound will not appear in it.
        /// </summary>
        public List<VersionHistoryModel> listHistory
        {
            get { return m_listHistory; }
            set
            {
                m_listHistory = value;
                // The string must match the property name exactly, or bound views will not refresh
                // after a new list is assigned.
                this.RaisePropertyChangedEvent("listHistory");
            }
        }

        /// <summary>
        /// Loading comes before subscribing, so the list is complete before any request to show the
        /// dialog can be handled.
        /// </summary>
        public VersionHistoryViewModel()
        {
            LoadDataSource();
            EventSubscribe();
        }

        /// <summary>
        /// eventAggregator comes from ViewModelBase. The constructor calls this override once,
        /// after loading.
        /// </summary>
        protected override void EventSubscribe()
        {
            // With Prism's default options, the handler runs on the publishing thread. The window
            // is therefore created on whichever thread publishes the event.
            eventAggregator.GetEvent<ShowVersionHistoryEvent>().Subscribe(ShowVersionHistory);
        }

        /// <summary>
        /// The event argument is not used. Each request builds a new window over the same list, so
        /// the file is not read again. ShowDialog blocks until the user closes the window.
        /// </summary>
        private void ShowVersionHistory(object obj)
        {
            // The payload is the integer value of the enum member, not the member itself.
            // Listeners receive it before the window is built, so they are notified even if the
            // window then fails to open.
            eventAggregator.GetEvent<GetUseDataEvent>().Publish((int)FunNameEnum.fun_VersionHistory);
            // The window receives this view model, so it shows whatever listHistory holds at this
            // moment.
            VersionWindow vWindow = new VersionWindow(this);
            vWindow.ShowDialog();
        }

        /// <summary>
        /// Each top-level entry here has a first child that repeats its version and date and is the
        /// only child with IsExpansion true. Later children of that entry carry their own version
        /// and date with IsExpansion false.
        /// </summary>
        private void initDataSource()
        {
            VersionHistoryModel vParent = new VersionHistoryModel();
            vParent.Version = "V1.0.0.0";
            vParent.VersionDate = DateTime.Parse("2014-01-10");
            // One builder serves both this parent and its first child, so both get identical
            // remark text. Later parents are given no remark at all, only their children are.
            StringBuilder builder = new StringBuilder();
            // Each remark opens with the same heading line. Because every line goes through
            // AppendLine, these remarks end with a line break. Remarks from the XML path do not,
            // because VersionRemarkParse strips the last one.
            builder.AppendLine("更新内容如下:");
            builder.AppendLine("1.需求分析、用例设计;");
            vParent.VersionRemark = builder.ToString();
            this.listHistory.Add(vParent);

            VersionHistoryModel vChildFirst = new VersionHistoryModel();
            vChildFirst.Version = "V1.0.0.0";
            vChildFirst.VersionDate = vParent.VersionDate;
            vChildFirst.VersionRemark = builder.ToString();
            vChildFirst.IsExpansion = true;
            vParent.Child.Add(vChildFirst);

            // From here on, a parent carries only its version and date. The text shown for it
            // comes from its children.
            VersionHistoryModel vModel = new VersionHistoryModel();
            vModel.Version = "V1.0.0.1";
            vModel.VersionDate = DateTime.Parse("2014-02-01");
            VersionHistoryModel vChild = new VersionHistoryModel();
            vChild.Version = "V1.0.0.1";
            vChild.VersionDate = DateTime.Parse("2014-02-01");
            StringBuilder builder1 = new StringBuilder();
            builder1.AppendLine("更新内容如下:");
            builder1.AppendLine("1.概要设计、Demo设计、界面效果设计;");
            vChild.VersionRemark = builder1.ToString();
            vChild.IsExpansion = true;
            vModel.Child.Add(vChild);

            // A child with a different version from its parent folds a later release into that
            // parent's group. This group ends up with two children, the flagged first one and this
            // one.
            VersionHistoryModel vChildA = new VersionHistoryModel();
            vChildA.Version = "V1.0.0.2";
            vChildA.VersionDate = DateTime.Parse("2014-02-12");
            StringBuilder builder2 = new StringBuilder();
            builder2.AppendLine("更新内容如下:");
            builder2.AppendLine("1.技术选型：采用WPF技术;");
            builder2.AppendLine("2.技术架构：MVVM模式框架;");
            builder2.AppendLine("3.工程结构：核心思路是UI分离，层次清晰;");
            vChildA.VersionRemark = builder2.ToString();
            vChildA.IsExpansion = false;
            vModel.Child.Add(vChildA);
            this.listHistory.Add(vModel);

            
            VersionHistoryModel vModelA = new VersionHistoryModel();
            vModelA.Version = "V1.0.0.3";
            vModelA.VersionDate = DateTime.Parse("2014-03-06");
            VersionHistoryModel vChildB = new VersionHistoryModel();
            vChildB.Version = "V1.0.0.3";
            vChildB.VersionDate = DateTime.Parse("2014-03-06");
            StringBuilder builder3 = new StringBuilder();
            builder3.AppendLine("更新内容如下:");
            builder3.AppendLine("1.登录功能设计完成;");
            builder3.AppendLine("2.登录逻辑统一采用Oauth验证流程;");
            vChildB.VersionRemark = builder3.ToString();
            vChildB.IsExpansion = true;
            vModelA.Child.Add(vChildB);

            VersionHistoryModel vChildC = new VersionHistoryModel();
            vChildC.Version = "V1.0.0.4";
            vChildC.VersionDate = DateTime.Parse("2014-03-15");
            StringBuilder builder4 = new StringBuilder();
            builder4.AppendLine("更新内容如下:");
            builder4.AppendLine("1.主界面UI及功能设计完成;");
            builder4.AppendLine("2.支持用户自定义拖拽、分页、调整顺序;");
            vChildC.VersionRemark = builder4.ToString();
            vChildC.IsExpansion = false;
            vModelA.Child.Add(vChildC);

            // Third child of the group. Children keep the order in which they are added, so the
            // releases appear oldest first within a group.
            VersionHistoryModel vChildD = new VersionHistoryModel();
            vChildD.Version = "V1.0.0.5";
            vChildD.VersionDate = DateTime.Parse("2014-03-26");
            StringBuilder builder5 = new StringBuilder();
            builder5.AppendLine("更新内容如下:");
            builder5.AppendLine("1.完成应用中心功能的设计;");
            builder5.AppendLine("2.支持用户安装、卸载应用;");
            builder5.AppendLine("3.支持用户检索应用(按最新、热门、推荐过滤);");
            builder5.AppendLine("4.支持用户根据应用名称检索应用;");
            builder5.AppendLine("5.支持CS端与BS端应用同步;");
            builder5.AppendLine("6.支持应用的评分展示;");
            vChildD.VersionRemark = builder5.ToString();
            vChildD.IsExpansion = false;
            vModelA.Child.Add(vChildD);
            this.listHistory.Add(vModelA);

            
            VersionHistoryModel vModelB = new VersionHistoryModel();
            vModelB.Version = "V1.0.0.6";
            vModelB.VersionDate = DateTime.Parse("2014-04-10");
            VersionHistoryModel vChildE = new VersionHistoryModel();
            vChildE.Version = "V1.0.0.6";
            vChildE.VersionDate = DateTime.Parse("2014-04-10");
            StringBuilder builder6 = new StringBuilder();
            builder6.AppendLine("更新内容如下:");
            builder6.AppendLine("1.完成主界面打开、卸载应用的快捷功能;");
            builder6.AppendLine("2.主界面支持换肤;");
            builder6.AppendLine("3.用户关闭主窗体时,采用模态窗体提示用户;");
            vChildE.VersionRemark = builder6.ToString();
            vChildE.IsExpansion = true;
            vModelB.Child.Add(vChildE);

            VersionHistoryModel vChildF = new VersionHistoryModel();
            vChildF.Version = "V1.0.0.7";
            vChildF.VersionDate = DateTime.Parse("2014-04-12");
            StringBuilder builder7 = new StringBuilder();
            builder7.AppendLine("更新内容如下:");
            builder7.AppendLine("1.主窗体关闭提示的记忆功能开发完成;");
            builder7.AppendLine("2.解决了登录时与开放平台登录不同步的问题;");
            builder7.AppendLine("3.针对不同平台采用统一样式展现;");
            vChildF.VersionRemark = builder7.ToString();
            vChildF.IsExpansion = false;
            vModelB.Child.Add(vChildF);

            // Each child has its own version and date, so a group can span several releases. This
            // group spans three.
            VersionHistoryModel vChildG = new VersionHistoryModel();
            vChildG.Version = "V1.0.0.8";
            vChildG.VersionDate = DateTime.Parse("2014-04-16");
            StringBuilder builder8 = new StringBuilder();
            builder8.AppendLine("更新内容如下:");
            builder8.AppendLine("1.LOGO变更;");
            builder8.AppendLine("2.保存用户皮肤设置;");
            builder8.AppendLine("3.实现应用拖拽;");
            builder8.AppendLine("4.修正了电子白板中的若干问题;");
            builder8.AppendLine("5.CS版人人通支持远程自动更新;");
            builder8.AppendLine("6.支持一体机触摸屏操作;");
            vChildG.VersionRemark = builder8.ToString();
            vChildG.IsExpansion = false;
            vModelB.Child.Add(vChildG);

            this.listHistory.Add(vModelB);

            
            // This group and the next two have only the flagged first child.
            VersionHistoryModel vModelC = new VersionHistoryModel();
            vModelC.Version = "V1.0.0.9";
            vModelC.VersionDate = DateTime.Parse("2014-05-05");
            VersionHistoryModel vChildH = new VersionHistoryModel();
            vChildH.Version = "V1.0.0.9";
            vChildH.VersionDate = DateTime.Parse("2014-05-05");
            StringBuilder builder9 = new StringBuilder();
            builder9.AppendLine("更新内容如下:");
            builder9.AppendLine("1.“主页”调整为”个人中心”");
            builder9.AppendLine("2.支持”多点触控”;");
            builder9.AppendLine("3.设置功能开发完成;");
            vChildH.VersionRemark = builder9.ToString();
            vChildH.IsExpansion = true;
            vModelC.Child.Add(vChildH);
            this.listHistory.Add(vModelC);

            
            VersionHistoryModel vModelD = new VersionHistoryModel();
            vModelD.Version = "V1.0.0beta_1";
            vModelD.VersionDate = DateTime.Parse("2014-06-06");
            VersionHistoryModel vChildI = new VersionHistoryModel();
            vChildI.Version = "V1.0.0beta_1";
            vChildI.VersionDate = DateTime.Parse("2014-06-06");
            StringBuilder builder10 = new StringBuilder();
            builder10.AppendLine("更新内容如下:");
            builder10.AppendLine("1.网盘功能开发完成;");
            builder10.AppendLine("2.支持用户上传、下载、编辑、移动、删除自己网盘内的文件，暂不支持在线预览;");
            builder10.AppendLine("3.支持显示用户的网盘使用情况;");
            vChildI.VersionRemark = builder10.ToString();
            vChildI.IsExpansion = true;
            vModelD.Child.Add(vChildI);
            this.listHistory.Add(vModelD);

            
            VersionHistoryModel vModelE = new VersionHistoryModel();
            vModelE.Version = "V1.0.0beta_2";
            vModelE.VersionDate = DateTime.Parse("2014-07-02");
            VersionHistoryModel vChildJ = new VersionHistoryModel();
            vChildJ.Version = "V1.0.0beta_2";
            vChildJ.VersionDate = DateTime.Parse("2014-07-02");
            StringBuilder builder11 = new StringBuilder();
            builder11.AppendLine("更新内容如下:");
            builder11.AppendLine("1.修正了网盘上传文件不成功的问题;");
            builder11.AppendLine("2.修正了在Server2012/XP等系统下控件虚框的问题;");
            builder11.AppendLine("3.新增工具箱功能;");
            builder11.AppendLine("4.支持常用工具包括：计算器、万年历、化学元素周期表、单位换算、朝代表、地图、在线翻译等");
            vChildJ.VersionRemark = builder11.ToString();
            vChildJ.IsExpansion = true;
            vModelE.Child.Add(vChildJ);
            this.listHistory.Add(vModelE);

            
            VersionHistoryModel vModelF = new VersionHistoryModel();
            vModelF.Version = "V1.0.0beta_3";
            vModelF.VersionDate = DateTime.Parse("2014-08-04");
            VersionHistoryModel vChildK = new VersionHistoryModel();
            vChildK.Version = "V1.0.0beta_3";
            vChildK.VersionDate = DateTime.Parse("2014-08-04");
            StringBuilder builder12 = new StringBuilder();
            builder12.AppendLine("更新内容如下:");
            builder12.AppendLine("1.人人通CS版性能优化;");
            builder12.AppendLine("2.修正了网盘功能的若干BUG;");
            builder12.AppendLine("3.TV数据接口功能开发完成;");
            builder12.AppendLine("4.用户可在线预览图片和文档了;");
            vChildK.VersionRemark = builder12.ToString();
            vChildK.IsExpansion = true;
            vModelF.Child.Add(vChildK);

            VersionHistoryModel vChildL = new VersionHistoryModel();
            vChildL.Version = "V1.0.0beta_4";
            vChildL.VersionDate = DateTime.Parse("2014-08-15");
            StringBuilder builder13 = new StringBuilder();
            builder13.AppendLine("更新内容如下:");
            builder13.AppendLine("1.CS版人人通软件架构升级调整;");
            builder13.AppendLine("2.真正意义的UI分离，完全采用模块化的产品策略;");
            builder13.AppendLine("3.采用消息通信的方式处理各个模块之间的交互;");
            vChildL.VersionRemark = builder13.ToString();
            vChildL.IsExpansion = false;
            vModelF.Child.Add(vChildL);
            this.listHistory.Add(vModelF);

            
            VersionHistoryModel vModelG = new VersionHistoryModel();
            vModelG.Version = "V1.0.0beta_5";
            vModelG.VersionDate = DateTime.Parse("2014-09-02");
            VersionHistoryModel vChildM = new VersionHistoryModel();
            vChildM.Version = "V1.0.0beta_5";
            vChildM.VersionDate = DateTime.Parse("2014-09-02");
            StringBuilder builder14 = new StringBuilder();
            builder14.AppendLine("更新内容如下:");
            builder14.AppendLine("1.支持新手用户引导功能;");
            builder14.AppendLine("2.工具箱打开时以撕裂的效果呈现;");
            builder14.AppendLine("3.TV数据接口工具逻辑调整;");
            builder14.AppendLine("4.若干BUG修复;");
            builder14.AppendLine("5.用户可在线预览板书文件了;");
            builder14.AppendLine("6.用户可在线预览音视频文件;");
            vChildM.VersionRemark = builder14.ToString();
            vChildM.IsExpansion = true;
            vModelG.Child.Add(vChildM);

            VersionHistoryModel vChildN = new VersionHistoryModel();
            vChildN.Version = "V1.0.0beta_6";
            vChildN.VersionDate = DateTime.Parse("2014-09-15");
            StringBuilder builder15 = new StringBuilder();
            builder15.AppendLine("更新内容如下:");
            builder15.AppendLine("1.新增教学实验模块;");
            builder15.AppendLine("2.包括初高中物理、化学、生物，幼儿科学，几何工具等应用;");
            vChildN.VersionRemark = builder15.ToString();
            vChildN.IsExpansion = false;
            vModelG.Child.Add(vChildN);
            this.listHistory.Add(vModelG);

            
            VersionHistoryModel vModelH = new VersionHistoryModel();
            vModelH.Version = "V1.0.0beta_7";
            vModelH.VersionDate = DateTime.Parse("2014-10-10");
            VersionHistoryModel vChildO = new VersionHistoryModel();
            vChildO.Version = "V1.0.0beta_7";
            vChildO.VersionDate = DateTime.Parse("2014-10-10");
            StringBuilder builder16 = new StringBuilder();
            builder16.AppendLine("更新内容如下:");
            builder16.AppendLine("1.支持压缩包文件在线解压(ZIP);");
            builder16.AppendLine("2.教学实验模块中应用的安装;");
            builder16.AppendLine("3.安装进度提示;");
            vChildO.VersionRemark = builder16.ToString();
            vChildO.IsExpansion = true;
            vModelH.Child.Add(vChildO);

            // Second, unflagged child of this group. It follows the same pattern as earlier
            // two-child groups.
            VersionHistoryModel vChildP = new VersionHistoryModel();
            vChildP.Version = "V1.0.0beta_8";
            vChildP.VersionDate = DateTime.Parse("2014-10-15");
            StringBuilder builder18 = new StringBuilder();
            builder18.AppendLine("更新内容如下:");
            builder18.AppendLine("1.登录窗体支持切换用户;");
            builder18.AppendLine("2.调整了用户名和密码输入框的样式;");
            vChildP.VersionRemark = builder18.ToString();
            vChildP.IsExpansion = false;
            vModelH.Child.Add(vChildP);

            //添加数据至UI层
            this.listHistory.Add(vModelH);

            // The remaining groups each hold a single flagged child, so IsExpansion is true for
            // every child they contain.
            VersionHistoryModel vModelI = new VersionHistoryModel();
            vModelI.Version = "V1.0.1beta_0";
            vModelI.VersionDate = DateTime.Parse("2014-11-13");
            VersionHistoryModel vChildQ = new VersionHistoryModel();
            vChildQ.Version = "V1.0.1beta_0";
            vChildQ.VersionDate = DateTime.Parse("2014-11-13");
            StringBuilder builder19 = new StringBuilder();
            builder19.AppendLine("更新内容如下:");
            builder19.AppendLine("1.新增版本历史记录模块;");
            builder19.AppendLine("2.用户可以查看软件各个版本的详细内容;");
            vChildQ.VersionRemark = builder19.ToString();
            vChildQ.IsExpansion = true;
            vModelI.Child.Add(vChildQ);
            this.listHistory.Add(vModelI);

            VersionHistoryModel vModelJ = new VersionHistoryModel();
            vModelJ.Version = "V1.0.1beta_1";
            vModelJ.VersionDate = DateTime.Parse("2014-12-05");
            VersionHistoryModel vChildR = new VersionHistoryModel();
            vChildR.Version = "V1.0.1beta_1";
            vChildR.VersionDate = DateTime.Parse("2014-12-05");
            StringBuilder builder20 = new StringBuilder();
            builder20.AppendLine("更新内容如下:");
            builder20.AppendLine("1.(登录模块)解决中文用户名无法正常登录的问题;");
            builder20.AppendLine("2.解决安装包在非管理员用户下无法正常安装的问题;");
            builder20.AppendLine("3.修正了登录窗口Tab键无效的问题;");
            builder20.AppendLine("4.修正了用户手机号登录后无法获取网盘资源的问题;");
            builder20.AppendLine("5.修正了不能正常打开仿真实验的问题;");
            builder20.AppendLine("6.修正了XP/WIN7系统下安装出错的问题;");
            builder20.AppendLine("7.新增支持仿真实验安装提示、取消提示;");
            vChildR.VersionRemark = builder20.ToString();
            vChildR.IsExpansion = true;
            vModelJ.Child.Add(vChildR);
            this.listHistory.Add(vModelJ);

            VersionHistoryModel vModelK = new VersionHistoryModel();
            vModelK.Version = "V1.0.1beta_2";
            vModelK.VersionDate = DateTime.Parse("2015-01-08");
            VersionHistoryModel vChildS = new VersionHistoryModel();
            vChildS.Version = "V1.0.1beta_2";
            vChildS.VersionDate = DateTime.Parse("2015-01-08");
            StringBuilder builder21 = new StringBuilder();
            builder21.AppendLine("更新内容如下:");
            builder21.AppendLine("1.(App模块)解决桌面无法正常加载应用的问题;");
            vChildS.VersionRemark = builder21.ToString();
            vChildS.IsExpansion = true;
            vModelK.Child.Add(vChildS);
            this.listHistory.Add(vModelK);
        }

        /// <summary>
        /// 加载数据来源
        /// </summary>
        private void LoadDataSource()
        {
            // The file ships beside the program, whatever the working directory.
            String strPath = AppDomain.CurrentDomain.BaseDirectory + "VersionHistory.xml";
            // File.Exists also returns false when the path cannot be checked, for example when
            // access is denied. Such a case takes the same branch as a missing file.
            if (File.Exists(strPath))
            {
                // Errors inside the file do not reach this branch. XMLread catches them, so a
                // damaged file gives a short or empty list and no alert.
                XMLread(strPath);
            }
            else
            {
                // When the file is absent, nothing is added, so the dialog opens with an empty
                // list.
                MessageAlert messageAlert = new MessageAlert(0,
                                                      "提醒",
                                                      "版本历史文件有异常，请检查文件！");
            }
        }

        /// <summary>
        /// Expected shape: HistoryInfor elements, each with direct Version and VersionDate children
        /// and any number of HistoryChild elements. Each HistoryChild holds Version, VersionDate,
        /// VersionRemark and IsExpansion. The method is public and only appends, so calling it
        /// again on the same instance adds every entry a second time.
        /// </summary>
        public void XMLread(String path)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, any external DTD or entity that the file references is not fetched
            // while it loads.
            xmlDoc.XmlResolver = null;
            try
            {
                // A missing or malformed file throws here, before anything is added, so the list
                // stays as it was.
                xmlDoc.Load(path);
                // The leading "//" matches HistoryInfor elements at any depth, so nested ones also
                // become top-level entries. Entries keep document order and are not sorted by
                // date.
                XmlNodeList xmlnode = xmlDoc.SelectNodes("//HistoryInfor");//SelectNodes属性可以找到全部匹配的节点
                // When no HistoryInfor element exists, the loop does not run and the list is left
                // unchanged.
                foreach (XmlNode xn in xmlnode)
                {
                    VersionHistoryModel vParent = new VersionHistoryModel();
                    // A top-level entry must have Version and VersionDate. If either is missing,
                    // SelectSingleNode returns null and the resulting exception ends the whole
                    // read, but entries already added stay in the list. The parent's remark and
                    // IsExpansion are never read, so the remark stays null and IsExpansion stays
                    // true.
                    vParent.Version = xn.SelectSingleNode("Version").InnerText;
                    // DateTime.Parse uses the current culture. A form like "2014-03-06" reads the
                    // same everywhere, but "03/06/2014" can become March or June depending on the
                    // machine.
                    vParent.VersionDate = DateTime.Parse(xn.SelectSingleNode("VersionDate").InnerText);
                    // Whitespace and comment nodes can appear among the children. The name check
                    // below skips them.
                    XmlNodeList xmlChilds = xn.ChildNodes;
                    // ChildNodes holds only direct children, so only HistoryChild elements
                    // directly under this entry are taken. The entry's own Version and VersionDate
                    // nodes, and any comments, are skipped by the name check.
                    foreach (XmlNode xNode in xmlChilds)
                    {
                        // Name is the qualified name and the comparison is case-sensitive. An
                        // element named historyChild, or one with a namespace prefix, is ignored
                        // without error.
                        if (xNode.Name == "HistoryChild")
                        {
                            VersionHistoryModel vChild = new VersionHistoryModel();
                            // Each child needs all four elements. IsExpansion accepts "true" or
                            // "false" in any letter case; a value such as "1" throws, which stops
                            // the read at this point.
                            vChild.Version = xNode.SelectSingleNode("Version").InnerText;
                            vChild.VersionDate = DateTime.Parse(xNode.SelectSingleNode("VersionDate").InnerText);
                            // The raw remark text is reflowed here, so the line breaks in the XML
                            // do not matter. Only the semicolons and colons decide where lines
                            // split.
                            vChild.VersionRemark = this.VersionRemarkParse(xNode.SelectSingleNode("VersionRemark").InnerText);
                            vChild.IsExpansion = Boolean.Parse(xNode.SelectSingleNode("IsExpansion").InnerText);
                            // A child is attached only once all four of its values have parsed.
                            vParent.Child.Add(vChild);
                        }
                    }
                    // The parent is added only after all its children parse, so a failing child
                    // drops its whole entry and every entry after it.
                    this.listHistory.Add(vParent);
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// 格式化具体文本信息
        /// </summary>
        /// <param name="strVersionRemark"></param>
        /// <returns></returns>
        public String VersionRemarkParse(String strVersionRemark)
        {
            // The builder is declared outside the try so that whatever was appended before an
            // exception is still returned.
            StringBuilder builder = new StringBuilder();
            try
            {
                // Only the ASCII semicolon and colon split the text. Full-width punctuation stays
                // inside an item.
                char[] cChar = new char[] { ';', ':' };
                // Every space is removed, including spaces inside words. For example, "open file"
                // becomes "openfile". Line breaks go too, so items that were on separate lines
                // join unless a separator divides them.
                strVersionRemark = strVersionRemark.Replace("\r", "").Replace("\n", "").Replace(" ", "").Replace("\r\n", "");
                // Example: "Changes:\n1.a;\n2.b;" becomes "Changes:1.a;2.b;" after the removals.
                // The split then gives "Changes", "1.a", "2.b" and a trailing empty string.
                String[] strArray = strVersionRemark.Split(cChar);
                foreach (String str in strArray)
                {
                    // Empty pieces, from doubled or trailing separators, are dropped. Every kept
                    // piece ends with a semicolon, so a colon in the input comes out as a
                    // semicolon. The example then yields the lines "Changes;", "1.a;" and "2.b;".
                    if (str != "") builder.AppendLine(str + ";");
                }
            }
            catch (Exception e)
            {

            }
            // This drops the line break that the final AppendLine added.
            if (builder.Length > 0) builder.Remove(builder.Length - Environment.NewLine.Length, Environment.NewLine.Length);
            // Text with no separators comes back as a single line with a semicolon added. Text
            // that is empty or holds only separators and whitespace returns an empty string.
            return builder.ToString();
        }

    }
}
