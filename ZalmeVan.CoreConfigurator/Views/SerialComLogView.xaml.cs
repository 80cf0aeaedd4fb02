/*
 * Shows a docked log of serial traffic by subscribing to the Commands sent and received events.
 * Both events funnel into one UI-thread method that filters each entry and appends it to a text
 * box and to a list of log items. Checkboxes control whether logging runs and whether only sent
 * entries are kept.
 */
using ZalmeVan.FocusNet;
using ZalmeVan.FocusNet.CustomEventArgs;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace ZalmeVan.CoreConfigurator.Views
{
	/// <summary>
	/// Interaction logic for SerialComLogView.xaml
	/// </summary>
	public partial class SerialComLogView : RadPane, IPaneModel
	{
		private  Commands _commands;
		protected LogItems logItems = new LogItems();

		public class LogItems : ObservableCollection<string>
		{
			public List<LogItem> items { get; set; }
		}
		public class LogItem
		{
			  public string Value { get; set; }
        }

		public SerialComLogView(Commands commands)
		{
			InitializeComponent();
			_commands = commands;
			_commands.CfXDataReceived += CFXReceived;
			_commands.CfXDataSent += CFXSent;
			logItems.items = new List<LogItem>();
			DataContext = logItems;

		}

		public DockState Position => DockState.DockedBottom;

		private void CFXSent(object sender, CfXDataEventArgs e)
		{
			AddLogLine(e);
		}

		private void AddLogLine(CfXDataEventArgs e)
		{
			Dispatcher.Invoke(() =>
			{
				// Entries are logged only while logging is enabled and the data is not exactly
				// "battery"; with show-only-sent checked, only entries whose DataType is "Sent"
				// pass.
				if (cbxUseLog.IsChecked.Value && e.Data != "battery")
				{
					if (cbxShowOnlySent.IsChecked.Value && e.DataType == "Sent" || cbxShowOnlySent.IsChecked.Value == false)
					{

						var logText = $"{e.DataType} ({System.DateTime.Now}): {e.Data}" + System.Environment.NewLine;
						logItems.items.Add(new LogItem { Value = logText });
						txtLog.Text = txtLog.Text + logText;
						scroller.ScrollToEnd();
					}
				};
			});
		}

		private void CFXReceived(object sender, CfXDataEventArgs e)
		{
			AddLogLine(e);
		}

		private void btnSendCommand_Click(object sender, RoutedEventArgs e)
		{

		}

		private void btnCLearLog_Click(object sender, RoutedEventArgs e)
		{
			// Clears only the displayed text; entries already added to logItems.items remain.
			txtLog.Text = "";
		}
	}
}
