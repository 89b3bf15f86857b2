/*
 * Shows an About window: the constructor fills the version from the executing assembly, then sets
 * the logo, company text and a hyperlink from string resources. Clicking the link opens its
 * address through the operating system, and a button loads an embedded RTF file into a separate
 * modal dialog.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using CTEdit.Core;
using CTEdit.Properties;

namespace CTEdit.Controls
{
	public partial class AboutDialog : Window
	{
		public AboutDialog()
		{
			this.InitializeComponent();
			// In the designer, skip the runtime lookups of assembly version and resources.
			if (UiUtils.IsInDesignMode())
			{
				return;
			}
			Version softwareVersion = Assembly.GetExecutingAssembly().GetName().Version;
			this.SoftwareVersion.Text = softwareVersion.ToString();
			this.SetCompanyDependencies();
		}

		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			// Open the hyperlink
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
			// Marking the event handled stops the window from also navigating itself.
			e.Handled = true;
		}

		private void SetCompanyDependencies()
		{
			this.image.Source = new BitmapImage(new Uri("/CTEdit2;component/Resources/Images/logo_siemens.png", UriKind.RelativeOrAbsolute));

			string CompanyInformation = CTEdit.Properties.Resources.AboutDialog_CompanyInfo;
			// The resource holds an address without a scheme, so one is prepended; the same text
			// becomes the visible link label.
			this.Hyperlink.NavigateUri = new Uri("http://" + CTEdit.Properties.Resources.AboutDialog_SiemensWebAddress);
			this.Hyperlink.Inlines.Add(CTEdit.Properties.Resources.AboutDialog_SiemensWebAddress);

			this.CompanyInfo.Text = CompanyInformation;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{

		}

		private void OSSButton_Click(object sender, RoutedEventArgs e)
		{
			var r = new ReadmeOSSDialog();
			var resource = Application.GetResourceStream(new Uri("CTEdit2;component/ReadmeOSS.rtf", UriKind.RelativeOrAbsolute));
			// When no stream comes back, the dialog still opens with an empty text box.
			if (resource != null)
			{
				var stream = resource.Stream;
				// The range spans the whole document, so loading replaces any existing content.
				var range = new TextRange(r.RichTextBox1.Document.ContentStart, r.RichTextBox1.Document.ContentEnd);
				range.Load(stream, DataFormats.Rtf);
				stream.Close();
			}

			// This blocks until the readme dialog is closed.
			r.ShowDialog();
		}
	}
}
