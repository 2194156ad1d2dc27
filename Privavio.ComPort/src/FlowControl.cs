using System.Linq;
using System.ComponentModel;
using System.Globalization;

namespace Privavio.ComPort
{
    /// <summary>
    /// Defines options for setting the flow control
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class FlowControl
    {
        /// <summary>
        /// Owning port. The setters below call its SetComDcb so the driver state follows each
        /// change.
        /// </summary>
        private ComPort comPort;

        /// <summary>
        /// DTR, RTS and XON/XOFF modes start at their enum's zero value. The DefaultValue
        /// attributes assume this is the Default member.
        /// </summary>
        private DtrControl dtrControl;
        private RtsControl rtsControl;
        private XOnXOffControl xOnXOffControl;
        /// <summary>
        /// Both limits start at zero. They are passed on without checks, so negative or oversized
        /// values reach SetComDcb as given.
        /// </summary>
        private int xOnLimit;
        private int xOffLimit;

        internal FlowControl(ComPort comPort)
        {
            this.comPort = comPort;
        }

        /// <summary>
        /// Converts enabled items to string.
        /// </summary>
        public override string ToString()
        {
            // Fixed order: DTR, RTS, XOffLimit, XOnLimit, XOnXOff. The XOff limit comes before the
            // XOn limit.
            string[] parameters = new string[5];
            parameters[0] = dtrControl.ToString();
            parameters[1] = rtsControl.ToString();
            parameters[2] = xOffLimit.ToString();
            parameters[3] = xOnLimit.ToString();
            parameters[4] = XOnXOff.ToString();
            char separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];
            return string.Join(
                separator + " ", parameters);
        }

        #region Set Methods

        /// <summary>
        /// As in the other setters, an unchanged value skips the DCB update.
        /// </summary>
        private void SetDtrControl(DtrControl value)
        {
            if (dtrControl != value)
            {
                dtrControl = value;
                comPort.SetComDcb();
            }
        }

        private void SetRtsControl(RtsControl value)
        {
            if (rtsControl != value)
            {
                rtsControl = value;
                comPort.SetComDcb();
            }
        }

        private void SetXOnXOffControl(XOnXOffControl value)
        {
            if (xOnXOffControl != value)
            {
                xOnXOffControl = value;
                comPort.SetComDcb();
            }
        }

        private void SetXOnLimit(int value)
        {
            if (xOnLimit != value)
            {
                xOnLimit = value;
                comPort.SetComDcb();
            }
        }

        private void SetXOffLimit(int value)
        {
            if (xOffLimit != value)
            {
                xOffLimit = value;
                comPort.SetComDcb();
            }
        }

        #endregion

        /// <summary>
        /// "Disable" -- disables the DTR line when the device is opened and 
        /// leaves it disabled. 
        /// "Enable" -- enables the DTR line when the device is opened and 
        /// leaves it on. 
        /// "Handshake" -- enables DTR handshaking.
        /// </summary>
        [DefaultValue(DtrControl.Default)]
        [Description("Disable - disables the DTR line when the device is opened and " +
            "leaves it disabled. " +
            "Enable - enables the DTR line when the device is opened and " +
            "leaves it on. " +
            "Handshake - enables DTR handshaking.")]
        [Browsable(true)]
        public DtrControl Dtr
        {
            get
            {
                return dtrControl;
            }
            set
            {
                SetDtrControl(value);
            }
        }

        /// <summary>
        /// "Disable" -- disables the RTS line when the device is opened and 
        /// leaves it disabled.
        /// "Enable" -- enables the RTS line when the device is opened and 
        /// leaves it on. 
        /// "Handshake" -- enables RTS handshaking. 
        /// The driver raises the RTS line when the "type-ahead" 
        /// (input) buffer is less than one-half full and 
        /// lowers the RTS line when the buffer is more than three-quarters full. 
        /// "Toggle" -- specifies that the RTS line will be high if bytes are available for transmission. 
        /// After all buffered bytes have been sent, the RTS line will be low.
        /// </summary>
        [DefaultValue(RtsControl.Default)]
        [Description("Disable - disables the RTS line when the device is opened and " +
            "leaves it disabled. " +
            "Enable - enables the RTS line when the device is opened and " +
            "leaves it on. " +
            "Handshake - enables RTS handshaking. The driver raises the " +
            "RTS line when the \"type-ahead\" (input) buffer is less than one-half full and " +
            "lowers the RTS line when the buffer is more than three-quarters full. " +
            "Toggle - specifies that the RTS line will be high if bytes are available for transmission. " +
            "After all buffered bytes have been sent, the RTS line will be low.")]
        [Browsable(true)]
        public RtsControl Rts
        {
            get
            {
                return rtsControl;
            }
            set
            {
                SetRtsControl(value);
            }
        }

        /// <summary>
        /// "Disable" -- disables the XON/XOFF control for transmission 
        /// and reception.
        /// "Input" -- enables XON/XOFF flow control for reception, 
        /// so the XOff character is sent when the input buffer comes 
        /// within XOffLimit bytes of being full, and the 
        /// XOn character is sent when the input buffer comes within 
        /// XOnLimit bytes of being empty. 
        /// "Output" -- enables XON/XOFF flow control for transmission, 
        /// so transmission stops when the XOff character is received 
        /// and starts again, when the XOn character is received. 
        /// "InputOutput" -- enables XON/XOFF for control for both reception 
        /// and transmission.
        /// </summary>
        [DefaultValue(XOnXOffControl.Default)]
        [Description("Disable - disables the XON/XOFF control for transmission " +
            "and reception. " +
            "Input - enables XON/XOFF flow control for reception, " +
            "so the XOff character is sent when the input buffer comes " +
            "within XOffLimit bytes of being full, and the " +
            "XOn character is sent when the input buffer comes within " +
            "XOnLimit bytes of being empty. " +
            "Output - enables XON/XOFF flow control for transmission, " +
            "so transmission stops when the XOff character is received " +
            "and starts again when the XOn character is received. " +
            "InputOutput - enables XON/XOFF for control for both reception " +
            "and transmission.")]
        [Browsable(true)]
        public XOnXOffControl XOnXOff
        {
            get
            {
                return xOnXOffControl;
            }
            set
            {
                SetXOnXOffControl(value);
            }
        }

        /// <summary>
        /// Determines the minimum number of bytes allowed 
        /// in the input buffer before 
        /// the XON character is sent.
        /// </summary>
        [DefaultValue(0)]
        [Description("Determines the minimum number of bytes allowed " +
            "in the input buffer before " +
            "the XON character is sent."
        )]
        [Browsable(true)]
        public int XOnLimit
        {
            get
            {
                return xOnLimit;
            }
            set
            {
                SetXOnLimit(value);
            }
        }

        /// <summary>
        /// Determines the maximum number of bytes 
        /// allowed in the input buffer before XOFF is sent. 
        /// The maximum number of bytes allowed is calculated 
        /// by subtracting this value from the size, in bytes, 
        /// of the input buffer.
        /// </summary>
        [DefaultValue(0)]
        [Description("Determines the maximum number of bytes " +
            "allowed in the input buffer before the XOFF character is sent." +
            " The maximum number of bytes allowed is calculated " +
            "by subtracting this value from the size, in bytes, " +
            "of the input buffer."
        )]
        [Browsable(true)]
        public int XOffLimit
        {
            get
            {
                return xOffLimit;
            }
            set
            {
                SetXOffLimit(value);
            }
        }
    }
}
