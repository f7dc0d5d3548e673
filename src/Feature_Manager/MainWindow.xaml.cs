/*
 * Main window that loads the UI language dictionary at start, opens the fan dialog, and asks for
 * confirmation before the Windows-key position or GPU mode changes. Each confirmation is a modal
 * dialog, and where it is declined the window puts its control back as it was before the click.
 * App.isNewEC decides whether integrated mode is offered and how the chosen mode is passed to the
 * dialog.
 */
using Feature_Manager.UC_Dynamic;
using System.Windows;
using System.Windows.Controls;

namespace Feature_Manager
{
    /// <summary>
    /// Opens the Fan window and the Windows-key and GPU mode confirmations. It writes no settings.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Last confirmed GPU mode button: it starts at hybrid and is re-checked when a switch is
        /// declined.
        /// </summary>
        private RadioButton currentGPUModeRB;

        public MainWindow()
        {
            InitializeComponent();
            C_Localization.ChangeToSelectedLanguage(C_Localization.GetCurrentUILanguageResourceName(), this);
            currentGPUModeRB = uxMSHybridRB;
            uxIntegratedRB.IsEnabled = App.isNewEC;
        }

        private void UxFanBtn_Click(object sender, RoutedEventArgs e)
        {
            // GPU_Core_Maximum is the value that Fan takes as the GPU core slider's maximum.
            int gpuCoreMaximum;
            // A missing key or value, or text that is not a number, leaves gpuCoreMaximum at 0, so
            // Fan gets false.
            int.TryParse(Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\PELRAVEL\\Feature Manager\\Component\\Base Module\\Scenario", "GPU_Core_Maximum", "") as string, out gpuCoreMaximum);
            new Fan(gpuCoreMaximum > 0).ShowDialog();
        }

        private void UxWinKeyLeftCB_Click(object sender, RoutedEventArgs e)
        {
            bool isLeft = uxWinKeyLeftCB.IsChecked == true;
            FnKeyWin fnKeyWin = new FnKeyWin();
            fnKeyWin.CheckLocation(isLeft);
            fnKeyWin.ShowDialog();
            if (!fnKeyWin.user_OK)
            {
                // The click has already flipped the box, so a declined dialog flips it back.
                uxWinKeyLeftCB.IsChecked = !isLeft;
            }
        }

        private void UxGPUModeRB_Click(object sender, RoutedEventArgs e)
        {
            RadioButton chosenRB = (RadioButton)sender;
            // Clicking the mode that is already confirmed opens no dialog.
            if (chosenRB == currentGPUModeRB)
            {
                return;
            }
            GPU_Swtich_Window gpuSwitchWindow = new GPU_Swtich_Window();
            // New_GPU_Switch goes first, since CurrentGPU_Switch_Status rewrites the text only
            // with the new EC.
            gpuSwitchWindow.New_GPU_Switch = App.isNewEC;
            if (App.isNewEC)
            {
                // Hybrid maps to 0, discrete to 1, and any other button to 2.
                gpuSwitchWindow.CurrentGPU_Switch_Status = chosenRB == uxMSHybridRB ? 0 : chosenRB == uxDiscreteRB ? 1 : 2;
            }
            else
            {
                gpuSwitchWindow.VGAType = chosenRB == uxMSHybridRB;
            }
            gpuSwitchWindow.ShowDialog();
            if (gpuSwitchWindow.returnValue)
            {
                currentGPUModeRB = chosenRB;
            }
            else
            {
                currentGPUModeRB.IsChecked = true;
            }
        }
    }
}
