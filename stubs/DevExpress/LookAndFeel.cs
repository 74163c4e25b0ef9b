// Stand-in for DevExpress.LookAndFeel: skins only look, so the chosen skin is just remembered.
namespace DevExpress.LookAndFeel
{
    public enum SkinStyle { WXI, SevenClassic, DevExpressDark, VisualStudio2013Blue }

    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();

        private SkinStyle skin;

        public void SetSkinStyle(SkinStyle skinStyle)
        {
            skin = skinStyle;
        }
    }
}
