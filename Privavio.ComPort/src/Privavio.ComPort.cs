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
  /// LineErrorEventHandler
  /// </summary>
  public delegate void LineErrorEventHandler(object sender, LineErrorEventArgs e);
  /// <summary>
  /// ReadWriteEventHandler
  /// </summary>
  public delegate void ReadWriteEventHandler(object sender, ReadWriteEventArgs e);
  /// <summary>
  /// DeviceArrivalEventHandler
  /// </summary>
  public delegate void DeviceArrivalEventHandler(object sender, DeviceArrivalEventArgs e);
  /// <summary>
  /// DeviceRemovedEventHandler
  /// </summary>
  public delegate void DeviceRemovedEventHandler(object sender, DeviceRemovedEventArgs e);
  #endregion
}
