using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;

namespace Privavio.ComPort
{
	/// <summary>
	/// Represents a serial communication device.
	/// </summary>
	public class ComPort: Component, ISupportInitialize
	{
		// private fields

		#region private fields

		/// <summary>
		/// The constant string contains a standard exception message, which indicates
		/// that a requested operation cannot be performed on an open port.
		/// </summary>
		public const string SComOpen = "Cannot perform this operation on an open port";

		/// <summary>
		/// The constant string contains a standard exception message, which indicates
		/// that a requested operation cannot be performed on a closed port.
		/// </summary>
		public const string SComClosed = "Cannot perform this operation on a closed port";

		/// <summary>
		/// The constant string contains a standard exception message, which indicates
		/// that a requested operation timed out.
		/// </summary>
		public const string SComTimeout = "Timeout";

		/// <summary>
		/// Active opened state of the communication device.
		/// </summary>
		private bool active;
		//
		/// <summary>
		/// Indicates that the initialization is in progress.
		/// </summary>
		private bool initialize;
		//
		/// <summary>
		/// Communication device handle.
		/// </summary>
		private uint handle;
		//
		/// <summary>
		/// Read event handle.
		/// </summary>
		private uint readEventHandle;
		//
		/// <summary>
		/// Write event handle.
		/// </summary>
		private uint writeEventHandle;
		//
		/// <summary>
		/// Allocates the notification event.
		/// </summary>
		private GCHandle eventOverlappedHandle;
		//
		/// <summary>
		/// Allocates the read OVERLAPPED structure.
		/// </summary>
		private GCHandle readOverlappedHandle;
		//
		/// <summary>
		/// Allocates the write OVERLAPPED structure.
		/// </summary>
		private GCHandle writeOverlappedHandle;
		//
		/// <summary>
		/// Allocated memory for read operation.
		/// </summary>
		private GCHandle readHandle;
		//
		/// <summary>
		/// Allocated memory for write operation.
		/// </summary>
		private GCHandle writeHandle;
		//
		/// <summary>
		/// Thread, where COM port events are notified.
		/// </summary>
		private Thread comThread;
		//
		/// <summary>
		/// Allocates the bitmask, where COM port events occurred.
		/// </summary>
		private GCHandle eventMaskHandle;
		//
		/// <summary>
		/// Control whose thread runs an event handler for the notification thread, while that
		/// thread waits for it.
		/// </summary>
		private System.Windows.Forms.Control invokeControl;
		//
		/// <summary>
		/// Amount of requested bytes in read operation.
		/// </summary>
		private uint requestedReadCount;
		//
		/// <summary>
		/// Amount of requested bytes in write operation.
		/// </summary>
		private uint requestedWriteCount;
		//
		/// <summary>
		/// Indicates that thread has been aborted.
		/// </summary>
		private bool abortThread;
		//
		/// <summary>
		/// Encoding used to convert strings to bytes and vice versa.
		/// </summary>
		private System.Text.Encoding encoding;
		//
		/// <summary>
		/// Baud rate.
		/// </summary>
		private int baudRate;
		//
		/// <summary>
		/// Input and output buffer sizes.
		/// </summary>
		private BufferSizes bufferSizes;
		//
		/// <summary>
		/// Communication characters.
		/// </summary>
		private Characters characters;
		//
		/// <summary>
		/// Data bits.
		/// </summary>
		private DataBits dataBits;
		//
		/// <summary>
		/// Communication port device name.
		/// </summary>
		private string deviceName;
		//
		/// <summary>
		/// Flow control.
		/// </summary>
		private FlowControl flowControl;
		//
		/// <summary>
		/// Parity.
		/// </summary>
		private Parity parity;
		//
		/// <summary>
		/// Communication options.
		/// </summary>
		private Options options;
		//
		/// <summary>
		/// Stop bits.
		/// </summary>
		private StopBits stopBits;
		//
		/// <summary>
		/// Synchronize events.
		/// </summary>
		private bool synchronizeEvents;
		//
		/// <summary>
		/// Communication timeouts.
		/// </summary>
		private Timeouts timeouts;
		//
		/// <summary>
		/// Notification handle.
		/// </summary>
		private IntPtr notificationHandle;
		//
		/// <summary>
		/// Occurs when the communication device is being opened.
		/// </summary>
		private EventHandler opening;
        //
		/// <summary>
		/// Occurs after the communication device was opened.
		/// </summary>
		private EventHandler opened;
        //
		/// <summary>
		/// Occurs when the communication device is being closed.
		/// </summary>
		private EventHandler closing;
        //
		/// <summary>
		/// Occurs after the communication device was closed.
		/// </summary>
		private EventHandler closed;
        //
		/// <summary>
		/// Occurs before reading data from the communication device.
		/// </summary>
		private ReadWriteEventHandler reading;
        //
		/// <summary>
		/// Occurs after reading data from the communication device.
		/// </summary>
		private ReadWriteEventHandler afterRead;
        //
		/// <summary>
		/// Occurs before writing data to the communication device.
		/// </summary>
		private ReadWriteEventHandler writing;
        //
		/// <summary>
		/// Occurs after writing data from the communication device.
		/// </summary>
		private ReadWriteEventHandler written;
        //
		/// <summary>
		/// Occurs when break was detected on input.
		/// </summary>
		private EventHandler break_;
        //
		/// <summary>
		/// Occurs when CTS (Clear To Send) signal changed its state.
		/// </summary>
		private EventHandler ctsChange;
        //
		/// <summary>
		/// Occurs when DSR (Data Set Ready) signal changed its state.
		/// </summary>
		private EventHandler dsrChange;
        //
		/// <summary>
		/// Occurs when a line error occured.
		/// </summary>
		private LineErrorEventHandler lineError;
        //
		/// <summary>
		/// Occurs when device specific event1 occured.
		/// </summary>
		private EventHandler event1;
        //
		/// <summary>
		/// Occurs when device specific event2 occured.
		/// </summary>
		private EventHandler event2;
        //
		/// <summary>
		/// Occurs when a printer error occured.
		/// </summary>
		private EventHandler printerError;
        //
		/// <summary>
		/// Occurs when a ring indicator was detected.
		/// </summary>
		private EventHandler ring;
        //
		/// <summary>
		/// Occurs when the RLSD (Receive Line Signal Detect) signal changed its state.
		/// </summary>
		private EventHandler rlsdChange;
        //
		/// <summary>
		/// Occurs when the receive buffer is 80 percent full.
		/// </summary>
		private EventHandler rx80PercentFull;
        //
		/// <summary>
		/// Occurs when a character was received and placed in the input buffer.
		/// </summary>
		private EventHandler rxChar;
        //
		/// <summary>
		/// Occurs when the event character determined by Characters.Event property
		/// was received and placed in the input buffer.
		/// </summary>
		private EventHandler rxFlag;
        //
		/// <summary>
		/// Occurs when the last character in the output buffer was sent.
		/// </summary>
		private EventHandler txEmpty;
        //
		/// <summary>
		/// Occurs when device is arrived.
		/// </summary>
		private DeviceArrivalEventHandler deviceArrivalHandler;
        //
		/// <summary>
		/// Occurs when device was removed.
		/// </summary>
		private DeviceRemovedEventHandler deviceRemovedHandler;
        //
		/// <summary>
		/// Notification form.
		/// </summary>
		private NotificationForm notificationForm;

		#endregion
		
		// construction, destruction

