namespace Zennolio.Module.App.Model
{
    /// <summary>
    /// 应用使用记录编号 -- the usage codes the App module publishes through GetUseDataEvent,
    /// numbered as FunNameEnum's app codes.
    /// </summary>
    public enum UseAppID
    {
        应用中心 = 4000,
        卸载应用 = 4001,
        仿真模拟卷 = 4002,
        中高考真题 = 4003,
        期中期末卷 = 4004,
        月考试卷 = 4005,
        教学设计 = 4006,
        同步学案 = 4007,
        说课稿 = 4008,
        同步练习 = 4009,
        同步课件 = 4010,
        教案资源 = 4011,
        在线学习平台 = 4012,
        辅导资源 = 4013,
        素材库 = 4014,
        综合素质 = 4015,
        教学素材资源 = 4016
    }
}
