// Stand-in for DevExpress namespaces that SelneLix imports without naming a type in them, and for DevExpress.Data.Mask.
namespace DevExpress.Data.Extensions { internal sealed class NamespaceAnchor { } }
namespace DevExpress.Utils.Drawing { internal sealed class NamespaceAnchor { } }
namespace DevExpress.Utils.Drawing.Helpers { internal sealed class NamespaceAnchor { } }
namespace DevExpress.XtraEditors.ViewInfo { internal sealed class NamespaceAnchor { } }
namespace DevExpress.XtraEditors.DXErrorProvider { internal sealed class NamespaceAnchor { } }
namespace DevExpress.XtraBars.Controls { internal sealed class NamespaceAnchor { } }
namespace DevExpress.XtraBars.FluentDesignSystem { internal sealed class NamespaceAnchor { } }

namespace DevExpress.Data.Mask
{
    /// <summary>Only met as typeof(...) in MaskSettings.Set; carries no behaviour.</summary>
    public class NumericMaskManager
    {
    }
}
