/*
 * Supplies the smart-tag panel for a ComPort in the designer. A Behaviour group holds an editable
 * DeviceName and a Configure command. An Information group lists the port's baud rate, data bits,
 * stop bits and parity. DeviceName and Configure write to the ComPort and then ask
 * DesignerActionUIService to refresh the panel, so the information lines are rebuilt from the new
 * settings.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Privavio.ComPort
{
    /// <summary>
    /// Provides a set of task smart tag actions for the ComPort component. 
    /// It is derived from DesignerActionList.
    /// </summary>
    public class ComPortActionList : DesignerActionList
    {
        /// <summary>
        /// Holds the component cast to ComPort. Every member below uses it, so the list works only
        /// for a ComPort component.
        /// </summary>
        private ComPort comPort;
        private DesignerActionUIService designerActionUIService;
        
        /// <summary>
		/// ComPortActionList class constructor
		/// </summary>
		/// <param name="component">The ComPort component the actions apply to.</param>
        public ComPortActionList(IComponent component) : base(component)
        {
            this.comPort = component as ComPort;
            this.designerActionUIService =
                GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
        }

        /// <summary>
        /// GetSortedActionItems method
        /// </summary>
        /// <returns>
        /// DesignerActionItemCollection. Provides access to the task smart tag items 
        /// collection. 
        /// </returns>
        public override DesignerActionItemCollection GetSortedActionItems()
        {
            // The headers come first so the later items can be grouped under them by category
            // name.
            DesignerActionItemCollection Items = new DesignerActionItemCollection();
            Items.Add(new DesignerActionHeaderItem("Behaviour"));
            Items.Add(new DesignerActionHeaderItem("Information"));
            Items.Add(new DesignerActionPropertyItem("DeviceName", "Device name", "Behaviour", "Determines the name of the communication device."));
            // The final true also adds Configure to the component's designer verbs.
            Items.Add(new DesignerActionMethodItem(this, "Configure", "Configure", "Behaviour", "Configure communication parameters.", true));
            // The text is built once each time the panel is rebuilt. A baud rate of 0 shows as
            // "Default", as in BaudRateConverter.
            Items.Add(new DesignerActionTextItem("Baud rate: " + (comPort.BaudRate == 0 ? "Default" : comPort.BaudRate.ToString()), "Information"));
            Items.Add(new DesignerActionTextItem("Data bits: " + comPort.DataBits.ToString(), "Information"));
            Items.Add(new DesignerActionTextItem("Stop bits: " + comPort.StopBits.ToString(), "Information"));
            Items.Add(new DesignerActionTextItem("Parity: " + comPort.Parity.ToString(), "Information"));
            
            return Items;
        }

        public void Configure()
        {
            this.comPort.ConfigDialog();
            designerActionUIService.Refresh(this.comPort);
        }

        [Editor(typeof(DeviceNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string DeviceName
        {
            get
            {
                return this.comPort.DeviceName;
            }
            set
            {
                this.comPort.DeviceName = value;
                designerActionUIService.Refresh(this.comPort);
            }
        }
    }
}
