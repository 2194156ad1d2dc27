using System;
using System.Linq;
using System.ComponentModel;
using System.Globalization;

namespace Privavio.ComPort
{
    /// <summary>
    /// Defines the data given to serial port.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Characters
    {
        /// <summary>
        /// Owning port. Every character change calls its SetComDcb.
        /// </summary>
        private ComPort comPort;

        private byte eof;
        private byte error;
        private byte @event;
        private byte xOff;
        private byte xOn;

        internal Characters(ComPort comPort)
        {
            this.comPort = comPort;
            // These values must stay equal to the DefaultValue attributes on XOn and XOff (0x11
            // and 0x13), or the designer will serialize them as changed.
            xOn = 17;
            xOff = 19;
        }
        /// <summary>
        /// Converts current setting to string.
        /// </summary>
        /// <returns>String.</returns>
        public override string ToString()
        {
            // Order: Eof, Error, Event, XOff, XOn. Each is shown as a decimal byte value, so the
            // defaults read "0, 0, 0, 19, 17".
            string[] parameters = new string[5] 
            {
                eof.ToString(), error.ToString(), @event.ToString(),
                xOff.ToString(), xOn.ToString()
            };
            return string.Join(CultureInfo.CurrentCulture.TextInfo.ListSeparator[0] + " ", parameters);
        }

        #region Set Methods

        /// <summary>
        /// Equal values are ignored, so the DCB is rebuilt only after a real change.
        /// </summary>
        private void SetXOn(byte value)
        {
            if (xOn != value)
            {
                xOn = value;
                comPort.SetComDcb();
            }
        }

        private void SetXOff(byte value)
        {
            if (xOff != value)
            {
                xOff = value;
                comPort.SetComDcb();
            }
        }

        private void SetError(byte value)
        {
            if (error != value)
            {
                error = value;
                comPort.SetComDcb();
            }
        }

        private void SetEof(byte value)
        {
            if (eof != value)
            {
                eof = value;
                comPort.SetComDcb();
            }
        }

        private void SetEvent(byte value)
        {
            if (@event != value)
            {
                @event = value;
                comPort.SetComDcb();
            }
        }
        #endregion

        /// <summary>
        /// Determines the value of the XOn character for both transmission and reception.
        /// </summary>
        [DefaultValue((byte)0x11)]
        [Description("Determines the value of the XOn character for both transmission and reception.")]
        [Browsable(true)]
        public byte XOn
        {
            get
            {
                return xOn;
            }
            set
            {
                SetXOn(value);
            }
        }

        /// <summary>
        /// Determines the value of the XOff character for both transmission and reception.
        /// </summary>
        [DefaultValue((byte)0x13)]
        [Description("Determines the value of the XOff character for both transmission and reception.")]
        [Browsable(true)]
        public byte XOff
        {
            get
            {
                return xOff;
            }
            set
            {
                SetXOff(value);
            }
        }

        /// <summary>
        /// Determines the value of the character used to replace bytes received with a parity error.
        /// </summary>
        [DefaultValue((byte)0x0)]
        [Description("Determines the value of the character used to replace bytes received with a parity error.")]
        [Browsable(true)]
        public byte Error
        {
            get
            {
                return error;
            }
            set
            {
                SetError(value);
            }
        }

        /// <summary>
        /// Determines the value of the character used to signal the end of data.
        /// </summary>
        [DefaultValue((byte)0x0)]
        [Description("Determines the value of the character used to signal the end of data.")]
        [Browsable(true)]
        public byte Eof
        {
            get
            {
                return eof;
            }
            set
            {
                SetEof(value);
            }
        }
        
        /// <summary>
        /// Determines the value of the character used to signal an event.
        /// </summary>
        [DefaultValue((byte)0x0)]
        [Description("Determines the value of the character used to signal an event.")]
        [Browsable(true)]
        public byte Event
        {
            get
            {
                return @event;
            }
            set
            {
                SetEvent(value);
            }
        }
    }
}
