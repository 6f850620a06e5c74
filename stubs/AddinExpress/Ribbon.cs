// Stand-in for the Add-in Express ribbon components, which cannot be had here: each keeps the
// properties the designer code sets; the host reads them to draw its ribbon and calls Click.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    /// <summary>
    /// This stub keeps only the Outlook explorer value; the Add-in Express enum lists many more
    /// Office ribbons.
    /// </summary>
    public enum ADXRibbons { msrOutlookExplorer = 16777216 }

    public enum ADXRibbonXControlSize { RibbonXControlSizeRegular, RibbonXControlSizeLarge }

    public enum ADXParseMsoXmlTypeAs { }

    /// <summary>
    /// Only Id is kept here, whereas the Office ribbon's IRibbonControl also carries Context and
    /// Tag.
    /// </summary>
    public interface IRibbonControl
    {
        string Id { get; }
    }

    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);

    public class ADXRibbonControl : Component, IRibbonControl
    {
        public ADXRibbonControl(IContainer container)
        {
            container.Add(this);
        }

        public string Id { get; set; }

        public string Caption { get; set; }

        public ADXRibbons Ribbons { get; set; }

        public Color ImageTransparentColor { get; set; }

        public List<ADXRibbonControl> Controls { get; } = new List<ADXRibbonControl>();
    }

    public class ADXRibbonTab : ADXRibbonControl
    {
        public ADXRibbonTab(IContainer container) : base(container) { }
    }

    public class ADXRibbonGroup : ADXRibbonControl
    {
        public ADXRibbonGroup(IContainer container) : base(container) { }
    }

    public class ADXRibbonSeparator : ADXRibbonControl
    {
        public ADXRibbonSeparator(IContainer container) : base(container) { }
    }

    public class ADXRibbonButton : ADXRibbonControl
    {
        private bool enabled = true;

        public ADXRibbonButton(IContainer container) : base(container) { }

        public int Image { get; set; }

        public ImageList ImageList { get; set; }

        public ADXRibbonXControlSize Size { get; set; }

        public ADXParseMsoXmlTypeAs ParseMsoXmlTypeAs { get; set; }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                if (EnabledChanged != null)
                    EnabledChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Lets the host follow Enabled.</summary>
        public event EventHandler EnabledChanged;

        public event ADXRibbonOnAction_EventHandler OnClick;

        /// <summary>Called by the host when the user clicks the button.</summary>
        public void Click()
        {
            if (OnClick != null)
                OnClick(this, this, false);
        }
    }

    public class ADXBuiltInControl : Component
    {
        public ADXBuiltInControl(IContainer container)
        {
            container.Add(this);
        }

        public object CommandBar { get; set; }

        public string ControlTag { get; set; }
    }
}
