/*
 * Supplies a property-grid drop-down for picking a serial device name. GetEditStyle asks for a
 * drop-down only when a real instance is being edited. EditValue then fills a borderless ListBox
 * with the names that EnumComDevices returns from a temporary ComPort, sets the current name as
 * the list's Text, and shows the list through the editor service. Picking a row raises
 * SelectedIndexChanged, whose handler closes the drop-down. The service is kept in a field so that
 * handler can reach it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Privavio.ComPort
{
	/// <summary>
	/// Drop-down editor for the device name: lists the serial COM devices that EnumComDevices
	/// finds, and closes as soon as a row is picked.
	/// </summary>
	internal class DeviceNameEditor : System.Drawing.Design.UITypeEditor
	{
        IWindowsFormsEditorService editorService = null;

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.DropDown;
            }
            return base.GetEditStyle(context);
		}

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context != null && context.Instance != null && provider != null)
            {
                editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
                if (editorService != null)
                {
                    ListBox listBox = new ListBox();
                    listBox.BorderStyle = BorderStyle.None;
                    listBox.SelectedIndexChanged += new EventHandler(ValueChanged);
                    using (ComPort comPort = new ComPort())
                    {
                        listBox.Items.AddRange(comPort.EnumComDevices());
                    }
                    listBox.Text = value as string;
                    editorService.DropDownControl(listBox);
                    // SelectedItem is null when no row was picked, and then the incoming value is
                    // returned unchanged.
                    if (listBox.SelectedItem != null)
                    {
                        value = listBox.SelectedItem;
                    }
                    listBox.Dispose();
                }
            }

            return value;
        }

        private void ValueChanged(object sender, EventArgs e)
        {
            if (editorService != null)
            {
                editorService.CloseDropDown();
            }
        }
	}
}
