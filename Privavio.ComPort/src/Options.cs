using System;
using System.Linq;
using System.ComponentModel;
using System.Globalization;

namespace Privavio.ComPort
{
    /// <summary>
    /// Determines the Parity checking and error replacing preferences.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Options
    {
        /// <summary>
        /// Owning port. Every setter change is pushed to it through SetComDcb.
        /// </summary>
        private ComPort comPort;
        private bool checkParity;
        private bool outputCtsFlow;
        private bool outputDsrFlow;
        private bool dsrSensitivity;
        private bool txContinueOnXOff;
        private bool useErrorChar;
        private bool discardNullBytes;
        private bool abortOnError;

        /// <summary>
        /// Every option starts false, which matches each DefaultValue attribute. Those defaults
        /// drive designer serialization.
        /// </summary>
        internal Options(ComPort comPort)
        {
            this.comPort = comPort;
        }

        /// <summary>
        /// Converts enabled options to string.
        /// </summary>
        public override string ToString()
        {
            // Sized for the eight flags. Only the first j entries are filled and joined.
            string[] parameters = new string[8];

            // Flags are listed alphabetically, not in declaration order. With none set, the result
            // is an empty string.
            int j = 0;
            if (abortOnError)
                parameters[j++] = "AbortOnError";
            if (checkParity)
                parameters[j++] = "CheckParity";
            if (discardNullBytes)
                parameters[j++] = "DiscardNullBytes";
            if (dsrSensitivity)
                parameters[j++] = "DsrSensitivity";
            if (outputCtsFlow)
                parameters[j++] = "OutputCtsFlow";
            if (outputDsrFlow)
                parameters[j++] = "OutputDsrFlow";
            if (txContinueOnXOff)
                parameters[j++] = "TxContinueOnXOff";
            if (useErrorChar)
                parameters[j++] = "UseErrorChar";

            // Uses the first character of the culture's list separator. For example, with "," the
            // output is "CheckParity, UseErrorChar".
            char separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator[0];

            return string.Join(
                separator + " ", parameters, 0, j);
        }

        /// <summary>
        /// Each setter re-applies the DCB only when the value really changes, which avoids a native
        /// call for a no-op assignment.
        /// </summary>
        private void SetCheckParity(bool value)
        {
            if (checkParity != value)
            {
                checkParity = value;
                comPort.SetComDcb();
            }
        }

        private void SetOutputCtsFlow(bool value)
        {
            if (outputCtsFlow != value)
            {
                outputCtsFlow = value;
                comPort.SetComDcb();
            }
        }

        private void SetOutputDsrFlow(bool value)
        {
            if (outputDsrFlow != value)
            {
                outputDsrFlow = value;
                comPort.SetComDcb();
            }
        }

        private void SetDsrSensitivity(bool value)
        {
            if (dsrSensitivity != value)
            {
                dsrSensitivity = value;
                comPort.SetComDcb();
            }
        }

        private void SetTxContinueOnXOff(bool value)
        {
            if (txContinueOnXOff != value)
            {
                txContinueOnXOff = value;
                comPort.SetComDcb();
            }
        }

        private void SetUseErrorChar(bool value)
        {
            if (useErrorChar != value)
            {
                useErrorChar = value;
                comPort.SetComDcb();
            }
        }

        private void SetDiscardNullBytes(bool value)
        {
            if (discardNullBytes != value)
            {
                discardNullBytes = value;
                comPort.SetComDcb();
            }
        }

        private void SetAbortOnError(bool value)
        {
            if (abortOnError != value)
            {
                abortOnError = value;
                comPort.SetComDcb();
            }
        }

        /// <summary>
        /// If it is enabled, 
        /// then parity checking is performed and errors are reported.
        /// </summary> 
        [DefaultValue( false )]
        [Description("Determines whether parity checking is enabled. " +
        "If it is enabled, "+ 
        "then parity checking is performed and errors are reported.")]
        [Browsable( true )]
        public bool CheckParity
        {
            get
            {
                return checkParity;
            }
            set
            {
                SetCheckParity( value );
            }
        }

        /// <summary>
        /// Determines whether the CTS (Clear To Send) signal is monitored 
        /// for output flow control. If it is enabled and CTS is turned off, 
        /// output is suspended until CTS is set again.
        /// </summary>
        [DefaultValue( false )]
        [Description("Determines whether the CTS (Clear To Send) signal is monitored " +
        "for output flow control. " +
        "If it is enabled and CTS is turned off, "+
        "output is suspended until CTS is set again.")]
        [Browsable( true )]
        public bool OutputCtsFlow
        {
            get
            {
                return outputCtsFlow;
            }
            set
            {
                SetOutputCtsFlow( value );
            }
        }

        /// <summary>
        /// Determines whether the DSR (Data Set Ready) signal is monitored 
        /// for output flow control. If it is enabled and DSR is turned off, 
        /// output is suspended until DSR is set again.
        /// </summary>
        [DefaultValue( false )]
        [Description("Determines whether the DSR (Data Set Ready) signal is monitored " +
        "for output flow control. " +
        "If it is enabled and DSR is turned off, " +
        "output is suspended until DSR is set again.")]
        [Browsable( true )]
        public bool OutputDsrFlow
        {
            get
            {
                return outputDsrFlow;
            }
            set
            {
                SetOutputDsrFlow( value );
            }
        }

        /// <summary>
        /// Determines whether the communications driver is sensitive 
        /// to the state of the DSR signal. 
        /// If it is enabled, 
        /// the driver ignores any bytes received, 
        /// unless the DSR modem input line is high. 
        /// </summary>
        [DefaultValue(false)]
        [Description("Determines whether the communications driver is sensitive " +
            "to the state of the DSR signal. " +
            "If it is enabled, " +
            "the driver ignores any bytes received, " +
            "unless the DSR modem input line is high.")]
        [Browsable( true )]
        public bool DsrSensitivity
        {
            get
            {
                return dsrSensitivity;
            }
            set
            {
                SetDsrSensitivity( value );
            }
        }

        /// <summary>
        /// Determines whether transmission stops when the input buffer is full 
        /// and the driver has transmitted the XOff character. 
        /// If it is enabled, 
        /// then transmission continues after the input buffer has 
        /// come within XOffLimit bytes of being full and 
        /// the driver has transmitted the XOff character to 
        /// stop receiving bytes. 
        /// If TxContinueOnXOff is disabled, 
        /// then transmission does not continue until the input buffer 
        /// is within XOnLimit bytes of
        /// being empty and the driver has transmitted the XOn character 
        /// to resume reception. 
        /// </summary>
        [DefaultValue(false)]
        [Description("Determines whether transmission stops when the input buffer is full " +
            "and the driver has transmitted the XOff character. " +
            "If it is enabled, " +
            "then transmission continues after the input buffer has " +
            "come within XOffLimit bytes of being full and " +
            "the driver has transmitted the XOff character to " +
            "stop receiving bytes. If TxContinueOnXOff is disabled, " +
            "then transmission does not continue until the input buffer " +
            "is within XOnLimit bytes of being empty and the driver has transmitted the XOn character " +
            "to resume reception.")]
        [Browsable( true )]
        public bool TxContinueOnXOff
        {
            get
            {
                return txContinueOnXOff;
            }
            set
            {
                SetTxContinueOnXOff( value );
            }
        }

        /// <summary>
        /// Determines whether bytes received with parity errors are replaced 
        /// with the character specified by the Error property. 
        /// If it is enabled and the CheckParity is enabled, 
        /// replacement occurs. 
        /// </summary>
        [Description("Determines whether bytes received with parity errors are replaced " +
            "with the character specified by the Error property. " +
            "If it is enabled and the CheckParity is enabled, " +
            "replacement occurs.")]
        [DefaultValue(false)]
        [Browsable( true )]
        public bool UseErrorChar
        {
            get
            {
                return useErrorChar;
            }
            set
            {
                SetUseErrorChar( value );
            }
        }

        /// <summary>
        /// Determines whether null bytes are discarded.
        /// If it is enabled, 
        /// then null bytes are discarded when received. 
        /// </summary>
        [DefaultValue(false)]
        [Description("Determines whether null bytes are discarded. " +
            "If it is enabled, " +
            "then null bytes are discarded when received.")]
        [Browsable( true )]
        public bool DiscardNullBytes
        {
            get
            {
                return discardNullBytes;
            }
            set
            {
                SetDiscardNullBytes( value );
            }
        }

        /// <summary>
        /// Determines whether read and write operations 
        /// are terminated if an error occurs. 
        /// If it is enabled, 
        /// then the driver terminates all 
        /// read and write operations with an error status if 
        /// an error occurs.
        /// </summary>
        [DefaultValue(false)]
        [Description("Determines whether read and write operations " +
            "are terminated if an error occurs. " +
            "If it is enabled, " +
            "then the driver terminates all " +
            "read and write operations with an error status if " +
            "an error occurs.")]
        [Browsable( true )]
        public bool AbortOnError
        {
            get
            {
                return abortOnError;
            }
            set
            {
                SetAbortOnError( value );
            }
        }

    }
}
