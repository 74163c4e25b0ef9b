namespace BrireToCamModel.Enums
{
    public enum E_SoftwareTopic
    {
        /// <summary>
        /// The Chinese member names serve directly as the labels shown in the interface.
        /// </summary>
        默认,

        经典Windows7,

        暗黑,

        经典蓝,
    }
}
