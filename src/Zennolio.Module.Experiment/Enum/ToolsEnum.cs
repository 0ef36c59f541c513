/*
 * Numbers the tool slots, with None as 0 and App1 to App11 equal to their index.
 */
namespace Zennolio.Module.Experiment.Enum
{
    public enum ToolsEnum
    {
        None = 0,
        App1 = 1,
        App2 = 2,
        App3 = 3,
        App4 = 4,
        App5 = 5,
        App6 = 6,
        App7 = 7,
        App8 = 8,
        App9 = 9,
        App10 = 10,
        App11 = 11,
    }
}
