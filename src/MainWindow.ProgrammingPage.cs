/*
 * Drives the programming page of the main window over the serial port. It switches the chip's
 * power, reads its registers, merges the checked settings into register bytes and writes them
 * back, and starts self-calibration and its read. Each action goes through Send with fixed
 * Thread.Sleep pauses on the UI thread, and clears or sets the shared Flag_Reg, Flag_SELAngle,
 * Flag_SETview and Flag_ReadUpdata fields before its requests. A write runs in a fixed order: the
 * numeric fields are validated, Data_Deal overlays the GUI choices on a copy of the last bytes
 * read from the chip, each enabled slot is sent, and the chip is read back. Key filters and
 * TextChanged validators keep the numeric text fields in range.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Windows.Media.Imaging;
using System.Resources;
using System.Diagnostics;
using System.IO.Ports;

namespace SerialCom
{
    public partial class MainWindow : Window
    {
        #region//电源开关
        //电源断开
        private void power_off_CHIPONLY()
        {
            // Same power-off sequence as power_off, except that btn_write is not re-enabled under
            // Flag_MDorAU; btn_Power_Click picks this variant when Flag_TabCon is true.
            if (ComPort.IsOpen)
            {
                    try
                    {
                        // Two power commands go out 200 ms apart; the pause runs on the UI thread,
                        // so the window does not respond meanwhile.
                        Send("$R,P,W,0003,0003,0000#");
                        Thread.Sleep(200);
                        Send("$R,P,W,0003,0001,0000#");
                                        // The GUI switches to the off state only after both sends
                                        // returned without throwing; if Send throws, the catch
                                        // shows the error and BtnPowerIsOpen stays true, so the
                                        // next click tries to power off again.
                                        DisableChipButtons();
                                        GUI_RecText("\n", true);
                                        AddTime_Torectext();
                                        GUI_RecText("芯片电源断电！\n", true);
                                        BtnPowerIsOpen = false;
                                        Flag_Reg = false;
                                        // Grey label text marks power off; power_on uses a red
                                        // tone instead.
                                        Color LabColor = (Color)ColorConverter.ConvertFromString("#FF7F7F7F");
                                        LabPower.Content = "电源 关";
                                        LabPower.Foreground = new SolidColorBrush(LabColor);
                                        ImageBrush b = new ImageBrush();
                                        b.ImageSource = new BitmapImage(new Uri("pack://application:,,,/image/powof2.png", UriKind.Absolute));
                                        btn_Power.Background = b;

                               
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("数据 错误！", "错误");
                    }
            }
            else //串口没连接
            {
                MessageBox.Show("串口未连接！", "错误");
            }
        }
        private void power_off()
        {
            // Same sequence as power_off_CHIPONLY, plus one step: under Flag_MDorAU, btn_write is
            // enabled again after DisableChipButtons, so a write can still be started while the
            // chip is off.
            if (ComPort.IsOpen)
            {
                try
                {
                    Send("$R,P,W,0003,0003,0000#");
                    Thread.Sleep(200);
                    Send("$R,P,W,0003,0001,0000#");
                    DisableChipButtons();
                    GUI_RecText("\n", true);
                    AddTime_Torectext();
                    GUI_RecText("芯片电源断电！\n", true);

                    if (Flag_MDorAU)
                    {
                        btn_write.IsEnabled = true;
                    }
                    BtnPowerIsOpen = false;
                    Flag_Reg = false;
                    Color LabColor = (Color)ColorConverter.ConvertFromString("#FF7F7F7F");
                    LabPower.Content = "电源 关";
                    LabPower.Foreground = new SolidColorBrush(LabColor);
                    ImageBrush b = new ImageBrush();
                    b.ImageSource = new BitmapImage(new Uri("pack://application:,,,/image/powof2.png", UriKind.Absolute));
                    btn_Power.Background = b;


                }
                catch (Exception)
                {
                    MessageBox.Show("数据 错误！", "错误");
                }
            }
            else //串口没连接
            {
                MessageBox.Show("串口未连接！", "错误");
            }
        }
        //电源上电
        private void power_on()
        {
            // Powers the chip and then reads all of its registers into Read_ChipData. Data_Deal
            // later copies that array as the base for a write.
            if (ComPort.IsOpen)
            {
                try
                {
                    GUI_RecText("\n", false);
                    AddTime_Torectext();
                    GUI_RecText("芯片电源上电！\n", true);

                    Btn_rResultChoose(0);       //初始化写入结果
                    Send("$R,P,W,0003,0001,0003#");
                    // The 300 ms pause sits between the power command and the first read, blocking
                    // the UI thread for that time.
                    Thread.Sleep(300);
                    //开关按键无法点击 要等读取完芯片之前，读不完默认芯片未上电，此时无法点击其他按键
                    Flag_SELAngle = false;
                    // btn_Zero_deg_Click sets Flag_SELAngle, and btn_write_Click and
                    // btn_Read_Click set Flag_SETview, so this read runs with all three flags
                    // cleared.
                    Flag_Reg = false;
                    Flag_SETview = false;
                    Vo_Read_ChipData();       //塞数据到Read_ChipData[i]已经转化过

                    // The cb_* calls re-apply each option checkbox's view. These are the same
                    // methods the Cb_*_Click handlers call one at a time.
                    EnableChipButtons();
                    cb_DIR(); cb_ABZ(); cb_UVW(); cb_Zplu(); cb_Zedge(); cb_Zphase(); cb_Zdeg();
                    cb_Zoffset(); cb_PWM_FQ(); cb_PWM_POL(); cb_PWM_SEL(); cb_HYST(); cb_BW();
                    cb_useid(); cb_CALFREQ();

                    // BtnPowerIsOpen is set only once the read and the view refresh have finished.
                    // If any step throws, the catch reports a send error and the button keeps its
                    // off state.
                    BtnPowerIsOpen = true;
                    Color LabColor = (Color)ColorConverter.ConvertFromString("#FFFF5858");
                    LabPower.Content = "电源 开";
                    LabPower.Foreground = new SolidColorBrush(LabColor);
        
                    ImageBrush b = new ImageBrush();
                    b.ImageSource = new BitmapImage(new Uri("pack://application:,,,/image/powon2.png", UriKind.Absolute));
                    btn_Power.Background = b;          
                }
                catch (Exception)
                {
                    MessageBox.Show("数据发送异常！", "错误");
                }
            }
            else //串口没连接
            {
                MessageBox.Show("串口未连接！", "错误");
            }
        }
        //电源开关按键时间
        private void btn_Power_Click(object sender, RoutedEventArgs e)
        {
            // Toggles on BtnPowerIsOpen. Flag_TabCon selects the _CHIPONLY pair; otherwise the
            // full power_on and power_off run.
            if (BtnPowerIsOpen == false)
            {
                if (Flag_TabCon)
                {
                    power_on_CHIPONLY();
                }
                else
                {
                    power_on();
                }
            }
            else
            {
                if (Flag_TabCon)
                {
                    power_off_CHIPONLY();
                }
                else
                {
                    power_off();
                }
                
            }

            
        }
        #endregion

        //跳转官网
        private void btn_logo_Click(object sender, RoutedEventArgs e)
        {
            // Opens a web page by passing its address to Process.Start.
            Process.Start("http://www.sensor-vendor.example/list/169/");
        }

        //解析GUI数据
        int Data_Deal()
        {
            // Builds the register values for a write. It starts from the last bytes read from the
            // chip and overlays only the bits of each checked option. It marks which of the ten
            // write slots to send in SEND_DATA_EN and sets Flag_DataCheck per option. Last, it
            // formats the slots into SEND_DATA_HEX for btn_write_Click, which pairs them with
            // SEND_ADDR_HEX. It returns 1 on success. It returns 0 as soon as the direction, Z
            // pulse, bandwidth or hysteresis combo shows text it does not know, before
            // SEND_DATA_HEX is refreshed.
            int z = 0;

            // Copying Read_ChipData first makes each write read-modify-write, so bits the GUI does
            // not set keep the chip's current values. Bytes 0 to 14 are copied.
            for ( z = 0; z < 15; z++)
            {
                Hex_GUIData[z] = Read_ChipData[z];
            }
            // Clearing all ten enables means only options checked in this call get sent. Slots 0
            // to 9 carry bytes 3, 4, 5, 6, 7, 8, then Hex_Zero, then bytes 10, 11 and 14.
            for (z = 0; z < 10; z++)
            {
                SEND_DATA_EN[z] = false;
            }

            //ABZ
            if (Cb_ABZ.IsChecked == true)
            {
                Flag_DataCheck[0] = true;
                ushort tABZ_RES;
                // The resolution is stored minus one as a 12-bit value. Its top 4 bits go into the
                // low nibble of byte 6, keeping that byte's high nibble, and its low 8 bits go
                // into byte 7. For ABZ_RES 1024: 1023 = 0x3FF, giving nibble 0x3 and byte 7 =
                // 0xFF. For 4096: 0xF and 0xFF.
                tABZ_RES = Convert.ToUInt16(ABZ_RES - 1);
                Hex_GUIData[6] = (byte)(((tABZ_RES >> 8) & 0x0F) | (Hex_GUIData[6] & 0xF0));
                Hex_GUIData[7] = (byte)(tABZ_RES);
                SEND_DATA_EN[3] = true;SEND_DATA_EN[4] = true;
            }
            //UVW UVW极对数为0表示AB
            if (Cb_UVW.IsChecked == true)
            {
                // The mode is matched on the exact combo text. Any other text, the none case, sets
                // neither check flag and enables no slot for this option.
                if (tb_UorA.Text == "UVW 极对数(1~16)")
                {
                    Flag_DataCheck[1] = true;
                    Flag_DataCheck[2] = false;
                    Hex_ZN = 0;
                    short tUVW_RES;
                    // Pole pairs minus one go into the high nibble of byte 6, and bit 7 of byte 5
                    // is cleared. For UVW_RES 4: 3 << 4 = 0x30, merged with byte 6's low nibble;
                    // slots 2 and 3 are sent.
                    tUVW_RES = Convert.ToInt16(UVW_RES-1);
                    Hex_UVW = (byte)(((tUVW_RES<<4) & 0xF0) | (Hex_GUIData[6] & 0x0F)); //取低4位
                    Hex_GUIData[6] = Hex_UVW;
                    Hex_GUIData[5] = (byte)(Hex_GUIData[5] & 0x7F);
                    SEND_DATA_EN[2] = true; SEND_DATA_EN[3] = true;
                }
                else if (tb_UorA.Text == "-A-B-Z(1~4096)")
                {
                    Flag_DataCheck[1] = false;
                    Flag_DataCheck[2] = true;
                    ushort tABZ1_RES;
                    tABZ1_RES = Convert.ToUInt16(ABZ_RES - 1);
                    // In -A-B-Z mode, bit 7 of byte 5 is set instead. ABZ_RES is written into
                    // bytes 6 and 7 with the same 12-bit split as the ABZ block above.
                    Hex_ZN = 0x80;
                    Hex_UVW = (byte)(Hex_GUIData[5] | Hex_ZN );
                    Hex_GUIData[5] = Hex_UVW;
                    Hex_GUIData[6] = (byte)(((tABZ1_RES >> 8) & 0x0F) | (Hex_GUIData[6] & 0xF0));
                    Hex_GUIData[7] = (byte)(tABZ1_RES);
                    SEND_DATA_EN[2] = true; SEND_DATA_EN[3] = true; SEND_DATA_EN[4] = true;
                }
                else  //为none
                {
                    Flag_DataCheck[1] = false;
                    Flag_DataCheck[2] = false;
                }
            }
            //Z长度
            if (Cb_Zplu.IsChecked == true)
            {
                Flag_DataCheck[4] = true;
                // Each pulse width maps to a 3-bit code in bits 4 to 6 of byte 8 (0x00 to 0x60).
                // The 0x8F mask keeps the low nibble and bit 7, which the hysteresis block writes
                // later. Unknown text returns 0 and stops the write.
                switch (tb_Zpulse.Text)
                {
                    case "1 LSB":
                        Hex_ZWID = 0x00;
                        break;
                    case "2 LSB":
                        Hex_ZWID = 0x10;
                        break;
                    case "4 LSB":
                        Hex_ZWID = 0x20;
                        break;
                    case "8 LSB":
                        Hex_ZWID = 0x30;
                        break;
                    case "12 LSB":
                        Hex_ZWID = 0x40;
                        break;
                    case "16 LSB":
                        Hex_ZWID = 0x50;
                        break;
                    case "180°":
                        Hex_ZWID = 0x60;
                        break;

                    default:
                        return 0;
                }
                Hex_GUIData[8] = (byte)((Hex_GUIData[8] & 0x8F) | Hex_ZWID);
                SEND_DATA_EN[5] = true;
            }
            //方向
            if (Cb_DIR.IsChecked == true)
            {
                Flag_DataCheck[3] = true;
                // Direction is bit 7 of byte 3: 0x00 for counterclockwise and 0x80 for clockwise.
                // Unknown text returns 0.
                switch (tb_DIR.Text)
                {
                    case "逆时针":
                        Hex_DIR = 0x00;
                        break;
                    case "顺时针":
                        Hex_DIR = 0x80;
                        break;

                    default:
                        return 0;
                }
                Hex_GUIData[3] = (byte)((Hex_GUIData[3] & 0x7F) | Hex_DIR);
                SEND_DATA_EN[0] = true;
            }
            //PWM频率
            if (Cb_PWM_FQ.IsChecked == true)
            {
                Flag_DataCheck[9] = true;
                // PWM frequency is bit 7 of byte 14. Unlike the switch-based combos, unrecognised
                // text falls back to 0x00, the same as 1000Hz, rather than returning 0.
                if (tb_PWM_FQ.Text == "1000Hz")
                {
                    Hex_PWMFQ = 0x00;
                }
                else if (tb_PWM_FQ.Text == "500Hz")
                {
                    Hex_PWMFQ = 0x80;
                }
                else
                {
                    Hex_PWMFQ = 0x00;
                }
                Hex_GUIData[14] = (byte)((Hex_GUIData[14] & 0x7F) | Hex_PWMFQ);
                SEND_DATA_EN[9] = true;
            }

            //BW输出带宽
            if (Cb_BW.IsChecked == true)
            {
                Flag_DataCheck[11] = true;
                // Bandwidth presets replace the low 6 bits of byte 11 and keep its top two bits.
                // Unknown text returns 0.
                switch (tb_BW.Text)
                {
                    case "默认值":
                        Hex_BW = 0x00;      
                        break;
                    case "中等值":
                        Hex_BW = 0x36;      
                        break;
                    case "快速值":
                        Hex_BW = 0x24;      
                        break;

                    default:      
                        return 0;
                }
                Hex_GUIData[11] = (byte)((Hex_GUIData[11] & 0xC0) | Hex_BW);
                SEND_DATA_EN[8] = true;
            }
            //迟滞
            if (Cb_HYST.IsChecked == true)
            {
                Flag_DataCheck[12] = true;
                // Hysteresis is a 3-bit code split over two bytes. Bit 2 goes to bit 7 of byte 8,
                // and bits 0 and 1 go to bits 6 and 7 of byte 10, which is why slots 5 and 7 are
                // both sent.
                switch (tb_HYST.Text)
                {
                    case "1 LSB":
                        Hex_HYST = 0;      
                        break;
                    case "2 LSB":
                        Hex_HYST = 1;      
                        break;
                    case "4 LSB":
                        Hex_HYST = 2;  
                        break;
                    case "8 LSB":
                        Hex_HYST = 3;  
                        break;
                    case "0 LSB":
                        Hex_HYST = 4;  
                        break;
                    case "0.25 LSB":
                        Hex_HYST = 5;  
                        break;
                    case "0.5 LSB":
                        Hex_HYST = 6;
                        break;
                    default:
                        return 0;
                }
                int hystHigh,hystLow;
                byte hystByte8, hystByte10;
                // Example: 0.5 LSB is code 6. hystHigh = 4, and 4 << 5 = 0x80 sets bit 7 of byte
                // 8; hystLow = 2, and 2 << 6 = 0x80 in byte 10. 8 LSB is code 3: it clears bit 7
                // of byte 8 and puts 0xC0 in byte 10.
                hystHigh = Hex_HYST & 0x04;
                hystLow = Hex_HYST & 0x03;
                hystByte8 = (byte)(hystHigh << 5);
                 hystByte10 = (byte)(hystLow << 6);
                Hex_GUIData[8] = (byte)((Hex_GUIData[8] & 0x7F) | hystByte8);
                Hex_GUIData[10] = (byte)((Hex_GUIData[10] & 0x3F) | hystByte10);
                SEND_DATA_EN[5] = true;
                SEND_DATA_EN[7] = true;
            }
            //零点位置
            if (Cb_Zdeg.IsChecked == true)      
            {
                Flag_DataCheck[5] = true;
                // Without Cb_Zoffset the zero position is 0. With it, a negative offset is wrapped
                // into 0..360 and scaled to 4096 steps per turn: -90 becomes 270, and 270 * 4096 /
                // 360 = 3072 = 0x0C00.
                if (Cb_Zoffset.IsChecked == true)
                {
                    Flag_DataCheck[6] = true;
                    double tZero_Offset = Convert.ToDouble(tb_zero_of.Text);
                    if (tZero_Offset < 0)
                    {
                        tZero_Offset += 360;
                    }
                    Zero_deg = tZero_Offset * 4096 / 360;
                }
                else
                {
                    Zero_deg = 0;
                }//全为0
                // Convert.ToUInt16 rounds to the nearest integer, so 10 degrees (113.78 steps)
                // becomes 114. Hex_Zero takes the place of byte 9 in slot 6.
                Hex_Zero = Convert.ToUInt16(Zero_deg);
                SEND_DATA_EN[6] = true;
            }
            // All ten slots are formatted even when not enabled, as four hex digits each; a byte
            // 0x3F becomes 003F.
            SEND_DATA_HEX[0] = string.Format("{0:X4}", Hex_GUIData[3]);
            SEND_DATA_HEX[1] = string.Format("{0:X4}", Hex_GUIData[4]);
            SEND_DATA_HEX[2] = string.Format("{0:X4}", Hex_GUIData[5]);
            SEND_DATA_HEX[3] = string.Format("{0:X4}", Hex_GUIData[6]);
            SEND_DATA_HEX[4] = string.Format("{0:X4}", Hex_GUIData[7]);
            SEND_DATA_HEX[5] = string.Format("{0:X4}", Hex_GUIData[8]);
            SEND_DATA_HEX[6] = string.Format("{0:X4}", Hex_Zero);
            SEND_DATA_HEX[7] = string.Format("{0:X4}", Hex_GUIData[10]);
            SEND_DATA_HEX[8] = string.Format("{0:X4}", Hex_GUIData[11]);
            SEND_DATA_HEX[9] = string.Format("{0:X4}", Hex_GUIData[14]);
            return 1;
        }

        //零位获取
        private void btn_Zero_deg_Click(object sender, RoutedEventArgs e)
        {
            // Requests three registers that differ only in the address field. After each request
            // it pauses 100 ms and clears the matching Flag_ReadUpdata entry.
            Flag_Reg = false;

            if (ComPort.IsOpen) //当前串口打开
            {
                try
                {
                    Send("$C,S,R,6825,0003,FFFF#");
                        Thread.Sleep(100);
                    Flag_ReadUpdata[0] = false;
                    Send("$C,S,R,6825,0004,FFFF#");
                        Thread.Sleep(100);
                    Flag_ReadUpdata[1] = false;
                    Send("$C,S,R,6825,0005,FFFF#");
                        Thread.Sleep(100);
                    Flag_ReadUpdata[2] = false;

                        // Flag_SELAngle is set only after all three requests went out; an
                        // exception on any send skips it.
                        Flag_SELAngle = true;

                }
                catch (Exception)
                {
                    MessageBox.Show("发送数据异常", "错误");
                }
            }
            else//串口未连接
            {
                MessageBox.Show("串口未连接", "错误");
            }
        }

        //CheckBox是否勾选界面
        private void Cb_All_Click(object sender, RoutedEventArgs e)
        {
            // Each checkbox handler re-applies that option's view through its own cb_* method.
            cb_all();
        }
        private void Cb_ABZ_Click(object sender, RoutedEventArgs e)
        {
            cb_ABZ();
            // Only the ABZ box also calls check_all after its own update.
            check_all();
        }
        private void Cb_UVW_Click(object sender, RoutedEventArgs e)
        {
            cb_UVW();
        }
        private void Cb_Zplu_Click(object sender, RoutedEventArgs e)
        {
            cb_Zplu();
        }
        private void Cb_ZEDGE_Click(object sender, RoutedEventArgs e)
        {
            cb_Zedge();
        }
        private void Cb_ZPHASE_Click(object sender, RoutedEventArgs e)
        {
            cb_Zphase();
        }
        private void Cb_Zdeg_Click(object sender, RoutedEventArgs e)
        {
            cb_Zdeg();
        }
        private void Cb_Zoffset_Click(object sender, RoutedEventArgs e)
        {
            cb_Zoffset();
        }
        private void Cb_DIR_Click(object sender, RoutedEventArgs e)
        {
            cb_DIR();
        }
        private void Cb_PWM_FQ_Click(object sender, RoutedEventArgs e)
        {
            cb_PWM_FQ();
        }
        private void Cb_PWM_POL_Click(object sender, RoutedEventArgs e)
        {
            cb_PWM_POL();
        }
        private void Cb_PWM_SEL_Click(object sender, RoutedEventArgs e)
        {
            cb_PWM_SEL();
        }
        private void Cb_HYST_Click(object sender, RoutedEventArgs e)
        {
            cb_HYST();
        }
        private void Cb_BW_Click(object sender, RoutedEventArgs e)
        {
            cb_BW();
        }
        private void Cb_USER_ID_Click(object sender, RoutedEventArgs e)
        {
            cb_useid();
        }
        private void Cb_CALFREQ_Click(object sender, RoutedEventArgs e)
        {
            cb_CALFREQ();
        }

        //参数设置界面
        void ABZ_textchange()
        {
            //ABZ点击
            if (tb_ABZ.Text != "")
            {
                // Text that is not an int, such as a very long number from a settings file, is
                // read as 0 and gets the range message. The key filter below only lets digits
                // through.
                int.TryParse(tb_ABZ.Text, out int tABZ_RES);
                if (tABZ_RES > 0 && tABZ_RES <= 4096)
                {
                    ABZ_RES = Convert.ToUInt16(tb_ABZ.Text);
                }
                else
                {
                    // For input such as 0 or 5000, the text is reset to 1 and the range message is
                    // shown.
                    tb_ABZ.Text = "1";
                    MessageBox.Show("请设置ABZ分辨率为1~4096线！", "错误");
                }
            }
            else
            {
                // Empty text is reset to 1 with a message. When called from btn_write_Click, the
                // write still goes on after this.
                tb_ABZ.Text = "1";
                MessageBox.Show("该项不得为空！\n\r您可以选择不勾选此项目!", "错误");
            }
        }
        void uvw_textchange()
        {
            //uvw点击选框
            if (tb_UVW.Text != "")
            {
                // The meaning of the field follows tb_UorA. In UVW mode, tb_UVW must hold 1 to 16
                // pole pairs and ABZ1_RES is cleared. In -A-B-Z mode, the count is read from
                // tb_ABZ instead, must be 1 to 4096, and UVW_RES is cleared. Any other mode text
                // stores nothing.
                int tUVW_RES;
                int.TryParse(tb_UVW.Text, out tUVW_RES);
                if (tb_UorA.Text == "UVW 极对数(1~16)")
                {
                    if (tUVW_RES > 0 && tUVW_RES < 17)
                    {
                        UVW_RES = Convert.ToUInt16(tb_UVW.Text);
                    }
                    else
                    {
                        tb_UVW.Text = "1";
                        MessageBox.Show("请设置UVW极对数为1~16！", "错误");
                        // Returning here leaves ABZ1_RES untouched, since the clear below runs
                        // only after a valid count.
                        return;
                    }
                    ABZ1_RES = 0;
                }
                else if (tb_UorA.Text == "-A-B-Z(1~4096)")
                {
                    int.TryParse(tb_ABZ.Text, out tUVW_RES);
                    if (tUVW_RES > 0 && tUVW_RES <= 4096)
                    {
                        ABZ1_RES = Convert.ToUInt16(tb_ABZ.Text);
                    }
                    else
                    {
                        tb_ABZ.Text = "1";
                        MessageBox.Show("请设置-A-B-Z分辨率为1~4096！", "错误");
                        return;
                    }
                    UVW_RES = 0;
                }
            }
            else
            {
                tb_UVW.Text = "1";
                MessageBox.Show("该项不得为空！\n\r您可以选择不勾选此项目!", "错误");
            }
        }
        void zero_of_textchange()
        {
            if (tb_zero_of.Text != "")
            {
                // TryParse writes straight into ZERO_POS_Offset. The range is open, so -360 and
                // 360 are rejected while -359.5 passes.
                if (double.TryParse(tb_zero_of.Text, out ZERO_POS_Offset) && ZERO_POS_Offset > -360 && ZERO_POS_Offset < 360)
                {
                    ZERO_POS_Offset = Convert.ToDouble(tb_zero_of.Text);
                }
                else
                {
                    tb_zero_of.Text = "0";
                    MessageBox.Show("请设置零点偏移量大于-360°，小于360°！", "错误");
                }
            }
            else
            {
                tb_zero_of.Text = "0";
                MessageBox.Show("该项不得为空！\n\r您可以选择不勾选此项目!", "错误");
            }
        }
        void used_id_textchange()
        {
            if (tb_USERID.Text != "")
            {
                short tUSERID;
                // Text that is not a number from -32768 to 32767 gets the 0..255 message as well.
                if (short.TryParse(tb_USERID.Text, out tUSERID) && tUSERID >= 0 && tUSERID < 256)
                {
                    // The accepted 0..255 value is stored in tUSER_ID.
                    tUSER_ID = Convert.ToUInt16(tb_USERID.Text);
                }
                else
                {
                    tb_USERID.Text = "0";
                    MessageBox.Show("请设置用户编号为0~255！", "错误");
                }
            }
            else
            {
                tb_USERID.Text = "0";
                MessageBox.Show("该项不得为空！\n\r您可以选择不勾选此项目!", "错误");
            }
        }
        private void tb_ABZ_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Validation starts only at two characters, so a single typed digit is not checked
            // here. Because of this, the reset to "1" inside ABZ_textchange raises TextChanged
            // without being validated again and without a second message.
            if(tb_ABZ.Text.Length > 1)
            {
                ABZ_textchange();
            }
        }
        private void tb_UVW_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Same two-character threshold as tb_ABZ. A single digit such as 5 is checked only
            // when btn_write_Click calls uvw_textchange.
            if (tb_UVW.Text.Length > 1)
            {
                uvw_textchange();
            }
        }
        private void tb_zero_of_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The offset is checked both on text change and when the mouse leaves the box, each
            // time only from two characters on.
            if (tb_zero_of.Text.Length > 1)
            {
                zero_of_textchange();
            }
           
        }
        private void tb_zero_of_MouseLeave(object sender, MouseEventArgs e)
        {
            if (tb_zero_of.Text.Length > 1)
            {
                zero_of_textchange();
            }

        }
        private void tb_USERID_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Unlike the other fields, the user ID is checked on every change, including one
            // character or empty text. The reset to "0" raises TextChanged again, which passes
            // because 0 is in range.
            used_id_textchange();
        }

        private void tb_UorA_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both a selection change and a data-context change refresh the UVW field through
            // cb_UorA_tbuvw.
            cb_UorA_tbuvw();
        }

        private void tb_UorA_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            cb_UorA_tbuvw();
        }

        
        //重新写入
        private void btn_write_Click(object sender, RoutedEventArgs e)
        {
            // Writes the checked settings. It validates the three numeric fields, optionally
            // powers up first, and builds the values with Data_Deal. It then sends each enabled
            // slot, sends the zero position separately, and reads the chip back with Flag_SETview
            // and Flag_Check set.
            int i = 0,j=0;
            
            Flag_Reg = false;
            // The validators run before Data_Deal so ABZ_RES, UVW_RES and the offset text hold
            // range-checked values. A bad field is reset and reported, but the write goes on.
            ABZ_textchange();uvw_textchange();zero_of_textchange();

            Btn_rResultChoose(0);       //初始化写入结果
            // Under Flag_MDorAU, the chip is powered up and read first. The chip buttons are then
            // disabled again, leaving btn_write usable.
            if (Flag_MDorAU) //调试下载时电源按键状态确认
            {
                power_on();
                DisableChipButtons();
                btn_write.IsEnabled = true;
                GUI_RecText("\n", true);
            }

            GUI_RecText("芯片写入数据", true);
            // All 16 check flags are cleared so Data_Deal sets only those of the options checked
            // now.
            for (i = 0; i < 16; i++)
            {
                Flag_DataCheck[i] = false;
            }
            if (ComPort.IsOpen) //当前串口打开
            {
                // A 0 from Data_Deal, caused by unknown combo text, ends the handler before any
                // write command is sent.
                if (Data_Deal() == 1)       
                {
                    try
                    {
                            for (j = 0; j < 10; j++)
                            {
                                if (SEND_DATA_EN[j] == true)
                                {
                                    // Each enabled slot becomes one write command built from its
                                    // address and four-digit value, sent 100 ms apart with a dot
                                    // in the log per command. If only direction was checked, a
                                    // single command goes out with SEND_ADDR_HEX[0] and byte 3.
                                    Send("$C,S,W,6825," + SEND_ADDR_HEX[j] + "," + SEND_DATA_HEX[j] + "#");
                                    Thread.Sleep(100);
                                    GUI_RecText(".", true);
                                }
                            }
                            // When the zero position was checked, Hex_Zero is formatted again and
                            // sent in a separate command after the slot writes; slot 6 has already
                            // carried the same value.
                            if (Flag_DataCheck[5] == true)
                            {
                                SEND_DATA_HEX[6] = string.Format("{0:X4}", Hex_Zero);
                                Send("$Z,E,R,6825,FFFF," + SEND_DATA_HEX[6] + "#");
                                Thread.Sleep(200);
                                GUI_RecText(".", true);
                            }
                            // After a final 200 ms pause, the read-back runs with Flag_SETview and
                            // Flag_Check set and the other two flags cleared.
                            Thread.Sleep(200);        //等待数据填入
                        Flag_SELAngle = false;Flag_Reg = false;Flag_SETview = true;Flag_Check = true;
                        Vo_Read_ChipData();       //塞数据到Read_ChipData[i]已经转化过
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("数据发送异常！", "错误");
                    }
                }
                else return;
            }
            else //串口没连接
            {
                MessageBox.Show("串口未连接！", "错误");
            }
        }

        private void AvailableComCbobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        //Ctrl+S 保存
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // As a window-level preview handler, it sees Ctrl+S before the focused control,
            // whichever control has focus. Either Ctrl key counts.
            bool ctrlDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            if (ctrlDown && Keyboard.IsKeyDown(Key.S))
            {
                SaveNew();
            }
        }

        //输入框按键过滤
        private static bool IsDigitKey(Key key)
        {
            // Top-row and keypad digits both count. Shift plus a digit is blocked separately
            // through IsShiftDown in each filter.
            return (key >= Key.D0 && key <= Key.D9) || (key >= Key.NumPad0 && key <= Key.NumPad9);
        }
        private static bool IsEditKey(Key key)
        {
            // Only Left, Right, Delete and Backspace pass as editing keys, so the filters also
            // swallow Tab, Enter, Home and End.
            return key == Key.Left || key == Key.Right || key == Key.Delete || key == Key.Back;
        }
        private static bool IsShiftDown()
        {
            return (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
        }
        private void tb_zero_of_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key pressed with Shift held is swallowed, which blocks the symbols on the digit
            // keys.
            if (IsShiftDown())
            {
                e.Handled = true;
                return;
            }
            // Only the zero offset box also accepts period and minus from both the main keys and
            // the keypad, so text like -12.5 can be typed. Text with extra signs or points fails
            // double.TryParse in zero_of_textchange and is reset to 0.
            bool signOrPoint = e.Key == Key.OemPeriod || e.Key == Key.Decimal || e.Key == Key.Subtract || e.Key == Key.OemMinus;
            e.Handled = !(IsDigitKey(e.Key) || signOrPoint || IsEditKey(e.Key));
        }
        private void tb_UVW_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (IsShiftDown())
            {
                e.Handled = true;
                return;
            }
            // Setting Handled stops any other key from reaching the text box.
            e.Handled = !(IsDigitKey(e.Key) || IsEditKey(e.Key));
        }
        private void tb_ABZ_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (IsShiftDown())
            {
                e.Handled = true;
                return;
            }
            e.Handled = !(IsDigitKey(e.Key) || IsEditKey(e.Key));
        }
        private void tb_USERID_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (IsShiftDown())
            {
                e.Handled = true;
                return;
            }
            e.Handled = !(IsDigitKey(e.Key) || IsEditKey(e.Key));
        }

        #region 属性视图   重写窗体
        void TitleBar_MouseMove(object sender, MouseEventArgs e) //长按拖动窗口
        {
            // DragMove is called only with the left button down, because it throws
            // InvalidOperationException otherwise.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        void 左侧任务栏_MouseMove(object sender, MouseEventArgs e) //长按拖动窗口
        {
            // Same guard as the title bar handler.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Before quitting, an open port gets the same power-off command pair as power_off. The
            // port is closed on success, on failure, and when it was not open.
            if (ComPort.IsOpen) //当前串口打开
            {
                try
                    {
                        Send("$R,P,W,0003,0003,0000#");
                        Thread.Sleep(200);
                        Send("$R,P,W,0003,0001,0000#");
                                        DisableChipButtons();
                                        GUI_RecText("\n", false);
                                        AddTime_Torectext();
                                        GUI_RecText("芯片电源断电！\n", true);
                                        BtnPowerIsOpen = false;
                                        Flag_Reg = false;
                                        Color LabColor = (Color)ColorConverter.ConvertFromString("#FF7F7F7F");
                                        LabPower.Content = "电源 关";
                                        LabPower.Foreground = new SolidColorBrush(LabColor);
                        Com_Close();
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("数据 错误！", "错误");
                        Com_Close();
                    }
            }
            else
            {
                Com_Close();
            }
            // Shutdown is followed by Environment.Exit(0), which ends the process at once with
            // exit code 0.
            Application.Current.Shutdown();
            Environment.Exit(0);

        }
        #endregion
        //读芯片数据
        private void btn_Read_Click(object sender, RoutedEventArgs e)
        {
            // Reads the chip with Flag_SETview set and the other two flags cleared, then scrolls
            // the receive log to its end.
            GUI_RecText("\n", false);
            Flag_SELAngle = false; Flag_Reg = false;Flag_SETview = true;
            Vo_Read_ChipData();
            recScrol.ScrollToBottom();
        }

        //内部自校准开关
        private void btn_Cal_EN_Click(object sender, RoutedEventArgs e)
        {
            // Toggles self-calibration on BtnCalIsOpen. The state flips only after a send that did
            // not throw on an open port; on failure the handler returns with the old state.
            Flag_Reg = false;

            if (BtnCalIsOpen == false) //开启
            {
                if (ComPort.IsOpen) //当前串口打开
                {
                    try
                    {
                        GUI_RecText("\n", false);
                        AddTime_Torectext();
                        GUI_RecText("芯片开始自校准...\n", true);
                        Send("$R,P,W,0003,0003,0003#");
                        // Turning calibration on waits 300 ms after the command; the off path
                        // below sends without a pause.
                        Thread.Sleep(300);
                        //更改颜色
                        BtnCalIsOpen = true; Color LabColor = (Color)ColorConverter.ConvertFromString("#FF7F7F7F");
                        // Grey button text marks calibration as running; the off path restores
                        // white.
                        btn_Cal_EN.Content = "关闭自校准"; btn_Cal_EN.Foreground = new SolidColorBrush(LabColor);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("数据发送异常！", "错误");
                        return;
                    }
                }
                else //串口没连接
                {
                    MessageBox.Show("串口未连接！", "错误");
                    return;
                }
                return;
            }
            if (ComPort.IsOpen) //当前串口打开
            {
                try
                {
                    AddTime_Torectext(); Send("$R,P,W,0003,0003,0000#"); GUI_RecText("芯片自校准已关闭！\n", true);
                    //更改颜色
                    BtnCalIsOpen = false;
                    Color LabColor = (Color)ColorConverter.ConvertFromString("#FFFFFFFF");
                    btn_Cal_EN.Content = "开启自校准"; btn_Cal_EN.Foreground = new SolidColorBrush(LabColor);
                }
                catch (Exception)
                {
                    MessageBox.Show("数据 错误！", "错误");
                    return;
                }
            }
            else //串口没连接
            {
                MessageBox.Show("串口未连接！", "错误");
            }
        }
        //读自校准数据
        private void btn_CAL_READ_Click(object sender, RoutedEventArgs e)
        {
            // Clears the first 12 read-update flags, then sends a single read request followed by
            // a 200 ms pause.
            Flag_Reg = false;
            for (int z = 0; z < 12; z++) { Flag_ReadUpdata[z] = false; }        //自校准看将数据填入其中

            if (ComPort.IsOpen) //当前串口打开
            {
                try
                {
                    GUI_RecText("\n", false); AddTime_Torectext();
                    Send("$C,S,R,6825,0113,FFFF#");
                    Thread.Sleep(200);
                }
                catch (Exception)
                {
                    MessageBox.Show("数据发送异常！", "错误");
                }
            }
            else //串口没连接
            {
                MessageBox.Show("串口未连接！", "错误");
            }
        }

    } //程序
} //命名空间