		#region construction, destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="ComPort"/>.
		/// </summary>
		public ComPort()
		{
			// initializes fields
			this.handle = UInt32.MaxValue;
			// Pinned for the whole life of the component because the kernel writes into these
			// blocks (and the event mask) while an overlapped wait, read or write is pending, and
			// a block the collector had moved would leave it writing to stale memory. They are
			// freed only in Dispose.
			this.eventOverlappedHandle = GCHandle.Alloc(new KernelAPI.OVERLAPPED(),
				GCHandleType.Pinned);
			this.readOverlappedHandle = GCHandle.Alloc(new KernelAPI.OVERLAPPED(),
				GCHandleType.Pinned);
			this.writeOverlappedHandle = GCHandle.Alloc(new KernelAPI.OVERLAPPED(),
				GCHandleType.Pinned);
			this.eventMaskHandle = GCHandle.Alloc((uint)0, GCHandleType.Pinned);

			// initializes properties
			this.deviceName = "COM1";
			// With ASCII, each character maps to one byte, and characters outside 7-bit ASCII are
			// written as '?'.
			this.encoding = System.Text.Encoding.ASCII;
			// When true, events raised on the notification thread are marshalled to the thread of
			// a handler whose target is a Control. See SafeInvoke.
			this.synchronizeEvents = true;

			// initializes subproperties
			this.flowControl = new FlowControl(this);
			this.characters = new Characters(this);
			this.bufferSizes = new BufferSizes(this);
			this.options = new Options(this);
			this.timeouts = new Timeouts(this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ComPort"/>
		/// with the specified container.
		/// </summary>
		/// <param name="container">The <see cref="IContainer"/> to contain the <see cref="ComPort"/>.</param>
		public ComPort(IContainer container): this()
		{
			// Lets the container dispose this port together with itself.
			container.Add(this);
		}

		/// <summary>
		/// Releases all resources used by this <see cref="ComPort"/>.
		/// </summary>
		/// <param name="disposing">Passed to the base implementation.</param>
		protected override void Dispose(bool disposing)
		{
			// Device notification stops first so the hidden form gets no more device messages.
			// Close then raises Closing and Closed and stops the notification thread before the
			// pinned blocks that a pending operation may still use are freed.
			StopNotification();
			Close();
			// GCHandle.Free on an unallocated handle throws, so each block is freed only if still
			// allocated, and a second Dispose frees nothing.
			if (writeOverlappedHandle.IsAllocated)
				writeOverlappedHandle.Free();
			if (readOverlappedHandle.IsAllocated)
				readOverlappedHandle.Free();
			if (eventOverlappedHandle.IsAllocated)
				eventOverlappedHandle.Free();
			if (eventMaskHandle.IsAllocated)
				eventMaskHandle.Free();
			// The data buffers are pinned only while a read or write is outstanding, or after a
			// timeout left them pinned.
			if (writeHandle.IsAllocated)
				writeHandle.Free();
			if (readHandle.IsAllocated)
				readHandle.Free();
			base.Dispose(disposing);
		}

		#endregion
		
		// private properties

		#region private properties

		/// <summary>
		/// Gets the overlapped structure for the notification event.
		/// </summary>
		private unsafe KernelAPI.OVERLAPPED* eventOverlapped
		{
			get
			{
				// The address stays valid because the block is pinned until Dispose.
				return (KernelAPI.OVERLAPPED*)eventOverlappedHandle.AddrOfPinnedObject();
			}
		}
		
		/// <summary>
		/// Gets the bitmask, where COM port events occurred.
		/// </summary>
		private unsafe uint* eventMask
		{
			get
			{
				return (uint*)eventMaskHandle.AddrOfPinnedObject();
			}
		}

		/// <summary>
		/// Gets the overlapped structure for read operation.
		/// </summary>
		private unsafe KernelAPI.OVERLAPPED* readOverlapped
		{
			get
			{
				return (KernelAPI.OVERLAPPED*)readOverlappedHandle.AddrOfPinnedObject();
			}
		}
		
		/// <summary>
		/// Gets the overlapped structure for write operation.
		/// </summary>
		private unsafe KernelAPI.OVERLAPPED* writeOverlapped
		{
			get
			{
				return (KernelAPI.OVERLAPPED*)writeOverlappedHandle.AddrOfPinnedObject();
			}
		}

		#endregion
		
		// private and protected methods

		#region private and protected methods

		/// <summary>
		/// Throws an error message based on the system error code.
		/// </summary>
		/// <param name="errorCode">System error code.</param>
		/// <param name="errorMsg">Error message. Can be empty.</param>
		/// <exception cref="ComException">Contains system error code.</exception>
		private void ThrowError(uint errorCode, string errorMsg)
		{
			throw new ComException((int)errorCode, errorMsg);
		}

		/// <summary>
		/// Returns a system error message based on the error code.
		/// </summary>
		/// <param name="errorCode">System error code.</param>
		/// <returns>System error message.</returns>
		private unsafe string SysErrorMessage(uint errorCode)
		{
			// Preallocated 1024-character buffer that FormatMessage fills in place. The returned
			// len is the number of characters written, and 0 on failure gives an empty message.
			System.Text.StringBuilder buffer = new System.Text.StringBuilder(1024);
			uint len = KernelAPI.FormatMessage(
				KernelAPI.FORMAT_MESSAGE_FROM_SYSTEM |
				KernelAPI.FORMAT_MESSAGE_IGNORE_INSERTS |
				KernelAPI.FORMAT_MESSAGE_ARGUMENT_ARRAY,
				null, errorCode, 0, buffer, (uint)buffer.Capacity, null
			);
			// Strips trailing control characters and periods so the text can be embedded in a
			// sentence. For example, "Access is denied.\r\n" becomes "Access is denied".
			while (len > 0 && ((byte)buffer[(int)len - 1] < 32 || buffer[(int)len - 1] == '.'))
				len--;
			return buffer.ToString(0, (int)len);
		}

		/// <summary>
		/// Checks execution result of rutines and throws an exception
		/// if a system error occurred.
		/// </summary>
		/// <param name="value">Value returned by a system function.</param>
		private void Check(bool value)
		{
			// Also used for derived tests such as handle != UInt32.MaxValue.
			// Marshal.GetLastWin32Error then reports the error of the last SetLastError P/Invoke
			// on this thread, which is the call that produced the value.
			if (!value)
			{
				// ERROR_IO_PENDING is how an overlapped ReadFile, WriteFile or WaitCommEvent
				// reports that it started, so a false result with that code is not raised. An
				// error code of 0 is not raised either.
				int errorCode = Marshal.GetLastWin32Error();
				//
				// ERROR_IO_PENDING (997) is not an error and must not be raised
				if ((errorCode != 0) && (errorCode != KernelAPI.ERROR_IO_PENDING))
					ThrowError((uint)errorCode, SysErrorMessage((uint)errorCode));
			}
		}

		/// <summary>
		/// Sets the baud rate.
		/// </summary>
		/// <param name="value">New baud rate value.</param>
		private void SetBaudRate(int value)
		{
			// The value is stored even while closed, when SetComDcb does nothing. CreateHandle
			// applies the stored settings when the port opens.
			if (this.baudRate != value)
			{
				this.baudRate = value;
				SetComDcb();
			}
		}

		/// <summary>
		/// Sets the data bits.
		/// </summary>
		/// <param name="value">New data bits value.</param>
		private void SetDataBits(DataBits value)
		{
			if (this.dataBits != value)
			{
				this.dataBits = value;
				SetComDcb();
			}
		}

		/// <summary>
		/// Sets the parity.
		/// </summary>
		/// <param name="value">New parity value.</param>
		private void SetParity(Parity value)
		{
			if (this.parity != value)
			{
				this.parity = value;
				SetComDcb();
			}
		}

		/// <summary>
		/// Sets the stop bits.
		/// </summary>
		/// <param name="value">New stop bits value.</param>
		private void SetStopBits(StopBits value)
		{
			if (this.stopBits != value)
			{
				this.stopBits = value;
				SetComDcb();
			}
		}

		/// <summary>
		/// Sets the communication options.
		/// </summary>
		/// <param name="value">New options value.</param>
		private void SetOptions(Options value)
		{
			if (this.options != value)
			{
				this.options = value;
				SetComDcb();
			}
		}

		/// <summary>
		/// Sets the DCB system structure.
		/// </summary>
		internal unsafe void SetComDcb()
		{
			// Reads the current driver state first, so anything left at Default (baud rate 0,
			// Default data bits, parity and stop bits, flow modes 0) keeps the driver's own value.
			if (this.Active && !this.DesignMode)
			{
				KernelAPI.DCB dcb = new KernelAPI.DCB();
				// GetCommState requires DCBlength to hold the structure size, which is 28 bytes
				// for this layout.
				dcb.DCBlength = (uint)sizeof(KernelAPI.DCB);
				Check(KernelAPI.GetCommState(handle, ref dcb));
				CopyDcb(ref dcb, true);
				Check(KernelAPI.SetCommState(handle, ref dcb));
			}
		}

		/// <summary>
		/// Copies the system DCB (Device Configuration Block) structure.
		/// </summary>
		/// <param name="dcb">DCB system structure.</param>
		/// <param name="toDcb">True to copy from ComPort fields to DCB fields.</param>
		private void CopyDcb(ref KernelAPI.DCB dcb, bool toDcb)
		{
			// Each map is indexed by the integer value of the matching enum. Entry 0 is a
			// placeholder that is never written to the DCB, because Default or 0 is skipped before
			// indexing.
			byte[] parityMap = {
				0,
				KernelAPI.NOPARITY,
				KernelAPI.ODDPARITY,
				KernelAPI.EVENPARITY,
				KernelAPI.MARKPARITY,
				KernelAPI.SPACEPARITY
			};
			byte[] stopBitsMap = {
				0,
				KernelAPI.ONESTOPBIT,
				KernelAPI.ONE5STOPBITS,
				KernelAPI.TWOSTOPBITS
			};
			// The DCB ByteSize value per index. For example, index 5 writes 8 data bits.
			byte[] dataBitsMap = {
				0,
				4,
				5,
				6,
				7,
				8
			};
			// Index 1 maps to 0, which is DTR_CONTROL_DISABLE once the field has been cleared.
			// Index 3 selects handshake (0x20).
			uint[] dtrMap = {
				0,
				0,
				KernelAPI.DTR_CONTROL_ENABLE,
				KernelAPI.DTR_CONTROL_HANDSHAKE
			};
			// Index 1 maps to 0, which disables RTS. Index 4 selects toggle (0x3000).
			uint[] rtsMap = {
				0,
				0,
				KernelAPI.RTS_CONTROL_ENABLE,
				KernelAPI.RTS_CONTROL_HANDSHAKE,
				KernelAPI.RTS_CONTROL_TOGGLE
			};
			// Index 2 enables only the input side (INX), index 3 only the output side (OUTX), and
			// index 4 both (0x300).
			uint[] xOnXOffMap = {
				0,
				0,
				KernelAPI.INX,
				KernelAPI.OUTX,
				KernelAPI.RXTX_XONXOFF
			};
			//
			if (toDcb)
			{
				// A baud rate of 0 means keep the rate the driver already has.
				if (baudRate != 0)
					dcb.BaudRate = (uint)this.baudRate;
				if (dataBits != Privavio.ComPort.DataBits.Default)
					dcb.ByteSize = dataBitsMap[(int)this.dataBits];
				if (parity != Privavio.ComPort.Parity.Default)
					dcb.Parity = parityMap[(int)this.parity];
				if (stopBits != Privavio.ComPort.StopBits.Default)
					dcb.StopBits = stopBitsMap[(int)this.stopBits];
				dcb.XonChar = characters.XOn;
				dcb.XoffChar = characters.XOff;
				dcb.ErrorChar = characters.Error;
				dcb.EofChar = characters.Eof;
				dcb.EvtChar = characters.Event;
				//
				if ((int)flowControl.Dtr != 0)
				{
					// 0x30 covers the whole two-bit DTR field, so it is cleared before the new
					// mode is ORed in. Going from handshake (0x20) to enable (0x10) without
					// clearing would leave 0x30, a different mode.
					dcb.Flags = (dcb.Flags & ~KernelAPI.fDtrControl);
					dcb.Flags = dcb.Flags | dtrMap[(int)flowControl.Dtr];
				}
				if ((int)flowControl.Rts != 0)
				{
					// 0x3000 is the two-bit RTS field. Going from toggle (0x3000) to disable must
					// clear both bits, which ORing alone cannot do.
					dcb.Flags = (dcb.Flags & ~KernelAPI.fRtsControl);
					dcb.Flags = dcb.Flags | rtsMap[(int)flowControl.Rts];
				}
				if ((int)flowControl.XOnXOff != 0)
				{
					// Both XON/XOFF bits are cleared first so that selecting input-only turns
					// output off, and the reverse.
					dcb.Flags = (dcb.Flags & ~KernelAPI.RXTX_XONXOFF);
					dcb.Flags = dcb.Flags | xOnXOffMap[(int)flowControl.XOnXOff];
				}
				// The casts keep only the low 16 bits. For example, 70000 becomes 4464.
				dcb.XonLim = (ushort)flowControl.XOnLimit;
				dcb.XoffLim = (ushort)flowControl.XOffLimit;
				//
				if (options.AbortOnError)
					dcb.Flags = dcb.Flags | KernelAPI.ABORTONERROR;
				else
					dcb.Flags = dcb.Flags & ~KernelAPI.ABORTONERROR;
				// Like AbortOnError above, each option bit is set or cleared explicitly, so the
				// DCB matches the options exactly whatever GetCommState returned.
				if (options.CheckParity)
					dcb.Flags = dcb.Flags | KernelAPI.PARITY;
				else
					dcb.Flags = dcb.Flags & ~KernelAPI.PARITY;
				if (options.DiscardNullBytes)
					dcb.Flags = dcb.Flags | KernelAPI.NULL;
				else
					dcb.Flags = dcb.Flags & ~KernelAPI.NULL;
				if (options.DsrSensitivity)
					dcb.Flags = dcb.Flags | KernelAPI.DSRSENSITIVITY;
				else
					dcb.Flags = dcb.Flags & ~KernelAPI.DSRSENSITIVITY;
				if (options.OutputCtsFlow)
					dcb.Flags = dcb.Flags | KernelAPI.OUTXCTSFLOW;
				else
					dcb.Flags = dcb.Flags & ~KernelAPI.OUTXCTSFLOW;
				if (options.OutputDsrFlow)
					dcb.Flags = dcb.Flags | KernelAPI.OUTXDSRFLOW;
				else
					dcb.Flags = dcb.Flags & ~KernelAPI.OUTXDSRFLOW;
				if (options.TxContinueOnXOff)
					dcb.Flags = dcb.Flags | KernelAPI.TXCONTINUE_XOFF;
				else
					dcb.Flags = dcb.Flags & ~KernelAPI.TXCONTINUE_XOFF;
				if (options.UseErrorChar)
					dcb.Flags = dcb.Flags | KernelAPI.ERROR_CHAR;
				else
					dcb.Flags = dcb.Flags & ~KernelAPI.ERROR_CHAR;
			}
			else
			{
				// Reverse direction, used after the configuration dialog: the DCB values become
				// the component's settings. A DCB value with no entry in a map leaves that setting
				// unchanged.
				this.baudRate = (int)dcb.BaudRate;
				//
				for (int i = 0; i < dataBitsMap.Length; i++)
				{
					// The loops do not break, so the last matching index wins.
					if (dataBitsMap[i] == dcb.ByteSize)
						this.dataBits = (DataBits)i;
				}
				// parityMap[0] and NOPARITY are both 0. Because the loop continues to the last
				// match, no parity reads back as index 1 and not as the placeholder. Stop bits,
				// DTR, RTS and XON/XOFF behave the same way.
				for (int i = 0; i < parityMap.Length; i++)
				{
					if (parityMap[i] == dcb.Parity)
						this.parity = (Parity)i;
				}
				for (int i = 0; i < stopBitsMap.Length; i++)
				{
					if (stopBitsMap[i] == dcb.StopBits)
						this.stopBits = (StopBits)i;
				}
				characters.XOn = dcb.XonChar;
				characters.XOff = dcb.XoffChar;
				characters.Error = dcb.ErrorChar;
				characters.Eof = dcb.EofChar;
				characters.Event = dcb.EvtChar;
				//
				for (int i = 0; i < dtrMap.Length; i++)
				{
					// Only the two-bit DTR field is compared. For example, flags 0x...20 map to
					// index 3, handshake.
					if (dtrMap[i] == (dcb.Flags & KernelAPI.fDtrControl))
						flowControl.Dtr = (DtrControl)i;
				}
				for (int i = 0; i < rtsMap.Length; i++)
				{
					if (rtsMap[i] == (dcb.Flags & KernelAPI.fRtsControl))
						flowControl.Rts = (RtsControl)i;
				}
				for (int i = 0; i < xOnXOffMap.Length; i++)
				{
					if (xOnXOffMap[i] == (dcb.Flags & KernelAPI.RXTX_XONXOFF))
						flowControl.XOnXOff = (XOnXOffControl)i;
				}
				flowControl.XOnLimit = dcb.XonLim;
				flowControl.XOffLimit = dcb.XoffLim;
				//
				options.AbortOnError = ((dcb.Flags & KernelAPI.ABORTONERROR) != 0);
				options.CheckParity = ((dcb.Flags & KernelAPI.PARITY) != 0);
				options.DiscardNullBytes = ((dcb.Flags & KernelAPI.NULL) != 0);
				options.DsrSensitivity = ((dcb.Flags & KernelAPI.DSRSENSITIVITY) != 0);
				options.OutputCtsFlow = ((dcb.Flags & KernelAPI.OUTXCTSFLOW) != 0);
				options.OutputDsrFlow = ((dcb.Flags & KernelAPI.OUTXDSRFLOW) != 0);
				options.TxContinueOnXOff = ((dcb.Flags & KernelAPI.TXCONTINUE_XOFF) != 0);
				options.UseErrorChar = ((dcb.Flags & KernelAPI.ERROR_CHAR) != 0);
			}
		}

		/// <summary>
		/// Sets the communication device event mask.
		/// </summary>
		private void SetComEventMask()
		{
			// The mask is built when the port opens. The event add accessors do not call this
			// method, so it covers the handlers attached at that moment.
			if (Active && !DesignMode)
			{
				// Only events with at least one handler are requested, so WaitCommEvent wakes only
				// when something will be raised. When the mask is empty the thread is destroyed
				// before SetCommMask. When it is not empty the thread is created after
				// SetCommMask, so its first wait already uses the new mask.
				uint eventMask = 0;
				//
				if (this.break_ != null)
					eventMask = eventMask | KernelAPI.EV_BREAK;
				if (this.ctsChange != null)
					eventMask = eventMask | KernelAPI.EV_CTS;
				if (this.dsrChange != null)
					eventMask = eventMask | KernelAPI.EV_DSR;
				if (this.lineError != null)
					eventMask = eventMask | KernelAPI.EV_ERR;
				if (this.event1 != null)
					eventMask = eventMask | KernelAPI.EV_EVENT1;
				if (this.event2 != null)
					eventMask = eventMask | KernelAPI.EV_EVENT2;
				if (this.printerError != null)
					eventMask = eventMask | KernelAPI.EV_PERR;
				if (this.ring != null)
					eventMask = eventMask | KernelAPI.EV_RING;
				if (this.rlsdChange != null)
					eventMask = eventMask | KernelAPI.EV_RLSD;
				if (this.rx80PercentFull != null)
					eventMask = eventMask | KernelAPI.EV_RX80FULL;
				if (this.rxChar != null)
					eventMask = eventMask | KernelAPI.EV_RXCHAR;
				if (this.rxFlag != null)
					eventMask = eventMask | KernelAPI.EV_RXFLAG;
				if (this.txEmpty != null)
					eventMask = eventMask | KernelAPI.EV_TXEMPTY;
				//
				// destroy, if event mask is empty
				if (eventMask == 0)
					DestroyThread();
				//
				Check(KernelAPI.SetCommMask(handle,	eventMask));
				//
				// create, if event mask is not empty
				if (eventMask != 0)
					CreateThread();
			}
		}

		/// <summary>
		/// Gets the active state.
		/// </summary>
		/// <returns>True if the active state on, false otherwise.</returns>
		private bool GetActive()
		{
			// At run time the open state comes from the handle alone. In design mode no handle is
			// ever created, so the stored flag is returned.
			if (!DesignMode)
				return (handle != UInt32.MaxValue);
			else
				return active;
		}

		/// <summary>
		/// Sets the active state.
		/// </summary>
		/// <param name="value">True to open the communication device,
		/// false to close it.</param>
		private void SetActive(bool value)
		{
			// During BeginInit/EndInit, and in design mode, only the flag is stored, and EndInit
			// replays it. If Open throws, the next line is not reached and the flag keeps its old
			// value.
			if (Active != value && !DesignMode && !initialize)
			{
				if (value) Open() ; else Close();
			}
			active = value;
		}

		/// <summary>
		/// Checks the active state.
		/// </summary>
		/// <exception cref="ComException">The active state is inactive.</exception>
		private void CheckActive()
		{
			if (!Active)
				ThrowError(0, SComClosed);
		}

		/// <summary>
		/// Checks the inactive state.
		/// </summary>
		/// <exception cref="ComException">The active state is active.</exception>
		private void CheckInactive()
		{
			// In design mode nothing is really open, so settings may change even while Active
			// shows true.
			if (!DesignMode && Active)
				ThrowError(0, SComOpen);
		}

		/// <summary>
		/// Sets the communication device name.
		/// </summary>
		/// <param name="value">Communication device name.</param>
		private void SetDeviceName(string value)
		{
			if (this.deviceName != value)
			{
				// The device name can change only while closed, because the open handle belongs to
				// the old name.
				CheckInactive();
				this.deviceName = value;
			}
		}

		/// <summary>
		/// Sets the SynchronizeEvents property.
		/// </summary>
		/// <param name="value">True to synchronize communication events, false otherwise.</param>
		private void SetSynchronizeEvents(bool value)
		{
			if (this.synchronizeEvents != value)
			{
				// Only allowed while closed.
				CheckInactive();
				this.synchronizeEvents = value;
			}
		}

		#endregion
		
		// public methods

		#region public methods

		/// <summary>
		/// Opens the communication port.
		/// </summary>
		/// <exception cref="ComException">Cannot open communication device.</exception>
		public void Open()
		{
			// Opening is raised before the handle exists, so its handlers can still change
			// DeviceName and other settings guarded by CheckInactive. Calling Open on an open port
			// does nothing.
			if (!Active)
			{
				// communication device is being opened
				if (opening != null)
					opening(this, EventArgs.Empty);
				//
				CreateHandle();
				// communication device was opened
				if (Active && opened != null)
					opened(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Closes the communication port.
		/// </summary>
		/// <exception cref="ComException">Cannot close communication device.</exception>
		public void Close()
		{
			// Calling Close on a closed port does nothing and raises no events. FreeHandle also
			// stops the notification thread.
			if (Active)
			{
				// communication device is being closed
				if (closing != null)
					closing(this, EventArgs.Empty);
				//
				FreeHandle();
				// communication device was closed
				if (!Active && closed != null)
					closed(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Performs a purge of the input buffer.
		/// </summary>
		/// <exception cref="ComException">Cannot purge input buffer.</exception>
		public void PurgeInput()
		{
			// The abort flag ends any pending overlapped read, which then completes with fewer
			// bytes. The clear flag discards data held by the driver. These purge and clear
			// methods do nothing while the port is closed.
			if (Active)
				Check(KernelAPI.PurgeComm(handle,
					KernelAPI.PURGE_RXABORT | KernelAPI.PURGE_RXCLEAR));
		}

		/// <summary>
		/// Performs a purge of the output buffer.
		/// </summary>
		/// <exception cref="ComException">Cannot purge output buffer.</exception>
		public void PurgeOutput()
		{
			if (Active)
				Check(KernelAPI.PurgeComm(handle,
					KernelAPI.PURGE_TXABORT | KernelAPI.PURGE_TXCLEAR));
		}

		/// <summary>
		/// Clears the input buffer.
		/// </summary>
		/// <exception cref="ComException">Cannot clear input buffer.</exception>
		public void ClearInput()
		{
			if (Active)
				Check(KernelAPI.PurgeComm(handle, KernelAPI.PURGE_RXCLEAR));
		}

		/// <summary>
		/// Clears the output buffer.
		/// </summary>
		/// <exception cref="ComException">Cannot clear output buffer.</exception>
		public void ClearOutput()
		{
			if (Active)
				Check(KernelAPI.PurgeComm(handle, KernelAPI.PURGE_TXCLEAR));
		}

		/// <summary>
		/// Aborts the current asynchronous read operation, if any,
		/// regardless of overlapped operation is complete or not.
		/// </summary>
		/// <exception cref="ComException">Cannot abort asynchronous read operation.</exception>
		public void AbortInput()
		{
			if (Active)
				Check(KernelAPI.PurgeComm(handle, KernelAPI.PURGE_RXABORT));
		}

		/// <summary>
		/// Aborts the current asynchronous write operation, if any,
		/// regardless of overlapped operation is complete or not.
		/// </summary>
		/// <exception cref="ComException">Cannot abort asynchronous write operation.</exception>
		public void AbortOutput()
		{
			if (Active)
				Check(KernelAPI.PurgeComm(handle, KernelAPI.PURGE_TXABORT));
		}

		/// <summary>
		/// Flushes the output buffer, and causes all buffered data to be written
		/// to the communication device.
		/// </summary>
		/// <exception cref="ComException">Cannot flush output buffer.</exception>
		public void Flush()
		{
			// Blocks until the driver has written its buffered output.
			if (Active)
				Check(KernelAPI.FlushFileBuffers(handle));
		}

		/// <summary>
		/// Sets the buffer sizes of the communication device.
		/// </summary>
		internal void SetComBufferSizes()
		{
			if (Active && !DesignMode)
			{
				// The driver treats these sizes as recommendations.
				Check(KernelAPI.SetupComm(handle, (uint)bufferSizes.Input, (uint)bufferSizes.Output));
			}
		}

		/// <summary>
		/// Sets the timeout parameters of the communication device.
		/// </summary>
		internal void SetComTimeouts()
		{
			if (Active && !DesignMode)
			{
				// Read total timeout = ReadMultiplier × bytes + ReadConstant, in milliseconds. For
				// example, 10 × 50 + 100 gives 600 ms for a 50-byte read. A read that ends short
				// of its count is reported by Read or WaitForReadCompletion as a timeout.
				KernelAPI.COMMTIMEOUTS timeouts;
				Check(KernelAPI.GetCommTimeouts(handle, out timeouts));
				timeouts.ReadIntervalTimeout = (uint)this.timeouts.ReadInterval;
				timeouts.ReadTotalTimeoutMultiplier = (uint)this.timeouts.ReadMultiplier;
				timeouts.ReadTotalTimeoutConstant = (uint)this.timeouts.ReadConstant;
				timeouts.WriteTotalTimeoutMultiplier = (uint)this.timeouts.WriteMultiplier;
				timeouts.WriteTotalTimeoutConstant = (uint)this.timeouts.WriteConstant;
				Check(KernelAPI.SetCommTimeouts(handle, ref timeouts));
			}
		}

		/// <summary>
		/// Thread procedure, where communication events are notified.
		/// </summary>
		private unsafe void ThreadProc()
		{
			// The loop runs until DestroyThread sets abortThread, or another thread has become the
			// port's notification thread. DestroyThread also calls SetCommMask(handle, 0), which
			// completes the pending wait, so the loop can see the flag.
			while (!abortThread && comThread == Thread.CurrentThread)
			{
				// waits for communication event
				if (KernelAPI.WaitCommEvent(handle, eventMask, eventOverlapped))
				{
					// event occured
					if (!abortThread)
						ThreadDoEvent(*eventMask);
				}
				else if (!abortThread)
				{
					// Read right after the failed WaitCommEvent, before any other P/Invoke can
					// replace the thread's last error.
					uint errorCode = (uint)Marshal.GetLastWin32Error();
					//
					if (errorCode == KernelAPI.ERROR_IO_PENDING)
					{
						// The event is auto-reset, so a successful wait consumes the signal and
						// the next WaitCommEvent needs no ResetEvent. abortThread is checked again
						// because the wake may come from DestroyThread rather than from a line
						// event.
						if (KernelAPI.WaitForSingleObject(eventOverlapped->hEvent, KernelAPI.INFINITE) ==
							KernelAPI.WAIT_OBJECT_0 && !abortThread)
							ThreadDoEvent(*eventMask);
					}
					else
					{
						KernelAPI.SetLastError(0);
						try
						{
							ThrowError(errorCode, SysErrorMessage(errorCode));
						}
						catch (ComException)
						{
							// An exception that left this thread would end the process, so the
							// failed wait ends the thread instead.
							return;
						}
						finally
						{
							// On ERROR_ACCESS_DENIED the port is closed before the thread ends.
							// Close makes Active false.
							if (errorCode == KernelAPI.ERROR_ACCESS_DENIED)
								Close();
						}
					}
				}
			}
		}

		/// <summary>
		/// Invokes the specified event handler in a thread, which onws the control.
		/// </summary>
		/// <param name="handler">Event handler</param>
		private void SafeInvoke(EventHandler handler)
		{
			SafeInvoke(handler, EventArgs.Empty);
		}

		/// <summary>
		/// Invokes the specified event handler in a thread, which onws the control.
		/// </summary>
		/// <param name="handler">Event handler.</param>
		/// <param name="args">Event arguments.</param>
		private void SafeInvoke(EventHandler handler, EventArgs args)
		{
			if (handler != null)
			{
				// Only the delegate's Target decides the thread. For a multicast delegate that is
				// the target of the last handler added, and the choice applies to every handler in
				// the list.
				System.Windows.Forms.Control control = handler.Target as System.Windows.Forms.Control;
				//
				if (control != null && !control.IsDisposed)
				{
					// && binds tighter than ||. A control that reports InvokeRequired is always
					// invoked, while a call on the notification thread is marshalled only when
					// SynchronizeEvents is true. Invoke blocks this thread until the UI thread has
					// run the handler.
					if (control.InvokeRequired || Thread.CurrentThread == comThread && synchronizeEvents)
						Invoke(control, handler, args);
					else
						handler(this, args);
				}
				else
					handler(this, args);
			}
		}

		/// <summary>
		/// Invokes the line error event handler in a thread, which onws the control.
		/// </summary>
		/// <param name="handler">Line error event handler.</param>
		/// <param name="args">Event arguments.</param>
		private void SafeInvoke(LineErrorEventHandler handler, LineErrorEventArgs args)
		{
			if (handler != null)
			{
				System.Windows.Forms.Control control = handler.Target as System.Windows.Forms.Control;
				//
				if (control != null && !control.IsDisposed)
				{
					if (control.InvokeRequired || Thread.CurrentThread == comThread && synchronizeEvents)
						Invoke(control, handler, args);
					else
						handler(this, args);
				}
				else
					handler(this, args);
			}
		}

		/// <summary>
		/// Invokes the event handler on the control's thread and waits for it. Meanwhile the
		/// control is kept in invokeControl, so that DestroyThread on that thread does not wait
		/// for this one.
		/// </summary>
		private void Invoke(System.Windows.Forms.Control control, Delegate handler, EventArgs args)
		{
			invokeControl = control;
			try
			{
				control.Invoke(handler, new object[] {this, args});
			}
			finally
			{
				invokeControl = null;
			}
		}

		/// <summary>
		/// Invokes the current event handler.
		/// </summary>
		/// <param name="eventMask">Bitmask, where COM port events occurred.</param>
		private void ThreadDoEvent(uint eventMask)
		{
			// One wake can report several events. They are raised in this fixed order, each at
			// most once per wake.
			if ((eventMask & KernelAPI.EV_BREAK) != 0)
				SafeInvoke(break_);
			if ((eventMask & KernelAPI.EV_CTS) != 0)
				SafeInvoke(ctsChange);
			if ((eventMask & KernelAPI.EV_DSR) != 0)
				SafeInvoke(dsrChange);
			// Line errors are not raised straight from the mask. CheckLineErrors reads and clears
			// the error bits, then raises LineError with the decoded errors.
			if ((eventMask & KernelAPI.EV_ERR) != 0)
				if (lineError != null)
					CheckLineErrors();
			if ((eventMask & KernelAPI.EV_EVENT1) != 0)
				SafeInvoke(event1);
			if ((eventMask & KernelAPI.EV_EVENT2) != 0)
				SafeInvoke(event2);
			if ((eventMask & KernelAPI.EV_PERR) != 0)
				SafeInvoke(printerError);
			if ((eventMask & KernelAPI.EV_RING) != 0)
				SafeInvoke(ring);
			if ((eventMask & KernelAPI.EV_RLSD) != 0)
				SafeInvoke(rlsdChange);
			if ((eventMask & KernelAPI.EV_RX80FULL) != 0)
				SafeInvoke(rx80PercentFull);
			if ((eventMask & KernelAPI.EV_RXCHAR) != 0)
				SafeInvoke(rxChar);
			if ((eventMask & KernelAPI.EV_RXFLAG) != 0)
				SafeInvoke(rxFlag);
			if ((eventMask & KernelAPI.EV_TXEMPTY) != 0)
				SafeInvoke(txEmpty);
		}

		/// <summary>
		/// Creates the thread, where communication events are notified.
		/// </summary>
		private void CreateThread()
		{
			// At most one notification thread exists per port.
			if (comThread == null)
			{
				// Reset before starting, so a flag left over from an earlier DestroyThread does
				// not end the new thread at once.
				abortThread = false;
				// create a thread
				comThread = new Thread(new ThreadStart(ThreadProc));
				comThread.Start();
			}
		}

		/// <summary>
		/// Destroys the thread, where communication events are notified.
		/// </summary>
		private void DestroyThread()
		{
			// Waits until the thread has ended, so that it no longer uses the handle and the event
			// that FreeHandle closes, nor runs on when CreateThread resets abortThread. It is not
			// waited for from itself, nor while it waits for this thread to run an event handler:
			// then it ends once the handler has run, as it is no longer the port's thread.
			if (comThread != null)
			{
				// stops the thread
				abortThread = true;
				// sets the thread exit event
				if (handle != UInt32.MaxValue)
					KernelAPI.SetCommMask(handle, 0);
				//
				if (comThread != Thread.CurrentThread)
					while (!comThread.Join(10))
					{
						System.Windows.Forms.Control control = invokeControl;
						if (control != null && !control.InvokeRequired)
							break;
					}
				comThread = null;
			}
		}

		/// <summary>
		/// Creates the communication device handle and initializes it.
		/// </summary>
		/// <exception cref="ComException">Cannot create communication device.</exception>
		protected virtual unsafe void CreateHandle()
		{
			// to release resources of open port
			FreeHandle();
			//
			try
			{
				// overlapped operation initialization of notification event
				eventOverlapped->internal_ = IntPtr.Zero;
				eventOverlapped->internalHigh = IntPtr.Zero;
				eventOverlapped->offset = 0;
				eventOverlapped->offsetHigh = 0;
				// Auto-reset and initially unsignaled: each completion of the overlapped
				// WaitCommEvent wakes one wait and needs no ResetEvent. CreateEvent returns 0 on
				// failure.
				eventOverlapped->hEvent = KernelAPI.CreateEvent(IntPtr.Zero, false, false, null);
				Check(eventOverlapped->hEvent != 0);
				//
				// read event handle
				readEventHandle = KernelAPI.CreateEvent(IntPtr.Zero, true, true, null);
				// The read and write events are manual-reset and start signaled. GetReadPending
				// and GetWritePending treat a signaled event as nothing pending, so right after
				// open no transfer counts as outstanding.
				Check(readEventHandle != 0);
			
				// write event handle
				writeEventHandle = KernelAPI.CreateEvent(IntPtr.Zero, true, true, null);
				Check(writeEventHandle != 0);
				//
				// open device
				handle = KernelAPI.CreateFile(deviceName, 
					KernelAPI.GENERIC_READ | KernelAPI.GENERIC_WRITE,
					0, IntPtr.Zero,
					KernelAPI.OPEN_EXISTING,
					KernelAPI.FILE_ATTRIBUTE_NORMAL | KernelAPI.FILE_FLAG_OVERLAPPED, 0);
				// CreateFile returns INVALID_HANDLE_VALUE on failure, whose bits equal
				// UInt32.MaxValue, the value this class uses for closed. Share mode 0 opens the
				// port exclusively. FILE_FLAG_OVERLAPPED makes every read, write and wait on it
				// take an OVERLAPPED. Purging before configuring drops bytes left from an earlier
				// session.
				Check(handle != UInt32.MaxValue);
				//
				// purge input and output
				PurgeInput();
				PurgeOutput();
				//
				// apply buffers settings
				SetComBufferSizes();
				//
				// apply communication settings
				SetComDcb();
				//
				// apply timeouts settings
				SetComTimeouts();
				//
				// subscribe to notification events, if there are
				// event handlers assigned
				SetComEventMask();
			}
			catch	// rollback on error
			{
				// FreeHandle, also called first in this method, releases whatever was created
				// before the failure, so a failed open leaves the port closed with no events or
				// thread behind.
				FreeHandle();
				throw;
			}
		} 

		/// <summary>
		/// Releases currently allocated memory in a communication device and
		/// closes it.
		/// </summary>
		/// <exception cref="ComException">Cannot close communication device.</exception>
		private unsafe void FreeHandle()
		{
			// The thread is stopped while the port handle is still valid, because DestroyThread
			// needs that handle for SetCommMask(0) to wake the pending wait.
			DestroyThread();
			//
			if (handle != UInt32.MaxValue)
			{
				// Each handle is reset after closing, so a second FreeHandle does nothing.
				KernelAPI.CloseHandle(handle);
				handle = UInt32.MaxValue;
			}
			//
			if (writeEventHandle != 0)
			{
				KernelAPI.CloseHandle(writeEventHandle);
				writeEventHandle = 0;
			}
			//
			if (readEventHandle != 0)
			{
				KernelAPI.CloseHandle(readEventHandle);
				readEventHandle = 0;
			}
			//
			if (eventOverlapped->hEvent != 0)
			{
				KernelAPI.CloseHandle(eventOverlapped->hEvent);
				eventOverlapped->hEvent = 0;
			}
		}

		/// <summary>
		/// Waits for read request completion.
		/// </summary>
		/// <exception cref="ComException">Read timeout occured.</exception>
		public unsafe void WaitForReadCompletion()
		{
			// Does nothing to the device if the last read already finished, but still unpins its
			// buffer and checks line errors. CheckLineErrors throws if the port is closed, so this
			// throws on a closed port even with nothing pending.
			if (ReadPending)	// if last read request has been completed, simply exits
			{
				// blocks communication until last read request is complete
				uint count;
				// The wait blocks until the read completes, which may take as long as the
				// configured timeouts allow. A count below the requested length means a read
				// timeout ended the request. That becomes a ComException with code 0 and
				// "Timeout", and the buffer stays pinned until the next call, which finds nothing
				// pending and frees it.
				Check(KernelAPI.GetOverlappedResult(
					handle,
					readOverlapped,
					out count, true));
				//
				if (requestedReadCount != count)
					ThrowError(0, SComTimeout);	// simulates read timeout
			}
			//
			if (readHandle.IsAllocated)	// releases data buffer
				readHandle.Free();
			//
			// checks line errors!
			CheckLineErrors();
		}

		/// <summary>
		/// Waits for write request completion.
		/// </summary>
		/// <exception cref="ComException">Write timeout occured.</exception>
		public unsafe void WaitForWriteCompletion()
		{
			if (WritePending)	// if last write request is complete, simply exits
			{
				// blocks communication until last write request is complete
				uint count;
				// Same rules as the read side: a short count is a write timeout, and the buffer
				// stays pinned until the next call.
				Check(KernelAPI.GetOverlappedResult(
					handle,
					writeOverlapped,
					out count, true));
				//
				if (requestedWriteCount != count)
					ThrowError(0, SComTimeout);	// simulates write timeout
			}
			//
			if (writeHandle.IsAllocated)	// releases data buffer
				writeHandle.Free();
			//
			// checks line errors!
			CheckLineErrors();
		}

		/// <summary>
		/// Gets number of bytes in input buffer.
		/// </summary>
		/// <returns>Number of bytes in input buffer.</returns>
		private uint GetInputCount()
		{
			uint errors;
			KernelAPI.COMSTAT stat;
			// ClearCommError also clears the error bits it returns, so any errors found are passed
			// to LineError here rather than lost. Every InputCount or OutputCount query can
			// therefore raise LineError.
			Check(KernelAPI.ClearCommError(handle, out errors, out stat));
			//
			if (errors != 0)
				SafeInvoke(lineError, new LineErrorEventArgs(GetLineErrors(errors)));
			//
			return stat.cbInQue;
		}

		/// <summary>
		/// Gets number of bytes in output buffer.
		/// </summary>
		/// <returns>Number of bytes in output buffer.</returns>
		private uint GetOutputCount()
		{
			uint errors;
			KernelAPI.COMSTAT stat;
			Check(KernelAPI.ClearCommError(handle, out errors, out stat));
			//
			if (errors != 0)
				SafeInvoke(lineError, new LineErrorEventArgs(GetLineErrors(errors)));
			//
			return stat.cbOutQue;
		}

		/// <summary>
		/// Returns encapsulated errors in <see cref="LineErrorEventHandler"/>.
		/// </summary>
		/// <param name="errors">Low-level error bitmap.</param>
		/// <returns>Line errors.</returns>
		private LineErrors GetLineErrors(uint errors)
		{
			// Only the CE_ bits listed here have a LineErrors counterpart. Any other bits are
			// dropped.
			LineErrors lineErrors = (LineErrors)0;
			if ((errors & KernelAPI.CE_RXOVER) != 0)
				lineErrors = lineErrors | LineErrors.RxOverflow;
			if ((errors & KernelAPI.CE_OVERRUN) != 0)
				lineErrors = lineErrors | LineErrors.RxOverrun;
			if ((errors & KernelAPI.CE_RXPARITY) != 0)
				lineErrors = lineErrors | LineErrors.RxParity;
			if ((errors & KernelAPI.CE_FRAME) != 0)
				lineErrors = lineErrors | LineErrors.RxFrame;
			if ((errors & KernelAPI.CE_BREAK) != 0)
				lineErrors = lineErrors | LineErrors.Break;
			if ((errors & KernelAPI.CE_TXFULL) != 0)
				lineErrors = lineErrors | LineErrors.TxFull;
			if ((errors & KernelAPI.CE_PTO) != 0)
				lineErrors = lineErrors | LineErrors.LptTimeOut;
			if ((errors & KernelAPI.CE_IOE) != 0)
				lineErrors = lineErrors | LineErrors.LptIOError;
			if ((errors & KernelAPI.CE_DNS) != 0)
				lineErrors = lineErrors | LineErrors.LptDeviceNotSelected;
			if ((errors & KernelAPI.CE_OOP) != 0)
				lineErrors = lineErrors | LineErrors.LptOutOfPaper;
			if ((errors & KernelAPI.CE_MODE) != 0)
				lineErrors = lineErrors | LineErrors.UnsupportedMode;
			return lineErrors;
		}

		/// <summary>
		/// Checks for a line error.
		/// </summary>
		/// <exception cref="ComException">Communication device is not opened.</exception>
		public void CheckLineErrors()
		{
			CheckActive();
			//
			uint errors;
			// IntPtr.Zero is passed for the status structure, since only the error bits are
			// wanted.
			Check(KernelAPI.ClearCommError(handle, out errors, IntPtr.Zero));
			//
			if (errors != 0)
				SafeInvoke(lineError, new LineErrorEventArgs(GetLineErrors(errors)));
		}

		/// <summary>
		/// Resets communication error flags, which can block all communication functions.
		/// </summary>
		public void ClearLineErrors()
		{
			CheckActive();
			//
			uint errors;
			// Discards the error bits without raising LineError. With AbortOnError set, the driver
			// stops reads and writes until the errors are cleared like this.
			Check(KernelAPI.ClearCommError(handle, out errors, IntPtr.Zero));
		}

		#endregion
		
		// private property methods

		#region private property methods

		/// <summary>
		/// Gets a value indicating is the read request is pendng.
		/// </summary>
		/// <returns>Pending state.</returns>
		private bool GetReadPending()
		{
			// A zero-timeout wait polls the event without blocking. Read resets it before issuing
			// ReadFile and the kernel signals it on completion, so "not signaled" means a read is
			// outstanding. A closed port, with handle 0, reports nothing pending.
			return (readEventHandle != 0) &&
				KernelAPI.WaitForSingleObject(readEventHandle, 0) != KernelAPI.WAIT_OBJECT_0;
		}

		/// <summary>
		/// Gets a value indicating is the write request is pendng.
		/// </summary>
		/// <returns>Pending state.</returns>
		private bool GetWritePending()
		{
			// Same test for the write event that Write resets and the kernel signals.
			return (writeEventHandle != 0) &&
				KernelAPI.WaitForSingleObject(writeEventHandle, 0) != KernelAPI.WAIT_OBJECT_0;
		}

		#endregion
		
		// public methods

		#region public methods

		/// <summary>
		/// Reads a sequence of bytes from the communication device and advances the 
		/// position within the communication device by the number of bytes read.
		/// </summary>
		/// <param name="value">A byte array as a buffer, that this memberfills.</param>
		/// <param name="waitForCompletion">True to wait for read completion.</param>
		/// <exception cref="ComException">Cannot perform read operation.
		/// Timeout occured.</exception>
		public unsafe void Read(byte[] value, bool waitForCompletion)
		{
			// value must not be null, since its Length is read without a check. At most one read
			// is outstanding at a time because there is one read OVERLAPPED and one read event, so
			// any earlier read is completed first.
			CheckActive();
			// reading
			if (reading != null)
				reading(this, new ReadWriteEventArgs(value, waitForCompletion));
			//
			// block communication until read operation is complete
			WaitForReadCompletion();
			//
			// overlapped operation initialization
			requestedReadCount = (uint)value.Length;
			//
			if (requestedReadCount > 0)
			{
				// overlapped operation initialization
				readOverlapped->internal_ = IntPtr.Zero;
				// An empty array issues no read, but Reading and AfterRead are still raised.
				readOverlapped->internalHigh = IntPtr.Zero;
				readOverlapped->offset = 0;
				readOverlapped->offsetHigh = 0;
				// ResetEvent comes after hEvent is set and before ReadFile, so ReadPending is true
				// from the issue of the read until it completes.
				readOverlapped->hEvent = readEventHandle;
				// resets overlapped event
				Check(KernelAPI.ResetEvent(readEventHandle));
				//
				// persist read buffer
				readHandle = GCHandle.Alloc(value, GCHandleType.Pinned);
				//
				// read from device
				uint count;
				// The array stays pinned because the kernel keeps filling it after ReadFile
				// returns. An immediate false with ERROR_IO_PENDING passes Check. A read that
				// completes at once short of its count timed out as well.
				bool completed = KernelAPI.ReadFile(handle, (void*)readHandle.AddrOfPinnedObject(),
					requestedReadCount, out count, readOverlapped);
				Check(completed);
				if (completed && requestedReadCount != count)
					ThrowError(0, SComTimeout);	// simulates read timeout
				// Without waiting, the method returns while the array is still being filled, and
				// AfterRead sees it in that state. Its contents are final only after
				// WaitForReadCompletion or the next Read.
				if (waitForCompletion)
					WaitForReadCompletion();	// block communication until the read operation is complete
			}
			// after read
			if (afterRead != null)
				afterRead(this, new ReadWriteEventArgs(value, waitForCompletion));
		}

		/// <summary>
		/// Reads a single character as unsigned byte
		/// from the communication device.
		/// </summary>
		/// <returns>Char value.</returns>
		public char ReadChar()
		{
			// The byte is cast straight to char without the Encoding. For example, 0xE9 becomes
			// U+00E9.
			return (char)ReadByte();
		}

		/// <summary>
		/// Reads a single byte from the communication device.
		/// </summary>
		/// <returns>Byte value.</returns>
		public byte ReadByte()
		{
			byte[] data = new byte[1];
			Read(data, true);
			return data[0];
		}

		/// <summary>
		/// Reads a single word as signed 16-bit value from the communication device.
		/// </summary>
		/// <returns>16-bit signed value.</returns>
		public Int16 ReadInt16()
		{
			return (Int16)ReadUInt16();
		}

		/// <summary>
		/// Reads a single word as unsigned 16-bit value from the communication device.
		/// </summary>
		/// <returns>16-bit unsigned value.</returns>
		public UInt16 ReadUInt16()
		{
			byte[] data = new byte[2];
			Read(data, true);
			// Little-endian: the first byte received is the low byte. For example, bytes 34 12
			// give 0x1234.
			return (UInt16)(
				(data[0]) |
				(data[1] << 8));
		}

		/// <summary>
		/// Reads a single double word as signed 32-bit value from the communication device.
		/// </summary>
		/// <returns>32-bit signed value.</returns>
		public int ReadInt32()
		{
			return (int)ReadUInt32();
		}

		/// <summary>
		/// Reads a single double word as unsigned 32-bit value
		/// from the communication device.
		/// </summary>
		/// <returns>32-bit unsigned value.</returns>
		public UInt32 ReadUInt32()
		{
			byte[] data = new byte[4];
			Read(data, true);
			// The int shifts keep all 32 bits and the cast to UInt32 reinterprets them. For
			// example, bytes 78 56 34 12 give 0x12345678.
			return (UInt32)(
				(data[0]) |
				(data[1] << 8) |
				(data[2] << 16) |
				(data[3] << 24));
		}

		/// <summary>
		/// Reads a single quad word as signed 64-bit value from the communication device.
		/// </summary>
		/// <returns>64-bit signed value.</returns>
		public Int64 ReadInt64()
		{
			return (Int64)ReadUInt64();
		}

		/// <summary>
		/// Reads a single quad word as unsigned 64-bit value from the communication device.
		/// </summary>
		/// <returns>64-bit unsigned value.</returns>
		public UInt64 ReadUInt64()
		{
			byte[] data = new byte[8];
			Read(data, true);
			// Each byte is widened to UInt64 before shifting, because an int shift count is taken
			// modulo 32 and << 32 on an int would not move the byte.
			return (UInt64)(
				((UInt64)data[0]) |
				((UInt64)data[1] << 8) |
				((UInt64)data[2] << 16) |
				((UInt64)data[3] << 24) |
				((UInt64)data[4] << 32) |
				((UInt64)data[5] << 40) |
				((UInt64)data[6] << 48) |
				((UInt64)data[7] << 56));
		}

		/// <summary>
		/// Blocks communication until the all previously buffered data will be read
		/// and then reads all available data.
		/// </summary>
		/// <returns>String encoded in the <see cref="Encoding"/> encoding.</returns>
		public string ReadString()
		{
			// The outstanding read is completed first, so the count below covers only bytes that
			// no earlier read has claimed.
			WaitForReadCompletion();
			// When the input buffer is empty the count is 0, no read is issued, and an empty
			// string is returned.
			return ReadString((int)GetInputCount());
		}

		/// <summary>
		/// Reads a string encoded in the <see cref="Encoding"/> encoding with the
		/// specified byte count.
		/// </summary>
		/// <param name="count">Byte count.</param>
		/// <returns>String encoded in the <see cref="Encoding"/> encoding.</returns>
		public string ReadString(int count)
		{
			byte[] data = new byte[count];
			Read(data, true);
			return encoding.GetString(data);
		}

		/// <summary>
		/// Reads a sequence of bytes from the communication device.
		/// </summary>
		/// <param name="count">Number of bytes to read.</param>
		/// <returns>Byte array read from the communication device.</returns>
		public byte[] ReadBytes(int count)
		{
			byte[] data = new byte[count];
			Read(data, true);
			return data;
		}

		/// <summary>
		/// Reads an array of characters encoded in the <see cref="Encoding"/>
		/// encoding from the communication device.
		/// </summary>
		/// <param name="count">Number of characters to read.</param>
		/// <returns>Character array read from the communication device.</returns>
		public char[] ReadChars(int count)
		{
			byte[] data = new byte[count];
			Read(data, true);
			return encoding.GetChars(data);
		}

		/// <summary>
		/// Reads a string from the communication device up to and including the specified
		/// terminator.
		/// </summary>
		/// <param name="terminator">String terminator encoded in the <see cref="Encoding"/>
		/// encoding.</param>
		/// <returns>String read from the communication device encoded in the
		/// <see cref="Encoding"/> encoding.</returns>
		public string ReadUntil(char terminator)
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			char c;
			// Each character is a separate one-byte overlapped read that waits for completion. The
			// loop ends only at the terminator or when a timeout exception is thrown.
			while ((c = ReadChar()) != terminator)
				builder.Append(c);
			//
			builder.Append(terminator);
			return builder.ToString();
		}

		/// <summary>
		/// Reads a string from the communication device up to and including the specified
		/// terminator.
		/// </summary>
		/// <param name="terminator">String terminator encoded in the <see cref="Encoding"/>
		/// encoding.</param>
		/// <returns>String read from the communication device encoded in the
		/// <see cref="Encoding"/> encoding.</returns>
		public string ReadUntil(byte terminator)
		{
			return ReadUntil((char)terminator);
		}

		/// <summary>
		/// Reads a string from the communication device up to and including the first
		/// carriage return character.
		/// </summary>
		/// <returns>String read from the communication device encoded in the
		/// <see cref="Encoding"/> encoding.</returns>
		public string ReadLine()
		{
			// 13 is carriage return, and it is included in the result. A line feed that follows it
			// stays in the input for the next read.
			return ReadUntil((byte)13);
		}

		/// <summary>
		/// Writes a sequence of bytes to the communication device. When the index is reached,
		/// it advances the position within the communication source by the number of bytes
		/// written.
		/// </summary>
		/// <param name="value">A byte array as a buffer, that this method reads.</param>
		/// <param name="waitForCompletion">True to wait for write completion.</param>
		/// <exception cref="ComException">Cannot perform write operation.
		/// Timeout occured.</exception>
		public unsafe void Write(byte[] value, bool waitForCompletion)
		{
			// value must not be null. As with Read, any earlier write is completed before this one
			// is issued.
			CheckActive();
			// writing
			if (writing != null)
				writing(this, new ReadWriteEventArgs(value, waitForCompletion));
			//
			// block communication until write operation is complete
			WaitForWriteCompletion();
			//
			// overlapped operation initialization
			requestedWriteCount = (uint)value.Length;
			//
			if (requestedWriteCount > 0)
			{
				// overlapped operation initialization
				writeOverlapped->internal_ = IntPtr.Zero;
				writeOverlapped->internalHigh = IntPtr.Zero;
				writeOverlapped->offset = 0;
				writeOverlapped->offsetHigh = 0;
				// ResetEvent comes after hEvent is set and before WriteFile, so WritePending is
				// true until the kernel signals completion.
				writeOverlapped->hEvent = writeEventHandle;
				// resets overlapped event
				Check(KernelAPI.ResetEvent(writeEventHandle));
				//
				// persist write buffer
				writeHandle = GCHandle.Alloc(value, GCHandleType.Pinned);
				//
				// write to device
				uint count;
				// The array stays pinned because the kernel reads from it after WriteFile returns.
				Check(KernelAPI.WriteFile(handle, (void*)writeHandle.AddrOfPinnedObject(),
					requestedWriteCount, out count, writeOverlapped));
				// Without waiting, the caller's array is still being sent on return and must not
				// be changed until WaitForWriteCompletion or the next Write. WriteBytes passes the
				// caller's own array this way.
				if (waitForCompletion)
					WaitForWriteCompletion();	// block communication until the write operation is complete
			}
			// written
			if (written != null)
				written(this, new ReadWriteEventArgs(value, waitForCompletion));
		}

		/// <summary>
		/// Writes a single boolean value to the current stream.
		/// </summary>
		/// <param name="value"><see cref="Boolean"/> value.</param>
		public void WriteBoolean(bool value)
		{
			byte[] data = new byte[1];
			data[0] = (byte)(value ? 1 : 0);
			// The typed write helpers never wait. Each returns with its write pending, and the
			// next Write completes it first.
			Write(data, false);
		}

		/// <summary>
		/// Writes a single character as unsigned byte value to the current stream.
		/// </summary>
		/// <param name="value"><see cref="Char"/> value.</param>
		public void WriteChar(char value)
		{
			byte[] data = new byte[1];
			// Only the low 8 bits are sent, without the Encoding. For example, U+0100 is sent as
			// 0x00.
			data[0] = (byte)value;
			Write(data, false);
		}

		/// <summary>
		/// Writes a single byte value to the current stream.
		/// </summary>
		/// <param name="value"><see cref="Byte"/> value.</param>
		public void WriteByte(byte value)
		{
			byte[] data = new byte[1];
			data[0] = value;
			Write(data, false);
		}

		/// <summary>
		/// Writes a single 16-bit signed value to the current stream.
		/// </summary>
		/// <param name="value"><see cref="Int16"/> value.</param>
		public void WriteInt16(short value)
		{
			WriteUInt16((ushort)value);
		}

		/// <summary>
		/// Writes a single 16-bit unsigned value to the current stream.
		/// </summary>
		/// <param name="value"><see cref="UInt16"/> value.</param>
		public void WriteUInt16(ushort value)
		{
			byte[] data = new byte[2];
			// Little-endian, the low byte first. For example, 0x1234 is sent as 34 12.
			data[0] = (byte)value;
			data[1] = (byte)(value >> 8);
			Write(data, false);
		}

		/// <summary>
		/// Writes a single 32-bit signed value to the current stream.
		/// </summary>
		/// <param name="value"><see cref="Int32"/> value.</param>
		public void WriteInt32(int value)
		{
			// The cast keeps the two's-complement bits. For example, -2 is sent as FE FF FF FF.
			WriteUInt32((uint)value);
		}

		/// <summary>
		/// Writes a single 32-bit unsigned value to the current stream.
		/// </summary>
		/// <param name="value"><see cref="UInt32"/> value.</param>
		public void WriteUInt32(uint value)
		{
			byte[] data = new byte[4];
			data[0] = (byte)value;
			data[1] = (byte)(value >> 8);
			data[2] = (byte)(value >> 16);
			data[3] = (byte)(value >> 24);
			Write(data, false);
		}

		/// <summary>
		/// Writes a single 64-bit signed value to the current stream.
		/// </summary>
		/// <param name="value"><see cref="Int64"/> value.</param>
		public void WriteInt64(long value)
		{
			WriteUInt64((ulong)value);
		}

		/// <summary>
		/// Writes a single 64-bit unsigned value to the current stream.
		/// </summary>
		/// <param name="value"><see cref="UInt64"/> value.</param>
		public void WriteUInt64(ulong value)
		{
			byte[] data = new byte[8];
			data[0] = (byte)value;
			data[1] = (byte)(value >> 8);
			data[2] = (byte)(value >> 16);
			data[3] = (byte)(value >> 24);
			data[4] = (byte)(value >> 32);
			data[5] = (byte)(value >> 40);
			data[6] = (byte)(value >> 48);
			data[7] = (byte)(value >> 56);
			Write(data, false);
		}

		/// <summary>
		/// Writes a string to the current stream increased to <see cref="Encoding"/> encoding.
		/// </summary>
		/// <param name="value"><see cref="String"/> value'</param>
		public void WriteString(string value)
		{
			Write(encoding.GetBytes(value), false);
		}

		/// <summary>
		/// Writes a byte array to the current stream.
		/// </summary>
		/// <param name="value"><see cref="Byte"/>[] array</param>
		public void WriteBytes(byte[] value)
		{
			Write(value, false);
		}

		/// <summary>
		/// Writes a characters array to the current stream.
		/// </summary>
		/// <param name="value"><see cref="Char"/>[] array encoded in the
		/// <see cref="Encoding"/> encoding.</param>
		public void WriteChars(char[] value)
		{
			Write(encoding.GetBytes(value), false);
		}

		/// <summary>
		/// Gets the short COM port device name.
		/// </summary>
		private string ShortDeviceName
		{
			get
			{
				// GetDefaultCommConfig and CommConfigDialog take the plain name. For example,
				// "\\.\COM10" becomes "COM10".
				if (deviceName.StartsWith("\\\\.\\"))
					return deviceName.Substring(4);
				else
					return deviceName;
			}
		}

		/// <summary>
		/// Shows the COM port configuration dialog.
		/// </summary>
		/// <returns><c>true</c> if the <b>OK</b> button was pressed.</returns>
		public unsafe bool ConfigDialog()
		{
			KernelAPI.COMMCONFIG config = new KernelAPI.COMMCONFIG();
			config.dwSize = (uint)sizeof(KernelAPI.COMMCONFIG);
			// GetDefaultCommConfig reads the buffer size through this argument and may update it.
			uint configSize = config.dwSize;
			string name = ShortDeviceName;
			//
			Check(KernelAPI.GetDefaultCommConfig(name, ref config, ref configSize));
			// The dialog starts from the system default configuration with this component's
			// settings laid over it, so it shows the current values.
			this.CopyDcb(ref config.dcb, true);
			bool result = KernelAPI.CommConfigDialog(name, 0, ref config);
			if (result)
			{
				// Only on OK are the dialog values copied back. SetComDcb applies them at once if
				// the port is open, and does nothing otherwise.
				this.CopyDcb(ref config.dcb, false);
				this.SetComDcb();
			}
			return result;
		}

		/// <summary>
		/// Shows the default COM port configuration dialog.
		/// </summary>
		/// <returns><c>true</c> if the <b>OK</b> button was pressed.</returns>
		public unsafe bool DefaultConfigDialog()
		{
			KernelAPI.COMMCONFIG config = new KernelAPI.COMMCONFIG();
			config.dwSize = (uint)sizeof(KernelAPI.COMMCONFIG);
			uint configSize = config.dwSize;
			string name = ShortDeviceName;
			//
			Check(KernelAPI.GetDefaultCommConfig(name, ref config, ref configSize));
			bool result = KernelAPI.CommConfigDialog(name, 0, ref config);
			if (result)
				Check(KernelAPI.SetDefaultCommConfig(name, ref config, configSize));
			return result;
		}

		/// <summary>
		/// Causes a character to be sent immediately, ignoring all flow control constraints,
		/// putting it at the head of the transmit queue.
		/// </summary>
		/// <param name="value">Character.</param>
		public void Transmit(byte value)
		{
			CheckActive();
			Check(KernelAPI.TransmitCommChar(handle, value));
		}

		/// <summary>
		/// Causes a character to be sent immediately, ignoring all flow control constraints,
		/// putting it at the head of the transmit queue.
		/// </summary>
		/// <param name="value">Character.</param>
		public void Transmit(char value)
		{
			CheckActive();
			// Only the low 8 bits of the character are sent.
			Check(KernelAPI.TransmitCommChar(handle, (byte)value));
		}

		/// <summary>
		/// Suspends character transmission, making the communication device behave as
		/// if a break was received.
		/// </summary>
		public void SetBreak()
		{
			CheckActive();
			// Transmission stays suspended until ClearBreak is called.
			Check(KernelAPI.SetCommBreak(handle));
		}

		/// <summary>
		/// Restores character transmission and places the communication device in the
		/// nonbreak state.
		/// </summary>
		public void ClearBreak()
		{
			CheckActive();
			Check(KernelAPI.ClearCommBreak(handle));
		}

		/// <summary>
		/// Sets the DTR (data-terminal-ready) signal.
		/// </summary>
		public void SetDtr()
		{
			CheckActive();
			Check(KernelAPI.EscapeCommFunction(handle, KernelAPI.SETDTR));
		}

		/// <summary>
		/// Clears the DTR (data-terminal-ready) signal.
		/// </summary>
		public void ClearDtr()
		{
			CheckActive();
			Check(KernelAPI.EscapeCommFunction(handle, KernelAPI.CLRDTR));
		}

		/// <summary>
		/// Sets the RTS (request-to-send) signal.
		/// </summary>
		public void SetRts()
		{
			CheckActive();
			Check(KernelAPI.EscapeCommFunction(handle, KernelAPI.SETRTS));
		}

		/// <summary>
		/// Clears the RTS (request-to-send) signal.
		/// </summary>
		public void ClearRts()
		{
			CheckActive();
			Check(KernelAPI.EscapeCommFunction(handle, KernelAPI.CLRRTS));
		}

		/// <summary>
		/// Causes transmission to act as if an XON character has been received.
		/// </summary>
		public void SetXOn()
		{
			CheckActive();
			Check(KernelAPI.EscapeCommFunction(handle, KernelAPI.SETXON));
		}

		/// <summary>
		/// Causes transmission to act as if an XOFF character has been received.
		/// </summary>
		public void SetXOff()
		{
			CheckActive();
			Check(KernelAPI.EscapeCommFunction(handle, KernelAPI.SETXOFF));
		}

		/// <summary>
		/// Resets the device.
		/// </summary>
		public void ResetDevice()
		{
			CheckActive();
			//
			Check(KernelAPI.EscapeCommFunction(handle, KernelAPI.RESETDEV));
		}

		/// <summary>
		/// Gets the state of the modem control-register values for the communication device.
		/// </summary>
		/// <returns>Modem status mask.</returns>
		private ModemStatus GetModemStatus()
		{
			ModemStatus status = (ModemStatus)0;
			//
			CheckActive();
			uint modemStatus;
			Check(KernelAPI.GetCommModemStatus(handle, out modemStatus));
			//
			if ((modemStatus & KernelAPI.MS_CTS_ON) != 0)
				status = status | Privavio.ComPort.ModemStatus.Cts;
			if ((modemStatus & KernelAPI.MS_DSR_ON) != 0)
				status = status | Privavio.ComPort.ModemStatus.Dsr;
			if ((modemStatus & KernelAPI.MS_RING_ON) != 0)
				status = status | Privavio.ComPort.ModemStatus.Ring;
			if ((modemStatus & KernelAPI.MS_RLSD_ON) != 0)
				status = status | Privavio.ComPort.ModemStatus.Rlsd;
			return status;
		}

		/// <summary>
		/// Enumerates the MS-DOS device names.
		/// </summary>
		/// <returns>Array of the MS-DOS device names.</returns>
		public unsafe string[] EnumDevices()
		{
			byte* pDrives = stackalloc byte[KernelAPI.MAX_DRIVES];
			//
			int len = (int)KernelAPI.QueryDosDevice(null, pDrives, KernelAPI.MAX_DRIVES);
			// QueryDosDevice with a null name fills the buffer with every device name, each ending
			// in a NUL, and an extra NUL closes the list. len is the number of bytes stored, and 0
			// on failure gives an empty array. The first pass counts names to size the array and
			// the second fills it, with the same filter.
			int pos = 0, driveCount = 0;
			//
			for (int i = 0; i < len; i++)
			{
				if (pDrives[i] == 0)
				{
					// The names come from the ANSI form of the call and are decoded with the
					// system code page.
					string drive = new string((sbyte*)&pDrives[pos]);
					// The empty string between the final two NULs is skipped.
					if (drive != String.Empty)
						driveCount++;
					pos = i + 1;
				}
			}
			//
			string[] drives = new string[driveCount];
			pos = 0;
			driveCount = 0;
			//
			for (int i = 0; i < len; i++)
			{
				if (pDrives[i] == 0)
				{
					string drive = new string((sbyte*)&pDrives[pos]);
					if (drive != String.Empty)
						drives[driveCount++] = drive;
					pos = i + 1;
				}
			}
			//
			return drives;
		}

		/// <summary>
		/// Enumerates the MS-DOS serial COM device name.
		/// </summary>
		/// <returns>Array of the MS-DOS serial COM device name.</returns>
		public unsafe string[] EnumComDevices()
		{
			byte* pDrives = stackalloc byte[KernelAPI.MAX_DRIVES];
			//
			int len = (int)KernelAPI.QueryDosDevice(null, pDrives, KernelAPI.MAX_DRIVES);
			int pos = 0, driveCount = 0;
			//
			for (int i = 0; i < len; i++)
			{
				if (pDrives[i] == 0)
				{
					string drive = new string((sbyte*)&pDrives[pos]);
					// Keeps names that start with "COM", with or without the "\\.\" prefix.
					if (drive.StartsWith("COM") || drive.StartsWith("\\\\.\\COM"))
						driveCount++;
					pos = i + 1;
				}
			}
			//
			string[] drives = new string[driveCount];
			pos = 0;
			driveCount = 0;
			//
			for (int i = 0; i < len; i++)
			{
				if (pDrives[i] == 0)
				{
					string drive = new string((sbyte*)&pDrives[pos]);
					if (drive.StartsWith("COM") || drive.StartsWith("\\\\.\\COM"))
						drives[driveCount++] = drive;
					pos = i + 1;
				}
			}
			//
			return drives;
		}

		/// <summary>
		/// Enumerates MS-DOS serial COM device names from Windows Registry.
		/// </summary>
		/// <returns>Array of the MS-DOS serial COM device name.</returns>
		public string[] EnumComDevicesFromRegistry()
		{
			// enumerate connected ports from registry
			RegistryKey hklm = Registry.LocalMachine;
			// Each string value under this key maps a driver device name to a port name such as
			// "COM3". The key is opened read-only, and when it is missing an empty array is
			// returned.
			using (RegistryKey hkcomm = hklm.OpenSubKey(@"HARDWARE\DEVICEMAP\SERIALCOMM", false))
			{
				if (hkcomm == null)
					return new string[0];
				else
				{
					string[] valueNames = hkcomm.GetValueNames();
					int devCount = 0;
					foreach (string valueName in valueNames)
					{
						// Non-string values are skipped in both passes, so the count and the fill
						// stay the same.
						if (hkcomm.GetValueKind(valueName) == RegistryValueKind.String)
							devCount++;
					}
					//
					string[] result = new string[devCount];
					devCount = 0;
					foreach(string valueName in valueNames)
					{
						if (hkcomm.GetValueKind(valueName) == RegistryValueKind.String)
							result[devCount++] = (string)hkcomm.GetValue(valueName);
					}
					return result;
				}
			}
		}

		#endregion
		
		// public properties

		#region public properties

		/// <summary>
		/// If <see cref="Active"/> property is true, communication port is considered open.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(false)]
		[Description("Indicates whether the communication device is opened.")]
		[Category("Action")]
		public bool Active
		{
			get
			{
				return GetActive(); 
			}
			set
			{
				// At design time, and between BeginInit and EndInit, only the flag is stored. See
				// SetActive.
				SetActive(value);
			}
		}

		/// <summary>
		/// Baud rate for the communication device.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(0)]
		[Category("Behavior")]
		[Description("Determines the baud rate at which the communication device operates.")]
		public int BaudRate
		{
			get
			{
				return this.baudRate;
			}
			set
			{
				SetBaudRate(value);
			}
		}

		/// <summary>
		/// Represents buffer sizes of the communication device.
		/// </summary>
		[Description("Determines the internal input and output buffer sizes of the communication device.")]
		[Category("Behavior")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BufferSizes BufferSizes
		{
			get
			{
				return this.bufferSizes;
			}
		}

		/// <summary>
		/// Represents the communication characters of the communication device.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Behavior")]
		[Description("Determines the special communication characters.")]
		public Characters Characters
		{
			get
			{
				return this.characters;
			}
		}

		/// <summary>
		/// Number of bits in the transmitted and received bytes
		/// for the communication device.
		/// </summary>
		[Description("Determines the number of bits in the transmitted and received bytes.")]
		[Browsable(true)]
		[Category("Behavior")]
		[DefaultValue(DataBits.Default)]
		public DataBits DataBits
		{
			get
			{
				return this.dataBits;
			}
			set
			{
				SetDataBits(value);
			}
		}

		/// <summary>
		/// Communication device name.
		/// </summary>
		[Category("Behavior")]
		[DefaultValue("COM1")]
		[Description("Determines the name of the communication device.")]
		[Browsable(true)]
		public string DeviceName
		{
			get
			{
				return this.deviceName;
			}
			set
			{
				SetDeviceName(value);
			}
		}

		/// <summary>
		/// Encoding system, used to encode and decode string values.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Text.Encoding Encoding
		{
			get
			{
				return this.encoding;
			}
			set
			{
				this.encoding = value;
			}
		}

		/// <summary>
		/// Represents the flow control of the communication device.
		/// </summary>
		[Category("Behavior")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Description("Determines the Dtr, Rts and XOn/XOff flow control.")]
		public FlowControl FlowControl
		{
			get
			{
				return this.flowControl;
			}
		}

		/// <summary>
		/// Communication device handle.
		/// </summary>
		[Browsable(false)]
		public uint Handle
		{
			get
			{
				// UInt32.MaxValue while the port is closed.
				return handle;
			}
		}

		/// <summary>
		/// Amount of bytes in the input buffer.
		/// </summary>
		[Browsable(false)]
		public int InputCount
		{
			get
			{
				// Each read calls ClearCommError, which clears pending error bits and may raise
				// LineError.
				return (int)GetInputCount();
			}
		}

		/// <summary>
		/// State of modem control-register values.
		/// </summary>
		[Browsable(false)]
		public ModemStatus ModemStatus
		{
			get
			{
				return GetModemStatus();
			}
		}

		/// <summary>
		/// Represents the communication options.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Behavior")]
		[Description("Determines the communication options.")]
		[Browsable(true)]
		public Options Options
		{
			get
			{
				return this.options;
			}
		}

		/// <summary>
		/// Amount of bytes in the output buffer.
		/// </summary>
		[Browsable(false)]
		public int OutputCount
		{
			get
			{
				return (int)GetOutputCount();
			}
		}

		/// <summary>
		/// Parity scheme to be used.
		/// </summary>
		[Category("Behavior")]
		[Browsable(true)]
		[DefaultValue(Parity.Default)]
		[Description("Determines the parity scheme.")]
		public Parity Parity
		{
			get
			{
				return this.parity;
			}
			set
			{
				SetParity(value);
			}
		}

		/// <summary>
		/// Read request is pending.
		/// </summary>
		[Browsable(false)]
		private bool ReadPending
		{
			get
			{
				return GetReadPending();
			}
		}

		/// <summary>
		/// Indicates whether to synchronize communication events with threads,
		/// in which they are used, by using the invoking technique.
		/// </summary>
		[Description("Determines synchronization of communication events with threads, in which they are used.")]
		[Browsable(true)]
		[Category("Behavior")]
		[DefaultValue(true)]
		public bool SynchronizeEvents
		{
			get
			{
				return this.synchronizeEvents;
			}
			set
			{
				SetSynchronizeEvents(value);
			}
		}

		/// <summary>
		/// Number of stop bits to be used.
		/// </summary>
		[DefaultValue(StopBits.Default)]
		[Browsable(true)]
		[Category("Behavior")]
		[Description("Determines the number of stop bits to be used.")]
		public StopBits StopBits
		{
			get
			{
				return this.stopBits;
			}
			set
			{
				SetStopBits(value);
			}
		}

		/// <summary>
		/// Represents the timeout values.
		/// </summary>
		[Browsable(true)]
		[Description("Determines the communication timeouts.")]
		[Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Timeouts Timeouts
		{
			get
			{
				return this.timeouts;
			}
		}

		/// <summary>
		/// Write request is pending.
		/// </summary>
		[Browsable(false)]
		private bool WritePending
		{
			get
			{
				return GetWritePending();
			}
		}

		#endregion
		
		// event handlers

		#region event properties

		/// <summary>
		/// Occurs when the communication device is being opened.
		/// </summary>
		[Description("Occurs when the communication device is being opened.")]
		[Category("Behavior")]
		public event EventHandler Opening
		{
			add
			{
				opening += value;
			}
			remove
			{
				opening -= value;
			}
		}

		/// <summary>
		/// Occurs after the communication device was opened.
		/// </summary>
		[Category("Behavior")]
		[Description("Occurs after the communication device was opened.")]
		public event EventHandler Opened
		{
			add
			{
				opened += value;
			}
			remove
			{
				opened -= value;
			}
		}

		/// <summary>
		/// Occurs when the communication device is being closed.
		/// </summary>
		[Description("Occurs when the communication device is being closed.")]
		[Category("Behavior")]
		public event EventHandler Closing
		{
			add
			{
				closing += value;
			}
			remove
			{
				closing -= value;
			}
		}

		/// <summary>
		/// Occurs after the communication device was closed.
		/// </summary>
		[Description("Occurs after the communication device was closed.")]
		[Category("Behavior")]
		public event EventHandler Closed
		{
			add
			{
				closed += value;
			}
			remove
			{
				closed -= value;
			}
		}

		/// <summary>
		/// Occurs before reading data from the communication device.
		/// </summary>
		[Category("Behavior")]
		[Description("Occurs before reading data from the communication device.")]
		public event ReadWriteEventHandler Reading
		{
			add
			{
				reading += value;
			}
			remove
			{
				reading -= value;
			}
		}

		/// <summary>
		/// Occurs after reading data from the communication device.
		/// </summary>
		[Description("Occurs after reading data from the communication device.")]
		[Category("Behavior")]
		public event ReadWriteEventHandler AfterRead
		{
			add
			{
				afterRead += value;
			}
			remove
			{
				afterRead -= value;
			}
		}

		/// <summary>
		/// Occurs before writing data to the communication device.
		/// </summary>
		[Category("Behavior")]
		[Description("Occurs before writing data to the communication device.")]
		public event ReadWriteEventHandler Writing
		{
			add
			{
				writing += value;
			}
			remove
			{
				writing -= value;
			}
		}

		/// <summary>
		/// Occurs after writing data from the communication device.
		/// </summary>
		[Category("Behavior")]
		[Description("Occurs after writing data from the communication device.")]
		public event ReadWriteEventHandler Written
		{
			add
			{
				written += value;
			}
			remove
			{
				written -= value;
			}
		}

		/// <summary>
		/// Occurs when break was detected on input.
		/// </summary>
		[Category("Action")]
		[Description("Occurs when break was detected on input.")]
		public event EventHandler Break
		{
			add
			{
				break_ += value;
			}
			remove
			{
				break_ -= value;
			}
		}

		/// <summary>
		/// Occurs when CTS (Clear To Send) signal changed its state.
		/// </summary>
		[Description("Occurs when CTS (Clear To Send) signal changed its state.")]
		[Category("Action")]
		public event EventHandler CtsChange
		{
			add
			{
				ctsChange += value;
			}
			remove
			{
				ctsChange -= value;
			}
		}

		/// <summary>
		/// Occurs when DSR (Data Set Ready) signal changed its state.
		/// </summary>
		[Category("Action")]
		[Description("Occurs when DSR (Data Set Ready) signal changed its state.")]
		public event EventHandler DsrChange
		{
			add
			{
				dsrChange += value;
			}
			remove
			{
				dsrChange -= value;
			}
		}

		/// <summary>
		/// Occurs when a line error occured.
		/// </summary>
		[Category("Action")]
		[Description("Occurs when a line error occured.")]
		public event LineErrorEventHandler LineError
		{
			add
			{
				lineError += value;
			}
			remove
			{
				lineError -= value;
			}
		}

		/// <summary>
		/// Occurs when device specific event1 occured.
		/// </summary>
		[Category("Action")]
		[Description("Occurs when device specific event1 occured.")]
		public event EventHandler Event1
		{
			add
			{
				event1 += value;
			}
			remove
			{
				event1 -= value;
			}
		}

		/// <summary>
		/// Occurs when device specific event2 occured.
		/// </summary>
		[Description("Occurs when device specific event2 occured.")]
		[Category("Action")]
		public event EventHandler Event2
		{
			add
			{
				event2 += value;
			}
			remove
			{
				event2 -= value;
			}
		}

		/// <summary>
		/// Occurs when a printer error occured.
		/// </summary>
		[Description("Occurs when a printer error occured.")]
		[Category("Action")]
		public event EventHandler PrinterError
		{
			add
			{
				printerError += value;
			}
			remove
			{
				printerError -= value;
			}
		}

		/// <summary>
		/// Occurs when a ring indicator was detected.
		/// </summary>
		[Description("Occurs when a ring indicator was detected.")]
		[Category("Action")]
		public event EventHandler Ring
		{
			add
			{
				ring += value;
			}
			remove
			{
				ring -= value;
			}
		}

		/// <summary>
		/// Occurs when the RLSD (Receive Line Signal Detect) signal changed its state.
		/// </summary>
		[Description("Occurs when the RLSD (Receive Line Signal Detect) signal changed its state.")]
		[Category("Action")]
		public event EventHandler RlsdChange
		{
			add
			{
				rlsdChange += value;
			}
			remove
			{
				rlsdChange -= value;
			}
		}

		/// <summary>
		/// Occurs when the receive buffer is 80 percent full.
		/// </summary>
		[Description("Occurs when the receive buffer is 80 percent full.")]
		[Category("Action")]
		public event EventHandler Rx80PercentFull
		{
			add
			{
				rx80PercentFull += value;
			}
			remove
			{
				rx80PercentFull -= value;
			}
		}

		/// <summary>
		/// Occurs when a character was received and placed in the input buffer.
		/// </summary>
		[Description("Occurs when a character was received and placed in the input buffer.")]
		[Category("Action")]
		public event EventHandler RxChar
		{
			add
			{
				rxChar += value;
			}
			remove
			{
				rxChar -= value;
			}
		}

		/// <summary>
		/// Occurs when the event character determined by Characters.Event property
		/// was received and placed in the input buffer.
		/// </summary>
		[Description("Occurs when the event character determined by Characters.Event property was received and placed in the input buffer.")]
		[Category("Action")]
		public event EventHandler RxFlag
		{
			add
			{
				rxFlag += value;
			}
			remove
			{
				rxFlag -= value;
			}
		}

		/// <summary>
		/// Occurs when the last character in the output buffer was sent.
		/// </summary>
		[Category("Action")]
		[Description("Occurs when the last character in the output buffer was sent.")]
		public event EventHandler TxEmpty
		{
			add
			{
				txEmpty += value;
			}
			remove
			{
				txEmpty -= value;
			}
		}

		/// <summary>
		/// Private device arrival event property.
		/// </summary>
		private event DeviceArrivalEventHandler deviceArrival
		{
			add
			{
				this.deviceArrivalHandler += value;
			}
			remove
			{
				this.deviceArrivalHandler -= value;
			}
		}

		/// <summary>
		/// Occurs when USB device is attached or serial COM port is created.
		/// </summary>
		[Category("Action")]
		[Description("Occurs when USB device is attached or serial COM port is created.")]
		public event DeviceArrivalEventHandler DeviceArrival
		{
			add
			{
				// Adding a handler at run time registers for USB device notification.
				// StartNotification does nothing if already registered.
				this.deviceArrival += value;
				//
				if (!DesignMode)
					StartNotification();
			}
			remove
			{
				// Notification stops only when neither the arrival nor the removal event has
				// handlers left.
				this.deviceArrival -= value;
				//
				if (!DesignMode && this.deviceArrivalHandler == null && this.deviceRemovedHandler == null)
					StopNotification();
			}
		}

		/// <summary>
		/// Private device removed event property.
		/// </summary>
		private event DeviceRemovedEventHandler deviceRemoved
		{
			add
			{
				this.deviceRemovedHandler += value;
			}
			remove
			{
				this.deviceRemovedHandler -= value;
			}
		}

		/// <summary>
		/// Occurs when USB device is detached or serial COM port is removed.
		/// </summary>
		[Description("Occurs when USB device is detached or serial COM port is removed.")]
		[Category("Action")]
		public event DeviceRemovedEventHandler DeviceRemoved
		{
			add
			{
				this.deviceRemoved += value;
				//
				if (!DesignMode)
					StartNotification();
			}
			remove
			{
				this.deviceRemoved -= value;
				//
				if (!DesignMode && this.deviceArrivalHandler == null && this.deviceRemovedHandler == null)
					StopNotification();
			}
		}

		#endregion
		
		// private event handlers methods

		private bool StartNotification()
		{
			// Already registered: nothing to do.
			bool result = (notificationHandle != IntPtr.Zero);
			//
			if (!result)
			{
				// create notification form
				if (notificationForm == null)
					notificationForm = new NotificationForm(this);
				//
				UserAPI.DEV_BROADCAST_DEVICEINTERFACE notFilter = new UserAPI.DEV_BROADCAST_DEVICEINTERFACE();
				// The filter asks only for USB device interface arrivals and removals.
				// DBT_DEVTYP_PORT messages are broadcast to top-level windows by the system and do
				// not depend on this registration.
				notFilter.dbcc_size = (uint)Marshal.SizeOf(notFilter);
				notFilter.dbcc_devicetype = UserAPI.DBT_DEVTYP_DEVICEINTERFACE;
				// Reading Handle creates the window on the calling thread. WndProc runs only while
				// that thread pumps messages.
				notFilter.dbcc_classguid = UserAPI.GUID_DEVINTERFACE_USB_DEVICE;
				//
				notificationHandle = UserAPI.RegisterDeviceNotification(
					notificationForm.Handle, ref notFilter,
					UserAPI.DEVICE_NOTIFY_WINDOW_HANDLE);
				//
				result = (notificationHandle != IntPtr.Zero);
			}
			//
			if (!result && notificationForm != null)
			{
				// If registration failed, the hidden form is not kept.
				notificationForm.Close();
				notificationForm = null;
			}
			//
			return result;
		}

		private bool StopNotification()
		{
			bool result = true;
			//
			if (notificationHandle != IntPtr.Zero)	// if registered
			{
				// unregister handle
				result = UserAPI.UnregisterDeviceNotification(notificationHandle);
				// Reset even if unregistering failed, so a later StartNotification registers
				// again.
				notificationHandle = IntPtr.Zero;
			}
			// destroy notification form
			if (notificationForm != null)
			{
				notificationForm.Close();
				notificationForm = null;
			}
			//
			return result;
		}

		/// <summary>
		/// Internal notification form.
		/// </summary>
		public class NotificationForm: System.Windows.Forms.Form
		{
			private ComPort comPort;

			public NotificationForm(ComPort comPort)
			{
				this.comPort = comPort;
			}

			protected override unsafe void WndProc(ref System.Windows.Forms.Message message)
			{
				// Device handlers run directly on the form's thread, without SafeInvoke.
				switch (message.Msg)
				{
					// device change event
					case (int)UserAPI.WM_DEVICECHANGE:
					{
						//receive the event parameter
						switch ((uint)message.WParam.ToInt32())
						{
							case UserAPI.DBT_DEVICEARRIVAL:
							{
								// LParam points to the common header. Its device type decides
								// which full structure to marshal.
								UserAPI.DEV_BROADCAST_HDR *hdr =
									(UserAPI.DEV_BROADCAST_HDR*)message.LParam;
								switch ((*hdr).dbch_devicetype)
								{
									// Interface arrived
									case UserAPI.DBT_DEVTYP_DEVICEINTERFACE:
									{
										UserAPI.DEV_BROADCAST_DEVICEINTERFACE filter =
											(UserAPI.DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(
											message.LParam, typeof(UserAPI.DEV_BROADCAST_DEVICEINTERFACE));
										// For a device interface, dbcc_name is the device path.
										if (comPort.deviceArrivalHandler != null)
											comPort.deviceArrivalHandler(comPort, new DeviceArrivalEventArgs(filter.dbcc_name));
									break;}
									// Port arrived
									case UserAPI.DBT_DEVTYP_PORT:
									{
										UserAPI.DEV_BROADCAST_PORT filter =
											(UserAPI.DEV_BROADCAST_PORT)Marshal.PtrToStructure(
											message.LParam, typeof(UserAPI.DEV_BROADCAST_PORT));
										// For a port, dbcp_name is the port name.
										if (comPort.deviceArrivalHandler != null)
											comPort.deviceArrivalHandler(comPort, new DeviceArrivalEventArgs(filter.dbcp_name));
									break;}
								}
							break;}
							case UserAPI.DBT_DEVICEREMOVECOMPLETE:
							{
								UserAPI.DEV_BROADCAST_HDR *hdr =
									(UserAPI.DEV_BROADCAST_HDR*)message.LParam;
								switch ((*hdr).dbch_devicetype)
								{
									// Interface removed
									case UserAPI.DBT_DEVTYP_DEVICEINTERFACE:
									{
										UserAPI.DEV_BROADCAST_DEVICEINTERFACE filter =
											(UserAPI.DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(
											message.LParam, typeof(UserAPI.DEV_BROADCAST_DEVICEINTERFACE));
										if (comPort.deviceRemovedHandler != null)
											comPort.deviceRemovedHandler(comPort, new DeviceRemovedEventArgs(filter.dbcc_name));
									break;}
									// Port removed
									case UserAPI.DBT_DEVTYP_PORT:
									{
										UserAPI.DEV_BROADCAST_PORT filter =
											(UserAPI.DEV_BROADCAST_PORT)Marshal.PtrToStructure(
											message.LParam, typeof(UserAPI.DEV_BROADCAST_PORT));
										if (comPort.deviceRemovedHandler != null)
											comPort.deviceRemovedHandler(comPort, new DeviceRemovedEventArgs(filter.dbcp_name));
									break;}
								}
							break;}
						}
					break;}
				}
				//
				base.WndProc(ref message);
			}
		}

		#region ISupportInitialize Members

		/// <summary>
		/// Begins the initialization of a <see cref="ComPort"/>,
		/// which is used on a form or used by another component.
		/// </summary>
		public void BeginInit()
		{
			// Between BeginInit and EndInit, setting Active only records the value, so designer
			// code can set the remaining properties before the port opens.
			this.initialize = true;
		}

		/// <summary>
		/// Ends the initialization of a <see cref="ComPort"/> used on a form
		/// or used by another component.
		/// </summary>
		public void EndInit()
		{
			this.initialize = false;
			// initialize is cleared first, otherwise SetActive would skip Open again. The port
			// opens only now, with all designer properties set.
			Active = active;
		}

		#endregion

	}
}
