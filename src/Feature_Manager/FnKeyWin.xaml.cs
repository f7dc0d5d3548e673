/*
 * Shows a small centered dialog with either a left or a right image, sized relative to the primary
 * screen. user_OK stays true unless the cancel button closes it.
 */
using System.Windows;
using System.Windows.Forms;

namespace Feature_Manager
{
    /// <summary>
    /// FnKeyWin.xaml 的互動邏輯
    /// </summary>
    /// 
    public partial class FnKeyWin : Window
    {


		/// <summary>
		/// Only Btn_Cancel_Click clears this; closing by any other means leaves it true.
		/// </summary>
		public bool user_OK = true;
		
		

		public FnKeyWin()
		{
			
			InitializeComponent ();
			UC_Dynamic.C_Localization.ChangeToSelectedLanguage(UC_Dynamic.C_Localization.GetCurrentUILanguageResourceName(), this);

        }
		/// <summary>
		/// True shows the left image and false the right one; the window is then sized and
		/// centered.
		/// </summary>
		public void CheckLocation(bool isCheck)
		{
			if (!isCheck)
			{
				uxRightWinimg.Visibility = Visibility.Visible;
			}
			else
			{
				uxLeftWinimg.Visibility = Visibility.Visible;
			}

			SizeChange();
		}

		private void SizeChange()
		{
			
			double screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            double WPFScreenWidth = System.Windows.SystemParameters.PrimaryScreenWidth;
            double WPFScreenHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
            double scaleX = screenWidth / WPFScreenWidth;

            // screenWidth / scaleX equals the WPF width, so the size is 490 × WPF width / 1920; a
            // 3840-pixel screen at 200% scaling gives 490 × 1920 / 1920 = 490 by 230.
            double x = 490 * (screenWidth / 1920) / scaleX;
			double y = 230 * (screenWidth / 1920) / scaleX;


            this.Width = x;
			this.Height = y;
			this.Left = (WPFScreenWidth - x) / 2;
			this.Top = (WPFScreenHeight - y) / 2;
		}



        private void button_Click(object sender, RoutedEventArgs e)
		{
            Close();
        }

		private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
		{
			this.user_OK = false;
            Close();
		}

    }//class
}//namespce
