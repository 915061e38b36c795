/*
 * Handles the register page of the main window, a grid of 60 address/data text boxes spread over
 * three pages of 20 rows. Data_Regedit pads and checks the grid values, which then become text
 * commands for the serial port or a tab-separated text file. The write and read buttons send one
 * command per filled row through Send, pausing 80 ms between commands on the calling thread. Other
 * buttons send fixed power or register commands. The grid can be saved to and loaded from a file
 * whose layout Write_to_file2 and Recfile_read2 share, and a password-guarded double right-click
 * shows or hides the register tab.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace SerialCom
{
    public partial class MainWindow : Window
    {
        private void LabPower_MouseRightButtonDown(object sender, MouseButtonEventArgs e)//右键双击
        {
            // Only a double click (ClickCount 2) toggles the tab; a single right click does
            // nothing.
            if (e.ClickCount == 2)
            {
                // Flag_TabCon records whether the register tab is shown. Opening it needs the
                // password dialog to succeed, but closing it does not.
                if (Flag_TabCon == false)
                {
                    bool flg = FunctionAdd_Passwore("258456");//弹出密码框并验证成功
                    // When the dialog result is false, the tab stays hidden and Flag_TabCon stays
                    // false, so the next double click asks again.
                    if (flg==true)
                    {
                        Register.Visibility = System.Windows.Visibility.Visible;
                        // BeginInvoke queues the tab switch to run after this handler returns,
                        // after the register tab has been made visible.
                        Dispatcher.BeginInvoke(new Action(() => { TabCon_6825.SelectedIndex = 1; }));
                        // The flag is set only on this success path, so the else branch below is
                        // reached only while the tab is open.
                        Flag_TabCon = true;
                        // Puts the caret in the first address box of page 1 so typing can start at
                        // once.
                        Keyboard.Focus(tb_addre0);
                        
                    }
                }
                else
                {
                    // Hides the tab and moves the selection back to the first tab. The grid
                    // contents and the arrays are kept, so reopening shows the same values.
                    Register.Visibility = System.Windows.Visibility.Collapsed;
                    Dispatcher.BeginInvoke(new Action(() => { TabCon_6825.SelectedIndex = 0; }));
                    Flag_TabCon = false;
                }
            }

        }
        /// <summary>
        //寄存器读写相关函数
        /// </summary>
        private int Data_Regedit()//将地址值与数据值单独输出
        {
            // Copies the three pages row by row. Box n lands at array index n, and index i belongs
            // to page i/20+1, row i%20+1. The text boxes themselves are never changed; padding
            // happens only in Reg_sendaddr and Reg_senddata.
            Reg_sendaddr[0] = tb_addre0.Text;
            Reg_sendaddr[20] = tb_addre20.Text;
            Reg_sendaddr[40] = tb_addre40.Text;

            Reg_sendaddr[1] = tb_addre1.Text;
            Reg_sendaddr[21] = tb_addre21.Text;
            Reg_sendaddr[41] = tb_addre41.Text;

            Reg_sendaddr[2] = tb_addre2.Text;
            Reg_sendaddr[22] = tb_addre22.Text;
            Reg_sendaddr[42] = tb_addre42.Text;

            Reg_sendaddr[3] = tb_addre3.Text;
            Reg_sendaddr[23] = tb_addre23.Text;
            Reg_sendaddr[43] = tb_addre43.Text;

            Reg_sendaddr[4] = tb_addre4.Text;
            Reg_sendaddr[24] = tb_addre24.Text;
            Reg_sendaddr[44] = tb_addre44.Text;

            Reg_sendaddr[5] = tb_addre5.Text;
            Reg_sendaddr[25] = tb_addre25.Text;
            Reg_sendaddr[45] = tb_addre45.Text;

            Reg_sendaddr[6] = tb_addre6.Text;
            Reg_sendaddr[26] = tb_addre26.Text;
            Reg_sendaddr[46] = tb_addre46.Text;

            Reg_sendaddr[7] = tb_addre7.Text;
            Reg_sendaddr[27] = tb_addre27.Text;
            Reg_sendaddr[47] = tb_addre47.Text;

            Reg_sendaddr[8] = tb_addre8.Text;
            Reg_sendaddr[28] = tb_addre28.Text;
            Reg_sendaddr[48] = tb_addre48.Text;

            Reg_sendaddr[9] = tb_addre9.Text;
            Reg_sendaddr[29] = tb_addre29.Text;
            Reg_sendaddr[49] = tb_addre49.Text;

            Reg_sendaddr[10] = tb_addre10.Text;
            Reg_sendaddr[30] = tb_addre30.Text;
            Reg_sendaddr[50] = tb_addre50.Text;

            Reg_sendaddr[11] = tb_addre11.Text;
            Reg_sendaddr[31] = tb_addre31.Text;
            Reg_sendaddr[51] = tb_addre51.Text;

            Reg_sendaddr[12] = tb_addre12.Text;
            Reg_sendaddr[32] = tb_addre32.Text;
            Reg_sendaddr[52] = tb_addre52.Text;

            Reg_sendaddr[13] = tb_addre13.Text;
            Reg_sendaddr[33] = tb_addre33.Text;
            Reg_sendaddr[53] = tb_addre53.Text;

            Reg_sendaddr[14] = tb_addre14.Text;
            Reg_sendaddr[34] = tb_addre34.Text;
            Reg_sendaddr[54] = tb_addre54.Text;

            Reg_sendaddr[15] = tb_addre15.Text;
            Reg_sendaddr[35] = tb_addre35.Text;
            Reg_sendaddr[55] = tb_addre55.Text;

            Reg_sendaddr[16] = tb_addre16.Text;
            Reg_sendaddr[36] = tb_addre36.Text;
            Reg_sendaddr[56] = tb_addre56.Text;

            Reg_sendaddr[17] = tb_addre17.Text;
            Reg_sendaddr[37] = tb_addre37.Text;
            Reg_sendaddr[57] = tb_addre57.Text;

            Reg_sendaddr[18] = tb_addre18.Text;
            Reg_sendaddr[38] = tb_addre38.Text;
            Reg_sendaddr[58] = tb_addre58.Text;

            Reg_sendaddr[19] = tb_addre19.Text;
            Reg_sendaddr[39] = tb_addre39.Text;
            Reg_sendaddr[59] = tb_addre59.Text;

            // Pads short entries to four characters with leading zeros, e.g. "A" becomes "000A"
            // and "1F" becomes "001F". An empty box stays empty, and the send loops and file
            // writer rely on that to skip or blank the row. Length is the only test made here.
            for (int i = 0; i < 60; i++)
            {
                if (Reg_sendaddr[i].Length == 1)
                {
                    Reg_sendaddr[i] = "000" + Reg_sendaddr[i];
                }
                else if (Reg_sendaddr[i].Length == 2)
                {
                    Reg_sendaddr[i] = "00" + Reg_sendaddr[i];
                }
                else if (Reg_sendaddr[i].Length == 3)
                {
                    Reg_sendaddr[i] = "0" + Reg_sendaddr[i];
                }
                // Stops at the first entry longer than four characters, reports it by page and
                // row, and returns 0 without reading the data boxes. For example, i = 45 gives
                // page 3, row 45 - 40 + 1 = 6. Earlier entries are already padded in the array,
                // and Reg_senddata keeps whatever the previous call left.
                if (Reg_sendaddr[i].Length > 4)//如果地址超过4位，则判断地址输入有问题
                {
                    if (i < 20)
                    {
                        MessageBox.Show("第1页第" + (i + 1) + "行输入地址有误！", "错误");
                        return 0;
                    }
                    else if (i >= 20 && i < 40)
                    {
                        MessageBox.Show("第2页第" + (i - 20 + 1) + "行输入地址有误！", "错误");
                        return 0;
                    }
                    else
                    {
                        MessageBox.Show("第3页第" + (i - 40 + 1) + "行输入地址有误！", "错误");
                        return 0;
                    }
                }
            }
            // Data boxes use the same index layout as the address boxes, so Reg_senddata[i] pairs
            // with Reg_sendaddr[i] for the same page and row.
            Reg_senddata[0] = tb_dat0.Text;
            Reg_senddata[20] = tb_dat20.Text;
            Reg_senddata[40] = tb_dat40.Text;

            Reg_senddata[1] = tb_dat1.Text;
            Reg_senddata[21] = tb_dat21.Text;
            Reg_senddata[41] = tb_dat41.Text;

            Reg_senddata[2] = tb_dat2.Text;
            Reg_senddata[22] = tb_dat22.Text;
            Reg_senddata[42] = tb_dat42.Text;

            Reg_senddata[3] = tb_dat3.Text;
            Reg_senddata[23] = tb_dat23.Text;
            Reg_senddata[43] = tb_dat43.Text;

            Reg_senddata[4] = tb_dat4.Text;
            Reg_senddata[24] = tb_dat24.Text;
            Reg_senddata[44] = tb_dat44.Text;

            Reg_senddata[5] = tb_dat5.Text;
            Reg_senddata[25] = tb_dat25.Text;
            Reg_senddata[45] = tb_dat45.Text;

            Reg_senddata[6] = tb_dat6.Text;
            Reg_senddata[26] = tb_dat26.Text;
            Reg_senddata[46] = tb_dat46.Text;

            Reg_senddata[7] = tb_dat7.Text;
            Reg_senddata[27] = tb_dat27.Text;
            Reg_senddata[47] = tb_dat47.Text;

            Reg_senddata[8] = tb_dat8.Text;
            Reg_senddata[28] = tb_dat28.Text;
            Reg_senddata[48] = tb_dat48.Text;

            Reg_senddata[9] = tb_dat9.Text;
            Reg_senddata[29] = tb_dat29.Text;
            Reg_senddata[49] = tb_dat49.Text;

            Reg_senddata[10] = tb_dat10.Text;
            Reg_senddata[30] = tb_dat30.Text;
            Reg_senddata[50] = tb_dat50.Text;

            Reg_senddata[11] = tb_dat11.Text;
            Reg_senddata[31] = tb_dat31.Text;
            Reg_senddata[51] = tb_dat51.Text;

            Reg_senddata[12] = tb_dat12.Text;
            Reg_senddata[32] = tb_dat32.Text;
            Reg_senddata[52] = tb_dat52.Text;

            Reg_senddata[13] = tb_dat13.Text;
            Reg_senddata[33] = tb_dat33.Text;
            Reg_senddata[53] = tb_dat53.Text;

            Reg_senddata[14] = tb_dat14.Text;
            Reg_senddata[34] = tb_dat34.Text;
            Reg_senddata[54] = tb_dat54.Text;

            Reg_senddata[15] = tb_dat15.Text;
            Reg_senddata[35] = tb_dat35.Text;
            Reg_senddata[55] = tb_dat55.Text;

            Reg_senddata[16] = tb_dat16.Text;
            Reg_senddata[36] = tb_dat36.Text;
            Reg_senddata[56] = tb_dat56.Text;

            Reg_senddata[17] = tb_dat17.Text;
            Reg_senddata[37] = tb_dat37.Text;
            Reg_senddata[57] = tb_dat57.Text;

            Reg_senddata[18] = tb_dat18.Text;
            Reg_senddata[38] = tb_dat38.Text;
            Reg_senddata[58] = tb_dat58.Text;

            Reg_senddata[19] = tb_dat19.Text;
            Reg_senddata[39] = tb_dat39.Text;
            Reg_senddata[59] = tb_dat59.Text;

            // Same padding and four-character limit as for addresses. A failure here returns 0
            // after all 60 addresses have already been stored.
            for (int i = 0; i < 60; i++)
            {
                if (Reg_senddata[i].Length == 1)
                {
                    Reg_senddata[i] = "000" + Reg_senddata[i];
                }
                else if (Reg_senddata[i].Length == 2)
                {
                    Reg_senddata[i] = "00" + Reg_senddata[i];
                }
                else if (Reg_senddata[i].Length == 3)
                {
                    Reg_senddata[i] = "0" + Reg_senddata[i];
                }
                if (Reg_senddata[i].Length > 4)//如果数据大于0xFFFF，则判断数据输入有问题
                {
                    if (i < 20)
                    {
                        MessageBox.Show("第1页第" + (i + 1) + "行输入数据有误！", "错误");
                        return 0;
                    }
                    else if (i >= 20 && i < 40)
                    {
                        MessageBox.Show("第2页第" + (i - 20 + 1) + "行输入数据有误！", "错误");
                        return 0;
                    }
                    else
                    {
                        MessageBox.Show("第3页第" + (i - 40 + 1) + "行输入数据有误！", "错误");
                        return 0;
                    }
                }
            }
            // 1 means every address and data entry is empty or at most four characters long.
            // Callers go on only when they get this value.
            return 1;
        }
        /// <summary>
        /// Writes the grid to the device. Once Data_Regedit passes, each row whose address and data
        /// are both non-empty becomes one write command, e.g. address "12" and data "FF" give
        /// "$C,S,W,6825,0012,00FF#". Rows go out in index order 0 to 59, so page 1 is sent first.
        /// </summary>
        private void btn_SPI_W_Click(object sender, RoutedEventArgs e)
        {/*开始写*/
            // Flag_Reg is set before the port check, so it is true even when nothing is sent.
            Flag_Reg = true;
            if (ComPort.IsOpen == true)
            {
                if (Data_Regedit() == 1)
                {
                    try
                    {
                        // The try block wraps the whole loop, so an exception from Send shows the
                        // message and skips every remaining row.
                        for (int i = 0; i < 60; i++)
                        {
                            // A row with only an address or only data is not written; it is still
                            // checked by Data_Regedit above.
                            if (Reg_sendaddr[i]!="" &&Reg_senddata[i]!="")
                            {
                                Send("$C,S,W,6825," + Reg_sendaddr[i] + "," + Reg_senddata[i] + "#");//CMD,W,nn,nn,nn,nn#;
                                // Each pause runs on the UI thread, so a full grid of 60 rows
                                // keeps the window busy for about 60 × 80 ms = 4.8 s.
                                Thread.Sleep(80);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("发送数据时发生错误！", "错误提示");
                    }
                }
            }
            else
            {
                System.Windows.MessageBox.Show("串口未打开！", "错误提示");
            }
        }

        /// <summary>
        /// Reads the grid from the device. Every non-empty address, with or without data, becomes
        /// one read command whose data field is the fixed FFFF. Data boxes still pass through
        /// Data_Regedit, so an overlong data entry also blocks reading.
        /// </summary>
        private void btn_SPI_R_Click(object sender, RoutedEventArgs e)
        {/*开始读*/
            Flag_Reg = true;
            if (ComPort.IsOpen == true)
            {
                if (Data_Regedit() == 1)
                {
                    try
                    {
                        for (int i = 0; i < 60; i++)
                        {
                            if (Reg_sendaddr[i] != "")
                            {
                                // For example, address "3" is padded to "0003" and gives
                                // "$C,S,R,6825,0003,FFFF#". Any reply is handled outside this
                                // method.
                                Send("$C,S,R,6825," + Reg_sendaddr[i] + ",FFFF#");
                                Thread.Sleep(80);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.MessageBox.Show("发送数据时发生错误！", "错误提示");
                    }
                }
            }
            else
            {
                System.Windows.MessageBox.Show("串口未打开！", "错误提示");
            }

        }

        /// <summary>
        /// Sends one fixed command that turns on chip power, per its comment, then waits 100 ms and
        /// logs a line to the receive view via GUI_RecText. The log line is written after the wait
        /// whether or not the device answered; no reply is checked here.
        /// </summary>
        private void btn_VCCopen_debug_Click(object sender, RoutedEventArgs e)
        {
            if(ComPort.IsOpen==true)
            {
                try
                {
                    Send("$R,P,W,0003,0001,0003#");//芯片电源开启
                    Thread.Sleep(100);
                    GUI_RecText("芯片电源开启！\n", true);
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("数据 错误！", "错误");
                }
            }
            else
            {
                System.Windows.MessageBox.Show("串口未连接！", "错误");
            }
        }

        /// <summary>
        /// Counterpart of the power-on button: it sends the same command except for the last field,
        /// then does the same 100 ms wait and log line.
        /// </summary>
        private void btn_VCCclose_debug_Click(object sender, RoutedEventArgs e)
        {
            if (ComPort.IsOpen == true)
            {
                try
                {
                    Send("$R,P,W,0003,0001,0000#");//芯片电源关闭
                    Thread.Sleep(100);
                    GUI_RecText("芯片电源关闭！\n", true);
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("数据 错误！", "错误");
                }
            }
            else
            {
                System.Windows.MessageBox.Show("串口未连接！", "错误");
            }
        }

        /// <summary>
        /// Turns off the programming power, per its comment. It uses the command shape of the chip
        /// power buttons with a different second field.
        /// </summary>
        private void btn_HVPPClose_Click(object sender, RoutedEventArgs e)
        {
            if (ComPort.IsOpen == true)
            {
                try
                {
                    Send("$R,P,W,0003,0003,0000#");//芯片烧录电源关闭
                    Thread.Sleep(100);
                    GUI_RecText("芯片烧录电源关闭！\n", true);
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("数据 错误！", "错误");
                }
            }
            else
            {
                System.Windows.MessageBox.Show("串口未连接！", "错误");
            }
        }

        /// <summary>
        /// Turns on the programming power, with the final field set to 0007 where the matching off
        /// command uses 0000.
        /// </summary>
        private void btn_HVPPOpen_Click(object sender, RoutedEventArgs e)
        {
            if (ComPort.IsOpen == true)
            {
                try
                {
                    Send("$R,P,W,0003,0003,0007#");//芯片烧录电源开启
                    Thread.Sleep(100);
                    GUI_RecText("芯片烧录电源开启！\n", true);
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("数据 错误！", "错误");
                }
            }
            else
            {
                System.Windows.MessageBox.Show("串口未连接！", "错误");
            }
        }

        /// <summary>
        /// Empties all 60 address and 60 data boxes. Emptied rows are skipped by the write and read
        /// loops and become blank rows in a saved file.
        /// </summary>
        private void sendClearBtn_Click(object sender, RoutedEventArgs e)//数据清空
        {
            tb_addre0.Text = "";
            tb_addre10.Text = "";
            tb_addre20.Text = "";
            tb_addre1.Text = "";
            tb_addre11.Text = "";
            tb_addre21.Text = "";
            tb_addre2.Text = "";
            tb_addre12.Text = "";
            tb_addre22.Text = "";
            tb_addre3.Text = "";
            tb_addre13.Text = "";
            tb_addre23.Text = "";
            tb_addre4.Text = "";
            tb_addre14.Text = "";
            tb_addre24.Text = "";
            tb_addre5.Text = "";
            tb_addre15.Text = "";
            tb_addre25.Text = "";
            tb_addre6.Text = "";
            tb_addre16.Text = "";
            tb_addre26.Text = "";
            tb_addre7.Text = "";
            tb_addre17.Text = "";
            tb_addre27.Text = "";
            tb_addre8.Text = "";
            tb_addre18.Text = "";
            tb_addre28.Text = "";
            tb_addre9.Text = "";
            tb_addre19.Text = "";
            tb_addre29.Text = "";

            tb_addre30.Text = "";
            tb_addre40.Text = "";
            tb_addre50.Text = "";
            tb_addre31.Text = "";
            tb_addre41.Text = "";
            tb_addre51.Text = "";
            tb_addre32.Text = "";
            tb_addre42.Text = "";
            tb_addre52.Text = "";
            tb_addre33.Text = "";
            tb_addre43.Text = "";
            tb_addre53.Text = "";
            tb_addre34.Text = "";
            tb_addre44.Text = "";
            tb_addre54.Text = "";
            tb_addre35.Text = "";
            tb_addre45.Text = "";
            tb_addre55.Text = "";
            tb_addre36.Text = "";
            tb_addre46.Text = "";
            tb_addre56.Text = "";
            tb_addre37.Text = "";
            tb_addre47.Text = "";
            tb_addre57.Text = "";
            tb_addre38.Text = "";
            tb_addre48.Text = "";
            tb_addre58.Text = "";
            tb_addre39.Text = "";
            tb_addre49.Text = "";
            tb_addre59.Text = "";

            tb_dat0.Text = "";
            tb_dat10.Text = "";
            tb_dat20.Text = "";
            tb_dat1.Text = "";
            tb_dat11.Text = "";
            tb_dat21.Text = "";
            tb_dat2.Text = "";
            tb_dat12.Text = "";
            tb_dat22.Text = "";
            tb_dat3.Text = "";
            tb_dat13.Text = "";
            tb_dat23.Text = "";
            tb_dat4.Text = "";
            tb_dat14.Text = "";
            tb_dat24.Text = "";
            tb_dat5.Text = "";
            tb_dat15.Text = "";
            tb_dat25.Text = "";
            tb_dat6.Text = "";
            tb_dat16.Text = "";
            tb_dat26.Text = "";
            tb_dat7.Text = "";
            tb_dat17.Text = "";
            tb_dat27.Text = "";
            tb_dat8.Text = "";
            tb_dat18.Text = "";
            tb_dat28.Text = "";
            tb_dat9.Text = "";
            tb_dat19.Text = "";
            tb_dat29.Text = "";

            tb_dat30.Text = "";
            tb_dat40.Text = "";
            tb_dat50.Text = "";
            tb_dat31.Text = "";
            tb_dat41.Text = "";
            tb_dat51.Text = "";
            tb_dat32.Text = "";
            tb_dat42.Text = "";
            tb_dat52.Text = "";
            tb_dat33.Text = "";
            tb_dat43.Text = "";
            tb_dat53.Text = "";
            tb_dat34.Text = "";
            tb_dat44.Text = "";
            tb_dat54.Text = "";
            tb_dat35.Text = "";
            tb_dat45.Text = "";
            tb_dat55.Text = "";
            tb_dat36.Text = "";
            tb_dat46.Text = "";
            tb_dat56.Text = "";
            tb_dat37.Text = "";
            tb_dat47.Text = "";
            tb_dat57.Text = "";
            tb_dat38.Text = "";
            tb_dat48.Text = "";
            tb_dat58.Text = "";
            tb_dat39.Text = "";
            tb_dat49.Text = "";
            tb_dat59.Text = "";
        }
        //配置写入文件
        private void Recfile_read2(string fileText)//显示txt文档中的内容（寄存器值与地址）
        {
            // Empty or single-character text is rejected with a message, and the grid is left as
            // it was.
            if (fileText.Length > 1)
            {
                // Turns Windows line ends into \n so that splitting on '\n' does not leave a
                // trailing \r on each data value.
                fileText = Regex.Replace(fileText, @"\r\n", "\n");
                // Tokens 0 and 1 are the header pair, "Address" and "Data". Row k's address is at
                // 2 + 2k and its data at 3 + 2k, e.g. row 59 uses 120 and 121. This matches the
                // layout written by Write_to_file2. A shorter file is refused before any box
                // changes.
                string[] fields = fileText.Split('\t', '\n');       //检查字符串
                if (fields.Length < 122)
                {
                    System.Windows.MessageBox.Show("文件格式错误，无法读取！");
                    return;
                }
                // Box values come straight from the file with no padding or length check; those
                // happen when the grid is next passed through Data_Regedit. Tokens beyond index
                // 121, such as the empty one after the final line end, are ignored.
                tb_addre0.Text = fields[2];
                tb_dat0.Text = fields[3];        //显示
                tb_addre1.Text = fields[4];
                tb_dat1.Text = fields[5];
                tb_addre2.Text = fields[6];
                tb_dat2.Text = fields[7];
                tb_addre3.Text = fields[8];
                tb_dat3.Text = fields[9];
                tb_addre4.Text = fields[10];
                tb_dat4.Text = fields[11];
                tb_addre5.Text = fields[12];
                tb_dat5.Text = fields[13];
                tb_addre6.Text = fields[14];
                tb_dat6.Text = fields[15];
                tb_addre7.Text = fields[16];
                tb_dat7.Text = fields[17];
                tb_addre8.Text = fields[18];
                tb_dat8.Text = fields[19];
                tb_addre9.Text = fields[20];
                tb_dat9.Text = fields[21];
                tb_addre10.Text = fields[22];
                tb_dat10.Text = fields[23];
                tb_addre11.Text = fields[24];
                tb_dat11.Text = fields[25];
                tb_addre12.Text = fields[26];
                tb_dat12.Text = fields[27];
                tb_addre13.Text = fields[28];
                tb_dat13.Text = fields[29];
                tb_addre14.Text = fields[30];
                tb_dat14.Text = fields[31];
                tb_addre15.Text = fields[32];
                tb_dat15.Text = fields[33];
                tb_addre16.Text = fields[34];
                tb_dat16.Text = fields[35];
                tb_addre17.Text = fields[36];
                tb_dat17.Text = fields[37];
                tb_addre18.Text = fields[38];
                tb_dat18.Text = fields[39];
                tb_addre19.Text = fields[40];
                tb_dat19.Text = fields[41];
                tb_addre20.Text = fields[42];
                tb_dat20.Text = fields[43];
                tb_addre21.Text = fields[44];
                tb_dat21.Text = fields[45];
                tb_addre22.Text = fields[46];
                tb_dat22.Text = fields[47];
                tb_addre23.Text = fields[48];
                tb_dat23.Text = fields[49];
                tb_addre24.Text = fields[50];
                tb_dat24.Text = fields[51];
                tb_addre25.Text = fields[52];
                tb_dat25.Text = fields[53];
                tb_addre26.Text = fields[54];
                tb_dat26.Text = fields[55];
                tb_addre27.Text = fields[56];
                tb_dat27.Text = fields[57];
                tb_addre28.Text = fields[58];
                tb_dat28.Text = fields[59];
                tb_addre29.Text = fields[60];
                tb_dat29.Text = fields[61];
                tb_addre30.Text = fields[62];
                tb_dat30.Text = fields[63];
                tb_addre31.Text = fields[64];
                tb_dat31.Text = fields[65];
                tb_addre32.Text = fields[66];
                tb_dat32.Text = fields[67];
                tb_addre33.Text = fields[68];
                tb_dat33.Text = fields[69];
                tb_addre34.Text = fields[70];
                tb_dat34.Text = fields[71];
                tb_addre35.Text = fields[72];
                tb_dat35.Text = fields[73];
                tb_addre36.Text = fields[74];
                tb_dat36.Text = fields[75];
                tb_addre37.Text = fields[76];
                tb_dat37.Text = fields[77];
                tb_addre38.Text = fields[78];
                tb_dat38.Text = fields[79];
                tb_addre39.Text = fields[80];
                tb_dat39.Text = fields[81];
                tb_addre40.Text = fields[82];
                tb_dat40.Text = fields[83];
                tb_addre41.Text = fields[84];
                tb_dat41.Text = fields[85];
                tb_addre42.Text = fields[86];
                tb_dat42.Text = fields[87];
                tb_addre43.Text = fields[88];
                tb_dat43.Text = fields[89];
                tb_addre44.Text = fields[90];
                tb_dat44.Text = fields[91];
                tb_addre45.Text = fields[92];
                tb_dat45.Text = fields[93];
                tb_addre46.Text = fields[94];
                tb_dat46.Text = fields[95];
                tb_addre47.Text = fields[96];
                tb_dat47.Text = fields[97];
                tb_addre48.Text = fields[98];
                tb_dat48.Text = fields[99];
                tb_addre49.Text = fields[100];
                tb_dat49.Text = fields[101];
                tb_addre50.Text = fields[102];
                tb_dat50.Text = fields[103];
                tb_addre51.Text = fields[104];
                tb_dat51.Text = fields[105];
                tb_addre52.Text = fields[106];
                tb_dat52.Text = fields[107];
                tb_addre53.Text = fields[108];
                tb_dat53.Text = fields[109];
                tb_addre54.Text = fields[110];
                tb_dat54.Text = fields[111];
                tb_addre55.Text = fields[112];
                tb_dat55.Text = fields[113];
                tb_addre56.Text = fields[114];
                tb_dat56.Text = fields[115];
                tb_addre57.Text = fields[116];
                tb_dat57.Text = fields[117];
                tb_addre58.Text = fields[118];
                tb_dat58.Text = fields[119];
                tb_addre59.Text = fields[120];
                tb_dat59.Text = fields[121];
            }
            else
            {
                System.Windows.MessageBox.Show("文件内容为空，无法读取！");
            }
        }

        /// <summary>
        /// Lets the user pick a .txt file, reads it whole, and fills the grid from it; cancelling
        /// the dialog changes nothing.
        /// </summary>
        private void btn_Register_in_Click(object sender, RoutedEventArgs e)//读取文档
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "TXT文本|*.txt";
            if (ofd.ShowDialog() == true)
            {
                // File_Readtxt2 keeps the raw loaded text after the grid has been filled.
                File_Readtxt2 = System.IO.File.ReadAllText(ofd.FileName);
                Recfile_read2(File_Readtxt2);
            }
        }
        /// <summary>
        /// Builds File_Writetxt2 from the grid. Slots 0 to 3 hold the header line; for row i (1 to
        /// 60), slots 4i to 4i+3 hold address, tab, data and CRLF, so row 60 ends at slot 243. With
        /// every box holding a 4-digit value the text is 14 + 60 × 11 = 674 characters.
        /// </summary>
        private void Write_to_file2()
        {
            // Cleared first, so the result is an empty string whenever Data_Regedit rejects the
            // grid.
            File_Writetxt2 = "";
            if (Data_Regedit() == 1)
            {
                // These two header tokens are the ones Recfile_read2 skips as tokens 0 and 1.
                WriteTofile2[0] = "Address";
                WriteTofile2[1] = "\t";
                WriteTofile2[2] = "Data";
                WriteTofile2[3] = "\r\n";
                // The loop starts at 1 so slot 4i never overwrites the header; row i takes array
                // index i - 1.
                for (int i = 1; i < 61; i++)
                {
                    WriteTofile2[4 * i] = Reg_sendaddr[i - 1];
                    WriteTofile2[1 + 4 * i] = "\t";
                    WriteTofile2[2 + 4 * i] = Reg_senddata[i - 1];
                    WriteTofile2[3 + 4 * i] = "\r\n";
                }
                // Concatenates every slot of WriteTofile2 in order. Rows with empty boxes still
                // add their tab and line end, which keeps row positions fixed for reloading.
                foreach (string str in WriteTofile2)
                {
                    File_Writetxt2 += str;
                }
            }
        }
        /// <summary>
        /// Builds the text and offers a save dialog only when it holds more than the empty layout.
        /// If validation fails, File_Writetxt2 is empty, so the empty-data message appears after
        /// the validation message.
        /// </summary>
        private void btn_Register_out_Click(object sender, RoutedEventArgs e)//保存txt文档
        {
            {
                Write_to_file2();
                // Output at or below 194 characters, the header and 60 empty rows, counts as nothing
                // to save, so no file dialog is shown.
                if (File_Writetxt2.Length <= 194)
                {
                    System.Windows.MessageBox.Show("数据为空，无法保存！");
                }
                else
                {
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.Filter = "TXT文本|*.txt";
                    if (sfd.ShowDialog() == true)
                    {
                        // WriteAllText replaces any existing file at the chosen path. Cancelling
                        // the dialog skips both the write and the success message.
                        System.IO.File.WriteAllText(sfd.FileName, File_Writetxt2);
                        System.Windows.MessageBox.Show("保存成功！");
                    }
                }
            }
        }
        /// <summary>
        /// Sends two fixed register writes in this order, 80 ms apart. Neither value comes from the
        /// grid, and an exception on the first skips the second.
        /// </summary>
        private void btn_SPI_pro_Click(object sender, RoutedEventArgs e)
        {
            if (ComPort.IsOpen == true)
            {
                try
                {
                    Send("$C,S,W,6825,0009,00B3#");
                    Thread.Sleep(80);

                    Send("$C,S,W,6825,000A,0005#");
                    Thread.Sleep(80);
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("数据 错误！", "错误");
                }
            }
            else
            {
                System.Windows.MessageBox.Show("串口未连接！", "错误");
            }
        }

        /// <summary>
        /// Shows the usage warning: power the chip off before swapping it, and keep the order
        /// connect, power on, program, power off. It uses the Warning icon and an OK button.
        /// </summary>
        private void img_help0_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.MessageBox.Show("   请确保您现在连接的是PB009编程器，且预编程芯片为MT6825，否则此软件将无法正常使用，甚至容易损坏芯片！\n\n" +
                "   每次更换芯片时，请确保芯片电源处于关闭状态，以保证芯片不会因热插拔而损坏，该状态可在软件界面随时更改，并参照编程器蓝色指示灯是否亮起确认其状态！\n\n" +
                "   每一颗被编程的芯片需要严格遵守 “芯片正常接入编程器” → “芯片上电” → “参数编程” → “芯片断电” 的顺序操作，严禁在电源开启的状态下直接换不同的芯片进行编程，否则将对芯片性能造成永久性的损伤！\n\n" +
                "   当芯片HVPP引脚有下拉电阻时，若用此编程器编程需确保接在芯片HVPP端的下拉电阻至少大于20KΩ\n", "注意事项！",
                MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// This and the help images below each show a fixed text about one chip setting with a
        /// Question icon, and none of them reads or changes any state.
        /// </summary>
        private void img_help1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.MessageBox.Show("   配置芯片AB输出的分辨率，1~4096线任意可配\n\n" +
                "   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "AB分辨率",
                MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Describes the UVW pin output setting, pole pairs 1 to 16, or the alternative -A-B-Z
            // output.
            System.Windows.MessageBox.Show("   选择配置芯片UVW管脚输出为UVW信号，输出极对数1~16任意可配\n" +
                "   也可配置为-A-B-Z信号输出,与ABZ同分辨率，可与ABZ组成差分输出\n\n" +
                "   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "UVW/-A-B-Z信号",
                MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Describes the zero-position setting and notes that the current-angle box is
            // read-only.
            System.Windows.MessageBox.Show("   将芯片当前检测到的磁场角度值重置为0°\n" +
                "   点击“当前角度”按钮可获取当前磁场角度值，该角度值框为只读\n\n" +
                "   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "零位",
                MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help4_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // States the accepted offset range, -360 to 360 degrees, for the zero offset input.
            System.Windows.MessageBox.Show("   将芯片当前检测到的磁场角度值重置为输入框中的设置角度值\n" +
                "   角度值输入范围为-360~360°\n\n" +
                "   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "零位偏置",
                MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help5_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Explains how the magnet rotation direction is defined and that it affects the
            // ABZ/UVW output phase.
            System.Windows.MessageBox.Show("   选择设置磁铁相对芯片的旋转方向\n" +
                "   该方向的选择会影响ABZ/UVW信号的输出相位\n" +
                "   本产品定义当磁铁在芯片上方，同时从磁铁上方俯视磁铁及芯片\n" +
                "   此时若磁铁逆时针旋转则芯片输出为正向（B在A前）\n\n" +
                "   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "旋转方向",
                MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help6_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.MessageBox.Show("   选择配置芯片Z信号的脉冲宽度\n\n" +
                "   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "Z脉冲宽度",
                MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help7_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Names the register bit that the Z-edge setting maps to, as given in the text.
            System.Windows.MessageBox.Show("   选择配置芯片信号上升沿/下降沿与0°位置对齐\n" +
                "   Z_EDGE = 0x00A[3]\n\n" +
                "   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "Z脉冲边沿与0°关系",
                MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help8_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Notes that the Z phase effect also depends on the Z edge and rotation settings.
            System.Windows.MessageBox.Show("   选择配置芯片Z脉冲边沿与那个A/B的脉冲边沿对齐\n" +
                "   Z_PHASE[1:0] = 0x00B[7:6]\n" +
                "   该配置效果与Z_EDGE及磁铁旋转方向均相关\n" +
                "   需根据实际配置情况调试以确定使用效果\n\n" +
                "   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "Z脉冲与AB的相位关系",
                MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help9_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // States that the user ID accepts 0 to 255 and is used only to tell chips apart.
            System.Windows.MessageBox.Show("   可设置0~255之间的任意值作为芯片的标识编号\n" +
                "   USER_ID[7:0] = 0x001[7:0]\n" +
                "   此配置仅做为识别/区分芯片用，不影响芯片实际输出\n\n" +
                "   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "用户编号",
                MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help10_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Describes the PWM data selection field and its register bits, as given in the text.
            System.Windows.MessageBox.Show("   选择配置芯片PWM输出信号中包含的数据信息含义\n" +
                "   PWM_SEL[2:0] = 0x00C[2:0]\n\n" +
                "   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "PWM数据选择",
                MessageBoxButton.OK, MessageBoxImage.Question);
        }
    }
}
