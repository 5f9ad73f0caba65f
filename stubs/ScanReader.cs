// Stand-in for the reader programs that the format managers start from the library's folder:
// FaroReader.exe (reads FARO scans through FARO's SDK) and E57Reader.exe (reads E57 files).
// Both are built from this one file (stubs/FaroReader, stubs/E57Reader). Instead of .fls/.e57 it reads
// a plain-text scan file; numbers use '.'. Each scan starts with a header line
//   name;sensormodel;date;rows;cols;tx;ty;tz;heading      (heading in degrees about z)
// followed by rows*cols point lines "x y z intensity r g b" (intensity 0..1, colours 0..255), row after row;
// a point with no return is all zeros. Scans are counted from 0.
// The reflection mode argument is accepted and not used.
// A file it can't read, a scan or point that isn't there, or an unknown function: prints nothing, exits 2.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

internal class Scan
{
    public string Name;
    public string SensorModel;
    public string Date;
    public int Rows;
    public int Cols;
    public double Tx;
    public double Ty;
    public double Tz;
    public double Heading;
    public double[][] Points;
}

internal static class ScanReader
{
    private static int Main(string[] args)
    {
        try
        {
            Console.Write(ScanReader.Run(args));
            return 0;
        }
        catch (Exception)
        {
            return 2;
        }
    }

    private static string Run(string[] args)
    {
        switch (args[0])
        {
            case "GetGeneralData":
            {
                Scan scan = ScanReader.Read(args[1])[ScanReader.Int(args[2])];
                return string.Join(";", scan.Rows, scan.Cols, scan.SensorModel, scan.Date);
            }
            case "GetGeneralData2":
            {
                List<Scan> scans = ScanReader.Read(args[1]);
                StringBuilder output = new StringBuilder();
                for (int index = 0; index < scans.Count; ++index)
                    output.Append(string.Join(";", scans[index].Name, scans[index].SensorModel, scans[index].Date, index, scans[index].Rows, scans[index].Cols, scans.Count)).Append('|');
                return output.ToString();
            }
            case "GetBmpImage":
            {
                Scan scan = ScanReader.Read(args[1])[ScanReader.Int(args[4])];
                ScanReader.WriteBmp(scan, Path.Combine(args[2], args[3]), true, args[5] == "1");
                return "";
            }
            case "GetFaroBitmap":
            {
                int first = ScanReader.Int(args[4]);
                List<Scan> scans = ScanReader.Read(Path.Combine(args[1], args[2])).GetRange(first, ScanReader.Int(args[5]) - first + 1);
                for (int index = 0; index < scans.Count; ++index)
                    ScanReader.WriteBmp(scans[index], Path.Combine(args[3], args[2] + "_" + (first + index) + ".bmp"), args[6] == "1", false);
                return scans.Count + ";";
            }
            case "ReadSinglePoint":
            {
                Scan scan = ScanReader.Read(args[1])[ScanReader.Int(args[2])];
                int col = ScanReader.Int(args[4]);
                int row = ScanReader.Int(args[5]);
                if (col < 0 || col >= scan.Cols || row < 0 || row >= scan.Rows)
                    throw new ArgumentOutOfRangeException("col, row");
                double[] point = scan.Points[row * scan.Cols + col];
                double x = point[0], y = point[1], z = point[2];
                if (args[3] == "1")
                {
                    double heading = scan.Heading * Math.PI / 180.0;
                    x = point[0] * Math.Cos(heading) - point[1] * Math.Sin(heading) + scan.Tx;
                    y = point[0] * Math.Sin(heading) + point[1] * Math.Cos(heading) + scan.Ty;
                    z = point[2] + scan.Tz;
                }
                double[] values = args[6] == "1" ? new[] { x, y, z, point[3], point[4], point[5], point[6] } : new[] { x, y, z, point[3] };
                return string.Join(";", values.Select(value => value.ToString(CultureInfo.InvariantCulture)));
            }
            default:
                throw new ArgumentException("unknown function " + args[0]);
        }
    }

    private static List<Scan> Read(string file)
    {
        string[] lines = File.ReadAllLines(file).Where(line => line.Trim().Length > 0).ToArray();
        List<Scan> scans = new List<Scan>();
        int n = 0;
        while (n < lines.Length)
        {
            string[] header = lines[n++].Split(';');
            Scan scan = new Scan
            {
                Name = header[0], SensorModel = header[1], Date = header[2],
                Rows = ScanReader.Int(header[3]), Cols = ScanReader.Int(header[4]),
                Tx = ScanReader.Number(header[5]), Ty = ScanReader.Number(header[6]), Tz = ScanReader.Number(header[7]),
                Heading = ScanReader.Number(header[8])
            };
            scan.Points = new double[scan.Rows * scan.Cols][];
            for (int index = 0; index < scan.Points.Length; ++index)
                scan.Points[index] = lines[n++].Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(ScanReader.Number).ToArray();
            scans.Add(scan);
        }
        return scans;
    }

    private static void WriteBmp(Scan scan, string path, bool color, bool applymask)
    {
        using (Bitmap bitmap = new Bitmap(scan.Cols, scan.Rows, PixelFormat.Format24bppRgb))
        {
            for (int row = 0; row < scan.Rows; ++row)
            {
                for (int col = 0; col < scan.Cols; ++col)
                {
                    double[] point = scan.Points[row * scan.Cols + col];
                    int grey = (int)(point[3] * 255.0);
                    Color pixel = applymask && point.All(value => value == 0.0) ? Color.White
                        : color ? Color.FromArgb((int)point[4], (int)point[5], (int)point[6]) : Color.FromArgb(grey, grey, grey);
                    bitmap.SetPixel(col, row, pixel);
                }
            }
            bitmap.Save(path, ImageFormat.Bmp);
        }
    }

    private static int Int(string text)
    {
        return int.Parse(text, CultureInfo.InvariantCulture);
    }

    private static double Number(string text)
    {
        return double.Parse(text, CultureInfo.InvariantCulture);
    }
}
