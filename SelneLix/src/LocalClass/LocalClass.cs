// 本地类的命名空间（LensSetupCtrl 引入，目前没有其中的类）
namespace SelneLix.LocalClass
{
}
