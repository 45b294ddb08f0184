// Stand-in for the VSTO runtime's Microsoft.Office.Tools.Ribbon: the ribbon base class, its factory
// and the controls the add-in uses. Controls keep their state in memory; the Perform* members are
// how the host (stubs/ExcelHost) plays a user's click, typing or choice, raising the same events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Microsoft.Office.Tools.Ribbon
{
    /// <summary>
    /// Every factory method returns a new RibbonControlImpl tagged with a kind string, so one
    /// object can stand behind any control interface. Group and box items share one child list, and
    /// combo-box and drop-down items share another. Each RibbonBase adds itself to its factory's
    /// Ribbons list when constructed, and that list is where GetRibbon finds the first ribbon of
    /// the requested type, or null when there is none.
    /// </summary>
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public interface RibbonControlEventArgs { RibbonControl Control { get; } }
    public interface RibbonUIEventArgs { }

    public interface RibbonComponent
    {
        string Name { get; set; }
        object Tag { get; set; }
    }

    public interface RibbonControl : RibbonComponent
    {
        string Label { get; set; }
        bool Visible { get; set; }
        bool Enabled { get; set; }
    }

    public interface RibbonTab : RibbonControl { IList<RibbonGroup> Groups { get; } string ControlId { get; set; } }
    public interface RibbonGroup : RibbonControl
    {
        IList<RibbonControl> Items { get; }
        RibbonDialogLauncher DialogLauncher { get; set; }
        event RibbonControlEventHandler DialogLauncherClick;
    }
    public interface RibbonDialogLauncher : RibbonComponent { }
    public interface RibbonBox : RibbonControl { IList<RibbonControl> Items { get; } }
    public interface RibbonSeparator : RibbonControl { }
    public interface RibbonLabel : RibbonControl { }
    public interface RibbonButton : RibbonControl
    {
        event RibbonControlEventHandler Click;
    }
    public interface RibbonCheckBox : RibbonControl
    {
        bool Checked { get; set; }
        event RibbonControlEventHandler Click;
    }
    public interface RibbonEditBox : RibbonControl
    {
        string Text { get; set; }
        event RibbonControlEventHandler TextChanged;
    }
    public interface RibbonComboBox : RibbonEditBox { IList<RibbonDropDownItem> Items { get; } }
    public interface RibbonDropDown : RibbonControl
    {
        IList<RibbonDropDownItem> Items { get; }
        int SelectedItemIndex { get; set; }
        RibbonDropDownItem SelectedItem { get; set; }
        event RibbonControlEventHandler SelectionChanged;
    }
    public interface RibbonDropDownItem : RibbonComponent { string Label { get; set; } }

    public interface RibbonFactory
    {
        RibbonTab CreateRibbonTab();
        RibbonGroup CreateRibbonGroup();
        RibbonDialogLauncher CreateRibbonDialogLauncher();
        RibbonBox CreateRibbonBox();
        RibbonSeparator CreateRibbonSeparator();
        RibbonLabel CreateRibbonLabel();
        RibbonButton CreateRibbonButton();
        RibbonCheckBox CreateRibbonCheckBox();
        RibbonEditBox CreateRibbonEditBox();
        RibbonComboBox CreateRibbonComboBox();
        RibbonDropDown CreateRibbonDropDown();
        RibbonDropDownItem CreateRibbonDropDownItem();
    }

    /// <summary>One class plays every control kind; the field type the add-in declares picks the face.</summary>
    public class RibbonControlImpl : RibbonTab, RibbonGroup, RibbonDialogLauncher, RibbonBox, RibbonSeparator, RibbonLabel,
        RibbonButton, RibbonCheckBox, RibbonComboBox, RibbonDropDown, RibbonDropDownItem, RibbonControlEventArgs, RibbonUIEventArgs
    {
        public readonly string Kind;
        private readonly List<RibbonControl> children = new List<RibbonControl>();
        private readonly List<RibbonGroup> groups = new List<RibbonGroup>();
        private readonly List<RibbonDropDownItem> items = new List<RibbonDropDownItem>();
        private int selected;

        public RibbonControlImpl(string kind) { Kind = kind; Visible = true; Enabled = true; }

        public string Name { get; set; }
        public object Tag { get; set; }
        public string Label { get; set; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public bool Checked { get; set; }
        public string Text { get; set; }
        public string ControlId { get; set; }
        public RibbonDialogLauncher DialogLauncher { get; set; }
        public RibbonControl Control { get { return this; } }
        public IList<RibbonGroup> Groups { get { return groups; } }
        IList<RibbonControl> RibbonGroup.Items { get { return children; } }
        IList<RibbonControl> RibbonBox.Items { get { return children; } }
        public IList<RibbonControl> Children { get { return children; } }
        public IList<RibbonDropDownItem> Items { get { return items; } }

        public int SelectedItemIndex
        {
            get { return selected; }
            set
            {
                if (value < 0 || value >= items.Count) throw new ArgumentOutOfRangeException("value");
                selected = value;
            }
        }

        public RibbonDropDownItem SelectedItem
        {
            get { return selected < items.Count ? items[selected] : null; }
            set { SelectedItemIndex = items.IndexOf(value); }
        }

        public event RibbonControlEventHandler DialogLauncherClick;
        public event RibbonControlEventHandler Click;
        public event RibbonControlEventHandler TextChanged;
        public event RibbonControlEventHandler SelectionChanged;

        public override string ToString() { return Label; }

        public void PerformClick()
        {
            if (Kind == "CheckBox") Checked = !Checked;
            Click?.Invoke(this, this);
        }
        public void PerformDialogLauncherClick() { DialogLauncherClick?.Invoke(this, this); }
        public void PerformTextChange(string text) { Text = text; TextChanged?.Invoke(this, this); }
        public void PerformSelect(int index) { SelectedItemIndex = index; SelectionChanged?.Invoke(this, this); }
    }

    public class RibbonFactoryImpl : RibbonFactory
    {
        internal readonly List<RibbonBase> Ribbons = new List<RibbonBase>();
        public RibbonTab CreateRibbonTab() { return new RibbonControlImpl("Tab"); }
        public RibbonGroup CreateRibbonGroup() { return new RibbonControlImpl("Group"); }
        public RibbonDialogLauncher CreateRibbonDialogLauncher() { return new RibbonControlImpl("DialogLauncher"); }
        public RibbonBox CreateRibbonBox() { return new RibbonControlImpl("Box"); }
        public RibbonSeparator CreateRibbonSeparator() { return new RibbonControlImpl("Separator"); }
        public RibbonLabel CreateRibbonLabel() { return new RibbonControlImpl("Label"); }
        public RibbonButton CreateRibbonButton() { return new RibbonControlImpl("Button"); }
        public RibbonCheckBox CreateRibbonCheckBox() { return new RibbonControlImpl("CheckBox"); }
        public RibbonEditBox CreateRibbonEditBox() { return new RibbonControlImpl("EditBox"); }
        public RibbonComboBox CreateRibbonComboBox() { return new RibbonControlImpl("ComboBox"); }
        public RibbonDropDown CreateRibbonDropDown() { return new RibbonControlImpl("DropDown"); }
        public RibbonDropDownItem CreateRibbonDropDownItem() { return new RibbonControlImpl("Item"); }
    }

    public class RibbonBase : Component
    {
        private readonly List<RibbonTab> tabs = new List<RibbonTab>();

        public RibbonBase(RibbonFactory factory)
        {
            Factory = factory;
            ((RibbonFactoryImpl)factory).Ribbons.Add(this);
        }

        public RibbonFactory Factory { get; private set; }
        public string RibbonType { get; set; }
        public IList<RibbonTab> Tabs { get { return tabs; } }
        public event RibbonUIEventHandler Load;

        /// <summary>Raised by the host when Office would load the ribbon's UI.</summary>
        public void PerformLoad() { Load?.Invoke(this, new RibbonControlImpl("UI")); }
    }

    public class RibbonCollectionBase
    {
        private readonly RibbonFactory factory;
        protected RibbonCollectionBase(RibbonFactory factory) { this.factory = factory; }
        protected T GetRibbon<T>() where T : RibbonBase
        {
            return ((RibbonFactoryImpl)factory).Ribbons.OfType<T>().FirstOrDefault();
        }
    }
}
