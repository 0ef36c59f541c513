/*
 * Gives each kind of experiment a code from 6000 to 6010, one apart. The trailing comments name
 * the subject and school level where there is one.
 */
namespace Zennolio.Module.Experiment.Enum
{
    public enum ExperimentEnum
    {
        ExperimentJuniorPhysical = 6000,      //中学物理
        ExperimentJuniorChemical = 6001,      //中学化学
        ExperimentJuniorBiological = 6002,     //中学生物
        ExperimentHighPhysical = 6003,        //高等物理
        ExperimentHighChemical = 6004,        //高等化学
        ExperimentHighBiological = 6005,      //高等生物
        ExperimentYoungScience = 6006,
        ExperimentPrimaryScience = 6007,
        ExperimentKarnaugh = 6008,            //卡诺图
        ExperimentLogic = 6009,               //逻辑框图
        ExperimentGeometric = 6010             //几何形体自动生成
    }
}
