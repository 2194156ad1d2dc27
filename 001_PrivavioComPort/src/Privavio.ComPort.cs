namespace Privavio.ComPort
{
  using System;

  using Microsoft.Win32;
  using Microsoft.Win32.SafeHandles;

  using System.Windows.Forms;

  #region enumerations

  /// <summary>
  /// ParityBits - even number or odd number bits contained in the data.
  /// </summary>
  public enum Parity        
  {
    /// <summary>
    /// Default parity.
    /// </summary>
    Default,

    /// <summary>
    /// No parity.
    /// </summary>
    None, 

    /// <summary>
    /// Odd parity.
    /// </summary>
    Odd,

    /// <summary>
    /// Even parity.
    /// </summary>
    Even,

    /// <summary>
    /// Mark parity.
    /// </summary>
    Mark,  

    /// <summary>
    /// Space parity.
    /// </summary>
    Space
  }

  /// <summary>
  /// DataBits - the number of bits per character.
  /// </summary>
  public enum DataBits      
  {
    /// <summary>
    /// Default data bits.
    /// </summary>
    Default,

    /// <summary>
    /// 4 data bits.
    /// </summary>
    Four,

    /// <summary>
    /// 5 data bits.
    /// </summary>
    Five,

    /// <summary>
    /// 6 data bits.
    /// </summary>
    Six,

    /// <summary>
    /// 7 data bits.
    /// </summary>
    Seven,

    /// <summary>
    /// 8 data bits.
    /// </summary>
    Eight 
  }

  /// <summary>
  /// StopBits - the number of stop bits
  /// </summary>
  public enum StopBits  
  { 

    /// <summary>
    /// Default stop bits.
    /// </summary>
    Default,

    /// <summary>
    /// One stop bit.
    /// </summary>
    One, 

    /// <summary>
    /// One and a half stop bits.
    /// </summary>
    OnePointFive, 

    /// <summary>
    /// Two stop bits.
    /// </summary>
    Two 
  }

  /// <summary>
  /// DtrControl - DTR flow control type
  /// </summary>
  public enum DtrControl
  {
    /// <summary>
    /// Default DTR control.
    /// </summary>
    Default,

    /// <summary>
    /// DTR flow control is disabled.
    /// </summary>
    Disable, 

    /// <summary>
    /// DTR flow control is enabled; it will be active if there is at least one byte in the receive buffer.
    /// </summary>
    Enable,    

    /// <summary>
    /// Standard hardware flow control. DTR is set when the number of bytes in the receive buffer is less than the <b>FlowControlDTRHigh</b> value. DTR is cleared when the number of bytes in the receive buffer is greater than the <b>FlowControlDTRLow</b> value.
    /// </summary>
    Handshake  
  }

  /// <summary>
  /// RtsControl - RTS flow control type
  /// </summary>
  public enum RtsControl
  {
    /// <summary>
    /// Default RTS control.
    /// </summary>
    Default,

    /// <summary>
    /// RTS flow control is disabled.
    /// </summary>
    Disable, 

    /// <summary>
    /// RTS flow control is enabled; it will be active if there is at least one byte in the receive buffer.
    /// </summary>
    Enable,    

    /// <summary>
    /// Standard hardware flow control. RTS is set when the number of bytes in the receive buffer is less than the <b>FlowControlDTRHigh</b> value. RTS is cleared when the number of bytes in the receive buffer is greater than the <b>FlowControlDTRLow</b> value.
    /// </summary>
    Handshake,

    /// <summary>
    /// RTS is set when there is at least one byte in the receive buffer. RTS is cleared on the first Read only when the number of bytes in the receive buffer is less than the <b>FlowControlRTSLow</b> property value. When throughput is forced by setting RTS, it is cleared at the start of each Read.
    /// WriteTimeout values other than zero cause RTS to be cleared. This option is incompatible with Duplex communications.
    /// </summary>
    Toggle
  }

  /// <summary>
  /// XOnXOffControl - XON/XOFF flow control type
  /// </summary>
  public enum XOnXOffControl 
  {
    /// <summary>
    /// Default XOnXOff control.
    /// </summary>
    Default,

    /// <summary>
    /// No XOnXOff flow control.            
    /// </summary>
    Disable,

    /// <summary>
    /// XOFF is sent when the buffer fills and <b>XoffLimit</b> bytes remain. XON is sent when the buffer empties and <b>XonLimit</b> bytes have been read 
    /// </summary>
    Input,            

    /// <summary>
    /// XOFF is received when the buffer has less than <b>XoffLimit</b> bytes remaining. XON is received when the buffer has less than <b>XonLimit</b> bytes remaining.
    /// </summary>
    Output,           

    /// <summary>
    ///  XOFF is sent and received as described for <b>Input</b> and <b>Output</b>.
    /// </summary>
    InputOutput       
  }

  /// <summary>
  /// LineErrors - communications errors
  /// </summary>
  [Flags]
  public enum LineErrors    
  {
    /// <summary>
    /// The driver's internal buffer is full.
    /// </summary>
    RxOverflow = 0x0001,  

    /// <summary>
    /// A character was received, but the driver's input buffer is already full, so the character was discarded.
    /// </summary>
    RxOverrun = 0x0002,        

    /// <summary>
    /// Incoming character parity permanently in error. Transmit Xoff character as if buffer was full. If this error clears, transmit Xon character as normal.
    /// </summary>
    RxParity = 0x0004,  

    /// <summary>
    /// Incoming character framing permanently in error. Transmit Xoff character as if buffer was full. If this error clears, transmit Xon character as normal.
    /// </summary>
    RxFrame = 0x0008,    

        /// <summary>
        /// The hardware detected a break condition.
        /// </summary>
    Break = 0x0010,       

    /// <summary>
    /// The driver's output buffer is full.
    /// </summary>
        TxFull = 0x0020,  

    /// <summary>
    /// A parallel port device timed out.
    /// </summary>
        LptTimeOut = 0x0040,  

    /// <summary>
    /// A parallel port I/O error occurred.
    /// </summary>
        LptIOError = 0x0080,     

    /// <summary>
    /// A parallel port device is not selected.
    /// </summary>
        LptDeviceNotSelected = 0x0100,

    /// <summary>
    /// A parallel port is out of paper.
    /// </summary>
        LptOutOfPaper = 0x0200, 

    /// <summary>
    /// A mode is not supported.
    /// </summary>
        UnsupportedMode = 0x0400
  }

  /// <summary>
  /// Windows supplied signal bit flags.
  /// </summary>
  [Flags]
  public enum ModemStatus
  {
    /// <summary>
    /// Clear To Send signal
    /// </summary>
    Cts = 0x01,

    /// <summary>
    /// Data Set Ready signal
    /// </summary>
    Dsr = 0x02,

    /// <summary>
    /// Ring detected
    /// </summary>
    Ring = 0x04,

    /// <summary>
    ///  Receive Line Signal Detect signal
    /// </summary>
    Rlsd = 0x08
  }
  #endregion


  #region event handling classes
  /// <summary>
  /// LineErrorEventArgs
  /// </summary>
  public class LineErrorEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="LineErrorEventArgs"/> class.
    /// </summary>
    /// <param name="nErrors">The errors.</param>
    public LineErrorEventArgs(LineErrors nErrors)
    {
      // LineErrors is a [Flags] enum, so one value can carry several errors at once. For example,
      // RxParity | RxFrame gives 0x0004 | 0x0008 = 0x000C. Handlers should test single bits with
      // HasFlag or a mask rather than compare with ==. The value is stored as given, with no
      // check. No member is defined for 0, so an empty set prints as "0" and not as a name.
      Errors = nErrors;
    }

    /// <summary>
    /// Gets the errors.
    /// </summary>
    /// <value>The errors.</value>
    public LineErrors Errors
    {
      get;
      // The private setter leaves Errors fixed once the constructor has run, so every handler
      // attached to the same event reads the same flags and none can change what the next one
      // sees.
      private set;
    }
  }

  /// <summary>
  /// ReadWriteEventArgs
  /// </summary>
  public class ReadWriteEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ReadWriteEventArgs"/> class.
    /// </summary>
    /// <param name="nBytes">The bytes.</param>
    public ReadWriteEventArgs(int nBytes)
    {
      // The count is stored as given, with no range check. Zero or a negative number passes
      // through unchanged, so handlers that size buffers from Bytes have to guard for themselves.
      Bytes = nBytes;
    }

    /// <summary>
    /// Gets the bytes.
    /// </summary>
    /// <value>The bytes.</value>
    public int Bytes
    {
      get;
      // Read-only after construction, so the count cannot be altered between handlers of the same
      // read or write event.
      private set;
    }
  }

  /// <summary>
  /// DeviceArrivalEventArgs
  /// </summary>
  public class DeviceArrivalEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceArrivalEventArgs"/> class.
    /// </summary>
    /// <param name="arrived">if set to <c>true</c> [arrived].</param>
    public DeviceArrivalEventArgs(bool arrived)
    {
      // The flag is stored exactly as passed. Nothing here ties a false value to a removal;
      // removal has its own event args type.
      Arrived = arrived;
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="DeviceArrivalEventArgs"/> is arrived.
    /// </summary>
    /// <value><c>true</c> if arrived; otherwise, <c>false</c>.</value>
    public bool Arrived
    {
      get;
      // Read-only after construction, so every handler sees the value the raiser chose.
      private set;
    }
  }

  /// <summary>
  /// DeviceRemovedEventArgs
  /// </summary>
  public class DeviceRemovedEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DeviceRemovedEventArgs"/> class.
    /// </summary>
    /// <param name="removed">if set to <c>true</c> [removed].</param>
    public DeviceRemovedEventArgs(bool removed)
    {
      // The flag is stored exactly as passed, with no link to DeviceArrivalEventArgs. The two
      // events have separate args types and separate handler delegates.
      Removed = removed;
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="DeviceRemovedEventArgs"/> is removed.
    /// </summary>
    /// <value><c>true</c> if removed; otherwise, <c>false</c>.</value>
    public bool Removed
    {
      get;
      // Read-only after construction, so every handler sees the value the raiser chose.
      private set;
    }
  }

  /// <summary>
  /// LineErrorEventHandler
  /// </summary>
  [Serializable()]
  public delegate void LineErrorEventHandler(object sender, LineErrorEventArgs e);
  /// <summary>
  /// ReadWriteEventHandler
  /// </summary>
  [Serializable()]
  public delegate void ReadWriteEventHandler(object sender, ReadWriteEventArgs e);
  /// <summary>
  /// DeviceArrivalEventHandler
  /// </summary>
  [Serializable()]
  public delegate void DeviceArrivalEventHandler(object sender, DeviceArrivalEventArgs e);
  /// <summary>
  /// DeviceRemovedEventHandler
  /// </summary>
  [Serializable()]
  public delegate void DeviceRemovedEventHandler(object sender, DeviceRemovedEventArgs e);
  #endregion
}
