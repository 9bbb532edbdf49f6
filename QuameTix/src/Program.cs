using System;
using System.Windows.Forms;

/// <summary>
/// Main execution route of the program
/// </summary>
namespace QuameTix
{
	internal static class Program
	{
		private static frmMain mainForm;

		/// <summary>
		/// Creates the main form of the program
		/// </summary>
		private static frmMain CreateForm(string[] args = null)
		{
			mainForm = new frmMain(args ?? new string[0]);
			return mainForm;
		}

		/// <summary>
		/// Returns the main form of the program, creating it when it does not exist yet
		/// </summary>
		public static frmMain GetMainForm(string[] args = null)
		{
			if (null == mainForm)
			{
				mainForm = CreateForm(args);
			}
			return mainForm;
		}

		/// <summary>
		/// Application entry point
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{			
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);						
			// Subscribed before Run so that closing the main window still writes the end entry to
			// the log.
			Application.ApplicationExit += ApplicationExit;
			Application.ThreadException += UnhandledException;
			// Routes exceptions thrown on the UI thread to ThreadException, so the app reports
			// them and keeps running.
			Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

			JalvirixLog.writeStartInfoToLog();

			Application.Run(CreateForm(args));
		}

		/// <summary>
		/// Event that occurs when the App is exit
		/// </summary>
		private static void ApplicationExit(object sender, EventArgs e)
		{
			JalvirixLog.WriteApplicationEnd();
		}

		/// <summary>
		/// Functions that manages unhandled exceptions and save Log file
		/// </summary>
		private static void UnhandledException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			if (null != e.Exception)
			{
                JalvirixAnalytics.TrackException(e.Exception.Message, e.Exception, true);

				JalvirixLog.WriteunHandledException(e.Exception);

				// An error can be raised before the main form exists, and the message box needs an
				// owner window.
				if (null == mainForm) CreateForm();

				MetroFramework.MetroMessageBox.Show(mainForm, JalvirixOem.CheckMessageException, "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
	}
}
