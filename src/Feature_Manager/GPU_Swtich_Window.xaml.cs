/*
 * Shows a draggable GPU switch confirmation dialog whose message follows VGAType or, when
 * New_GPU_Switch is set, CurrentGPU_Switch_Status. returnValue records whether the OK button
 * closed it. GetPNPDeviceName queries WMI for any Plug and Play device whose name contains a given
 * text. New_GPU_Switch must be true before CurrentGPU_Switch_Status is assigned, or the text is
 * not updated.
 */
using Feature_Manager.UC_Dynamic;
using System;
using System.Windows;
using System.Windows.Input;
using System.Management;
using System.Windows.Threading;
using System.Windows.Forms;

namespace Feature_Manager
{
    /// <summary>
    /// GPU_Swtich_Window.xaml 的互動邏輯
    /// </summary>
    /// 

    public partial class GPU_Swtich_Window : Window
    {
        /// <summary>
        /// Setting this rewrites the message at once: true shows the hybrid text and false the
        /// discrete text.
        /// </summary>
        public bool VGAType
        {
            get
            {
                return vgaType;
            }
            set
            {
                vgaType = value;
                ShowVGATypeText();
            }
        }
        public bool New_GPU_Switch
        {
            get
            {
                return new_GPU_Switch;
            }

            set
            {
                new_GPU_Switch = value;
            }
        }
        public int CurrentGPU_Switch_Status
        {
            get
            {
                return currentGPU_Switch_Status;
            }

            set
            {
                currentGPU_Switch_Status = value;
                if (!New_GPU_Switch)
                    return;

                // Values other than 0, 1 and 2 leave the text unchanged; a missing resource casts
                // to null and concatenates as empty.
                switch (currentGPU_Switch_Status)
                {
                    case 2:
                        lbl_gw_content.Text = (string)TryFindResource("stingIntegrated1") + "\n" + (string)TryFindResource("stingIntegrated2");
                        break;
                    case 0:
                        lbl_gw_content.Text = (string)TryFindResource("MSHybridItem");
                        break;
                    case 1:
                        lbl_gw_content.Text = (string)TryFindResource("DiscreteItem") + " " + (string)TryFindResource("String_GPU_Switch1");
                        break;
                }
            }
        }

        public bool returnValue = false;
        public bool bool_SetShutdown = true;
        public bool bool_TwiceRestart = false;
        private bool vgaType = true;
        private bool new_GPU_Switch = false;
        /// <summary>
        /// Assigning this public field directly bypasses the text update in
        /// CurrentGPU_Switch_Status.
        /// </summary>
        public int currentGPU_Switch_Status = 0;

        public GPU_Swtich_Window()
        {
            InitializeComponent();
            C_Localization.ChangeToSelectedLanguage(C_Localization.GetCurrentUILanguageResourceName(), this);
            SizeChange();
        }


        private void SizeChange()
        {
            double screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            double WPFScreenWidth = System.Windows.SystemParameters.PrimaryScreenWidth;
            double WPFScreenHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
            double scaleX = screenWidth / WPFScreenWidth;

            // Same scaling as the function key dialog: 600 × WPF width / 1920 by 260 × WPF width /
            // 1920, centered.
            double x = 600 * (screenWidth / 1920) / scaleX;
            double y = 260 * (screenWidth / 1920) / scaleX;

            this.Width = x;
            this.Height = y;
            this.Left = (WPFScreenWidth - x) / 2;
            this.Top = (WPFScreenHeight - y) / 2;
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            // True only for the button named "btn_OK"; any other button leaves the dialog's result
            // false.
            returnValue = ((System.Windows.Controls.Button)sender).Name == "btn_OK";
            Close();
        }

		private void ShowVGATypeText()
		{
			if (VGAType)
			{   //MSHYBRID
				lbl_gw_content.Text = (string)TryFindResource("MSHybridItem");
			}
			else
			{//DiscretetGPU
				lbl_gw_content.Text = (string)TryFindResource("DiscreteItem");
			}


		}
		
		public bool GetPNPDeviceName(string strSQL_where)
		{
			// Empty input matches every PnP entity; otherwise backslashes and quotes are escaped
			// for WQL, so "Display" becomes "... where Name like '%Display%'".
			if (string.IsNullOrEmpty(strSQL_where))
				strSQL_where = "SELECT Name FROM Win32_PnPEntity";
			else
				strSQL_where = "SELECT Name FROM Win32_PnPEntity where Name like '%" + strSQL_where.Replace("\\", "\\\\").Replace("'", "\\'") + "%'";
			

			try
			{
				using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\CIMV2", strSQL_where))
				{
					foreach (ManagementObject queryObj in searcher.Get())
					{
						// The first result is enough; returning here also disposes the searcher.
						return true;
					}
				}
			}
			catch { }

			return false;
		}
		private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			// DragMove throws when the left button is no longer pressed; any failure is ignored.
			try
			{
				this.DragMove();
			}
			catch { }
		}
    }
}
