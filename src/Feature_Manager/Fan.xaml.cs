/*
 * Shows and edits two six-point fan curves (CPU and GPU) plus GPU core and VRAM levels, all read
 * from one registry Scenario key. The constructor fills the controls from the saved "High_"
 * values; the Default and Discard buttons refill them from preset or saved values; Save writes
 * them back through NativeNamedPipeClient and closes. ShowFanCurve and UxSaveBtn_Click both expect
 * uxCPU_Grid and uxGPU_Grid to hold at least six child Grids, each with its Slider at child index
 * 1. The supportGPU field decides whether the GPU sliders are loaded or reset.
 */
using NamedPipeClientLib;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Feature_Manager.UC_Dynamic;
using static NamedPipeClientLib.NativeNamedPipeClient;

namespace Feature_Manager
{
	/// <summary>
	/// Fan.xaml 的互動邏輯
	/// </summary>
	public partial class Fan : Window
	{
		bool supportGPU = false;
		public Fan(bool isSupportGPU)
		{
			InitializeComponent();
			C_Localization.ChangeToSelectedLanguage(C_Localization.GetCurrentUILanguageResourceName(), this);
			supportGPU = isSupportGPU;
			LoadUserFan();
			if (isSupportGPU)
			{
				LoadUserGPU();
				string registryWarning = string.Empty;
				try
				{
					// A missing key makes GetValue return null, so ToString throws; the catch
					// turns that into "" and the warning stays visible.
					registryWarning = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\PELRAVEL\\Feature Manager\\Component\\Base Module\\GeneralSetting", "Warning", "").ToString();
				}
				catch
				{
					registryWarning = "";
				}
				// "1" is written by UxOKBtn_Click, so once acknowledged the warning stays hidden
				// on later openings.
				if (registryWarning == "1")
				{
					uxWarningGrid.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				uxFanSingleImg.Visibility = Visibility.Visible;
				uxWarningGrid.Visibility = Visibility.Collapsed;
			}
			SizeChange();
		}
		private void SizeChange()
		{
			// ScreenWidth is in physical pixels and CurrentWidth in WPF device-independent units,
			// so their ratio is the DPI scale. For a 3840-pixel screen at 200%, the ratio is 2 and
			// width = 850 * 2 / 2 = 850 units, centred on the primary screen.
			double ScreenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
			double CurrentWidth = System.Windows.SystemParameters.PrimaryScreenWidth;
			double CurrentHeight = System.Windows.SystemParameters.PrimaryScreenHeight;
			double UIScreenRatioWidth = ScreenWidth / CurrentWidth;
			double width = 850 * (ScreenWidth / 1920) / UIScreenRatioWidth;
			double height = 390 * (ScreenWidth / 1920) / UIScreenRatioWidth;
			Width = width;
			Height = height;
			Left = (CurrentWidth - width) / 2;
			Top = (CurrentHeight - height) / 2;
		}
		/// <summary>
		/// Returns 0 when the value is missing, blank or not an integer, because TryParse leaves
		/// result at 0 on failure.
		/// </summary>
		private int RegeditValue(string key)
		{
			int result = 0;
			string registryLevel = string.Empty;
			try
			{
				registryLevel = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\PELRAVEL\\Feature Manager\\Component\\Base Module\\Scenario", key, "").ToString();
			}
			catch
			{
				registryLevel = "";
			}
			if (string.IsNullOrWhiteSpace(registryLevel))
			{
				return 0;
			}
			else
			{
				int.TryParse(registryLevel, out result);
				return result;
			}
		}
		private void LoadUserGPU()
		{
			// Maximum is set before Value because the slider clamps Value to the current Maximum.
			uxVRAMSlider.Maximum = RegeditValue("GPU_VRAM_Maximum");
			uxCoreSlider.Maximum = RegeditValue("GPU_Core_Maximum");
			uxCoreSlider.Value = RegeditValue("High_GPU_Core");
			uxVRAMSlider.Value = RegeditValue("High_GPU_VRAM");
		}
		private void LoadUserFan()
		{
			string registryFan = string.Empty;
			try
			{
				registryFan = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\PELRAVEL\\Feature Manager\\Component\\Base Module\\Scenario", "High_Fan", "").ToString();
			}
			catch
			{
				registryFan = "";
			}

			string registryTemp = string.Empty;
			try
			{
				registryTemp = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\PELRAVEL\\Feature Manager\\Component\\Base Module\\Scenario", "Default_Temp", "").ToString();
			}
			catch
			{
				registryTemp = "";
			}
			ShowFanCurve(registryTemp, registryFan);
		}
		/// <summary>
		/// Expects at least twelve ';'-separated integers: CPU points at 0-5, GPU points at 6-11.
		/// An empty or short string makes int.Parse or the indexing throw.
		/// </summary>
		private string[] changeTemp(string temp)
		{
			string[] returnTemp = temp.Split(';');
			int CoreTemp = 0;
			int GPUTemp = 0;
			for (int i = 0; i < 6; i++)
			{
				int currentCore = int.Parse(returnTemp[i]);
				int diff = currentCore - CoreTemp;
				// Any point less than 7 above the previous one (starting from 0) is raised to
				// exactly previous + 7. For 40;42 the second becomes 47.
				if (diff < 7)
				{
					returnTemp[i] = (currentCore + (7 - diff)).ToString();
					CoreTemp = currentCore + (7 - diff);
				}
				else
				{
					CoreTemp = currentCore;
				}
				int currentGPU = int.Parse(returnTemp[i + 6]);
				diff = currentGPU - GPUTemp;
				if (diff < 7)
				{
					returnTemp[i + 6] = (currentGPU + (7 - diff)).ToString();
					GPUTemp = currentGPU + (7 - diff);
				}
				else
				{
					GPUTemp = currentGPU;
				}
			}
			// If the last point ended above 91, every point is lowered by (last - 90), so the last
			// becomes 90. A point that would drop to 9 or below keeps its old value. For a last
			// point of 95, each point drops by 5.
			if (CoreTemp > 91)
			{
				int plus = CoreTemp - 90;
				for (int i = 5; i >= 0; i--)
				{
					int temperature = int.Parse(returnTemp[i]);
					temperature -= plus;
					if (temperature > 9)
					{
						returnTemp[i] = temperature.ToString();

					}
				}
			}
			if (GPUTemp > 91)
			{
				int plus = GPUTemp - 90;
				for (int i = 5; i >= 0; i--)
				{
					int temperature = int.Parse(returnTemp[i + 6]);
					temperature -= plus;
					if (temperature > 9)
					{
						returnTemp[i + 6] = temperature.ToString();

					}
				}
			}
			return returnTemp;
		}
		private void ShowFanCurve(string temp, string userFan)
		{
			string[] tempArr = changeTemp(temp);
			string[] userFanArr = userFan.Split(';');
			for (int i = 0; i < 6; i++)
			{
				Grid uxContentGrid = (uxCPU_Grid.Children[i] as Grid);
				Slider slider = (uxContentGrid.Children[1] as Slider);
				Thickness margin;
				margin = uxContentGrid.Margin;
				// Each temperature becomes a horizontal offset of 3.7 units per degree, which
				// places the point's slider along the curve.
				margin.Left = int.Parse(tempArr[i]) * 3.7;
				uxContentGrid.Margin = margin;
				slider.Value = int.Parse(userFanArr[i]);

				uxContentGrid = (uxGPU_Grid.Children[i] as Grid);
				slider = (uxContentGrid.Children[1] as Slider);
				margin = uxContentGrid.Margin;
				margin.Left = int.Parse(tempArr[i + 6]) * 3.7;
				uxContentGrid.Margin = margin;
				slider.Value = int.Parse(userFanArr[i + 6]);
			}
		}
		/// <summary>
		/// DragMove throws when the left button is no longer pressed, so the exception is
		/// swallowed.
		/// </summary>
		private void UxMainGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			try
			{
				DragMove();
			}
			catch
			{
			}
		}
		private void UxCloseBtn_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
		private void UxDefaultBtn_Click(object sender, RoutedEventArgs e)
		{
			string registryFan = string.Empty;
			try
			{
				// Reads Default_Fan instead of High_Fan; the temperatures come from Default_Temp
				// in both cases, so only slider values differ.
				registryFan = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\PELRAVEL\\Feature Manager\\Component\\Base Module\\Scenario", "Default_Fan", "").ToString();
			}
			catch
			{
				registryFan = "";
			}

			string registryTemp = string.Empty;
			try
			{
				registryTemp = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\PELRAVEL\\Feature Manager\\Component\\Base Module\\Scenario", "Default_Temp", "").ToString();
			}
			catch
			{
				registryTemp = "";
			}
			ShowFanCurve(registryTemp, registryFan);
			if (supportGPU)
			{
				uxVRAMSlider.Maximum = RegeditValue("GPU_VRAM_Maximum");
				uxCoreSlider.Maximum = RegeditValue("GPU_Core_Maximum");
				uxCoreSlider.Value = RegeditValue("GPU_Core_Preset");
				uxVRAMSlider.Value = RegeditValue("GPU_VRAM_Preset");
			}
		}
		private void UxDiscardBtn_Click(object sender, RoutedEventArgs e)
		{
			// Reloads the saved values, dropping unsaved slider changes.
			if (supportGPU)
			{
				LoadUserGPU();
			}
			LoadUserFan();
		}
		private void UxSaveBtn_Click(object sender, RoutedEventArgs e)
		{
			string fan = "";
			string gpu = "";
			for (int i = 0; i < 6; i++)
			{
				Grid uxContentGrid = (uxCPU_Grid.Children[i] as Grid);
				Slider slider = (uxContentGrid.Children[1] as Slider);
				// Values are rounded before joining. The CPU part keeps its trailing ';' while the
				// GPU part is trimmed, giving twelve values in the same order ShowFanCurve reads.
				fan += Math.Round(slider.Value) + ";";
				uxContentGrid = (uxGPU_Grid.Children[i] as Grid);
                slider = (uxContentGrid.Children[1] as Slider);
				gpu += Math.Round(slider.Value) + ";";
            }
			gpu = gpu.TrimEnd(';');
			string value = fan + gpu; 
			// Only fan values and GPU levels are written. Temperatures are never saved, and the
			// GPU values are written even when supportGPU is false.
			NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero);
			NativeNamedPipeClient.WriteRegistry(RegistryRoot.HKLM, "SOFTWARE\\WOW6432Node\\PELRAVEL\\Feature Manager\\Component\\Base Module\\Scenario", "High_Fan", value);
			NativeNamedPipeClient.WriteRegistry(RegistryRoot.HKLM, "SOFTWARE\\WOW6432Node\\PELRAVEL\\Feature Manager\\Component\\Base Module\\Scenario", "High_GPU_Core", uxCoreSlider.Value.ToString());
			NativeNamedPipeClient.WriteRegistry(RegistryRoot.HKLM, "SOFTWARE\\WOW6432Node\\PELRAVEL\\Feature Manager\\Component\\Base Module\\Scenario", "High_GPU_VRAM", uxVRAMSlider.Value.ToString());
			Close();
		}
		private void UxCoreRight_Click(object sender, RoutedEventArgs e)
		{
			// The arrow buttons step by 1 and stay within 0 and the slider's Maximum; the VRAM
			// pair below works the same way.
			if (uxCoreSlider.Value >= uxCoreSlider.Maximum)
			{
				return;
			}
			uxCoreSlider.Value++;
		}

		private void UxCoreLeft_Click(object sender, RoutedEventArgs e)
		{
			if (uxCoreSlider.Value <= 0)
			{
				return;
			}
			uxCoreSlider.Value--;
		}

		private void UxVRAMLeft_Click(object sender, RoutedEventArgs e)
		{
			if (uxVRAMSlider.Value <= 0)
			{
				return;
			}
			uxVRAMSlider.Value--;
		}

		private void UxVRAMRight_Click(object sender, RoutedEventArgs e)
		{
			if (uxVRAMSlider.Value >= uxVRAMSlider.Maximum)
			{
				return;
			}
			uxVRAMSlider.Value++;
		}

		private void UxOKBtn_Click(object sender, RoutedEventArgs e)
		{
			// Stores the acknowledgement that the constructor checks.
			NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero);
			NativeNamedPipeClient.WriteRegistry(RegistryRoot.HKLM, "SOFTWARE\\WOW6432Node\\PELRAVEL\\Feature Manager\\Component\\Base Module\\GeneralSetting", "Warning", "1");
			uxWarningGrid.Visibility = Visibility.Collapsed;
        }
	}
}
