// Stand-in for DevExpress.XtraBars.Navigation: tab pane and pages, met only in the translation code's type checks.
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Navigation
{
    public class TabNavigationPage : Panel
    {
        public string Caption { get; set; }
    }

    public class TabPane : Control
    {
        public List<TabNavigationPage> Pages { get; } = new List<TabNavigationPage>();
    }
}
