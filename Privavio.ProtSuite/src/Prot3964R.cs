namespace Privavio.ProtSuite
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing;
	using System.Timers;

	[ToolboxBitmap(typeof(Prot3964R), "Prot3964R.png")]
	public class Prot3964R : Component
	{
		//
		//	Control characters in communication protocol
		//
		private const byte STX = 0x02;            // 02h  Start of Text
		private const byte DLE = 0x10;            // 10h  Data Link Escape
		private const byte ETX = 0x03;            // 03h  End of Text
		private const byte NAK = 0x15;            // 15h  Negative Acknowledge

		#region Fields

		private System.Timers.Timer acknowledgeTimer;
		private Boolean blockCheck;
		private System.Timers.Timer blockTimer;
		private System.Timers.Timer characterTimer;
		private Privavio.ComPort.ComPort comPort;
		private Buffer dataToProcess = new Buffer();
		private Buffer dataToSend = new Buffer();
		private Boolean onTxEmptyEnabled;
		private Priority priority;
		private int receiveCount;
		private Buffer receivedData = new Buffer();
		private int receiveRetry;
		private int sendCount;
		private int sendRetry;
		private State state;
		/// <summary>
		/// Serialises the state machine, entered from the caller's thread (Send), the port's
		/// notification thread and the timers' threads.
		/// </summary>
		private readonly object syncRoot = new object();

		/// <summary>
		///  Occurs when data was received.
		///  </summary>
		[Category("Action")]
		[Description("Occurs when data was received.")]
		public event DataReceivedEventHandler DataReceived;

		/// <summary>
		///  Occurs when data was sent.
		///  </summary>
		[Category("Action")]
		[Description("Occurs when data was sent.")]
		public event EventHandler DataSent;

		/// <summary>
		///  Occurs when error was detected during sending or receiving data.
		///  </summary>
		[Category("Action")]
		[Description("Occurs when error was detected during sending or receiving data.")]
		public event ErrorEventHandler Error;
		#endregion

		#region Constructors and Destructor
		public Prot3964R()
		{
			acknowledgeTimer = new System.Timers.Timer();
			acknowledgeTimer.Enabled = false;
			acknowledgeTimer.Interval = 2000;
			acknowledgeTimer.Elapsed += new ElapsedEventHandler(OnAcknowledgeTimer);
			blockTimer = new System.Timers.Timer();
			blockTimer.Enabled = false;
			blockTimer.Interval = 4000;
			blockTimer.Elapsed += new ElapsedEventHandler(OnBlockTimer);
			characterTimer = new System.Timers.Timer();
			characterTimer.Enabled = false;
			characterTimer.Interval = 220;
			characterTimer.Elapsed += new ElapsedEventHandler(OnCharacterTimer);

			blockCheck = true;
			receiveRetry = 6;
			sendRetry = 6;
			// All timers start disabled; each is armed only by the state that waits on it.
			state = State.Idle;
		}

		public Prot3964R(IContainer container)
			: this()
		{
			container.Add(this);
		}

		/// <summary>
		/// Detaches from the port and disposes the timers, so a disposed instance no longer reacts.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				lock (syncRoot)
				{
					SetComPort(null);
					acknowledgeTimer.Dispose();
					blockTimer.Dispose();
					characterTimer.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Runs once per process, before the first instance is created.
		/// </summary>
		static Prot3964R()
		{
			MessageBox.Show("A trial version of Prot3964R component started.\n\nPlease note that trial version is supposed to be used for evaluation only.\nIf you wish to distribute Prot3964R component as part of your\napplication you must register from website at http://www.privavio.example\n\nThank you for trialing Prot3964R component.", "Prot3964R, Copyright © 2007-2012 Privavio", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
		#endregion

		#region Properties

		/// <summary>
		///  Determines maximum amount of time permitted the partner’s acknowledgement to arrive during connection setup or release.
		///  </summary>
		[Browsable(true)]
		[DefaultValue(2000)]
		[Category("Behaviour")]
		[Description("Determines maximum amount of time permitted the partner’s acknowledgement to arrive during connection setup or release.")]
		public int AcknowledgeTimout
		{
			get { return (int)acknowledgeTimer.Interval; }
			set { acknowledgeTimer.Interval = value; }
		}

		/// <summary>
		///  Determines whether the BCC (Block Check Character) is used. The 3964R protocol uses BCC, whereas 3964 protocol doesn’t.
		///  </summary>
		[Browsable(true)]
		[DefaultValue(true)]
		[Category("Behaviour")]
		[Description("Determines whether the BCC (Block Check Character) is used. The 3964R protocol uses BCC, whereas 3964 protocol doesn’t.")]
		public bool BlockCheck
		{
			get { return blockCheck; }
			set { blockCheck = value; }
		}

		/// <summary>
		///  Determines maximum delay for repeated receive data attempt.
		///  </summary>
		[Browsable(true)]
		[DefaultValue(4000)]
		[Category("Behaviour")]
		[Description("Determines maximum delay for repeated receive data attempt.")]
		public int BlockTimeout
		{
			get { return (int)blockTimer.Interval; }
			set { blockTimer.Interval = value; }
		}

		/// <summary>
		///  Determines maximum interval between two incoming characters.
		///  </summary>
		[Browsable(true)]
		[DefaultValue(220)]
		[Category("Behaviour")]
		[Description("Determines maximum interval between two incoming characters.")]
		public int CharacterTimeout
		{
			get { return (int)characterTimer.Interval; }
			set { characterTimer.Interval = value; }
		}

		/// <summary>
		///  Determines ComPort component used for serial communication.
		///  </summary>
		[DefaultValue((string)null)]
		[Browsable(true)]
		[Category("Behaviour")]
		[Description("Determines ComPort component used for serial communication.")]
		public Privavio.ComPort.ComPort ComPort
		{
			get { return comPort; }
			set
			{
				if (value != comPort)
				{
					SetComPort(value);
				}
			}
		}

		/// <summary>
		///  Determines behaviour when simultaneous send request occurs. Communication partners should have different priorities to be able to resolve such conflict.
		///  </summary>
		[Browsable(true)]
		[DefaultValue(Priority.Lower)]
		[Category("Behaviour")]
		[Description("Determines behaviour when simultaneous send request occurs. Communication partners should have different priorities to be able to resolve such conflict.")]
		public Priority Priority
		{
			get { return priority; }
			set { priority = value; }
		}

		/// <summary>
		///  Determines maximum number or receive attempts before the error is reported.
		///  </summary>
		[Browsable(true)]
		[DefaultValue(6)]
		[Category("Behaviour")]
		[Description("Determines maximum number or receive attempts before the error is reported.")]
		public int ReceiveRetry
		{
			get { return receiveRetry; }
			set { receiveRetry = value; }
		}

		/// <summary>
		///  Determines maximum number of send attempts before the error is reported.
		///  </summary>
		[Browsable(true)]
		[DefaultValue(6)]
		[Category("Behaviour")]
		[Description("Determines maximum number of send attempts before the error is reported.")]
		public int SendRetry
		{
			get { return sendRetry; }
			set { sendRetry = value; }
		}
		#endregion

		#region Methods
		private void OnAcknowledgeTimer(object sender, ElapsedEventArgs args)
		{
			// A tick queued before the timer was stopped is dropped.
			lock (syncRoot)
				if (acknowledgeTimer.Enabled)
					DoSend(false);
		}

		private void OnBlockTimer(object sender, ElapsedEventArgs args)
		{
			lock (syncRoot)
				if (blockTimer.Enabled)
					RepeatReceive();
		}

		private void OnCharacterTimer(object sender, ElapsedEventArgs args)
		{
			lock (syncRoot)
				if (characterTimer.Enabled)
					RepeatReceive();
		}

		/// <summary>
		/// Handlers move from the old port to the new one so events are never handled twice.
		/// </summary>
		private void SetComPort(Privavio.ComPort.ComPort value)
		{
			if (value != comPort)
			{
				if (comPort != null)
				{
					comPort.RxChar -= new EventHandler(ComPortRxChar);
					comPort.TxEmpty -= new EventHandler(ComPortTxEmpty);
					comPort.LineError -= new Privavio.ComPort.LineErrorEventHandler(ComPortLineError);
				}
				comPort = value;
				if (comPort != null)
				{
					comPort.RxChar += new EventHandler(ComPortRxChar);
					comPort.TxEmpty += new EventHandler(ComPortTxEmpty);
					comPort.LineError += new Privavio.ComPort.LineErrorEventHandler(ComPortLineError);
				}
			}
		}
		#endregion

		#region Local methods
		private byte CalcBlockCheck(byte[] value)
		{
			byte bcc = 0;
			for (int i = 0; i < value.Length; i++)
			{
				bcc ^= value[i];
			}
			return bcc;
		}

		private byte CalcBlockCheckData(byte[] value)
		{
			byte bcc = 0;
			for (int i = 0; i < value.Length; i++)
			{
				if (value[i] != DLE)
				{
					bcc ^= value[i];
				}
			}
			return bcc;
		}

		private void DoError(Error error)
		{
			if (Error != null)
			{
				Error(this, new ErrorEventArgs(error));
			}
		}

		private void ClearInput()
		{
			comPort.PurgeInput();
			receivedData.Clear();
			dataToProcess.Clear();
		}

		/// <summary>
		/// Stops every timer, lets the output drain (a DLE acknowledgement just written must reach
		/// the partner) and purges the input; callers rely on this before retrying.
		/// </summary>
		private void Reset()
		{
			acknowledgeTimer.Enabled = false;
			blockTimer.Enabled = false;
			characterTimer.Enabled = false;
			onTxEmptyEnabled = false;
			comPort.Flush();
			ClearInput();
			state = State.Idle;
		}
		#endregion

		#region Event handlers
		private void ComPortTxEmpty(object sender, EventArgs args)
		{
			lock (syncRoot)
			{
				if (onTxEmptyEnabled)
				{
					// Cleared first so only the first TxEmpty after a block write moves to
					// SendRelease.
					onTxEmptyEnabled = false;
					acknowledgeTimer.Enabled = true;
					state = State.SendRelease;
				}
			}
		}

		private void ComPortLineError(object sender, Privavio.ComPort.LineErrorEventArgs args)
		{
			lock (syncRoot)
			{
				if (state == State.SendSetup || state == State.SendData || state == State.SendRelease)
				{
					DoSend(false);  // send error, try to resend
				}
				else
				{
					RepeatReceive();  // receive error, request repetition
				}
			}
		}

		private void ComPortRxChar(object sender, EventArgs args)
		{
			lock (syncRoot)
			{
				characterTimer.Enabled = false;
				// Starts from bytes left unprocessed by the previous call, copied so the stored buffer
				// is not changed while parsing.
				Buffer buffer = new Buffer(dataToProcess);
				buffer.Append(comPort.ReadBytes(comPort.InputCount));
				int i = 0;
				bool finish = false;
				while (!finish && (i < buffer.Length))
				{
					switch (state)
					{
						case State.Idle:
							switch (buffer[i])
							{
								case STX:
									{
										i++;
										comPort.WriteByte(DLE);
										state = State.ReceiveData;
										receivedData.Clear();
										characterTimer.Enabled = true;
										blockTimer.Enabled = false;
										break;
									}
								case NAK:
									{
										// Obsolete NAK data byte received, just ignore
										i++;
										break;
									}
								default:
									{
										// Waits one character timeout so the rest of the garbage
										// arrives before the port is purged and NAK is sent.
										System.Threading.Thread.Sleep(CharacterTimeout);
										RepeatReceive();  // receive error, request repetition
										buffer.Clear();
										break;
									}
							}
							break;
						case State.ReceiveData:
							{
								characterTimer.Enabled = false;
								// count data without doubled DLE characters
								int characters = 0;
								// Stops one byte short of the end, so a DLE as the last byte stays
								// unread until its partner arrives and a lone DLE is never taken as
								// data.
								for (int j = i; j < (buffer.Length - 1); j++)
								{
									if (buffer[j] == DLE)
									{
										if (buffer[j + 1] != DLE)
											break;
										j++;
									}
									characters++;
								}
								// copy
								int k = receivedData.Length;            // current end of received data
								receivedData.Append(new byte[characters]);
								int m = k;
								for (int j = i; j < (buffer.Length - 1); )
								{
									if (buffer[j] == DLE)
									{
										if (buffer[j + 1] != DLE)
											break;
										j++;
									}
									receivedData[m++] = buffer[j++];
								}
								k = 0;								// flag for break
								// Advances i over the same bytes copied above; when a single DLE is
								// met, i is left on the byte after it, which must be ETX.
								for (; i < (buffer.Length - 1); )
								{
									if (buffer[i] == DLE)
									{
										if (buffer[i + 1] != DLE)
										{
											state = State.ReceiveETX;
											k = 1;						// flag for break
											i++;							// point to next data byte
											break;
										}
										i++;
									}
									i++;
								}
								if (k == 0)									// no break, so data is exhausted into receivedData
								{
									finish = true;
								}
								characterTimer.Enabled = true;
							}
							break;
						case State.ReceiveETX:
							{
								characterTimer.Enabled = false;
								if (buffer[i] == ETX)
								{
									// Without block check i stays on ETX, and the ReceiveBCC step
									// consumes it in place of a BCC byte.
									if (blockCheck)
										i++;
									state = State.ReceiveBCC;
									characterTimer.Enabled = true;
								}
								else
								{
									RepeatReceive();  // receive error, wait for repetition
									buffer.Clear();
								}
							}
							break;
						case State.ReceiveBCC:
							{
								characterTimer.Enabled = false;
								bool isOk = true;
								if (blockCheck)
									isOk = (CalcBlockCheckData(receivedData.Value) ^ DLE ^ ETX) == buffer[i];
								i++;                                // byte for BCC processed, skip to next one
								if (isOk)
								{
									comPort.WriteByte(DLE);
									state = State.Idle;
									if (DataReceived != null)
									{
										DataReceived(this, new DataReceivedEventArgs(receivedData.Value));
									}
									receivedData.Clear();
									receiveCount = 0;
								}
								else
								{
									RepeatReceive();  // receive error, wait for repetition
									buffer.Clear();
								}
							}
							break;
						case State.SendSetup:
							{
								// The higher side keeps its acknowledge timer running through the
								// partner's STX, so it repeats its own STX in time.
								if (buffer[i] != STX || priority == Priority.Lower)
									acknowledgeTimer.Enabled = false;
								switch (buffer[i])
								{
									case STX:
										{
											// Both sides sent STX at once: the lower-priority side
											// drops to Idle and answers the partner; the higher side
											// ignores it and keeps waiting for DLE.
											if (priority == Priority.Lower)
											{
												state = State.Idle;
											}
											else
											{
												i++;
											}
											break;
										}
									case DLE:
										{
											i++;
											state = State.SendData;
											onTxEmptyEnabled = true;
											comPort.WriteBytes(dataToSend.Value);
											// Called directly so the acknowledge timer and SendRelease
											// state are set even if the port raises no TxEmpty for
											// this write.
											ComPortTxEmpty(this, null);
											break;
										}
									default:
										{
											DoSend(false);  // resend NAK
											buffer.Clear();
											break;
										}
								}
								break;
							}
						case State.SendData:
							{
								if (buffer[i] == NAK)
								{
									DoSend(false);  // repeat
									buffer.Clear();
								}
								else
								{
									Reset();
									System.Threading.Thread.Sleep(CharacterTimeout);
									DoSend(true);  // resend
									buffer.Clear();
								}
								break;
							}
						case State.SendRelease:
							{
								acknowledgeTimer.Enabled = false;
								switch (buffer[i])
								{
									case DLE:
										{
											i++;
											state = State.Idle;
											dataToSend.Clear();
											if (DataSent != null)
											{
												DataSent(this, EventArgs.Empty);
											}
											break;
										}
									case NAK:
										{
											DoSend(false);  // repeat
											buffer.Clear();
											break;
										}
									default:
										{
											Reset();
											System.Threading.Thread.Sleep(CharacterTimeout);
											DoSend(true);  // resend
											buffer.Clear();
											break;
										}
								}
								break;
							}
					}
				}
				// if in right (idle) state and exist data to send, send it
				if (state == State.Idle && dataToSend.Length > 0)
				{
					DoSend(false);
				}
				// copy rest of the data to be processed later
				if (buffer.Length > 0)
				{
					// The count passed is the whole buffer length; Copy clamps it to the bytes
					// remaining after i, so the unprocessed tail is kept for the next RxChar call.
					dataToProcess.Value = buffer.Copy(i, buffer.Value.Length);
				}
				else
				{
					dataToProcess.Clear();
				}
			}
		}
		#endregion

		private void RepeatReceive()
		{
			Reset();
			receiveCount++;
			// With receiveRetry 6 the sixth failure reports Error.Receive and restarts the count
			// instead of sending NAK.
			if (receiveCount >= receiveRetry)
			{
				DoError(Privavio.ProtSuite.Error.Receive);
				receiveCount = 0;
				// A telegram that yielded to the partner's block goes out now.
				if (dataToSend.Length > 0)
					DoSend(false);
			}
			else
			{
				comPort.WriteByte(NAK);
				blockTimer.Enabled = true;
			}
		}

		private void DoSend(bool sendNAK)
		{
			Reset();
			sendCount++;
			// Retries count up from zero set in Send, so with sendRetry 6 the block goes out at
			// most 6 times before Error.Send.
			if (sendCount > sendRetry)
			{
				dataToSend.Clear();
				DoError(Privavio.ProtSuite.Error.Send);
			}
			else
			{
				if (sendNAK)
				{
					comPort.WriteByte(NAK);
				}
				comPort.WriteByte(STX);
				acknowledgeTimer.Enabled = true;
				state = State.SendSetup;
			}
		}

		public void Send(byte[] data)
		{
			lock (syncRoot)
			{
				if (comPort == null)
				{
					DoError(Privavio.ProtSuite.Error.ComPortMissing);
					return;
				}

				// Only one block may be in transit; dataToSend is replaced below.
				if (state != State.Idle)
				{
					DoError(Privavio.ProtSuite.Error.Busy);
					return;
				}

				Reset();

				int dles = 0;
				for (int i = 0; i < data.Length; i++)
				{
					if (data[i] == DLE)
					{
						dles++;
					}
				}
				// Each DLE in the data is sent twice, then DLE ETX closes the block; BCC adds one more
				// byte. Example: 3 bytes with one DLE and BCC give 3+1+2+1 = 7.
				int length = data.Length + dles + 2;
				if (blockCheck)
					length++;
				dataToSend = new Buffer(length);
				int k = 0;
				for (int j = 0; j < data.Length; j++)
				{
					byte b = data[j];
					dataToSend[k++] = b;
					if (b == DLE)
					{
						dataToSend[k++] = b;
					}
				}
				dataToSend[k++] = DLE;
				dataToSend[k++] = ETX;
				if (blockCheck)
				{
					dataToSend[k] = 0;
					// The BCC slot is zeroed first so XOR over the whole buffer covers only data,
					// doubled DLEs, DLE and ETX. Example: data {0x10} gives 0x10^0x10^0x10^0x03 =
					// 0x13.
					dataToSend[k] = CalcBlockCheck(dataToSend.Value);
				}

				sendCount = 0;
				DoSend(false);
			}
		}
	}

	public delegate void DataReceivedEventHandler(object sender, DataReceivedEventArgs e);

	public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);

	public enum Priority : int
	{
		Lower = 0,
		Higher = 1
	}
	public enum Error : int
	{
		ComPortMissing = 0,
		Send = 1,
		Receive = 2,
		Busy = 3
	}

	// describes state of state machine
	internal enum State : int
	{
		Idle = 0,           // idle state of Prot3964R, no data received and no data to send
		SendSetup = 1,      // setup sent
		SendData = 2,       // data sent
		SendRelease = 3,    // release sent
		ReceiveData = 4,    // receiving data without DLEs
		ReceiveETX = 5,     // ETX character (or before ETX) received and under processing
		ReceiveBCC = 6	   // BCC received and under processing
	}
}
