// Stand-in for DevExpress.XtraEditors.ColorPickEdit: the grid cell's colour editor, the sender of its repository item's events.
using System.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class ColorPickEdit : BaseEdit
    {
        internal ColorPickEdit(RepositoryItemColorPickEdit properties) : base(properties)
        {
        }

        public Color Color => EditValue is Color color ? color : Color.Empty;

        internal override void RefreshDisplay() { }
    }
}
