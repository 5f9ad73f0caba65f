/*
 * Each test gets a fresh temporary folder holding a plain-text file of two 2x3 scans. North is
 * turned 90 degrees and moved by (10, 20, 30); south is not moved. xUnit makes a new instance per
 * test and calls Dispose after it, which deletes the folder with every bitmap written there.
 * Results are checked through status codes, filled arrays and lists, and bitmap sizes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using GenericDatoMgd;
using PCFormat_Management;
using PointCloudLoaderThread;
using Xunit;

public class FormatManagerTests : IDisposable
{
    private readonly string _dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    private readonly string _file;

    public FormatManagerTests()
    {
        Directory.CreateDirectory(this._dir);
        this._file = Path.Combine(this._dir, "scans.txt");
        // Six point lines, row after row, fill 2 rows by 3 columns; the second is all zeros, a
        // point with no return.
        string points = "1 2 3 0.5 255 0 0\n0 0 0 0 0 0 0\n4 5 6 1 0 255 0\n7 8 9 0.25 0 0 255\n1 1 1 0.75 9 9 9\n2 2 2 1 8 8 8\n";
        File.WriteAllText(this._file, "north;Focus3D;2024-05-06;2;3;10;20;30;90\n" + points + "south;X330;2024-07-08;2;3;0;0;0;0\n" + points);
    }

    public void Dispose()
    {
        Directory.Delete(this._dir, true);
    }

    private static void AssertBitmap(string path, int cols, int rows)
    {
        using (Bitmap bitmap = new Bitmap(path))
            Assert.Equal(new Size(cols, rows), bitmap.Size);
    }

    [Fact]
    public void FaroReadsGeneralDataPointsAndBitmap()
    {
        using (FaroManagerMgd faro = new FaroManagerMgd())
        {
            double[] rowCol = new double[2];
            // Status 0 is success, and rowCol receives rows then cols.
            Assert.Equal(0, faro.GetGeneralData("GetGeneralData", this._file, 0, rowCol));
            Assert.Equal(new[] { 2.0, 3.0 }, rowCol);

            double[] point = new double[4];
            faro.ReadSinglePoint(this._file, 0, 0, 0, 0, 0, 2, point);
            Assert.Equal(new[] { 1.0, 2.0, 3.0, 0.5 }, point);
            // The point (1, 2, 3) becomes x = 1*0 - 2*1 + 10 = 8, y = 1*1 + 2*0 + 20 = 21 and z =
            // 3 + 30 = 33; comparing to 9 digits absorbs cos 90 not being exactly 0.
            faro.ReadSinglePoint(this._file, 0, 1, 0, 0, 0, 2, point);
            // turned by 90 degrees about z, then moved by (10, 20, 30)
            Assert.Equal(8.0, point[0], 9);
            Assert.Equal(21.0, point[1], 9);
            Assert.Equal(33.0, point[2], 9);

            double[] written = new double[1];
            // Only scan 1 is written, named after the file plus its index, and written[0] receives
            // how many bitmaps were made.
            faro.GetFaroBitmap("GetFaroBitmap", this._dir, "scans.txt", this._dir, 1, 1, 2, written);
            Assert.Equal(1.0, written[0]);
            // The bitmap is cols wide and rows high, 3 by 2.
            FormatManagerTests.AssertBitmap(Path.Combine(this._dir, "scans.txt_1.bmp"), 3, 2);
        }
    }

    [Fact]
    public void E57ListsScansAndWritesImage()
    {
        using (E57ManagerMgd e57 = new E57ManagerMgd())
        {
            double[] rowCol = new double[2];
            string sensormodel = null, date = null;
            // Index 1 is south, whose sensor model and date come back through the ref strings.
            e57.GetGeneralData("GetGeneralData", this._file, 1, rowCol, ref sensormodel, ref date);
            Assert.Equal(new[] { 2.0, 3.0 }, rowCol);
            Assert.Equal("X330", sensormodel);
            Assert.Equal("2024-07-08", date);

            List<PCDataFormatMgd> scans = new List<PCDataFormatMgd>();
            // This call reports success as 1, unlike GetGeneralData's 0, and every entry carries
            // the scan count in _scanNum.
            Assert.Equal(1, e57.GetGeneralData2("GetGeneralData2", this._file, scans));
            Assert.Equal(2, scans.Count);
            Assert.Equal(new object[] { "south", "X330", "2024-07-08", 1, 2, 3, 2 },
                new object[] { scans[1]._name, scans[1]._sensormodel, scans[1]._date, scans[1]._scanIndex, scans[1]._rowNum, scans[1]._colNum, scans[1]._scanNum });

            // a listing larger than the pipe's buffer
            string many = Path.Combine(this._dir, "many.txt");
            // Each listing entry is about 40 characters, so 3000 scans give roughly 120,000
            // characters, all of which must arrive for the count to reach 3000.
            File.WriteAllText(many, string.Concat(System.Linq.Enumerable.Repeat("station;Focus3D;2024-05-06;1;1;0;0;0;0\n1 2 3 0.5 255 0 0\n", 3000)));
            scans.Clear();
            Assert.Equal(1, e57.GetGeneralData2("GetGeneralData2", many, scans));
            Assert.Equal(3000, scans.Count);

            IPCFormatMgd format = e57;
            // The call goes through the interface, and status 0 is success; the image lands in
            // _dir under the given name.
            Assert.Equal(0, format.GetImage(this._file, "south.bmp", this._dir, 1, 1, new double[2]));
            FormatManagerTests.AssertBitmap(Path.Combine(this._dir, "south.bmp"), 3, 2);
        }
    }

    [Fact]
    public void E57MissingFileAndDisposedManager()
    {
        string missing = Path.Combine(this._dir, "missing.txt");
        string image = Path.Combine(this._dir, "image.bmp");
        E57ManagerMgd e57 = new E57ManagerMgd();
        List<PCDataFormatMgd> scans = new List<PCDataFormatMgd>();
        // A missing file gives status 2 and leaves the list untouched.
        Assert.Equal(2, e57.GetGeneralData2("GetGeneralData2", missing, scans));
        Assert.Empty(scans);
        Assert.Equal(2, e57.GetImage(missing, "image.bmp", this._dir, 0, 1, new double[2]));
        Assert.False(File.Exists(image));

        e57.Dispose();
        // After Dispose, GetImage returns 0 yet writes nothing, so 0 alone does not show that an
        // image was made.
        Assert.Equal(0, e57.GetImage(this._file, "image.bmp", this._dir, 0, 1, new double[2]));
        Assert.False(File.Exists(image));
    }
}
