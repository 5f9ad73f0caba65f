/*
 * Wraps a native PCFormat_Manager bound to the reader program E57Reader.exe and runs that program
 * as a hidden child process to query E57 files. Each query method rebuilds the program path from
 * the native object's stored name and directory. It then builds a command line from a function
 * name, quoted paths and numbers, starts the process, and parses its standard output by separator.
 * The native object is created in the constructor and released by Dispose; once it is released,
 * every query skips the process and returns 0. Exceptions raised while running the process or
 * parsing its output are shown in a message box instead of being thrown.
 */
using GenericDatoMgd;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PointCloudLoaderThread;

namespace PCFormat_Management
{
    public class E57ManagerMgd : IPCFormatMgd, IDisposable
    {
        /// <summary>
        /// Native manager that holds the reader program name; it is null after InternalDispose, and
        /// every query checks it before use.
        /// </summary>
        private unsafe PCFormat_Manager* _e57;

        public unsafe E57ManagerMgd()
        {
            // Allocates 8 bytes through Module1.@new and constructs the native manager in place
            // with the reader program name; InternalDispose passes the same size back to
            // Module1.delete.
            PCFormat_Manager* pThis = (PCFormat_Manager*)Module1.@new(8UL);
            Module1.PCFormat_Manager_constructor(pThis, "E57Reader.exe");
            this._e57 = pThis;
        }

        /// <summary>
        /// Destroys and frees the native manager; the null check and the reset to null make
        /// repeated calls do nothing.
        /// </summary>
        private unsafe void InternalDispose()
        {
            PCFormat_Manager* pThis = this._e57;
            if (pThis == null)
                return;

            Module1.PCFormat_Manager_destructor(pThis);
            Module1.delete(pThis, 8UL);
            this._e57 = null;
        }

