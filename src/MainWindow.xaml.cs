/*
 * Drives a serial-port chip programmer from a WPF window. Bytes arrive on the port's event thread
 * in ComReceive and are queued. The background loop ComRec decodes each chunk and posts it to the
 * UI thread, where text markers route it: the version reply goes to Receive_Data2, which completes
 * or refuses the connection; register-read replies go to Receive_Data; programming results go to
 * Receive_Data3. Vo_Read_ChipData clears a flag per requested register, and Receive_Data acts only
 * once every needed flag is set again. Check and text box settings can also be saved to and loaded
 * from tab-separated text files.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Win32;
using SerialComWindow;

namespace SerialCom;

public partial class MainWindow : Window, IComponentConnector
{
	/// <summary>
	/// Opened by openBtn_Click and closed by Com_Close. Send writes to it without checking, so the
	/// callers here test IsOpen or catch the exception.
	/// </summary>
	private SerialPort ComPort = new SerialPort();
	// Filled on the serial port's thread and emptied on ComRec's, so the queue is synchronized.
	private Queue recQueue = Queue.Synchronized(new Queue());
	/// <summary>
	/// Stopped by SetComLose before the connection state is reset.
	/// </summary>
	private DispatcherTimer autoSendTick = new DispatcherTimer();
	/// <summary>
	/// Port names from the latest GetPort call.
	/// </summary>
	private string[] ports;
	/// <summary>
	/// Bound as the ItemsSource of AvailableComCbobox. Each entry's com property is both the shown
	/// text and the selected value that openBtn_Click opens.
	/// </summary>
	private ObservableCollection<customer> comList = new ObservableCollection<customer>();

	/// <summary>
	/// Reply text collected across chunks. It is read and reset only inside delegates that UIAction
	/// posts to the UI thread.
	/// </summary>
	private string receivedText = "";
	/// <summary>
	/// Hardware_Version is the version reply with "%" removed. File_Writetxt is rebuilt by
	/// Write_to_file, and File_Readtxt holds the last file opened.
	/// </summary>
	private string Hardware_Version, File_Writetxt, File_Readtxt, File_Writetxt2, File_Readtxt2;

	/// <summary>
	/// WaitClose makes ComReceive drop data while the port closes. SetComLose waits for Listening
	/// to fall. ComPortIsOpen becomes true only after the firmware version is accepted.
	/// </summary>
	private bool WaitClose, Listening, ComPortIsOpen;
	/// <summary>
	/// Flag_Check selects the write-verify branch of Receive_Data and Flag_SELAngle the angle-only
	/// branch. Flag_Reg makes ComRec show replies unparsed. Flag_MDorAU true means one-click
	/// programming, where a full read logs nothing beyond the header.
	/// </summary>
	private bool Flag_DatUPD, Flag_Check, Check_as, Flag_SELAngle, Flag_Reg, Flag_SETview, Flag_MDorAU, Flag_TabCon;
	private bool BtnPowerIsOpen, BtnCalIsOpen;

	/// <summary>
	/// Register 0 as last read. A value of 0, 0xFF or one with bit 7 set is treated as a chip read
	/// failure.
	/// </summary>
	private byte Read_ChipID;
	/// <summary>
	/// Slots by register: 0–2 hold 0x03–0x05 (angle), 3–4 hold 0x1B–0x1C, 5 holds 0x25, 6–10 hold
	/// 0x30–0x34, 11 holds 0x41, 12 holds 0x01, 13 holds 0x00 and 14 holds 0x11.
	/// </summary>
	private byte[] Read_ChipData = new byte[15];
	/// <summary>
	/// Vo_Read_ChipData clears a slot when it requests that register. Receive_Data sets it again
	/// when the reply arrives.
	/// </summary>
	private bool[] Flag_ReadUpdata = new bool[15];
	private byte[] Hex_GUIData = new byte[15];
	private bool[] Flag_DataCheck = new bool[16];

	/// <summary>
	/// Per SEND_DATA_HEX slot: Dat_write is the byte sent and Dat_readback is the byte read back.
	/// SEND_DATA_EN marks the slots that were written, and SEND_DATA_CK holds each slot's match
	/// result.
	/// </summary>
	private byte[] Dat_readback = new byte[10];
	private byte[] Dat_write = new byte[10];
	private bool[] SEND_DATA_EN = new bool[10];
	private bool[] SEND_DATA_CK = new bool[10];
	private string[] SEND_DATA_HEX = new string[10];
	// The chip register written from each SEND_DATA_HEX slot, in the order Data_Deal fills them
	// and Receive_Data reads them back.
	private string[] SEND_ADDR_HEX = { "001B", "001C", "0025", "0030", "0031", "0032", "0033", "0034", "0041", "0011" };

	/// <summary>
	/// Angles in degrees decoded from slots 0–2: ReZero during verification, Read_Zdeg for display.
	/// </summary>
	private float ReZero, Read_Zdeg;
	/// <summary>
	/// Zero_deg is a count in 4096ths of a turn, and ReCheckZero is its distance in degrees from
	/// ReZero.
	/// </summary>
	private double ReCheckZero, Zero_deg, ZERO_POS_Offset;
	/// <summary>
	/// Decoded from slot 6 (register 0x30) and slot 7 (0x31); see the full-read branch of
	/// Receive_Data.
	/// </summary>
	private uint Read_ABZ, Read_UVW;
	private ushort MTP_PAGE, ABZ_RES, UVW_RES, ABZ1_RES, tUSER_ID, Hex_Zero;
	private byte Hex_ZN, Hex_UVW, Hex_ZWID, Hex_DIR, Hex_PWMFQ, Hex_BW, Hex_HYST;

	// Header row plus 16 rows of four pieces for the settings file, header plus 60 rows for the
	// register file.
	private string[] WriteTofile = new string[68];
	/// <summary>
	/// 4 header pieces plus 60 rows of 4 pieces gives 244.
	/// </summary>
	private string[] WriteTofile2 = new string[244];
	/// <summary>
	/// One address and one value per register-file row.
	/// </summary>
	private string[] Reg_sendaddr = new string[60];
	private string[] Reg_senddata = new string[60];

	/// <summary>
	/// InitializeComponent has to run first, because GetPort and the button helpers touch named
	/// controls. The port is configured for 115200 baud, 8 data bits, no parity, one stop bit; it
	/// is not opened here.
	/// </summary>
	public MainWindow()
	{
		InitializeComponent();
		ComPort.BaudRate = 115200;
		ComPort.DataBits = 8;
		ComPort.Parity = Parity.None;
		ComPort.StopBits = StopBits.One;
		ComPort.DataReceived += ComReceive;
		// ComRec never returns. As a background thread it does not keep the process alive after
		// the window closes.
		new Thread(ComRec) { IsBackground = true }.Start();
		GetPort();
		DisableChipButtons();
		Btn_rResultChoose(0);
		AuToProgramSet(0);
	}

	/// <summary>
	/// SerialPort.Write encodes the string with the port's Encoding and throws if the port is not
	/// open.
	/// </summary>
	private void Send(string frame)
	{
		ComPort.Write(frame);
	}

	/// <summary>
	/// Must run on the UI thread because it touches recTBox. When tologfile is set, the text is
	/// also appended to log.txt beside the executable.
	/// </summary>
	private void GUI_RecText(string text, bool tologfile)
	{
		recTBox.AppendText(text);
		if (tologfile)
		{
			File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt"), text);
		}
		// Lets the text show at once and handles the replies that ComRec posted meanwhile.
		DispatcherHelper.DoEvents();
	}

	/// <summary>
	/// The timestamp line always goes to log.txt as well.
	/// </summary>
	private void AddTime_Torectext()
	{
		GUI_RecText(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\n", tologfile: true);
	}

	/// <summary>
	/// Every caller passes a literal #AARRGGBB string.
	/// </summary>
	private Color ColorFromString(string argb)
	{
		return (Color)ColorConverter.ConvertFromString(argb);
	}

	/// <summary>
	/// Parses one register-read reply, stores its byte in Read_ChipData and sets the matching
	/// Flag_ReadUpdata slot. Once all slots needed by the current mode are set, it does one of
	/// three things: verifies a write (Flag_Check), shows the angle (Flag_SELAngle) or logs every
	/// setting.
	/// </summary>
	private void Receive_Data(string Recdat)
	{
		// Chunks are appended to receivedText until the text holds a whole reply. ComRec clears
		// receivedText only when a chunk starts a new reply, so a reply split across two reads is
		// joined.
		receivedText += Recdat;
		// A chunk without "Read" is kept until a later chunk completes it.
		if (!receivedText.Contains("Read"))
		{
			return;
		}
		// Reset to true for each reply and then ANDed with the needed flags below, so it ends true
		// only when every one of them has arrived.
		Flag_DatUPD = true;
		// After the prefix is removed, the text splits on tabs and newlines. Field 1 is the
		// register address in hex and field 2 is the value in hex. Until the line end after the
		// value has arrived the text waits for the next chunk; a reply that is not hex is dropped.
		string[] fields = Regex.Replace(receivedText, "6825 SPI Read", "").Split('\t', '\n');
		// Example: if the text after the prefix is "\t001B\t80\n", the fields are "", "001B", "80"
		// and "". Register 0x1B is 27, so 0x80 goes to slot 3.
		if (fields.Length < 4)
		{
			return;
		}
		receivedText = "";
		if (!ushort.TryParse(fields[1], NumberStyles.HexNumber, null, out ushort register) || !byte.TryParse(fields[2], NumberStyles.HexNumber, null, out byte value))
		{
			return;
		}
		// Cases are decimal register numbers: 27 is 0x1B, 48 is 0x30, 65 is 0x41, 275 is 0x113.
		// Any other register changes no slot, but the mode check below still runs.
		switch (register)
		{
		case 0:
			Read_ChipID = value;
			Read_ChipData[13] = value;
			Flag_ReadUpdata[13] = true;
			break;
		case 1:
			Read_ChipData[12] = value;
			Flag_ReadUpdata[12] = true;
			break;
		case 3:
			Read_ChipData[0] = value;
			Flag_ReadUpdata[0] = true;
			break;
		case 4:
			Read_ChipData[1] = value;
			Flag_ReadUpdata[1] = true;
			break;
		case 5:
			Read_ChipData[2] = value;
			Flag_ReadUpdata[2] = true;
			break;
		case 17:
			Read_ChipData[14] = value;
			Flag_ReadUpdata[14] = true;
			break;
		case 27:
			Read_ChipData[3] = value;
			Flag_ReadUpdata[3] = true;
			break;
		case 28:
			Read_ChipData[4] = value;
			Flag_ReadUpdata[4] = true;
			break;
		case 37:
			Read_ChipData[5] = value;
			Flag_ReadUpdata[5] = true;
			break;
		case 48:
			Read_ChipData[6] = value;
			Flag_ReadUpdata[6] = true;
			break;
		case 49:
			Read_ChipData[7] = value;
			Flag_ReadUpdata[7] = true;
			break;
		case 50:
			Read_ChipData[8] = value;
			Flag_ReadUpdata[8] = true;
			break;
		case 51:
			Read_ChipData[9] = value;
			Flag_ReadUpdata[9] = true;
			break;
		case 52:
			Read_ChipData[10] = value;
			Flag_ReadUpdata[10] = true;
			break;
		case 65:
			Read_ChipData[11] = value;
			Flag_ReadUpdata[11] = true;
			break;
		case 275:
			// Calibration result: bits 7-6 of register 0x113.
			GUI_RecText("自校准结果 " + (value >> 6) + "\n\n", tologfile: true);
			break;
		}
		// Write verification. It needs all 15 slots, compares each enabled SEND_DATA_HEX byte with
		// what the chip now holds, and decides the programming step.
		if (Flag_Check)
		{
			Check_as = false;
			for (int i = 0; i < 15; i++)
			{
				Flag_DatUPD &= Flag_ReadUpdata[i];
			}
			if (Flag_DatUPD)
			{
				// Cleared at once, so one write is verified only once.
				Flag_Check = false;
				Dat_readback[0] = Read_ChipData[3];
				Dat_write[0] = Convert.ToByte(SEND_DATA_HEX[0], 16);
				Dat_readback[1] = Read_ChipData[4];
				Dat_write[1] = Convert.ToByte(SEND_DATA_HEX[1], 16);
				Dat_readback[2] = Read_ChipData[5];
				Dat_write[2] = Convert.ToByte(SEND_DATA_HEX[2], 16);
				Dat_readback[3] = Read_ChipData[6];
				Dat_write[3] = Convert.ToByte(SEND_DATA_HEX[3], 16);
				Dat_readback[4] = Read_ChipData[7];
				Dat_write[4] = Convert.ToByte(SEND_DATA_HEX[4], 16);
				// Slot 5 compares only the high nibble. For example, read 0x5A and written 0x53
				// both become 0x50 and match.
				Dat_readback[5] = (byte)(Read_ChipData[8] & 0xF0);
				Dat_write[5] = (byte)(0xF0 & Convert.ToByte(SEND_DATA_HEX[5], 16));
				// The zero-angle slot is not compared byte for byte. Both sides start at 0, and
				// the readback becomes 1 only when the angle check below fails.
				Dat_readback[6] = 0;
				Dat_write[6] = 0;
				Dat_readback[7] = Read_ChipData[10];
				Dat_write[7] = Convert.ToByte(SEND_DATA_HEX[7], 16);
				Dat_readback[8] = Read_ChipData[11];
				Dat_write[8] = Convert.ToByte(SEND_DATA_HEX[8], 16);
				Dat_readback[9] = Read_ChipData[14];
				Dat_write[9] = Convert.ToByte(SEND_DATA_HEX[9], 16);
				Check_as = true;
				if (SEND_DATA_EN[6])
				{
					// The 18-bit angle is reg3 × 1024 + (reg4 / 4) × 16 + reg5 / 16, using integer
					// division and scaled to 360°. For example, reg3 = 0x40 with the others 0
					// gives 65536 × 360 / 262144 = 90°. The largest count, 262143, times 360 still
					// fits in an int.
					ReZero = (float)((Read_ChipData[0] * 1024 + Read_ChipData[1] / 4 * 16 + Read_ChipData[2] / 16) * 360) / 262144f;
					// Converts the written 4096ths count to degrees, so 1024 becomes 90°. A
					// difference within 1°, or 359° or more across the wraparound, counts as a
					// match.
					ReCheckZero = Math.Abs(Zero_deg * 360.0 / 4096.0 - (double)ReZero);
					if (ReCheckZero >= 359.0 | ReCheckZero <= 1.0)
					{
						Dat_readback[6] = 0;
					}
					else
					{
						Dat_readback[6] = 1;
					}
				}
				// Defaulting to true lets slots that were not written pass, and Check_as then ANDs
				// all ten.
				for (int i = 0; i < 10; i++)
				{
					SEND_DATA_CK[i] = true;
				}
				for (int i = 0; i < 10; i++)
				{
					if (SEND_DATA_EN[i])
					{
						SEND_DATA_CK[i] = Dat_readback[i] == Dat_write[i];
					}
				}
				for (int i = 0; i < 10; i++)
				{
					Check_as &= SEND_DATA_CK[i];
				}
				if (Check_as)
				{
					if (ComPort.IsOpen)
					{
						try
						{
							// On a full match, two follow-up frames are sent with pauses between
							// them and a dot is logged.
							Send("$R,P,W,0003,0003,0007#");
							Thread.Sleep(200);
							Send("$P,R,O,6825,FFFF,FFFF#");
							Thread.Sleep(100);
							GUI_RecText(".\n", tologfile: true);
						}
						catch (Exception)
						{
							MessageBox.Show("数据 错误！", "错误");
						}
					}
					else
					{
						MessageBox.Show("串口未连接！", "错误");
					}
				}
				else
				{
					GUI_RecText("数据写入异常！\n\n", tologfile: true);
					Btn_rResultChoose(2);
					power_off();
					MessageBox.Show("数据写入异常！", "错误");
				}
			}
		}
		else if (Flag_SELAngle)
		{
			for (int i = 0; i < 3; i++)
			{
				Flag_DatUPD &= Flag_ReadUpdata[i];
			}
			if (Flag_DatUPD)
			{
				// For example, ID 0x85 has bit 7 set and is reported as a read failure.
				if (Read_ChipID != 0 && Read_ChipID != 0xFF)
				{
					if ((Read_ChipID & 0x80) != 0x80)
					{
						Read_Zdeg = (float)((Read_ChipData[0] * 1024 + Read_ChipData[1] / 4 * 16 + Read_ChipData[2] / 16) * 360) / 262144f;
						AddTime_Torectext();
						ReadData_Zero();
						recScrol.ScrollToBottom();
						return;
					}
					GUI_RecText("芯片读取异常\n请检查芯片连接\n\n", tologfile: true);
					MessageBox.Show("芯片读取异常\n请检查芯片连接！");
					power_off();
				}
				else
				{
					GUI_RecText("芯片读取异常\n请检查芯片连接\n\n", tologfile: true);
					MessageBox.Show("芯片读取异常\n请检查芯片连接！");
					power_off();
				}
			}
		}
		else
		{
			// Full read: needs all 15 slots, then decodes and logs each setting.
			for (int i = 0; i < 15; i++)
			{
				Flag_DatUPD &= Flag_ReadUpdata[i];
			}
			if (Flag_DatUPD)
			{
				if (Read_ChipID != 0 && Read_ChipID != 0xFF)
				{
					if ((Read_ChipID & 0x80) != 0x80)
					{
						Read_Zdeg = (float)((Read_ChipData[0] * 1024 + Read_ChipData[1] / 4 * 16 + Read_ChipData[2] / 16) * 360) / 262144f;
						// For example, slot 6 = 0x23 and slot 7 = 0xFF give Read_ABZ = 3 × 256 +
						// 255 + 1 = 1024 and Read_UVW = 2 + 1 = 3.
						Read_ABZ = (Read_ChipData[6] & 0xFu) * 256 + Read_ChipData[7] + 1;
						Read_UVW = ((Read_ChipData[6] & 0xF0u) >> 4) + 1;
						MTP_PAGE = (ushort)(Read_ChipData[12] & 0xF);
						AddTime_Torectext();
						GUI_RecText("------------------\n\n", tologfile: true);
						if (!Flag_MDorAU)
						{
							ReadData_ABZ();
							ReadData_UVW();
							ReadData_ZPLU();
							ReadData_DIR();
							ReadData_HYST();
							ReadData_BW();
							ReadData_Zero();
							ReadData_PWMFQ();
							// The highest set bit of the page nibble gives the remaining count: 8
							// and above give 0, 4–7 give 1, 2–3 give 2, 1 gives 3, and 0 gives 4.
							// For example, 5 (0b0101) leaves 1.
							if (MTP_PAGE >= 8)
							{
								GUI_RecText("剩余可编程次数 0\n\n", tologfile: true);
								lab_MPP.Content = 0;
							}
							else if (MTP_PAGE < 8 && MTP_PAGE >= 4)
							{
								GUI_RecText("剩余可编程次数 1\n\n", tologfile: true);
								lab_MPP.Content = 1;
							}
							else if (MTP_PAGE < 4 && MTP_PAGE >= 2)
							{
								GUI_RecText("剩余可编程次数 2\n\n", tologfile: true);
								lab_MPP.Content = 2;
							}
							else if (MTP_PAGE < 2 && MTP_PAGE >= 1)
							{
								GUI_RecText("剩余可编程次数 3\n\n", tologfile: true);
								lab_MPP.Content = 3;
							}
							else if (MTP_PAGE < 1)
							{
								GUI_RecText("剩余可编程次数 4\n\n", tologfile: true);
								lab_MPP.Content = 4;
							}
							else
							{
								GUI_RecText("剩余可编程次数 0\n\n", tologfile: true);
								lab_MPP.Content = 0;
							}
							GUI_RecText("------------------\n", tologfile: true);
							recScrol.ScrollToBottom();
						}
					}
					else
					{
						GUI_RecText("芯片读取异常\n请检查芯片连接\n\n", tologfile: true);
						MessageBox.Show("芯片读取异常\n请检查芯片连接！");
						power_off();
					}
				}
				else
				{
					GUI_RecText("芯片读取异常\n请检查芯片连接\n\n", tologfile: true);
					MessageBox.Show("芯片读取异常\n请检查芯片连接！");
					power_off();
				}
			}
		}
	}

	/// <summary>
	/// Handles the version reply, which ends in "%". The connection is completed only when the
	/// version text contains "19.0"; otherwise the port is closed. Text without "%" keeps
	/// accumulating.
	/// </summary>
	private void Receive_Data2(string Recdat)
	{
		receivedText += Recdat;
		if (receivedText.Contains("%"))
		{
			Hardware_Version = Regex.Replace(receivedText, "%", "");
			Hardware.Text = Hardware_Version;
			if (Hardware_Version.Contains("19.0"))
			{
				Com_OPEN();
				COM_OpenSuccess();
			}
			else
			{
				MessageBox.Show("编程器链接失败!\n请检查固件版本号！", "错误", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				Com_Close();
			}
		}
	}

	/// <summary>
	/// ComRec clears receivedText just before calling this, so in practice only the current chunk
	/// is tested. "成功" (success) and "失败" (failure) set the result and power the chip off; anything
	/// else blanks the result.
	/// </summary>
	private void Receive_Data3(string Recdat)
	{
		receivedText += Recdat;
		if (receivedText.Contains("成功"))
		{
			Btn_rResultChoose(1);
			power_off();
		}
		else if (receivedText.Contains("失败"))
		{
			Btn_rResultChoose(2);
			power_off();
		}
		else
		{
			Btn_rResultChoose(0);
		}
	}

	/// <summary>
	/// Raised on a thread of SerialPort's own, not the UI thread, so it only reads and queues; all
	/// parsing happens through ComRec.
	/// </summary>
	private void ComReceive(object sender, SerialDataReceivedEventArgs e)
	{
		if (WaitClose)
		{
			return;
		}
		// The short wait lets more of a reply arrive, so one read takes a larger chunk.
		Thread.Sleep(10);
		try
		{
			byte[] buffer = new byte[ComPort.BytesToRead];
			ComPort.Read(buffer, 0, buffer.Length);
			recQueue.Enqueue(buffer);
		}
		catch
		{
			// A read error while the port is still open is reported. If the port has gone, it is
			// treated as lost and the UI is reset.
			UIAction(delegate
			{
				if (ComPort.IsOpen)
				{
					MessageBox.Show("接收失败，原因未知！");
				}
				else
				{
					SetComLose();
				}
			});
		}
	}

	/// <summary>
	/// Polls the queue every 100 ms when it is empty. Each chunk is decoded with Encoding.Default
	/// and posted to the UI thread, where markers in the text choose the handler.
	/// </summary>
	private void ComRec()
	{
		// Captured by every posted delegate, so it keeps its value between chunks. A chunk with no
		// marker, such as the second half of a split register reply, goes to the same handler as
		// the last chunk that had one.
		byte con = 0;
		while (true)
		{
			if (recQueue.Count > 0)
			{
				byte[] bytes = (byte[])recQueue.Dequeue();
				string recData = Encoding.Default.GetString(bytes);
				UIAction(delegate
				{
					// Register-view mode shows replies with the prefix removed and parses nothing.
					if (Flag_Reg)
					{
						receivedText = Regex.Replace(recData, "6825 SPI", "");
						GUI_RecText(receivedText, tologfile: true);
						recScrol.ScrollToBottom();
					}
					else
					{
						// The tests run in this order, so a later marker wins. A chunk holding
						// both "SPI" and "%" is handled as a version reply.
						if (recData.Contains("SPI"))
						{
							con = 1;
						}
						if (recData.Contains("%"))
						{
							con = 2;
						}
						if (recData.Contains("固化"))
						{
							con = 3;
						}
						switch (con)
						{
						case 1:
							// Only a chunk that starts a reply drops what is left of the last one.
							if (recData.Contains("SPI"))
							{
								receivedText = "";
							}
							Receive_Data(recData);
							break;
						case 2:
							receivedText = "";
							Receive_Data2(recData);
							break;
						case 3:
							GUI_RecText(recData, tologfile: true);
							recScrol.ScrollToBottom();
							receivedText = "";
							Receive_Data3(recData);
							break;
						case 4:
							GUI_RecText(recData, tologfile: true);
							break;
						// Before any marker has been seen, con is 0 and the chunk is only shown.
						default:
							GUI_RecText(recData, tologfile: true);
							recScrol.ScrollToBottom();
							break;
						}
					}
				});
			}
			else
			{
				Thread.Sleep(100);
			}
		}
	}

	/// <summary>
	/// Callable from any thread. It installs a dispatcher synchronization context on the calling
	/// thread and posts the action to the application dispatcher without waiting for it.
	/// </summary>
	private void UIAction(Action action)
	{
		SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(System.Windows.Application.Current.Dispatcher));
		SynchronizationContext.Current.Post(delegate
		{
			action();
		}, null);
	}

	/// <summary>
	/// Returns the window to its disconnected state and re-enables port selection.
	/// </summary>
	private void SetAfterClose()
	{
		openBtn.Content = "连接编程器";
		openBtn.Foreground = new SolidColorBrush(Colors.White);
		OpenImage.Source = new BitmapImage(new Uri("image\\Off.png", UriKind.Relative));
		AvailableComCbobox.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
		AvailableComCbobox.Foreground = new SolidColorBrush(ColorFromString("#FFFFFFFF"));
		ComPortIsOpen = false;
		DisableChipButtons();
		btn_Power.IsEnabled = false;
		AvailableComCbobox.IsEnabled = true;
		// Replacing the text drops earlier lines from the box; log.txt keeps them.
		recTBox.Text = "\n";
		AddTime_Torectext();
		recTBox.Text += "编程器已断开！\n";
		Keyboard.Focus(AvailableComCbobox);
	}

	/// <summary>
	/// Used when the port has vanished. It stops the timer, holds off ComReceive, pumps UI messages
	/// until Listening is false, then refreshes the port list and resets the UI.
	/// </summary>
	private void SetComLose()
	{
		autoSendTick.Stop();
		WaitClose = true;
		while (Listening)
		{
			DispatcherHelper.DoEvents();
		}
		WaitClose = false;
		GetPort();
		SetAfterClose();
	}

	private void AvailableComCbobox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
	{
		GetPort();
	}

	/// <summary>
	/// Runs at start, on each mouse-down on the port box and after a lost port, so the list follows
	/// the ports as they appear. With no ports the list stays cleared.
	/// </summary>
	private void GetPort()
	{
		comList.Clear();
		AvailableComCbobox.DisplayMemberPath = "com1";
		ports = SerialPort.GetPortNames();
		if (ports.Length <= 0)
		{
			return;
		}
		for (int i = 0; i < ports.Length; i++)
		{
			comList.Add(new customer
			{
				com = ports[i]
			});
		}
		AvailableComCbobox.ItemsSource = comList;
		AvailableComCbobox.DisplayMemberPath = "com";
		AvailableComCbobox.SelectedValuePath = "com";
	}

	private void recClearBtn_Click(object sender, RoutedEventArgs e)
	{
		recTBox.Clear();
	}

	/// <summary>
	/// Builds File_Writetxt: a "Status\tData" header, then 16 rows of state, tab, value and CRLF. A
	/// state is "True" or "False", or empty when a box is indeterminate. Row r fills pieces 4r to
	/// 4r+3, so row 16 ends at piece 67.
	/// </summary>
	private void Write_to_file()
	{
		string[] states = new string[16];
		string[] values = new string[16];
		states[0] = Convert.ToString(Cb_All.IsChecked);
		states[1] = Convert.ToString(Cb_ABZ.IsChecked);
		states[2] = Convert.ToString(Cb_UVW.IsChecked);
		states[3] = Convert.ToString(Cb_Zdeg.IsChecked);
		states[4] = Convert.ToString(Cb_Zoffset.IsChecked);
		states[5] = Convert.ToString(Cb_DIR.IsChecked);
		states[6] = Convert.ToString(Cb_Zplu.IsChecked);
		states[7] = Convert.ToString(Cb_ZEDGE.IsChecked);
		states[8] = Convert.ToString(Cb_ZPHASE.IsChecked);
		states[9] = Convert.ToString(Cb_USER_ID.IsChecked);
		states[10] = Convert.ToString(Cb_PWM_SEL.IsChecked);
		states[11] = Convert.ToString(Cb_PWM_FQ.IsChecked);
		states[12] = Convert.ToString(Cb_PWM_POL.IsChecked);
		states[13] = Convert.ToString(Cb_BW.IsChecked);
		states[14] = Convert.ToString(Cb_HYST.IsChecked);
		states[15] = Convert.ToString(Cb_CALFREQ.IsChecked);
		values[0] = tb_ABZ.Text;
		values[1] = tb_UorA.Text;
		values[2] = tb_UVW.Text;
		values[3] = tb_zero_po.Text;
		values[4] = tb_zero_of.Text;
		values[5] = tb_DIR.Text;
		values[6] = tb_Zpulse.Text;
		values[7] = tb_ZEDGE.Text;
		values[8] = tb_ZPHASE.Text;
		values[9] = tb_USERID.Text;
		values[10] = tb_PWM_SEL.Text;
		values[11] = tb_PWM_FQ.Text;
		values[12] = tb_PWM_POL.Text;
		values[13] = tb_BW.Text;
		values[14] = tb_HYST.Text;
		values[15] = tb_CALFREQ.Text;
		File_Writetxt = "";
		WriteTofile[0] = "Status";
		WriteTofile[1] = "\t";
		WriteTofile[2] = "Data";
		WriteTofile[3] = "\r\n";
		for (int row = 1; row < 17; row++)
		{
			WriteTofile[4 * row] = states[row - 1];
			WriteTofile[1 + 4 * row] = "\t";
			WriteTofile[2 + 4 * row] = values[row - 1];
			WriteTofile[3 + 4 * row] = "\r\n";
		}
		foreach (string text in WriteTofile)
		{
			File_Writetxt += text;
		}
	}

	/// <summary>
	/// Reads only the first 16 rows. Extra fields, such as the dashed timestamp line SaveNew
	/// appends or a later block added by SaveOld, are ignored.
	/// </summary>
	private void Recfile_read(string fileText)
	{
		string[] states = new string[16];
		string[] values = new string[16];
		if (fileText.Length > 1)
		{
			fileText = Regex.Replace(fileText, "\r\n", "\n");
			// After CRLF becomes LF, fields 0 and 1 are the header, and row n sits at fields 2n
			// and 2n+1. A file with fewer than 34 fields, or with a state other than True/False,
			// is refused before any box changes.
			string[] fields = fileText.Split('\t', '\n');
			if (fields.Length < 34 || Enumerable.Range(1, 16).Any(row => !bool.TryParse(fields[2 * row], out _)))
			{
				MessageBox.Show("TXT文件格式错误，读取失败！");
				return;
			}
			// For example, "Status\tData\nTrue\t1024\n…" gives fields[2] = "True" and fields[3] =
			// "1024" for row 1.
			states[0] = fields[2];
			values[0] = fields[3];
			states[1] = fields[4];
			values[1] = fields[5];
			states[2] = fields[6];
			values[2] = fields[7];
			states[3] = fields[8];
			values[3] = fields[9];
			states[4] = fields[10];
			values[4] = fields[11];
			states[5] = fields[12];
			values[5] = fields[13];
			states[6] = fields[14];
			values[6] = fields[15];
			states[7] = fields[16];
			values[7] = fields[17];
			states[8] = fields[18];
			values[8] = fields[19];
			states[9] = fields[20];
			values[9] = fields[21];
			states[10] = fields[22];
			values[10] = fields[23];
			states[11] = fields[24];
			values[11] = fields[25];
			states[12] = fields[26];
			values[12] = fields[27];
			states[13] = fields[28];
			values[13] = fields[29];
			states[14] = fields[30];
			values[14] = fields[31];
			states[15] = fields[32];
			values[15] = fields[33];
			// These are the same strings bool.TryParse accepted above.
			Cb_All.IsChecked = Convert.ToBoolean(states[0]);
			Cb_ABZ.IsChecked = Convert.ToBoolean(states[1]);
			Cb_UVW.IsChecked = Convert.ToBoolean(states[2]);
			Cb_Zdeg.IsChecked = Convert.ToBoolean(states[3]);
			Cb_Zoffset.IsChecked = Convert.ToBoolean(states[4]);
			Cb_DIR.IsChecked = Convert.ToBoolean(states[5]);
			Cb_Zplu.IsChecked = Convert.ToBoolean(states[6]);
			Cb_ZEDGE.IsChecked = Convert.ToBoolean(states[7]);
			Cb_ZPHASE.IsChecked = Convert.ToBoolean(states[8]);
			Cb_USER_ID.IsChecked = Convert.ToBoolean(states[9]);
			Cb_PWM_SEL.IsChecked = Convert.ToBoolean(states[10]);
			Cb_PWM_FQ.IsChecked = Convert.ToBoolean(states[11]);
			Cb_PWM_POL.IsChecked = Convert.ToBoolean(states[12]);
			Cb_BW.IsChecked = Convert.ToBoolean(states[13]);
			Cb_HYST.IsChecked = Convert.ToBoolean(states[14]);
			Cb_CALFREQ.IsChecked = Convert.ToBoolean(states[15]);
			tb_ABZ.Text = values[0];
			tb_UorA.Text = values[1];
			tb_UVW.Text = values[2];
			tb_zero_po.Text = values[3];
			tb_zero_of.Text = values[4];
			tb_DIR.Text = values[5];
			tb_Zpulse.Text = values[6];
			tb_ZEDGE.Text = values[7];
			tb_ZPHASE.Text = values[8];
			tb_USERID.Text = values[9];
			tb_PWM_SEL.Text = values[10];
			tb_PWM_FQ.Text = values[11];
			tb_PWM_POL.Text = values[12];
			tb_BW.Text = values[13];
			tb_HYST.Text = values[14];
			tb_CALFREQ.Text = values[15];
			// Brings Cb_All and each text box's enabled state into line with the loaded check
			// states.
			check_all();
			cb_UorA();
			cb_ABZ();
			cb_UorA_tbuvw();
			cb_UorA();
			cb_UVW();
			cb_Zplu();
			cb_Zedge();
			cb_Zphase();
			cb_CALFREQ();
			cb_Zoffset();
			cb_DIR();
			cb_PWM_FQ();
			cb_PWM_POL();
			cb_PWM_SEL();
			cb_HYST();
			cb_BW();
			cb_useid();
			cb_Zdeg();
		}
		else
		{
			MessageBox.Show("TXT文件为空，读取失败！");
		}
	}

	private void FileOpen(object sender, ExecutedRoutedEventArgs e)
	{
		OpenFileDialog openFileDialog = new OpenFileDialog();
		openFileDialog.Filter = "TXT文本|*.txt";
		// ShowDialog returns a nullable bool, and a null result is treated as a cancel.
		if (openFileDialog.ShowDialog() ?? false)
		{
			File_Readtxt = File.ReadAllText(openFileDialog.FileName);
			Recfile_read(File_Readtxt);
		}
	}

	/// <summary>
	/// SaveModWindow's mode picks the action. Any other mode, such as a closed dialog, saves
	/// nothing.
	/// </summary>
	private void FileSave(object sender, RoutedEventArgs e)
	{
		SaveModWindow saveModWindow = new SaveModWindow();
		saveModWindow.Owner = this;
		saveModWindow.ShowDialog();
		if (saveModWindow.mode == "new")
		{
			SaveNew();
		}
		else if (saveModWindow.mode == "old")
		{
			SaveOld();
		}
	}

	private void SaveNew_Click(object sender, RoutedEventArgs e)
	{
		SaveNew();
	}

	private void SaveOld_Click(object sender, RoutedEventArgs e)
	{
		SaveOld();
	}

	/// <summary>
	/// Writes a new file and then appends a dashed line with the save time.
	/// </summary>
	private void SaveNew()
	{
		Write_to_file();
		if (File_Writetxt.Length <= 27)
		{
			MessageBox.Show("数据为空，无法保存！");
			return;
		}
		SaveFileDialog saveFileDialog = new SaveFileDialog();
		saveFileDialog.Filter = "TXT文本|*.txt";
		if (saveFileDialog.ShowDialog() ?? false)
		{
			File.WriteAllText(saveFileDialog.FileName, File_Writetxt);
			File.AppendAllText(saveFileDialog.FileName, "\r\n------" + DateTime.Now.ToString() + "\r\n");
			MessageBox.Show("保存成功！");
		}
	}

	/// <summary>
	/// Adds the current block to the end of an existing file. The character count is shown in the
	/// box but not written to log.txt.
	/// </summary>
	private void SaveOld()
	{
		Write_to_file();
		if (File_Writetxt.Length <= 27)
		{
			MessageBox.Show("The data is empty，cannot be saved!");
			return;
		}
		OpenFileDialog openFileDialog = new OpenFileDialog();
		openFileDialog.Filter = "TXT文本|*.txt";
		if (openFileDialog.ShowDialog() ?? false)
		{
			GUI_RecText(File_Writetxt.Length.ToString(), tologfile: false);
			File.AppendAllText(openFileDialog.FileName, File_Writetxt);
			MessageBox.Show("Added successful！");
		}
	}

	private void info_click(object sender, RoutedEventArgs e)
	{
		if (ComPort.IsOpen)
		{
			InfoWindow infoWindow = new InfoWindow();
			infoWindow.Owner = this;
			infoWindow.ShowDialog();
		}
		else
		{
			MessageBox.Show("串口未连接！", "错误");
		}
	}

	/// <summary>
	/// Sends one read request per register with 60 ms gaps, 15 requests or about 0.9 s in all.
	/// After each request it clears the slot that Receive_Data's switch fills for that register;
	/// register 0x0011, for example, maps to slot 14.
	/// </summary>
	private void Vo_Read_ChipData()
	{
		if (!ComPort.IsOpen)
		{
			return;
		}
		try
		{
			Send("$C,S,R,6825,0000,FFFF#");
			Thread.Sleep(60);
			Flag_ReadUpdata[13] = false;
			Send("$C,S,R,6825,0003,FFFF#");
			Thread.Sleep(60);
			Flag_ReadUpdata[0] = false;
			Send("$C,S,R,6825,0004,FFFF#");
			Thread.Sleep(60);
			Flag_ReadUpdata[1] = false;
			Send("$C,S,R,6825,0005,FFFF#");
			Thread.Sleep(60);
			Flag_ReadUpdata[2] = false;
			Send("$C,S,R,6825,0011,FFFF#");
			Thread.Sleep(60);
			Flag_ReadUpdata[14] = false;
			Send("$C,S,R,6825,001B,FFFF#");
			Thread.Sleep(60);
			Flag_ReadUpdata[3] = false;
			Send("$C,S,R,6825,001C,FFFF#");
			Thread.Sleep(60);
			Flag_ReadUpdata[4] = false;
			Send("$C,S,R,6825,0025,FFFF#");
			Thread.Sleep(60);
			Flag_ReadUpdata[5] = false;
			Send("$C,S,R,6825,0030,FFFF#");
			Thread.Sleep(60);
			Flag_ReadUpdata[6] = false;
			Send("$C,S,R,6825,0031,FFFF#");
			Thread.Sleep(60);
			Flag_ReadUpdata[7] = false;
			Send("$C,S,R,6825,0032,FFFF#");
			Thread.Sleep(60);
			Flag_ReadUpdata[8] = false;
			Send("$C,S,R,6825,0033,FFFF#");
			Thread.Sleep(60);
			Flag_ReadUpdata[9] = false;
			Send("$C,S,R,6825,0034,FFFF#");
			Thread.Sleep(60);
			Flag_ReadUpdata[10] = false;
			Send("$C,S,R,6825,0041,FFFF#");
			Thread.Sleep(60);
			Flag_ReadUpdata[11] = false;
			Send("$C,S,R,6825,0001,FFFF#");
			Thread.Sleep(60);
			Flag_ReadUpdata[12] = false;
		}
		catch (Exception)
		{
			MessageBox.Show("数据发送异常！", "错误");
		}
	}

	/// <summary>
	/// Powers the chip and waits 300 ms. It clears the angle-only and register-view flags so the
	/// next read replies reach the full-read branch, then enables the chip buttons and syncs the
	/// text boxes.
	/// </summary>
	private void power_on_CHIPONLY()
	{
		if (ComPort.IsOpen)
		{
			try
			{
				GUI_RecText("\n", tologfile: true);
				AddTime_Torectext();
				GUI_RecText("芯片电源上电！\n", tologfile: true);
				Send("$R,P,W,0003,0001,0003#");
				Thread.Sleep(300);
				Flag_SELAngle = false;
				Flag_Reg = false;
				Flag_SETview = false;
				EnableChipButtons();
				cb_DIR();
				cb_ABZ();
				cb_UVW();
				cb_Zplu();
				cb_Zedge();
				cb_Zphase();
				cb_Zdeg();
				cb_Zoffset();
				cb_PWM_FQ();
				cb_PWM_POL();
				cb_PWM_SEL();
				cb_HYST();
				cb_BW();
				cb_useid();
				cb_CALFREQ();
				BtnPowerIsOpen = true;
				Color color = (Color)ColorConverter.ConvertFromString("#FFFF5858");
				LabPower.Content = "电源 开";
				LabPower.Foreground = new SolidColorBrush(color);
				ImageBrush background = new ImageBrush
				{
					ImageSource = new BitmapImage(new Uri("pack://application:,,,/image/powon2.png", UriKind.Absolute))
				};
				btn_Power.Background = background;
			}
			catch (Exception)
			{
				MessageBox.Show("数据发送异常！", "错误");
			}
		}
		else
		{
			MessageBox.Show("串口未连接！", "错误");
		}
	}

	/// <summary>
	/// Acts as a toggle. An open port is closed. A closed port is opened, but it is not treated as
	/// connected until Receive_Data2 accepts the version.
	/// </summary>
	private void openBtn_Click(object sender, RoutedEventArgs e)
	{
		if (ComPort.IsOpen)
		{
			Com_Close();
			return;
		}
		if (AvailableComCbobox.SelectedValue == null)
		{
			MessageBox.Show("请选择串口！", "错误");
			return;
		}
		try
		{
			ComPort.PortName = AvailableComCbobox.SelectedValue.ToString();
			ComPort.Open();
			// Asks the programmer for its firmware version. The reply ends in "%" and goes to
			// Receive_Data2, which completes or refuses the connection.
			Send("$R,P,R,0000,FFFF,FFFF#");
		}
		catch (Exception)
		{
			MessageBox.Show("串口打开失败！", "错误");
		}
	}

	private void Com_OPEN()
	{
		ComPortIsOpen = true;
		AvailableComCbobox.IsEnabled = false;
	}

	private void COM_OpenSuccess()
	{
		openBtn.Content = "断开编程器";
		OpenImage.Source = new BitmapImage(new Uri("pack://application:,,,/image/On.png", UriKind.Absolute));
		btn_Power.IsEnabled = true;
		// One-click programming powers the chip by itself, so the write button is usable at once.
		if (Flag_MDorAU)
		{
			btn_write.IsEnabled = true;
		}
		GUI_RecText("\n", tologfile: false);
		AddTime_Torectext();
		GUI_RecText("编程器已连接！\n", tologfile: true);
	}

	/// <summary>
	/// WaitClose makes ComReceive return early for any event raised while the port closes.
	/// </summary>
	private void Com_Close()
	{
		WaitClose = true;
		ComPort.Close();
		WaitClose = false;
		SetAfterClose();
	}

	private void DisableChipButtons()
	{
		SetChipButtons(false);
	}

	private void EnableChipButtons()
	{
		SetChipButtons(true);
	}

	/// <summary>
	/// Write, read, zero-angle and both calibration buttons share one enabled state.
	/// </summary>
	private void SetChipButtons(bool enabled)
	{
		btn_write.IsEnabled = enabled;
		btn_Read.IsEnabled = enabled;
		btn_Zero_deg.IsEnabled = enabled;
		btn_Cal_EN.IsEnabled = enabled;
		btn_CAL_READ.IsEnabled = enabled;
	}

	/// <summary>
	/// 0 neutral, 1 success, 2 failure.
	/// </summary>
	private void Btn_rResultChoose(int result)
	{
		switch (result)
		{
		case 1:
			btn_rResult.Content = "成功";
			btn_rResult.Background = new SolidColorBrush(ColorFromString("#FF00B050"));
			break;
		case 2:
			btn_rResult.Content = "失败";
			btn_rResult.Background = new SolidColorBrush(ColorFromString("#FFFF0000"));
			break;
		default:
			btn_rResult.Content = "";
			btn_rResult.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
			break;
		}
	}

	/// <summary>
	/// Each cb_ helper enables its text box only when its check box is checked. IsChecked is a
	/// nullable bool, so indeterminate counts as unchecked.
	/// </summary>
	private void cb_ABZ()
	{
		tb_ABZ.IsEnabled = Cb_ABZ.IsChecked == true;
	}

	/// <summary>
	/// The UVW box governs both the mode combo and the count box.
	/// </summary>
	private void cb_UVW()
	{
		cb_UorA();
		cb_UorA_tbuvw();
	}

	private void cb_UorA()
	{
		tb_UorA.IsEnabled = Cb_UVW.IsChecked == true;
	}

	private void cb_UorA_tbuvw()
	{
		// The selected item, not Text: inside SelectionChanged the Text still holds the old item.
		// In -A-B-Z mode the count comes from tb_ABZ, so tb_UVW is only used for UVW.
		tb_UVW.IsEnabled = Cb_UVW.IsChecked == true && (string)tb_UorA.SelectedItem == "UVW 极对数(1~16)";
	}

	private void cb_Zdeg()
	{
		tb_zero_po.IsEnabled = Cb_Zdeg.IsChecked == true;
	}

	private void cb_Zoffset()
	{
		tb_zero_of.IsEnabled = Cb_Zoffset.IsChecked == true;
	}

	private void cb_DIR()
	{
		tb_DIR.IsEnabled = Cb_DIR.IsChecked == true;
	}

	private void cb_Zplu()
	{
		tb_Zpulse.IsEnabled = Cb_Zplu.IsChecked == true;
	}

	private void cb_Zedge()
	{
		tb_ZEDGE.IsEnabled = Cb_ZEDGE.IsChecked == true;
	}

	private void cb_Zphase()
	{
		tb_ZPHASE.IsEnabled = Cb_ZPHASE.IsChecked == true;
	}

	private void cb_useid()
	{
		tb_USERID.IsEnabled = Cb_USER_ID.IsChecked == true;
	}

	private void cb_PWM_SEL()
	{
		tb_PWM_SEL.IsEnabled = Cb_PWM_SEL.IsChecked == true;
	}

	private void cb_PWM_FQ()
	{
		tb_PWM_FQ.IsEnabled = Cb_PWM_FQ.IsChecked == true;
	}

	private void cb_PWM_POL()
	{
		tb_PWM_POL.IsEnabled = Cb_PWM_POL.IsChecked == true;
	}

	private void cb_BW()
	{
		tb_BW.IsEnabled = Cb_BW.IsChecked == true;
	}

	private void cb_HYST()
	{
		tb_HYST.IsEnabled = Cb_HYST.IsChecked == true;
	}

	private void cb_CALFREQ()
	{
		tb_CALFREQ.IsEnabled = Cb_CALFREQ.IsChecked == true;
	}

	// The fifteen item boxes that Cb_All stands for.
	private CheckBox[] ItemBoxes()
	{
		return new CheckBox[] { Cb_ABZ, Cb_UVW, Cb_Zdeg, Cb_Zoffset, Cb_DIR, Cb_Zplu, Cb_ZEDGE, Cb_ZPHASE, Cb_USER_ID, Cb_PWM_SEL, Cb_PWM_FQ, Cb_PWM_POL, Cb_BW, Cb_HYST, Cb_CALFREQ };
	}

	/// <summary>
	/// Checked only when all fifteen item boxes are checked.
	/// </summary>
	private void check_all()
	{
		Cb_All.IsChecked = Array.TrueForAll(ItemBoxes(), box => box.IsChecked == true);
	}

	/// <summary>
	/// Copies Cb_All to every item box, where indeterminate counts as unchecked, then re-syncs each
	/// text box.
	/// </summary>
	private void cb_all()
	{
		foreach (CheckBox box in ItemBoxes())
		{
			box.IsChecked = Cb_All.IsChecked == true;
		}
		cb_DIR(); cb_ABZ(); cb_UVW(); cb_Zplu(); cb_Zedge(); cb_Zphase(); cb_Zdeg();
		cb_Zoffset(); cb_PWM_FQ(); cb_PWM_POL(); cb_PWM_SEL(); cb_HYST(); cb_BW();
		cb_useid(); cb_CALFREQ();
	}

	// Each ReadData_ logs one setting the chip holds, decoding the bits Data_Deal writes.
	private void ReadData_ABZ()
	{
		GUI_RecText("ABZ分辨率 " + Read_ABZ + "\n\n", tologfile: true);
	}

	/// <summary>
	/// Bit 7 of register 0x25 selects -A-B-Z output, which reuses Read_ABZ instead of the pole-pair
	/// count.
	/// </summary>
	private void ReadData_UVW()
	{
		if ((Read_ChipData[5] & 0x80) != 0)
		{
			GUI_RecText("-A-B-Z分辨率 " + Read_ABZ + "\n\n", tologfile: true);
		}
		else
		{
			GUI_RecText("UVW极对数 " + Read_UVW + "\n\n", tologfile: true);
		}
	}

	/// <summary>
	/// Bits 6–4 of register 0x32 give an index from 0 to 7.
	/// </summary>
	private void ReadData_ZPLU()
	{
		GUI_RecText("Z脉冲宽度 " + ItemText(tb_Zpulse, (Read_ChipData[8] >> 4) & 0x07) + "\n\n", tologfile: true);
	}

	/// <summary>
	/// Bit 7 of register 0x1B gives index 0 or 1.
	/// </summary>
	private void ReadData_DIR()
	{
		GUI_RecText("旋转方向 " + ItemText(tb_DIR, Read_ChipData[3] >> 7) + "\n\n", tologfile: true);
	}

	/// <summary>
	/// Bit 7 of 0x32 becomes bit 2 and bits 7–6 of 0x34 become bits 1–0. For example, 0x80 and 0x40
	/// give 4 | 1 = 5.
	/// </summary>
	private void ReadData_HYST()
	{
		GUI_RecText("迟滞 " + ItemText(tb_HYST, ((Read_ChipData[8] >> 7) << 2) | (Read_ChipData[10] >> 6)) + "\n\n", tologfile: true);
	}

	/// <summary>
	/// The low six bits of register 0x41. Three values have names; any other shows as hex, so 0x12
	/// becomes "0x12".
	/// </summary>
	private void ReadData_BW()
	{
		int bw = Read_ChipData[11] & 0x3F;
		string text = bw == 0x00 ? "默认值" : bw == 0x36 ? "中等值" : bw == 0x24 ? "快速值" : string.Format("0x{0:X2}", bw);
		GUI_RecText("带宽 " + text + "\n\n", tologfile: true);
	}

	/// <summary>
	/// Bit 7 of register 0x11 gives index 0 or 1.
	/// </summary>
	private void ReadData_PWMFQ()
	{
		GUI_RecText("PWM频率 " + ItemText(tb_PWM_FQ, Read_ChipData[14] >> 7) + "\n\n", tologfile: true);
	}

	/// <summary>
	/// Also puts the angle into tb_zero_po, rounded to two decimals, so 90 shows as "90.00".
	/// </summary>
	private void ReadData_Zero()
	{
		tb_zero_po.Text = Read_Zdeg.ToString("0.00");
		GUI_RecText("当前角度 " + tb_zero_po.Text + "°\n\n", tologfile: true);
	}

	// The combo item whose position is the code Data_Deal writes for it; a code with no item is
	// shown as its number.
	private static string ItemText(ComboBox box, int code)
	{
		return code < box.Items.Count ? (string)box.Items[code] : code.ToString();
	}
}
