using System;

namespace Zennolio.Common.Enum
{
    /// <summary>
    /// Codes are grouped by thousands: 1xxx account, 2xxx web disk, 3xxx blackboard, 4xxx apps,
    /// 5xxx tools, 6xxx experiments, 7000 personal center and 8000 version history. The numbers are
    /// the contract, so renaming a member is fine but renumbering is not.
    /// </summary>
    public enum FunNameEnum
    {
        /// <summary>
        /// 登录
        /// </summary>
        fun_Login = 1000,
        /// <summary>
        /// 注销
        /// </summary>
        fun_LogOff = 1001,
        /// <summary>
        /// 注册
        /// </summary>
        fun_Registor = 1002,
        /// <summary>
        /// 忘记密码
        /// </summary>
        fun_ReGetPSW = 1003,
        //----------------------------
        /// <summary>
        /// ***网盘
        /// </summary>
        fun_WebDisk = 2000,
        /// <summary>
        /// ***网盘-上传
        /// </summary>
        fun_WebDiskUpLoad = 2001,
        /// <summary>
        /// ***网盘-下载
        /// </summary>
        fun_WebDiskDownLoad = 2002,
        /// <summary>
        /// ***网盘-移动
        /// </summary>
        fun_WebDiskMove = 2003,
        /// <summary>
        /// ***网盘-重命名
        /// </summary>
        fun_WebDiskRename = 2004,
        /// <summary>
        /// ***网盘-搜索
        /// </summary>
        fun_WebDiskSearch = 2005,
        /// <summary>
        /// ***网盘-预览
        /// </summary>
        fun_WebDiskPeview = 2006,
        /// <summary>
        /// ***网盘-资源编辑
        /// </summary>
        fun_WebDislEditISF = 2007,
        /// <summary>
        /// ***网盘-列表模式
        /// </summary>
        fun_WebDiskListMode = 2008,
        /// <summary>
        /// ***网盘-图片模式
        /// </summary>
        fun_WebDiskPicMode = 2009,
        /// <summary>
        /// ***网盘-文件类型筛选
        /// </summary>
        fun_WebDiskFilter = 2010,
        //----------------------------
        /// <summary>
        /// 小黑板
        /// </summary>
        fun_BlackBoard = 3000,
        /// <summary>
        /// 小黑板-保存全部
        /// </summary>
        fun_BlackSaveAll = 3001,
        /// <summary>
        /// 小黑板-保存
        /// </summary>
        fun_BlackSaveItem = 3002,
        /// <summary>
        /// 小黑板-删除全部
        /// </summary>
        fun_BlackDeleteAll = 3003,
        /// <summary>
        /// 小黑板-删除
        /// </summary>
        fun_BlackDeleteItem = 3004,
        /// <summary>
        /// 小黑板-改名
        /// </summary>
        fun_BlackRename = 3005,
        /// <summary>
        /// 小黑板-线条
        /// </summary>
        fun_BlackLine = 3006,
        /// <summary>
        /// 小黑板-椭圆
        /// </summary>
        fun_BlackElipse = 3007,
        /// <summary>
        /// 小黑板-矩形
        /// </summary>
        fun_BlackRectangle = 3008,
        //----------------------------
        /// <summary>
        /// 添加新应用
        /// </summary>
        fun_AppAdd = 4000,
        /// <summary>
        /// 卸载应用
        /// </summary>
        fun_AppUninstall = 4001,
        /// <summary>
        /// 系统模拟
        /// </summary>
        fun_AppSimulation = 4002,
        /// <summary>
        /// 大学网上考试
        /// </summary>
        fun_AppUniversityExamination = 4003,
        /// <summary>
        /// 高考计划
        /// </summary>
        fun_AppEndMidTerm = 4004,
        /// <summary>
        /// 单月计划
        /// </summary>
        fun_AppMonth = 4005,
        /// <summary>
        /// 在线教学设计
        /// </summary>
        fun_AppTeachingDesign = 4006,
        /// <summary>
        /// 互动课堂
        /// </summary>
        fun_AppSynchronouseLearning = 4007,
        /// <summary>
        /// 说课互动
        /// </summary>
        fun_AppSpeakingLesson = 4008,
        /// <summary>
        /// 作业练习同步
        /// </summary>
        fun_AppSynchronousePractice = 4009,
        /// <summary>
        /// 课件FTP同步上传
        /// </summary>
        fun_AppSynchronouseCouseware = 4010,
        /// <summary>
        /// 教案FTP同步上传
        /// </summary>
        fun_AppSynchronouseLessonPlan = 4011,
        /// <summary>
        /// 在线云盘
        /// </summary>
        fun_AppOnlineClound = 4012,
        /// <summary>
        /// 网盘助手
        /// </summary>
        fun_AppExploreResource = 4013,
        /// <summary>
        /// 素材中心
        /// </summary>
        fun_AppMaterial = 4014,
        /// <summary>
        /// 精品课程-应用
        /// </summary>
        fun_AppQuality = 4015,       
        /// <summary>
        /// 数字资源
        /// </summary>
        fun_AppDigitalResource = 4016,
        //----------------------------
        /// <summary>
        /// 计算器
        /// </summary>
        fun_ToolCalculator = 5000,
        /// <summary>
        /// 记事本
        /// </summary>
        fun_ToolNotePad = 5001,
        /// <summary>
        /// 画图
        /// </summary>
        fun_ToolMsPaint = 5002,
        /// <summary>
        /// 日历
        /// </summary>
        fun_ToolCalendar = 5003,
        /// <summary>
        /// 字典
        /// </summary>
        fun_ToolDictionnary = 5004,
        /// <summary>
        /// 历史朝代
        /// </summary>
        fun_ToolDynasty = 5005,
        /// <summary>
        /// 地图
        /// </summary>
        fun_ToolMap = 5006,
        /// <summary>
        /// 九九乘法表
        /// </summary>
        fun_ToolMultiplication = 5007,
        /// <summary>
        /// 元素周期表
        /// </summary>
        fun_ToolPeriodic = 5008,
        /// <summary>
        /// 翻译
        /// </summary>
        fun_ToolTraslation = 5009,
        /// <summary>
        /// 单位换算
        /// </summary>
        fun_ToolConversion = 5010,
        /// <summary>
        /// 天气预报
        /// </summary>
        fun_ToolWeatherReport = 5011,
        /// <summary>
        /// 写字板
        /// </summary>
        fun_ToolWordPad = 5012,
        /// <summary>
        /// 初中物理
        /// </summary>
        fun_ExperimentJuniorPhysical = 6000,
        /// <summary>
        /// 初中化学
        /// </summary>
        fun_ExperimentJuniorChemical = 6001,
        /// <summary>
        /// 初中生物
        /// </summary>
        fun_ExperimentJuniorBiological = 6002,
        /// <summary>
        /// 高中物理
        /// </summary>
        fun_ExperimentHighPhysical = 6003,
        /// <summary>
        /// 高中化学
        /// </summary>
        fun_ExperimentHighChemical = 6004,
        /// <summary>
        /// 高中生物
        /// </summary>
        fun_ExperimentHighBiological = 6005,
        /// <summary>
        /// 小学科学
        /// </summary>
        fun_ExperimentYoungScience = 6006,
        /// <summary>
        /// 幼儿科学
        /// </summary>
        fun_ExperimentPrimaryScience = 6007,
        /// <summary>
        /// 卡诺图
        /// </summary>
        fun_ExperimentKarnaugh = 6008,
        /// <summary>
        /// 逻辑电路
        /// </summary>
        fun_ExperimentLogic = 6009,
        /// <summary>
        /// 几何画板
        /// </summary>
        fun_ExperimentGeometric = 6010,
        /// <summary>
        /// 个人中心
        /// </summary>
        fun_PersonalCenter = 7000,
        /// <summary>
        /// 版本履历
        /// </summary>
        fun_VersionHistory = 8000
    }
}