        /// <summary>
        /// Fills rowCol with the leading numbers of the reader's output and sets sensormodel and
        /// scan_date from the last two values; returns the process exit code, or 0 if the process
        /// never started.
        /// </summary>
        public unsafe int GetGeneralData(string functionName, string source_filepath, int scanNum, double[] rowCol, ref string sensormodel, ref string scan_date)
        {
            int exitCode = 0;
            if (this._e57 != null)
            {
                // Reads the native object's first pointer-sized field as the address of a narrow,
                // null-terminated program name.
                string exeName = new string((sbyte*)*(long*)this._e57);
                string backslash = "\\";
                // The native side writes its directory path into a 2048-byte scratch buffer, which
                // is copied into a managed string and freed before the process starts.
                char* dirBuffer = (char*)Module1.@new(2048UL);
                Module1.PCFormat_Manager_getDirPath(this._e57, dirBuffer);
                string dirPath = new string(dirBuffer);
                // GetDirectoryName drops the last segment of the native path, so the program is
                // looked up beside it; for example, C:\app\x gives C:\app\E57Reader.exe.
                string exePath = Path.GetDirectoryName(dirPath) + backslash + exeName;
                Module1.delete(dirBuffer);
                string openQuote = " \"";
                string closeQuote = "\"";
                string space = " ";
                // Example: functionName F, path C:\a.e57 and scanNum 2 give the command line F
                // "C:\a.e57" 2.
                string arguments = functionName + openQuote + source_filepath + closeQuote + space + scanNum.ToString();
                ProcessStartInfo processStartInfo = new ProcessStartInfo(exePath);
                processStartInfo.Arguments = arguments;
                // Shell execution must be off for standard output to be redirected; the child runs
                // with no visible window.
                processStartInfo.UseShellExecute = false;
                processStartInfo.RedirectStandardOutput = true;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                try
                {
                    Process process = Process.Start(processStartInfo);
                    process.WaitForExit();
                    // The exit code is stored before parsing, so it is still returned if parsing
                    // below throws into the catch.
                    exitCode = process.ExitCode;
                    string output = process.StandardOutput.ReadToEnd();
                    // Values are separated by ';', and empty entries are removed, so consecutive
                    // separators yield no empty values.
                    string[] values = output.Split(new string[1] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                    int index = 0;
                    // The first rowCol.Length values fill rowCol, and an unparsable value stores
                    // 0. Example: output 12;34;S;D with rowCol of length 2 gives rowCol {12, 34},
                    // sensormodel S and scan_date D.
                    while (index < rowCol.Length)
                    {
                        double result = 0.0;
                        double.TryParse(values[index], out result);
                        rowCol[index] = result;
                        ++index;
                    }
                    // The last two values are taken as sensor model and date, however many numbers
                    // precede them.
                    sensormodel = values[values.Length - 2];
                    scan_date = values[values.Length - 1];
                }
                catch (Exception ex)
                {
                    // The failure is reported with the program path and swallowed; the ref strings
                    // keep their prior values.
                    string message = ex.Message + space + exePath;
                    MessageBox.Show(message);
                }
            }
            GC.KeepAlive(this);
            return exitCode;
        }

        /// <summary>
        /// Appends one PCDataFormatMgd to pc_list for each scan described in the reader's output;
        /// returns 1 when any output was produced, otherwise the process exit code.
        /// </summary>
        public unsafe int GetGeneralData2(string functionName, string source_filepath, List<PCDataFormatMgd> pc_list)
        {
            int exitCode = 0;
            if (this._e57 != null)
            {
                string exeName = new string((sbyte*)*(long*)this._e57);
                string backslash = "\\";
                char* dirBuffer = (char*)Module1.@new(2048UL);
                Module1.PCFormat_Manager_getDirPath(this._e57, dirBuffer);
                string dirPath = new string(dirBuffer);
                string exePath = Path.GetDirectoryName(dirPath) + backslash + exeName;
                Module1.delete(dirBuffer);
                string openQuote = " \"";
                string closeQuote = "\"";
                string space = " ";
                // No scan number is passed here: the command is only functionName plus the quoted
                // path.
                string arguments = functionName + openQuote + source_filepath + closeQuote;
                ProcessStartInfo processStartInfo = new ProcessStartInfo(exePath);
                processStartInfo.Arguments = arguments;
                processStartInfo.UseShellExecute = false;
                processStartInfo.RedirectStandardOutput = true;
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                try
                {
                    Process process = Process.Start(processStartInfo);
                    // The whole output is read before the method waits for the process to exit.
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    exitCode = process.ExitCode;
                    if (output.Length > 0)
                    {
                        // Non-empty output overrides the exit code with 1, so the raw exit code is
                        // returned only when the output is empty.
                        exitCode = 1;
                        // Scans are separated by '|', and the fields within a scan by ';'; empty
                        // pieces are dropped at both levels.
                        string[] scans = output.Split(new string[1] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                        string[] fieldSeparators = new string[1] { ";" };
                        for (int scanIndex = 0; scanIndex < scans.Length; ++scanIndex)
                        {
                            string[] fields = scans[scanIndex].Split(fieldSeparators, StringSplitOptions.RemoveEmptyEntries);
                            PCDataFormatMgd pcDataFormatMgd = new PCDataFormatMgd();
                            // Fields map by position: 0 _name, 1 _sensormodel, 2 _date, 3
                            // _scanIndex, 4 _rowNum, 5 _colNum, 6 _scanNum. Extra fields are
                            // ignored, and missing ones leave the new object's defaults.
                            for (int fieldIndex = 0; fieldIndex < fields.Length; ++fieldIndex)
                            {
                                long value;
                                switch (fieldIndex)
                                {
                                    case 0:
                                        pcDataFormatMgd._name = fields[0];
                                        break;
                                    case 1:
                                        pcDataFormatMgd._sensormodel = fields[1];
                                        break;
                                    case 2:
                                        pcDataFormatMgd._date = fields[2];
                                        break;
                                    case 3:
                                        // A failed parse leaves value at 0, so a bad number stores
                                        // 0.
                                        long.TryParse(fields[3], out value);
                                        pcDataFormatMgd._scanIndex = (int)value;
                                        break;
                                    case 4:
                                        long.TryParse(fields[fieldIndex], out value);
                                        pcDataFormatMgd._rowNum = (int)value;
                                        break;
                                    case 5:
                                        long.TryParse(fields[5], out value);
                                        pcDataFormatMgd._colNum = (int)value;
                                        break;
                                    case 6:
                                        long.TryParse(fields[6], out value);
                                        pcDataFormatMgd._scanNum = (int)value;
                                        break;
                                }
                            }
                            // Each scan is appended, even one with no fields; a null pc_list
                            // throws here and is reported by the catch.
                            pc_list.Add(pcDataFormatMgd);
                        }
                    }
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
        /// Asks the reader to write an image for one scan into destpath and returns the exit code;
        /// rowCol is not used.
        /// </summary>
        public virtual unsafe int GetImage(string source_filepath, string fileName, string destpath, int scanNum, int applymask, double[] rowCol)
        {
            int exitCode = 0;
            string functionName = "GetBmpImage";
            if (this._e57 != null)
            {
                string exeName = new string((sbyte*)*(long*)this._e57);
                string backslash = "\\";
                char* dirBuffer = (char*)Module1.@new(2048UL);
                Module1.PCFormat_Manager_getDirPath(this._e57, dirBuffer);
                string dirPath = new string(dirBuffer);
                string exePath = Path.GetDirectoryName(dirPath) + backslash + exeName;
                Module1.delete(dirBuffer);
                string openQuote = " \"";
                string closeQuote = "\"";
                string space = " ";
                // A single trailing backslash is stripped from the source and destination paths,
                // because a backslash directly before the closing quote would be read as escaping
                // it; for example, C:\out\ becomes "C:\out".
                string sourceArguments = !source_filepath.EndsWith(backslash) ? functionName + openQuote + source_filepath + closeQuote : functionName + openQuote + source_filepath.Substring(0, source_filepath.Length - 1) + closeQuote;
                string pathArguments = !destpath.EndsWith(backslash) ? sourceArguments + openQuote + destpath + closeQuote : sourceArguments + openQuote + destpath.Substring(0, destpath.Length - 1) + closeQuote;
                // Example: the final command reads GetBmpImage "src" "dest" "name" 3 1 for scanNum
                // 3 and applymask 1.
                string arguments = pathArguments + openQuote + fileName + closeQuote + space + scanNum.ToString() + space + applymask.ToString();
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
                    // The output is drained but not used; only the exit code is returned.
                    process.StandardOutput.ReadToEnd();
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
