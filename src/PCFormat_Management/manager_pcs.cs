/*
 * Wraps a native PCFormat_Manager bound to FaroReader.exe and runs that program as a hidden child
 * process to read scan data. Each method rebuilds the program path from the native object's stored
 * name and directory, passes a function name, a quoted path and numeric options on the command
 * line, and parses the ';'-separated standard output. Results go into the caller's rowCol array,
 * and the process exit code is returned. Exceptions raised while running the process or parsing
 * are shown in a message box; once the native manager is released, the methods return 0 without
 * starting a process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PCFormat_Management
{
    public class FaroManagerMgd : IDisposable
    {
        /// <summary>
        /// Native manager that holds the reader program name; it is null after InternalDispose.
        /// </summary>
        private unsafe PCFormat_Manager* _faro;

        public unsafe FaroManagerMgd()
        {
            // Allocates 8 bytes and constructs the native manager in place with the Faro reader
            // name; InternalDispose frees it with the same size.
            PCFormat_Manager* pThis = (PCFormat_Manager*)Module1.@new(8UL);
            Module1.PCFormat_Manager_constructor(pThis, "FaroReader.exe");
            this._faro = pThis;
        }

        /// <summary>
        /// Destroys and frees the native manager; resetting it to null makes later calls return
        /// early.
        /// </summary>
        private unsafe void InternalDispose()
        {
            PCFormat_Manager* pThis = this._faro;
            if (pThis == null)
                return;

            Module1.PCFormat_Manager_destructor(pThis);
            Module1.delete(pThis, 8UL);
            this._faro = null;
        }

        /// <summary>
        /// Fills rowCol with the first rowCol.Length numbers of the reader's output and returns the
        /// exit code.
        /// </summary>
        public unsafe int GetGeneralData(string functionName, string source_filepath, int scanNum, double[] rowCol)
        {
            int exitCode = 0;
            if (this._faro != null)
            {
                // Reads the native object's first pointer-sized field as the address of a narrow,
                // null-terminated program name.
                string exeName = new string((sbyte*)*(long*)this._faro);
                string backslash = "\\";
                // The directory path comes from a 2048-byte native buffer, which is copied and
                // freed before the process runs.
                char* dirBuffer = (char*)Module1.@new(2048UL);
                Module1.PCFormat_Manager_getDirPath(this._faro, dirBuffer);
                string dirPath = new string(dirBuffer);
                string exePath = Path.GetDirectoryName(dirPath) + backslash + exeName;
                Module1.delete(dirBuffer);
                string openQuote = " \"";
                string closeQuote = "\"";
                string space = " ";
                // Example: functionName F, path C:\s.fls and scanNum 0 give F "C:\s.fls" 0.
                string arguments = functionName + openQuote + source_filepath + closeQuote + space + scanNum.ToString();
                ProcessStartInfo processStartInfo = new ProcessStartInfo(exePath);
                processStartInfo.Arguments = arguments;
                processStartInfo.UseShellExecute = false;
                processStartInfo.RedirectStandardOutput = true;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                try
                {
                    Process process = Process.Start(processStartInfo);
                    process.WaitForExit();
                    // The exit code is stored before parsing, so it is still returned when parsing
                    // throws.
                    exitCode = process.ExitCode;
                    string output = process.StandardOutput.ReadToEnd();
                    string[] values = output.Split(new string[1] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    int index = 0;
                    // Each value is parsed as a double, and an unparsable value stores 0. Example:
                    // output 1.5;2 with rowCol of length 2 gives {1.5, 2}.
                    while (index < rowCol.Length)
                    {
                        double result = 0.0;
                        double.TryParse(values[index], out result);
                        rowCol[index] = result;
                        ++index;
                    }
                }
                catch (Exception ex)
                {
                    string message = ex.Message + space + exePath;
                    MessageBox.Show(message);
                }
            }
            else
            {
                // Only this method reports a released manager; the other methods return 0 silently
                // in that case.
                MessageBox.Show("PointCloudmanager: not allocated class.");
            }
            GC.KeepAlive(this);
            return exitCode;
        }

        /// <summary>
        /// Has the reader write a bitmap for one scan and stores the first output value, parsed as
        /// an integer, in rowCol[0].
        /// </summary>
        public unsafe int GetFaroBitmap(string functionName, string source_filepath, string filename, string destpath, int scanNum, int scanLoadColor, int scanReflectionModeNum, double[] rowCol)
        {
            int exitCode = 0;
            if (this._faro != null)
            {
                string exeName = new string((sbyte*)*(long*)this._faro);
                char* dirBuffer = (char*)Module1.@new(2048UL);
                Module1.PCFormat_Manager_getDirPath(this._faro, dirBuffer);
                string dirPath = new string(dirBuffer);
                string exePath = Path.GetDirectoryName(dirPath) + "\\" + exeName;
                Module1.delete(dirBuffer);
                string openQuote = " \"";
                string closeQuote = "\"";
                string space = " ";
                // A single trailing backslash is stripped from source_filepath and destpath before
                // quoting, so the backslash cannot be read as escaping the closing quote.
                string fileArguments = !source_filepath.EndsWith("\\") ? functionName + openQuote + source_filepath + closeQuote + openQuote + filename + closeQuote : functionName + openQuote + source_filepath.Substring(0, source_filepath.Length - 1) + closeQuote + openQuote + filename + closeQuote;
                // Example: for scanNum 2, color 1 and mode 0 the tail reads "dest" 2 2 1 0,
                // because scanNum is written twice.
                string arguments = !destpath.EndsWith("\\") ? fileArguments + openQuote + destpath + closeQuote + space + scanNum.ToString() + space + scanNum.ToString() + space + scanLoadColor.ToString() + space + scanReflectionModeNum.ToString() : fileArguments + openQuote + destpath.Substring(0, destpath.Length - 1) + closeQuote + space + scanNum.ToString() + space + scanNum.ToString() + space + scanLoadColor.ToString() + space + scanReflectionModeNum.ToString();
                ProcessStartInfo processStartInfo = new ProcessStartInfo(exePath);
                processStartInfo.Arguments = arguments;
                processStartInfo.UseShellExecute = false;
                processStartInfo.RedirectStandardOutput = true;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                try
                {
                    Process process = Process.Start(processStartInfo);
                    process.WaitForExit();
                    exitCode = process.ExitCode;
                    string[] values = process.StandardOutput.ReadToEnd().Split(new string[1] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    int result;
                    // A failed integer parse stores 0 in rowCol[0]; output of 7;x gives 7.
                    int.TryParse(values[0], out result);
                    rowCol[0] = result;
                }
                catch (Exception ex)
                {
                    string message = ex.Message + space + exePath;
                    MessageBox.Show(message);
                }
            }
            GC.KeepAlive(this);
            return exitCode;
        }

        /// <summary>
        /// Reads one point at pt_posx, pt_posy of a scan and fills rowCol from the reader's output
        /// values, in order.
        /// </summary>
        public unsafe int ReadSinglePoint(string full_filepath, int scanNum, int withrototrans, int pt_posx, int pt_posy, int scanLoadColor, int scanReflectionModeNum, double[] rowCol)
        {
            int exitCode = 0;
            if (this._faro != null)
            {
                string exeName = new string((sbyte*)*(long*)this._faro);
                char* dirBuffer = (char*)Module1.@new(2048UL);
                Module1.PCFormat_Manager_getDirPath(this._faro, dirBuffer);
                string dirPath = new string(dirBuffer);
                string exePath = Path.GetDirectoryName(dirPath) + "\\" + exeName;
                Module1.delete(dirBuffer);
                string space = " ";
                string openQuote = " \"";
                string closeQuote = "\"";
                string functionName = "ReadSinglePoint";
                // Example: F "C:\s.fls" 0 1 10 20 1 0 for scanNum 0, withrototrans 1, position
                // (10, 20), color 1 and mode 0.
                string arguments = functionName + openQuote + full_filepath + closeQuote + space + scanNum.ToString() + space + withrototrans.ToString() + space + pt_posx.ToString() + space + pt_posy.ToString() + space + scanLoadColor.ToString() + space + scanReflectionModeNum.ToString();
                ProcessStartInfo processStartInfo = new ProcessStartInfo(exePath);
                processStartInfo.Arguments = arguments;
                processStartInfo.UseShellExecute = false;
                processStartInfo.RedirectStandardOutput = true;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                try
                {
                    Process process = Process.Start(processStartInfo);
                    process.WaitForExit();
                    exitCode = process.ExitCode;
                    string output = process.StandardOutput.ReadToEnd();
                    string[] values = output.Split(new string[1] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    int index = 0;
                    // Each of the first rowCol.Length values is parsed as a double, and an
                    // unparsable value stores 0.
                    while (index < rowCol.Length)
                    {
                        double result = 0.0;
                        double.TryParse(values[index], out result);
                        rowCol[index] = result;
                        ++index;
                    }
                }
                catch (Exception ex)
                {
                    // The failure is shown with the program path and swallowed; the return value
                    // is the exit code read so far, or 0.
                    string message = ex.Message + space + exePath;
                    MessageBox.Show(message);
                }
            }
            GC.KeepAlive(this);
            return exitCode;
        }

        /// <summary>
        /// With false nothing is released; only the true path frees the native manager.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                this.InternalDispose();
        }

        /// <summary>
        /// Releases the native manager and suppresses finalization; KeepAlive holds the instance
        /// reachable until the release finishes.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
