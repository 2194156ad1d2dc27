using System;
using System.Linq;
using System.ComponentModel;
using System.Globalization;

namespace Privavio.ComPort
{
    /// <summary>
    /// Internal buffer sizes for the serial port.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class BufferSizes
    {
        /// <summary>
        /// Owning port. Size changes go to SetComBufferSizes, not SetComDcb.
        /// </summary>
        private ComPort comPort;

        private int input;
        private int output;

        internal BufferSizes(ComPort comPort)
        {
            this.comPort = comPort;

            // These must match the DefaultValue attributes on Input (4096) and Output (2048), or
            // the designer will treat the defaults as changes.
            input = 4096;
            output = 2048;
        }

        /// <summary>
        /// Converts current setting to string.
        /// </summary>
        /// <returns>String.</returns>
        public override string ToString()
        {
            // Order is input, then output. For example, the defaults give "4096, 2048" with a
            // comma list separator.
            string[] parameters = new string[2]
                { input.ToString(), output.ToString() };
            return string.Join(CultureInfo.CurrentCulture.TextInfo.ListSeparator[0] + " ", parameters);
        }

        #region Set Methods

        /// <summary>
        /// Only a real change reapplies the sizes. Values are not range-checked here.
        /// </summary>
        private void SetInput(int value)
        {
            if (input != value)
            {
                input = value;
                comPort.SetComBufferSizes();
            }
        }

        private void SetOutput(int value)
        {
            if (output != value)
            {
                output = value;
                comPort.SetComBufferSizes();
            }
        }

        #endregion

        /// <summary>
        /// Determines the size of the communication device internal input buffer in bytes.
        /// </summary>
        [DefaultValue(4096)]
        [Description("Determines the size of the communication device internal input buffer in bytes.")]
        [Browsable(true)]
        public int Input
        {
            get
            {
                return input;
            }
            set
            {
                SetInput(value);
            }
        }

        /// <summary>
        /// Determines the size of the communication device internal output buffer in bytes.
        /// </summary>
        [DefaultValue(2048)]
        [Description("Determines the size of the communication device internal output buffer in bytes.")]
        [Browsable(true)]
        public int Output
        {
            get
            {
                return output;
            }
            set
            {
                SetOutput(value);
            }
        }

    }
}
