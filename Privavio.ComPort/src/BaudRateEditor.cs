/*
 * Shows a drop-down list of standard baud rates in the property grid and returns the chosen rate
 * as an int, with 0 standing for "Default". EditValue fills a ListBox and preselects the current
 * value. It then waits in DropDownControl until ValueChanged closes the drop-down on the first
 * selection change. The list's text is then turned back into the result.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Privavio.ComPort
{
	internal class BaudRateEditor : System.Drawing.Design.UITypeEditor
	{
        /// <summary>
        /// Kept in a field so the ValueChanged handler can reach the service that EditValue
        /// obtained.
        /// </summary>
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
            // Without a context, an instance or a provider, the value is returned unchanged.
            if (context != null && context.Instance != null && provider != null)
            {
                editorService = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
                if (editorService != null)
                {
                    
                    ListBox listBox = new ListBox();
                    listBox.BorderStyle = BorderStyle.None;
                    listBox.SelectedIndexChanged += new EventHandler(ValueChanged);
                    int[] data = new int[] {50, 75, 110, 150, 300, 600, 1200, 1800, 2000, 2400, 3600, 4800, 7200, 9600, 10400,
                                          14400, 15625, 19200, 28800, 38400, 56000, 57600, 115200, 128000, 256000};
                    listBox.Items.Add("Default");
                    for (int i = 0; i < data.Length; i++)
                    {
                        listBox.Items.Add(data[i].ToString());
                    }
                    // Setting Text to "9600" selects the matching item before the list opens, so
                    // the current rate shows highlighted.
                    if ((int)value == 0)
                    {
                        listBox.Text = "Default";
                    }
                    else
                    {
                        listBox.Text = value.ToString();
                    }
                    editorService.DropDownControl(listBox);
                    // DropDownControl returns only after the drop-down closes, so Text now holds
                    // the entry chosen by the user.
                    if (listBox.Text == "Default")
                    {
                        value = 0;
                    }
                    else
                    {
                        value = int.Parse(listBox.Text);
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
