/*
 * Runs the program the way the host does when it only wants a picture. One test starts Agenda.exe
 * in a separate mono process with a BITMAP section that asks for generation. It checks that the
 * process exits cleanly within a minute and leaves an image whose format follows the file
 * extension and whose size is the configured one. The other test calls File.BitmapType directly to
 * pin down how an extension maps to an ImageFormat.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading.Tasks;
using Xunit;

namespace Quanotra.Agenda.Tests
{
	public class BitmapTests
	{
		[Fact]
		public async Task GenerateYes_WritesTheYearAsTheExtensionSaysAndExitsWithoutAWindow()
		{
			// The .png extension is what makes PNG the expected format at the end.
			string image = Harness.Path("year.png");
			string[] files = Harness.Files(
				"[SELECTION]",
				"A=Pain",
				"[BITMAP]",
				"Generate=yes",
				"Size=1200;900",
				"Filename=" + image,
				"CaptionPosition=left",
				"CaptionWidth=25%");

			// Agenda.exe is taken from the test's own output folder, and the three paths from
			// Harness.Files are quoted one by one in the same order as for an in-process run.
			ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\"", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Agenda.exe"), files[0], files[1], files[2]));
			start.UseShellExecute = false;
			start.RedirectStandardError = true;
			using ( Process process = Process.Start(start) )
			{
				// Standard error is read asynchronously before the wait, so a full pipe cannot
				// stall the child while WaitForExit blocks.
				var error = process.StandardError.ReadToEndAsync();
				bool exited = process.WaitForExit(60000);
				if ( !exited )
				{
					// A process that hangs is killed before the assertion fails, so it is not left
					// running after the test.
					process.Kill();
				}
				Assert.True(exited);
				Assert.DoesNotContain("Exception", await error);
				Assert.Equal(0, process.ExitCode);
			}

			using ( Image written = Image.FromFile(image) )
			{
				// The formats are compared by their Guid.
				Assert.Equal(ImageFormat.Png.Guid, written.RawFormat.Guid);
				Assert.Equal(new Size(1200, 900), written.Size);
			}
		}

		[Fact]
		public void BitmapType_FollowsTheExtensionWhateverItsCaseAndFallsBackToBmp()
		{
			// Covers an upper-case extension, the short TIFF form, an extension without a mapping,
			// and no extension at all.
			Assert.Equal(ImageFormat.Jpeg, File.BitmapType("year.JPEG"));
			Assert.Equal(ImageFormat.Tiff, File.BitmapType("year.tif"));
			Assert.Equal(ImageFormat.Bmp, File.BitmapType("year.svg"));
			Assert.Equal(ImageFormat.Bmp, File.BitmapType("year"));
		}
	}
}
