namespace Zennolio.Module.App.Utils
{
    /// <summary>
    /// These strings are compared or displayed as category names, so changing a value changes what
    /// other code matches against; keep each constant exactly as written, including its Chinese
    /// text.
    /// </summary>
    public class Utils
    {
        /// <summary> AppName_Simulation 仿真模拟卷 </summary>
        public const string AppName_Simulation = "仿真模拟卷";
        /// <summary> AppName_UniversityExamination 中高考真题 </summary>
        public const string AppName_UniversityExamination = "中高考真题";
        /// <summary> AppName_EndMidTerm 期中期末卷 </summary>
        public const string AppName_EndMidTerm = "期中期末卷";
        /// <summary> AppName_Month 月考试卷 </summary>
        public const string AppName_Month = "月考试卷";
        /// <summary> 教学设计 </summary>
        public const string AppName_TeachingDesign = "教学设计";
        /// <summary> 同步学案 </summary>
        public const string AppName_SynchronouseLearning = "同步学案";
        /// <summary> 说课稿 </summary>
        public const string AppName_SpeakingLesson = "说课稿";
        /// <summary> 同步练习 </summary>
        public const string AppName_SynchronousePractice = "同步练习";
        /// <summary> 同步课件 </summary>
        public const string AppName_SynchronouseCouseware = "同步课件";
        /// <summary> 同步教案 </summary>
        public const string AppName_LessonPlan = "同步教案";
        /// <summary> 在线云学习平台 </summary>
        public const string AppName_OnlineClound = "在线云学习平台";
        /// <summary> 探究资源 </summary>
        public const string AppName_ExploreResource = "探究资源";
        /// <summary> 素材库 </summary>
        public const string AppName_Material = "素材库";
        /// <summary> 综合素质 </summary>
        public const string AppName_Quality = "综合素质";
        /// <summary> 基础教育数字教学素材资源 </summary>
        public const string AppName_DigitalResource = "基础教育数字教学素材资源";
    }
}
