/*
 * These tests check the managed command wrappers against Module1's globals: the loader flags and
 * Elist reset, and allocation and freeing of the command blocks. They also cover independent
 * wstring copies and the weighted mean z translation. Module1's fields are static, so these tests
 * act on state the whole process shares.
 */
using System.Collections;
using PCLStringUtilMgd;
using PointCloudInitializer;
using PointCloudLoader;
using PointCloudRotoTransla;
using PointCloudSelector;
using PointCloudSetter;
using PointCloudTriangulator;
using Xunit;

public class CommandTests
{
    [Fact]
    public void LoaderSetsImportationDialogAndResetsElist()
    {
        CLoader loader = new CLoader();
        Assert.Equal((ushort)0, loader.GetIsInImportationMgd());
        loader.SetIsInImportationMgd(true);
        Assert.Equal((ushort)1, loader.GetIsInImportationMgd());

        loader.SetDialogSaveBPC(true);
        Assert.True(Module1.DialogSaveBPC);
        loader.SetDialogSaveBPC(false);
        Assert.False(Module1.DialogSaveBPC);

        Module1.Elist.Add(new object());
        loader.ResetGlobalElistMgd();
        Assert.Empty(Module1.Elist);
    }

    [Fact]
    public unsafe void InitializerAllocatesTheCommandsAndDisposeFreesEach()
    {
        CInitializer.InitializeMgd();
        Assert.True(Module1.MgdTriangulator != null && Module1.CmdSetter != null && Module1.CmdSelector != null);

        new CTriangulator().Dispose();
        Assert.True(Module1.MgdTriangulator == null);
        new CSelector().Dispose();
        Assert.True(Module1.CmdSelector == null);
        CSetter setter = new CSetter();
        // The block is 128 bytes, the size of AcGeMatrix3d, so the assertion below shows Dispose
        // frees and nulls it along with CmdSetter.
        setter._cur_matrix = (AcGeMatrix3d*)Module1.@new(128UL);
        setter.Dispose();
        Assert.True(Module1.CmdSetter == null && setter._cur_matrix == null);

        // All three pointers are null after the disposes above, so this allocates them afresh for
        // one FinalizeMgd call to free.
        CInitializer.InitializeMgd();
        CInitializer.FinalizeMgd();
        Assert.True(Module1.MgdTriangulator == null && Module1.CmdSetter == null && Module1.CmdSelector == null);
    }

    [Fact]
    public unsafe void StringIsCopiedIntoStdStringsOfTheirOwn()
    {
        std.wstring text, copy;
        CDUtilMgd.GetStringFromMgdString("Scan 001 è", &text);
        // The wstring's first 8 bytes hold the address of its zero-terminated UTF-16 text; the
        // accented letter would not survive an ANSI copy.
        Assert.Equal("Scan 001 è", new string((char*)*(long*)&text));

        std.wstring.MarshalCopy(&copy, &text);
        Assert.Equal("Scan 001 è", new string((char*)*(long*)&copy));
        // Different addresses show the copy owns its own block.
        Assert.NotEqual(*(long*)&text, *(long*)&copy);
    }

    [Fact]
    public void MeanWeightedTranslaZ()
    {
        // Each weight scales both the origin and destination z, and the difference of sums is
        // divided by the point count, 2, not by the weight total, 2.5.
        ArrayList points = new ArrayList
        {
            new JoinPtData { _weight = 2.0, _orz = 1.0, _dez = 5.0 },
            new JoinPtData { _weight = 0.5, _orz = 3.0, _dez = 2.0 },
        };
        // ((5*2 + 2*0.5) - (1*2 + 3*0.5)) / 2 = (11 - 3.5) / 2
        Assert.Equal(3.75, new RotoTrasla().GetMeanWeightedTransla_z(points), 12);
        // An empty list gives 0.0 rather than dividing by a zero count.
        Assert.Equal(0.0, new RotoTrasla().GetMeanWeightedTransla_z(new ArrayList()));
    }
}
