using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

internal static class Program
{
    static byte[] ReadResource(string name)
    {
        using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name))
        using (MemoryStream memory = new MemoryStream())
        {
            if (stream == null)
            {
                throw new InvalidOperationException("Gomulu kaynak bulunamadi: " + name);
            }

            stream.CopyTo(memory);
            return memory.ToArray();
        }
    }

    [STAThread]
    static int Main()
    {
        try
        {
            byte[] scriptBytes = ReadResource("script.ps1");
            // Skips a UTF-8 byte order mark so the decoded script does not start with U+FEFF.
            int offset = scriptBytes.Length >= 3 &&
                scriptBytes[0] == 0xEF && scriptBytes[1] == 0xBB && scriptBytes[2] == 0xBF ? 3 : 0;

            string scriptB64 = Convert.ToBase64String(scriptBytes, offset, scriptBytes.Length - offset);
            string logoB64 = Convert.ToBase64String(ReadResource("logo.png"));

            string windowsDir = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            // A 32-bit process on 64-bit Windows has System32 redirected to SysWOW64. The
            // Sysnative alias reaches the 64-bit PowerShell and exists only for such processes.
            bool use64Bit = Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess;
            string powerShell = Path.Combine(
                windowsDir,
                use64Bit ? @"Sysnative\WindowsPowerShell\v1.0\powershell.exe" : @"System32\WindowsPowerShell\v1.0\powershell.exe");

            ProcessStartInfo startInfo = new ProcessStartInfo(
                powerShell,
                "-NoProfile -ExecutionPolicy Bypass -STA -Command \"$s=[Text.Encoding]::UTF8.GetString([Convert]::FromBase64String([Console]::In.ReadToEnd()));& ([scriptblock]::Create($s))\"");

            // Redirecting stdin and setting environment variables both require UseShellExecute to
            // be false.
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardInput = true;
            startInfo.EnvironmentVariables["ALVIBEX_LOGO_B64"] = logoB64;
            startInfo.EnvironmentVariables["ALVIBEX_ICON_B64"] = Convert.ToBase64String(ReadResource("icon.png"));

            using (Process process = Process.Start(startInfo))
            {
                process.StandardInput.Write(scriptB64);
                // Closing stdin ends the script's ReadToEnd. Without it, PowerShell would wait
                // forever, and so would WaitForExit.
                process.StandardInput.Close();
                process.WaitForExit();
                return process.ExitCode;
            }
        }
        catch (Exception exception)
        {
            MessageBox.Show(
                "Uygulama baslatilamadi:\n\n" + exception.Message,
                "Alvibex Server Security Manager",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
            return 1;
        }
    }
}
