/*
 * Order matters here: the globals are initialized first and the output folder exists before any
 * image is written. One E57 manager lists the file's scans, and a FARO manager reads from the same
 * file. Each scan then gets a point read and a bitmap written. Both managers are disposed before
 * FinalizeMgd, after the last scan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PCFormat_Management;
using PointCloudInitializer;
using PointCloudLoaderThread;

// Lists the scans of a file, reads each one's first point roto-translated and writes its bitmap,
// as the CAD plug-in does when it imports a point cloud.
internal static class Program
{
    private static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.WriteLine("usage: Example.exe <scanfile> <outdir>");
            return 1;
        }

        CInitializer.InitializeMgd();
        // CreateDirectory does nothing if the folder already exists, so rerunning into the same
        // output folder works.
        Directory.CreateDirectory(args[1]);
        E57ManagerMgd e57 = new E57ManagerMgd();
        FaroManagerMgd faro = new FaroManagerMgd();

        List<PCDataFormatMgd> scans = new List<PCDataFormatMgd>();
        // If the file can't be read, the list stays empty (as the tests show), so the loop body
        // never runs; the returned status is not used here.
        e57.GetGeneralData2("GetGeneralData2", args[0], scans);
        foreach (PCDataFormatMgd scan in scans)
        {
            Console.WriteLine("scan {0}: {1}, {2}, {3}, {4} rows x {5} cols", scan._scanIndex, scan._name, scan._sensormodel, scan._date, scan._rowNum, scan._colNum);

            double[] point = new double[4];
            // The third argument, 1, asks for the point moved into the scan's position (the tests
            // show 0 gives raw coordinates); point needs four slots for x, y, z and intensity.
            faro.ReadSinglePoint(args[0], scan._scanIndex, 1, 0, 0, 0, 2, point);
            Console.WriteLine("  point (0,0): x {0} y {1} z {2} intensity {3}", point[0], point[1], point[2], point[3]);

            e57.GetImage(args[0], scan._name + ".bmp", args[1], scan._scanIndex, 1, new double[2]);
            Console.WriteLine("  image: {0}", Path.Combine(args[1], scan._name + ".bmp"));
        }

        faro.Dispose();
        e57.Dispose();
        CInitializer.FinalizeMgd();
        return 0;
    }
}
