/*
 * Shows help text for chip settings in message boxes, minimizes the window, and switches between
 * an automatic programming mode and a manual debugging mode that needs a code. Both mode switches
 * write the same fields and controls: Flag_MDorAU, the write button's label, and the visibility of
 * the read and power controls. Each switch then resets the result choice and logs a timestamped
 * entry. Manual mode opens only after FunctionAdd_Passwore accepts the entered code. Automatic
 * mode asks for no code, and it skips the power-off and reset when called with zero.
 */
using System;
using System.IO.Ports;
using System.Media;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using Image = System.Windows.Controls.Image;
using MessageBox = System.Windows.MessageBox;
using Orientation = System.Windows.Controls.Orientation;


namespace SerialCom
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {       
        /// <summary>
        /// Each img_help handler below only opens a modal message box with a fixed text and title
        /// for one setting. None of them change state, and the register positions in the text are
        /// shown to the user and not read from the chip.
        /// </summary>
        private void img_help11_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageBox.Show("   选择配置芯片PWM输出信号的波形频率\n" +
                 "   1000Hz/500Hz 两档可选\n" +
                  "   PWM_FQ = 0x00C[4] \n"
                  + "\n   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "PWM频率", MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help12_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageBox.Show("   选择配置芯片PWM输出信号的极性\n" +
                 "   高电平有效:即高电平时间占整个周期时间的百分比为当前有效数据\n" +
                  "   低电平有效:即低电平时间占整个周期时间的百分比为当前有效数据\n" +
                  "   PWM_POL = 0x00C[3]\n"
                  + "\n   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "PWM极性", MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help13_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageBox.Show("   选择配置芯片的响应速度(带宽)\n" +
                 "   默认值响应速度最慢\n" +
                  "   目前出厂配置为默认值\n" + "\n   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "带宽", MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help14_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageBox.Show("   选择配置芯片的磁场滞后效应效果，出厂默认为1LSB\n"
                  + "\n   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "迟滞", MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help15_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageBox.Show("   开启自动校准功能\n" +
                 "   该按钮仅对芯片CAN_EN管脚输入逻辑高电平\n" +
                  "   此时外部需要使用匀速转动的1对极磁场，转动完整的64个及以上周期   \n磁场旋转速度需与芯片配置相符\n" + "\n   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "开启自校准", MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help16_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageBox.Show("   该按钮可查询芯片自校准结果\n" +
                 "   自校准结果以实际返回值为准0x113[7:6]\n"
                  + "\n   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "自校准结果查询", MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help17_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageBox.Show("   此按钮可将上述编程参数顺序写入芯片中，并固化\n" +
                 "   因芯片固化时间较长(3-5s),请点击此按钮后耐心等待编程完成,切勿\n   连续多次点击此按钮！\n"
                  + "\n   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "参数编程", MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help18_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageBox.Show("   进行自动校准时需要设置此参数以配合电机实际转动的速度\n" +
                 "   0x00E[6:4]\n" +
                 "   强烈建议将此速度与电机实际转速设置为同一值以保证校准性能\n" +
                 "   注意转速区间值包含下边界不包含上边界！\n"
                  + "\n   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "自校准转速", MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void img_help19_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MessageBox.Show("   芯片剩余可编程次数显示芯片还可编程多少次\n" +
                 "   因为本芯片寄存器掉电保存模式是MTP模式，该模式有次数限制\n" +
                 "   目前出厂最大剩余可编程次数为4次或者更少，当芯片剩余可编程次数为0时\n" +
                 "   芯片编程参数将不会再被保存为掉电保存模式，故请谨慎操作！\n"
                  + "\n   详细定义请查阅本产品规格书,如有异议,请以产品规格书为准！", "剩余可编程次数", MessageBoxButton.OK, MessageBoxImage.Question);
        }

        private void Btn_Min_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        //***************************************************************************************
        //功能解锁密码
        private Boolean FunctionAdd_Passwore(string sPassWord)
        {
            // The entered value comes back through InfoWindow1.getVers, which carries the starting
            // text in and the user's entry out.
            UInt16 recsVal;
            InfoWindow InfoWindow1 = new InfoWindow();
            InfoWindow1.Owner = this;
            InfoWindow1.getVers = sPassWord;            
            // ShowDialog blocks until the dialog closes, so getVers is read only after the user
            // has finished.
            InfoWindow1.ShowDialog();
            // Convert.ToUInt16 throws on text that is not a whole number in the 0 to 65535 range,
            // and nothing here catches it.
            recsVal = Convert.ToUInt16(InfoWindow1.getVers);


            // Only one fixed number unlocks the mode, and any other value returns false.
            if (recsVal == 1111)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        //***************************************************************************************
        //自动编程界面
        private void AuToProgramSet(UInt16 sWinPow)
        {
            Menu_Titel.Header = "自动编程界面";
            btn_write.Content = "一键编程";
            // True marks automatic mode, and MDProgramSet sets it back to false when manual mode
            // opens.
            Flag_MDorAU = true; 
            // Automatic mode hides manual reading and power control, so only the one-click write
            // is left.
            btn_Read.Visibility = Visibility.Hidden;
            btn_Power.Visibility = Visibility.Hidden;
            LabPower.Visibility = Visibility.Hidden;
            Keyboard.Focus(btn_rResult);

            // A zero argument leaves the power state and result choice alone, while the menu
            // handler passes 1 and always gets both.
            if (sWinPow != 0)
            {
                power_off();
                Btn_rResultChoose(0);
            }

            // The log entry is a blank line, then a timestamp, then the mode message, so each mode
            // change starts a new block.
            GUI_RecText("\n", false);
            AddTime_Torectext();
            GUI_RecText("进入自动编程界面！\n", true);            
        }
        //***************************************************************************************
        //手动调试界面
        private void MDProgramSet()
        {
            Boolean passWord = false;
            // The code dialog opens on every switch to manual mode, even if manual mode is already
            // active.
            passWord = FunctionAdd_Passwore("9");
            // On a wrong code nothing changes and nothing is logged, so the window stays in its
            // current mode.
            if (passWord)
            {
                Menu_Titel.Header = "手动调试界面";
                btn_write.Content = "参数编程";
                Flag_MDorAU = false;
                btn_Read.Visibility = Visibility.Visible;
                btn_Power.Visibility = Visibility.Visible;
                LabPower.Visibility = Visibility.Visible;
                Keyboard.Focus(btn_rResult);
                // Unlike automatic mode, this path always powers off and resets the result choice
                // before logging.
                power_off();
                Btn_rResultChoose(0);

                GUI_RecText("\n", false);
                AddTime_Torectext();
                GUI_RecText("进入手动调试界面！\n", true);
            }
        }

        //---------------------------------------------------------------------------------------
        //手动调试界面
        private void Menu_MD_Click(object sender, RoutedEventArgs e)
        {
            MDProgramSet();
        }
        //---------------------------------------------------------------------------------------
        //自动编程界面
        private void Menu_Au_Click(object sender, RoutedEventArgs e)
        {
            AuToProgramSet(1);
        }



        //-----------------------------------------------------
        //屏蔽键盘
        private void openBtn_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking the tunnelling preview event handled stops the key from reaching the element
            // at all, so keys such as Space or Enter cannot press it.
            e.Handled = true;
        }

        private void openBtn_KeyDown(object sender, KeyEventArgs e)
        {
            // The bubbling KeyDown is swallowed too, which covers key events that arrive without
            // passing through the preview handler.
            e.Handled = true;
        }
    }
}
